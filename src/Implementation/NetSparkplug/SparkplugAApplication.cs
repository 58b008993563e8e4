/*
 * Payload A application for the SparkplugNet SDK. It starts with no known metrics and gets its
 * known-metric storage from a factory that builds version A dynamic storage flagged as an
 * application.
 */
using JetBrains.Annotations;
using MQTTnet;
using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionA;
using SparkplugNet.VersionA.Data;
using Enumerable = System.Linq.Enumerable;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal class SparkplugAApplication : SparkplugApplication
{
    [NotNull]
    private readonly NetSparkplugApplicationProvider _applicationProvider;
    public SparkplugAApplication(SparkplugSpecificationVersion specificationVersion,
        [NotNull] NetSparkplugApplicationProvider applicationProvider) :
        base(Enumerable.Empty<KuraMetric>(), specificationVersion, 
            (metrics => new VersionADynamicKnownMetricStorage(metrics, null, true)))
    {
        _applicationProvider = applicationProvider;
    }

    /// <summary>
    /// The builder passes through the provider first, so its keep-alive setting is applied before
    /// the SDK builds the client options.
    /// </summary>
    protected override MqttClientOptions BuildMqttClientOptions([NotNull] MqttClientOptionsBuilder builder)
    {
        var finalBuilder = _applicationProvider.ModifyMqttClientOptionsBuilder(builder);
        return base.BuildMqttClientOptions(finalBuilder);
    }
}
