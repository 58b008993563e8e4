/*
 * Payload A edge node for the SparkplugNet SDK. It starts with no known metrics and uses version A
 * dynamic storage flagged as not an application.
 */
using JetBrains.Annotations;
using MQTTnet;
using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionA;
using SparkplugNet.VersionA.Data;
using Enumerable = System.Linq.Enumerable;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal class SparkplugANode : SparkplugNode
{
    [NotNull]
    private readonly NetSparkplugEdgeNodeProvider _edgeNodeProvider;
    public SparkplugANode(SparkplugSpecificationVersion specificationVersion,
        [NotNull] NetSparkplugEdgeNodeProvider edgeNodeProvider) :
        base(Enumerable.Empty<KuraMetric>(), specificationVersion, 
            (metrics => new VersionADynamicKnownMetricStorage(metrics, null, false)))
    {
        _edgeNodeProvider = edgeNodeProvider;
    }

    /// <summary>
    /// The builder passes through the edge node provider first, so its keep-alive setting is in the
    /// options that the SDK base builds.
    /// </summary>
    protected override MqttClientOptions BuildMqttClientOptions([NotNull] MqttClientOptionsBuilder builder)
    {
        var finalBuilder = _edgeNodeProvider.ModifyMqttClientOptionsBuilder(builder);
        return base.BuildMqttClientOptions(finalBuilder);
    }
}
