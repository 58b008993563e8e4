using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Identification;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.OperationModel;
using System;

namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// A basic Sparkplug easy consumer object.
    /// </summary>
    class BasicEasySparkplugConsumer : BasicSparkplugComponent, IEasySparkplugConsumer, IDisposable,
        IEasySparkplugNotificationEvents, IServiceProvider
    {
        /// <summary>
        /// The two managers use different offsets so that metric and payload handles fall in
        /// separate ranges. For example, the first metric handle is near 877000000 and the first
        /// payload handle near 175000000.
        /// </summary>
        [NotNull]
        private readonly HandleManager<SparkplugApplicationMetricCallbacks> _metricSubscriptionHandleManager =
                new HandleManager<SparkplugApplicationMetricCallbacks>(MetricSubscriptionHandleOffset);

        [NotNull]
        private readonly HandleManager<SparkplugApplicationPayloadCallbacks> _payloadSubscriptionHandleManager =
                new HandleManager<SparkplugApplicationPayloadCallbacks>(PayloadSubscriptionHandleOffset);

        // This is to work around the Inray OpcRouter bug where it publishes a BDSEQ metric
        private const string IncorrectInrayOpcRouterBdSeqMetricName = "BDSEQ";
        /// <summary>
        ///   Handle offset.
        /// </summary>
        private const int MetricSubscriptionHandleOffset = 877000000;
        /// <summary>
        ///   Handle offset.
        /// </summary>
        private const int PayloadSubscriptionHandleOffset = 175000000;

        /// <summary>
        /// Releases the lock taken when the subscription was made, then detaches the callbacks from
        /// their provider.
        /// </summary>
        private static void InternalUnsubscribeMetric(
                [NotNull] SparkplugApplicationMetricCallbacks applicationMetricCallbacks)
        {
            var clrApplicationProvider = applicationMetricCallbacks.ApplicationProvider;
            clrApplicationProvider.UnlockStart();
            clrApplicationProvider.UnsubscribeMetric(applicationMetricCallbacks);
        }

        private static void InternalUnsubscribePayload(
                [NotNull] SparkplugApplicationPayloadCallbacks applicationPayloadCallbacks)
        {
            var clrApplicationProvider = applicationPayloadCallbacks.ApplicationProvider;
            clrApplicationProvider.UnlockStart();
            clrApplicationProvider.UnsubscribePayload(applicationPayloadCallbacks);
        }

        /// <summary>
        /// Disposing removes every metric and payload subscription.
        /// </summary>
        public void Dispose()
        {
            this.UnsubscribeAll();
        }

        public object GetService([NotNull] Type serviceType)
        {
            return null;
        }

        /// <summary>
        /// Publishes a payload.
        /// </summary>
        /// <param name="payloadPublicationArguments">Payload publication arguments.</param>
        public void PublishPayload(SparkplugPayloadPublicationArguments payloadPublicationArguments)
        {
            // Get the application
            var application = this.GetApplicationProvider(payloadPublicationArguments.HostDescriptor);
            // Prevent the application from getting started while publishing.

            ObjectUtilities.Ignore(application.LockStart());

            // The exception is captured inside the try so that UnlockStart runs before anything is
            // thrown.
            Exception exception;
            try
            {
                exception = application.PublishPayload(payloadPublicationArguments);
            }
            finally
            {
                // Unlocks even if PublishPayload throws. This balances the LockStart above, whose
                // result is ignored.
                application.UnlockStart();
            }

            // A null result means success; any returned exception is wrapped and thrown.
            if (exception != null)
                throw BriviNex.EasySparkplug.OperationModel.SparkplugException.Create(exception);
        }

        /// <summary>
        /// Subscribes to metric notifications.
        /// </summary>
        /// <param name="metricSubscriptionArguments">Subscription arguments.</param>
        /// <returns>
        /// Subscription handle, unique for this lifetime of the <see cref="BasicEasySparkplugConsumer"/> object.
        /// </returns>
        /// <remarks>
        /// 	<para>
        /// This function does not block. When the subscription operation eventually completes, the <see cref="IEasySparkplugNotificationEvents.MetricNotificationArrived"/> event is raised.
        /// </para>
        /// 	<para>
        /// If an exceptional condition occurs, the <see cref="IEasySparkplugNotificationEvents.MetricNotificationArrived"/> event is raised
        /// with <see cref="P:BriviNex.EasySparkplug.OperationModel.EasySparkplugMetricNotificationEventArgs.Value"/> set to null, and <see cref="P:BriviNex.EasySparkplug.OperationModel.EasySparkplugMetricNotificationEventArgs.Exception"/> set to a
        /// non-null value representing this exceptional condition.
        /// </para>
        /// 	<para>
        /// There are situations when no event is raised at all. This is the case, for example, when there is a network
        /// communication problem, or the Sparkplug server ignores the subscription request. If the consuming application
        /// requires an event to be raised regardless of these conditions, it should implement a timeout mechanism.
        /// </para>
        /// </remarks>
        public int SubscribeMetric(
                BriviNex.EasySparkplug.OperationModel.EasySparkplugMetricSubscriptionArguments metricSubscriptionArguments)
        {
            // Works on a copy of the caller's arguments, so later changes by the caller do not
            // affect this subscription.
            var fixedMetricSubscriptionArguments =
                new BriviNex.EasySparkplug.OperationModel.EasySparkplugMetricSubscriptionArguments(metricSubscriptionArguments);

            // Get the application
            var clrApplicationProvider = this.GetApplicationProvider(fixedMetricSubscriptionArguments.HostDescriptor);
            // Create the application callbacks
            var clrApplicationMetricCallbacks = new SparkplugApplicationMetricCallbacks(this, clrApplicationProvider,
                    fixedMetricSubscriptionArguments);

            // Subscribe
            clrApplicationProvider.SubscribeMetric(clrApplicationMetricCallbacks, fixedMetricSubscriptionArguments);

            // If we are already started, then issue the callback with the current connected condition
            if (clrApplicationProvider.LockStart() == false)
            {
                // LockStart returned false, so nothing is postponed. The callback gets the current
                // condition here, because a condition change may already have been raised before
                // it subscribed.
                var steadyConnectedCondition = clrApplicationProvider.GetSteadyConnectedCondition();
                // The steady condition may be null, in which case no immediate notification is
                // made.
                if (steadyConnectedCondition != null)
                {
                    clrApplicationMetricCallbacks.OnConnectedConditionChanged(steadyConnectedCondition);
                }
            }

            // The handle is allocated only after the provider has registered the callbacks. A
            // notification may therefore arrive before the caller holds the handle.
            lock (this._metricSubscriptionHandleManager)
            {
                return this._metricSubscriptionHandleManager.AllocateHandle(clrApplicationMetricCallbacks);
            }
        }

        /// <summary>
        /// Subscribes to payload notifications.
        /// </summary>
        /// <param name="payloadSubscriptionArguments">Subscription arguments.</param>
        /// <returns>
        /// Subscription handle, unique for this lifetime of the <see cref="BasicEasySparkplugConsumer"/> object.
        /// </returns>
        /// <remarks>
        /// 	<para>
        /// This function does not block. When the subscription operation eventually completes, the <see cref="IEasySparkplugNotificationEvents.PayloadNotificationArrived"/> event is raised.
        /// </para>
        /// 	<para>
        /// If an exceptional condition occurs, the <see cref="IEasySparkplugNotificationEvents.PayloadNotificationArrived"/> event is raised
        /// with <see cref="P:BriviNex.EasySparkplug.OperationModel.EasySparkplugPayloadNotificationEventArgs.Value"/> set to null, and <see cref="P:BriviNex.EasySparkplug.OperationModel.EasySparkplugPayloadNotificationEventArgs.Exception"/> set to a
        /// non-null value representing this exceptional condition.
        /// </para>
        /// 	<para>
        /// There are situations when no event is raised at all. This is the case, for example, when there is a network
        /// communication problem, or the Sparkplug server ignores the subscription request. If the consuming application
        /// requires an event to be raised regardless of these conditions, it should implement a timeout mechanism.
        /// </para>
        /// </remarks>
        public int SubscribePayload(
                BriviNex.EasySparkplug.OperationModel.EasySparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
        {
            // Works on a copy of the caller's arguments, so later changes by the caller do not
            // affect this subscription.
            var fixedPayloadSubscriptionArguments =
                new BriviNex.EasySparkplug.OperationModel.EasySparkplugPayloadSubscriptionArguments(payloadSubscriptionArguments);

            // Get the application
            var clrApplicationProvider = this.GetApplicationProvider(fixedPayloadSubscriptionArguments.HostDescriptor);
            // Create the application callbacks
            var clrApplicationPayloadCallbacks = new SparkplugApplicationPayloadCallbacks(this, clrApplicationProvider,
                    fixedPayloadSubscriptionArguments);

            // Subscribe
            clrApplicationProvider.SubscribePayload(clrApplicationPayloadCallbacks, fixedPayloadSubscriptionArguments);

            // If we are already started, then issue the callback with the current connected condition
            if (clrApplicationProvider.LockStart() == false)
            {
                // Same immediate report as for metric subscriptions, given when the provider does
                // not postpone its start.
                var steadyConnectedCondition = clrApplicationProvider.GetSteadyConnectedCondition();
                if (steadyConnectedCondition != null)
                {
                    clrApplicationPayloadCallbacks.OnConnectedConditionChanged(steadyConnectedCondition);
                }
            }

            lock (this._payloadSubscriptionHandleManager)
            {
                return this._payloadSubscriptionHandleManager.AllocateHandle(clrApplicationPayloadCallbacks);
            }
        }

        /// <summary>
        /// Unsubscribes all metric subscriptions.
        /// </summary>
        public void UnsubscribeAllMetrics()
        {
            lock (this._metricSubscriptionHandleManager)
            {
                // Each subscription is detached before all handles are freed, and this happens
                // under the same lock, so no new handle can join midway.
                this._metricSubscriptionHandleManager.GetObjectDictionary().Values.ForAll(
                        InternalUnsubscribeMetric);
                this._metricSubscriptionHandleManager.FreeAllHandles();
            }
        }

        /// <summary>
        /// Unsubscribes all payload subscriptions.
        /// </summary>
        public void UnsubscribeAllPayloads()
        {
            lock (this._payloadSubscriptionHandleManager)
            {
                this._payloadSubscriptionHandleManager.GetObjectDictionary().Values.ForAll(
                        InternalUnsubscribePayload);
                this._payloadSubscriptionHandleManager.FreeAllHandles();
            }
        }

        /// <summary>
        /// Unsubscribes a metric subscription.
        /// </summary>
        public void UnsubscribeMetric(int metricSubscriptionHandle)
        {
            SparkplugApplicationMetricCallbacks clrApplicationMetricCallbacks;
            lock (this._metricSubscriptionHandleManager)
            {
                // The handle is looked up and freed under the lock, but the provider is detached
                // outside it. This keeps provider callbacks from running while the handle lock is
                // held.
                // An unknown handle is fine (see IEasySparkplugConsumer.UnsubscribeMetric).
                if (!this._metricSubscriptionHandleManager.GetObjectDictionary()
                        .TryGetValue(metricSubscriptionHandle, out clrApplicationMetricCallbacks))
                    return;
                this._metricSubscriptionHandleManager.FreeExistingHandle(metricSubscriptionHandle);
            }
            InternalUnsubscribeMetric(clrApplicationMetricCallbacks);
        }

        /// <summary>
        /// Unsubscribes a payload subscription.
        /// </summary>
        public void UnsubscribePayload(int payloadSubscriptionHandle)
        {
            SparkplugApplicationPayloadCallbacks clrApplicationPayloadCallbacks;
            lock (this._payloadSubscriptionHandleManager)
            {
                // Same order as the metric case: free the handle under the lock, then detach
                // outside it.
                if (!this._payloadSubscriptionHandleManager.GetObjectDictionary()
                        .TryGetValue(payloadSubscriptionHandle, out clrApplicationPayloadCallbacks))
                    return;
                this._payloadSubscriptionHandleManager.FreeExistingHandle(payloadSubscriptionHandle);
            }
            InternalUnsubscribePayload(clrApplicationPayloadCallbacks);
        }

        /// <summary>
        /// Raises the <see cref="IEasySparkplugNotificationEvents.MetricNotificationArrived"/> event.
        /// </summary>
        /// <param name="eventArgs">An <see cref="BriviNex.EasySparkplug.OperationModel.EasySparkplugMetricNotificationEventArgs"/> which contains the event data.</param>
        /// <remarks>
        /// This method also allows derived classes to handle the event without attaching a delegate. This is the preferred
        /// technique for handling the event in derived classes.
        /// </remarks>
        /// <seealso cref="OnMetricNotificationArrived"/>
        protected internal override void RaiseMetricNotification(EasySparkplugMetricNotificationEventArgs eventArgs)
        {
            // Notifications for a metric named exactly "BDSEQ" are dropped. The comparison is
            // ordinal and case-sensitive.
            if (eventArgs.MetricName == IncorrectInrayOpcRouterBdSeqMetricName)
                return; // workaround for Inray OpcRouter bug

            base.RaiseMetricNotification(eventArgs);
        }

        /// <summary>
        /// Raises the <see cref="IEasySparkplugNotificationEvents.PayloadNotificationArrived"/> event.
        /// </summary>
        /// <param name="eventArgs">An <see cref="BriviNex.EasySparkplug.OperationModel.EasySparkplugPayloadNotificationEventArgs"/> which contains the event data.</param>
        /// <remarks>
        /// This method also allows derived classes to handle the event without attaching a delegate. This is the preferred
        /// technique for handling the event in derived classes.
        /// </remarks>
        /// <seealso cref="OnPayloadNotificationArrived"/>
        protected internal override void RaisePayloadNotification(EasySparkplugPayloadNotificationEventArgs eventArgs)
        {
            // A null payload, or one without the "BDSEQ" metric, is passed through unchanged.
            if (eventArgs.Payload?.MetricDataDictionary.ContainsKey(IncorrectInrayOpcRouterBdSeqMetricName) == true)
            {
                // workaround for Inray OpcRouter bug
                var fixedPayload =
                    new SparkplugPayload(eventArgs.Payload,
                        name => name != IncorrectInrayOpcRouterBdSeqMetricName);
                // not elegant, but creating a new eventArgs instead of overwriting the existing
                var fixedEventArgs = new EasySparkplugPayloadNotificationEventArgs(eventArgs){Payload = fixedPayload};
                // The copied arguments carry a payload filtered to exclude "BDSEQ"; the caller's
                // event args are not modified.
                base.RaisePayloadNotification(fixedEventArgs);
            }
            else
            {
                base.RaisePayloadNotification(eventArgs);
            }
        }

        /// <summary>
        /// Returns the application provider from the <see cref="SparkplugHostDescriptor" />,
        /// or a failing provider if the application cannot be obtained.
        /// </summary>
        /// <param name="hostDescriptor">The host descriptor.</param>
        /// <returns>Application provider.</returns>
        [NotNull]
        [ThrowsNothing]
        private ISparkplugApplicationProvider GetApplicationProvider(
            [NotNull] SparkplugHostDescriptor hostDescriptor)
        {
            // Creation failures never leave this method; they become a failing provider instead.
            try
            {
                return Infrastructure.FindOrCreateHostApplication(hostDescriptor);
            }
            catch (SparkplugException exception)
            {
                // Keeps the inner exception as the stored cause, which is what later publications
                // and conditions report. Only SparkplugException is caught; other exceptions
                // propagate.
                return new FailingSparkplugApplicationProvider(hostDescriptor.HostId, exception.InnerException);
            }
        }
    }
}
