/*
 * Declares the provider contract an edge node uses to publish node and device births, data and
 * device deaths; every publish method is annotated ThrowsNothing and reports failure by returning
 * an exception, or null.
 */
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This interface is provided by the Sparkplug communication layer of the EasySparkplug component.
    /// </summary>
    internal interface ISparkplugEdgeNodeProvider : ISparkplugComponentProvider
    {
        [NotNull, ThrowsNothing]
        string EdgeNodeId { get; }

        [NotNull, ThrowsNothing]
        string GroupId { get; }
        /// <summary>
        /// Unlike EdgeNodeId and GroupId, this identifier can also be set.
        /// </summary>
        [NotNull, ThrowsNothing]
        string PrimaryHostId { get; set; }

        [CanBeNull, ThrowsNothing]
        global::System.Exception PublishDeviceBirth([NotNull] string deviceId, [NotNull] SparkplugPayload payload);

        /// <summary>
        /// deviceId may be null here, unlike in the device birth and death methods.
        /// </summary>
        [CanBeNull, ThrowsNothing]
        global::System.Exception PublishData([CanBeNull] string deviceId, [NotNull] SparkplugPayload payload, bool lastDataOnly,
            SparkplugMetricIdentificationMode metricIdentificationMode);

        [CanBeNull,ThrowsNothing]
        global::System.Exception PublishDeviceDeath([NotNull] string deviceId);

        [CanBeNull,ThrowsNothing]
        global::System.Exception PublishNodeBirth([NotNull] SparkplugPayload payload);
    }
}
