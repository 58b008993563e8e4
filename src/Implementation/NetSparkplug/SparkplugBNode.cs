/*
 * Payload B edge node for the SparkplugNet SDK. It starts with no known metrics and uses version B
 * dynamic storage flagged as not an application.
 */
using JetBrains.Annotations;
using MQTTnet;
using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB;
using SparkplugNet.VersionB.Data;
using Enumerable = System.Linq.Enumerable;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal class SparkplugBNode : SparkplugNode
{
    [NotNull]
    private readonly NetSparkplugEdgeNodeProvider _edgeNodeProvider;

    public SparkplugBNode(SparkplugSpecificationVersion specificationVersion,
        [NotNull] NetSparkplugEdgeNodeProvider edgeNodeProvider) :
        base(Enumerable.Empty<Metric>(), specificationVersion, 
            (metrics => new VersionBDynamicKnownMetricStorage(metrics, null, false)))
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
