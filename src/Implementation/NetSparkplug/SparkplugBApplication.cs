/*
 * Payload B application for the SparkplugNet SDK. It starts with no known metrics and gets its
 * known-metric storage from a factory that builds version B dynamic storage flagged as an
 * application.
 */
using JetBrains.Annotations;
using MQTTnet;
using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB;
using SparkplugNet.VersionB.Data;
using Enumerable = System.Linq.Enumerable;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal class SparkplugBApplication : SparkplugApplication
{
    [NotNull]
    private readonly NetSparkplugApplicationProvider _applicationProvider;
    public SparkplugBApplication(SparkplugSpecificationVersion specificationVersion,
        [NotNull] NetSparkplugApplicationProvider applicationProvider) :
        base(Enumerable.Empty<Metric>(), specificationVersion, 
            (metrics => new VersionBDynamicKnownMetricStorage(metrics, null, true)))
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
