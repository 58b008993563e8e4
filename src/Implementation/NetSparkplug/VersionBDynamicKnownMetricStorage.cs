using System.Collections.Generic;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

using BriviNex.BaseLib.Collections.Generic.Extensions;

using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB.Data;

/// <summary>
/// A dynamic enumeration of known metrics, using the SparkplugNet VersionB component.
/// </summary>
#if SPARKPLUGNET_INTERNALS_VISIBLE
    public
#else
    internal
#endif
    class VersionBDynamicKnownMetricStorage : DynamicKnownMetricStorage<Metric>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="VersionBDynamicKnownMetricStorage" /> class.
    /// </summary>
    /// <param name="knownMetrics">An enumeration of known metrics that are known ahead of time.</param>
    /// <param name="logger">A logger.</param>
    /// <param name="isApplication">A flag indicating if the storage is for an application.</param>
    public VersionBDynamicKnownMetricStorage([NotNull] IEnumerable<Metric> knownMetrics,
        ILogger<SparkplugBase<Metric>.KnownMetricStorage>? logger, bool isApplication)
        : base(knownMetrics, logger, isApplication)
    {
    }
    
    /// <summary>
    /// A thread-static field for the metric identification mode.
    /// </summary>
    [global::System.ThreadStatic] public static SparkplugMetricIdentificationMode ThreadMetricIdentificationMode;
    
    /// <inheritdoc />
    public override IEnumerable<Metric> FilterMetrics(IEnumerable<Metric> metrics,
        string groupIdentifier, string edgeNodeIdentifier, string? deviceIdentifier,
        SparkplugMessageType sparkplugMessageType)
    {
        var metricsToReturn = new List<Metric>();
        bool shouldReceiveMetrics = sparkplugMessageType is SparkplugMessageType.NodeBirth or SparkplugMessageType.NodeDeath or
            SparkplugMessageType.DeviceBirth or SparkplugMessageType.DeviceDeath or
            SparkplugMessageType.NodeData or SparkplugMessageType.DeviceData;
        bool shouldSendMetrics = sparkplugMessageType is SparkplugMessageType.DeviceCommand or SparkplugMessageType.NodeCommand;
        bool shouldClearMetrics = sparkplugMessageType is SparkplugMessageType.DeviceBirth or SparkplugMessageType.NodeBirth;

        var (shouldProcessIncomingMetrics, shouldProcessOutgoingMetrics) = IsApplication == true
            ? (shouldReceiveMetrics, shouldSendMetrics)
            : (shouldSendMetrics, shouldReceiveMetrics);
        
        var key = (groupIdentifier, edgeNodeIdentifier, deviceIdentifier);
        if (!_aliasManagerDictionary.TryGetValue(key, out var aliasManager))
        {
            aliasManager = new SparkplugAliasManager();
            _aliasManagerDictionary.AddNew(key, aliasManager);
        }
        GetAliasManagerParameters(key, out var metricIdentificationMode);
        aliasManager.MetricIdentificationMode = metricIdentificationMode;
        
        if (shouldClearMetrics == true)
        {
            aliasManager.ClearMetrics();
        }

        if (shouldProcessIncomingMetrics == true)
        {
            foreach (Metric metric in metrics)
            {
                var name = metric.Name;
                var alias = metric.Alias;
                if (aliasManager.ReceiveMetric(ref name, ref alias) == false)
                {
                    continue;
                }

                metric.Name = name;
                metric.Alias = alias;
                metricsToReturn.Add(metric);
            }
        }
        
        if (shouldProcessOutgoingMetrics == true)
        {
            foreach (Metric metric in metrics)
            {
                var name = metric.Name;
                var alias = metric.Alias;
                bool okSend = aliasManager.SendMetric(shouldClearMetrics, ref name, ref alias);
                if (okSend == false)
                {
                    continue;
                }
                metric.Name = name;
                metric.Alias = alias;
                metricsToReturn.Add(metric);
            }
        }

        return metricsToReturn;
    }
    
    [JetBrains.Annotations.NotNull] private readonly Dictionary<(string groupIdentifier, string edgeNodeIdentifier,
        string? deviceIdentifier), SparkplugAliasManager> _aliasManagerDictionary = new();

    void GetAliasManagerParameters(
        (string groupIdentifier, string edgeNodeIdentifier, string? deviceIdentifier) locators,
        out SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        metricIdentificationMode = ThreadMetricIdentificationMode;
    }
}
