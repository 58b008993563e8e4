using System;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This interface is the callback interface that the edge node provides to <see cref="ISparkplugEdgeNodeProvider"/> .
    /// </summary>
    internal interface ISparkplugEdgeNodeCallbacks : ISparkplugCallbacks
    {
        /// <summary>
        /// Reports a host application state message, with online or offline and its timestamp.
        /// </summary>
        void OnApplicationStatePayload(bool online, DateTime timestamp);

        /// <summary>
        /// A command for a single metric. componentType tells whether the command targets the node
        /// or a device.
        /// </summary>
        void OnCommandMetric(SparkplugComponentTypes componentType, [NotNull] string deviceId, [NotNull] string metricName,
            [NotNull] SparkplugMetricData metricData);

        /// <summary>
        /// A whole command payload, delivered without splitting it into metrics.
        /// </summary>
        void OnCommandPayload(SparkplugComponentTypes componentType, [NotNull] string deviceId, [NotNull] SparkplugPayload payload);
    }
}
