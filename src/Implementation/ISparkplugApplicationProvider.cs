using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This interface is provided by the Sparkplug communication layer of the EasySparkplug component.
    /// </summary>
    internal interface ISparkplugApplicationProvider : ISparkplugComponentProvider
    {
        /// <summary>
        /// Identifies this host application in the Sparkplug system.
        /// </summary>
        [NotNull]
        string HostId { get; }

        /// <summary>
        /// Whether this host acts as the primary host application.
        /// </summary>
        bool IsPrimary { get; set; }
        /// <summary>
        /// Time allowed for a rebirth request; the unit is not stated by this interface.
        /// </summary>
        int RebirthRequestTimeout { get; set; }
        /// <summary>
        /// When set, data from a component whose birth has not been seen leads to a rebirth
        /// request.
        /// </summary>
        bool RequestRebirthOnDataWithoutBirth { get; set; }

        /// <summary>
        /// Propose (in a non-blocking way) the runtime to set the "start lock" (i.e. lock the runtime from being started).
        /// Does nothing, if the start lock has been already taken by this object.
        /// </summary>
        /// <returns>
        /// True if the proposal has been successfully accepted. False if the proposal has been rejected. In that case,
        /// the caller is supposed to finish (stop) the object, to prevent deadlock. [That will have unlocked the runtime
        /// if it was locked, and will have taken back any locks that the object would have taken again upon its finish.]
        /// </returns>
        bool LockStart();

        /// <summary>
        /// Returns the failure as an exception instead of throwing it; null means the publication
        /// succeeded.
        /// </summary>
        [CanBeNull]
        global::System.Exception PublishPayload([NotNull] SparkplugPayloadPublicationArguments payloadPublicationArguments);

        /// <summary>
        /// The callbacks object is the key that UnsubscribeMetric later uses to remove this
        /// subscription.
        /// </summary>
        void SubscribeMetric([NotNull] ISparkplugApplicationMetricCallbacks applicationMetricCallbacks,
            [NotNull] SparkplugMetricSubscriptionArguments metricSubscriptionArguments);

        /// <summary>
        /// The callbacks object is the key that UnsubscribePayload later uses to remove this
        /// subscription.
        /// </summary>
        void SubscribePayload([NotNull] ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks,
            [NotNull] SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments);

        /// <summary>
        /// Release (in a non-blocking way) the lock that was previously proposed (in <see cref="LockStart"/>) from the runtime.
        /// The object may again become in the state that any newly-taken start lock (by LockStart() or otherwise) will prevent
        /// from the object to start.
        /// The proposition need not be successful, that is not fault of the caller.
        /// Does nothing, if the item has been already stopped.
        /// </summary>
        /// <returns>
        /// True if the unlocking has been successful.
        /// </returns>
        bool UnlockStart();

        /// <summary>
        /// Removes the metric subscriptions made with this callbacks object.
        /// </summary>
        void UnsubscribeMetric([NotNull] ISparkplugApplicationMetricCallbacks applicationMetricCallbacks);
        /// <summary>
        /// Removes the payload subscriptions made with this callbacks object.
        /// </summary>
        void UnsubscribePayload([NotNull] ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks);
    }
}
