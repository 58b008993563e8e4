/*
 * Defines the per-metric callbacks an application registers with ISparkplugApplicationProvider
 * through SubscribeMetric, alongside the connected-condition callback inherited from
 * ISparkplugCallbacks.
 */
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This interface is the callback interface that the application provides to <see cref="ISparkplugApplicationProvider"/> .
    /// </summary>
    internal interface ISparkplugApplicationMetricCallbacks : ISparkplugCallbacks
    {
        /// <summary>
        /// Each metric is identified by component type, group, edge node, device and metric name,
        /// and a birth also carries metadata and metric data.
        /// </summary>
        void OnBirth(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [NotNull] string metricName, [NotNull] SparkplugMetadata metadata, [NotNull] SparkplugMetricData metricData);

        /// <summary>
        /// Takes the same arguments as OnBirth, for a metric update.
        /// </summary>
        void OnData(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [NotNull] string metricName, [NotNull] SparkplugMetadata metadata, [NotNull] SparkplugMetricData metricData);

        /// <summary>
        /// Death passes only the identifying names, with no metadata or data.
        /// </summary>
        void OnDeath(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [NotNull] string metricName);
    }
}
