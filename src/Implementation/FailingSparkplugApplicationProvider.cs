using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.System;

namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// Application provider that stands in when a host application cannot be created; every
    /// publication reports the stored exception, and subscribers only ever see a failed connected
    /// condition.
    /// </summary>
    internal sealed class FailingSparkplugApplicationProvider : FailingSparkplugComponentProvider,
            ISparkplugApplicationProvider
    {
        public bool IsPrimary { get; set; } = true;
        public bool RequestRebirthOnDataWithoutBirth { get; set; } = true;

        /// <summary>
        /// Compares by reference, so two callback objects that compare equal still count as
        /// separate subscribers.
        /// </summary>
        [ItemNotNull, NotNull]
        private readonly HashSet<ISparkplugCallbacks> _callbackSet =
                new HashSet<ISparkplugCallbacks>(
                        BriviNex.BaseLib.Collections.Generic.Internal.ReferenceEqualityComparer<ISparkplugCallbacks>.Default);

        /// <summary>
        /// Only the exception is null-checked here; the host ID is stored as given.
        /// </summary>
        public FailingSparkplugApplicationProvider([NotNull] string hostId, [NotNull] Exception exception)
            : base(Check.PassThroughNonNull(exception, nameof(exception)))
        {
            HostId = hostId;
        }

        public string HostId { get; }

        /// <summary>
        /// Milliseconds; 60000 is one minute.
        /// </summary>
        private int _rebirthRequestTimeout = EasySparkplugHostApplication.DefaultRebirthRequestTimeout;

        /// <summary>
        /// Gets or sets the timeout for requesting BIRTHs from other EoNs.
        /// </summary>
        /// <value>
        /// The rebirth request timeout.
        /// </value>
        public int RebirthRequestTimeout
        {
            get => _rebirthRequestTimeout;
            set
            {
                // Validation runs before assignment, so a rejected value leaves the previous
                // timeout in place.
                TimeoutUtilities.ValidateTimeout(value, nameof(value));
                _rebirthRequestTimeout = value;
            }
        }

        /// <summary>
        /// Locks this object so that its start request is postponed until <see cref="UnlockStart"/> is invoked.
        /// </summary>
        /// <returns>False if the start is not to be postponed; true otherwise.</returns>
        public bool LockStart()
        {
            // There is no real start to postpone. Callers that get false go on to read the steady
            // connected condition at once.
            return false; // never postpone - we are failing
        }

        /// <summary>
        /// Returns the error rather than throwing it. A stopped provider reports "not started"
        /// first, and only a started one returns the stored exception.
        /// </summary>
        public Exception PublishPayload(SparkplugPayloadPublicationArguments payloadPublicationArguments)
        {
            lock (Serialize)
            {
                if (!IsStarted)
                {
                    return SparkplugEngine.CreateApplicationNotStartedException();
                }

                return Exception;
            }
        }

        public override void Start()
        {
            lock (Serialize)
            {
                base.Start();
                // Runs after the base start, so subscribers are told of the failure once IsStarted
                // is true and the Starting event has been raised.
                _callbackSet.ForAll(callbacks => callbacks.OnConnectedConditionChanged(ConnectedCondition));
            }
        }

        public override void Stop()
        {
            lock (Serialize)
            {
                // Runs before the base stop, so subscribers are told while IsStarted is still
                // true. They receive the same failure condition, not a success.
                _callbackSet.ForAll(callbacks => callbacks.OnConnectedConditionChanged(ConnectedCondition));
                base.Stop();
            }
        }

        public void SubscribeMetric(ISparkplugApplicationMetricCallbacks applicationMetricCallbacks,
                SparkplugMetricSubscriptionArguments metricSubscriptionArguments)
        {
            lock (Serialize)
            {
                // Metric and payload callbacks share one set, so start and stop reach both kinds
                // of subscriber.
                _callbackSet.AddNew(applicationMetricCallbacks);
            }
        }

        public void SubscribePayload(ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks,
                SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
        {
            lock (Serialize)
            {
                _callbackSet.AddNew(applicationPayloadCallbacks);
            }
        }

        /// <summary>
        /// Unlocks this object so that its start request may resume.
        /// </summary>
        /// <returns>
        /// False if the unlocking did not actually cause the object to proceed;
        /// true otherwise.
        /// </returns>
        /// <remarks>
        /// Call this function once for each successful (i.e. returning true) call
        /// to <see cref="LockStart"/> function.
        /// </remarks>
        public bool UnlockStart()
        {
            // Matches LockStart, which never takes a lock, so there is nothing to release.
            return false; // never internally unlock
        }

        public void UnsubscribeMetric(ISparkplugApplicationMetricCallbacks applicationMetricCallbacks)
        {
            lock (Serialize)
            {
                // Metric and payload callbacks live in the same set, so removal goes by reference
                // regardless of kind.
                _callbackSet.RemoveExisting(applicationMetricCallbacks);
            }
        }

        public void UnsubscribePayload(ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks)
        {
            lock (Serialize)
            {
                _callbackSet.RemoveExisting(applicationPayloadCallbacks);
            }
        }
    }
}
