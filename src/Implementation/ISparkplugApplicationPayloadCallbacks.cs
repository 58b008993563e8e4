using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This interface is the callback interface that the application provides to <see cref="ISparkplugApplicationProvider"/> .
    /// </summary>
    internal interface ISparkplugApplicationPayloadCallbacks : ISparkplugCallbacks
    {
        /// <summary>
        /// Reports a whole birth payload, without splitting it into metrics.
        /// </summary>
        void OnBirth(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId, [NotNull] SparkplugPayload payload);

        /// <summary>
        /// Reports a whole data payload.
        /// </summary>
        void OnData(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId, [NotNull] SparkplugPayload payload);

        /// <summary>
        /// Reports the death of an edge node or device; a death carries no payload here.
        /// </summary>
        void OnDeath(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string deviceId);
    }
}
