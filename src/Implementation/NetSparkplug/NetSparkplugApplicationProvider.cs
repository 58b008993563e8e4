using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.Generic.Internal;
using BriviNex.BaseLib.Collections.Generic.Utilities;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading;
using BriviNex.BaseLib.Threading.Tasks.Extensions;
using BriviNex.BaseLib.Timing;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.System;
using SparkplugNet.VersionB.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
    #region Class NetSparkplugApplicationProvider

    /// <summary>
    /// Application components provider based on the MQTTnet/SparkplugNet SDKs.
    /// </summary>
    internal class NetSparkplugApplicationProvider : NetSparkplugComponentProvider, ISparkplugApplicationProvider
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public NetSparkplugApplicationProvider([NotNull] string hostId, SparkplugVersions sparkplugVersion, [NotNull] IServiceProvider serviceProvider)
            : base(sparkplugVersion, Check.PassThroughNonNull(serviceProvider, nameof(serviceProvider)))
        {
            HostId = hostId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// ID to determine the host application instance identification to be published to the broker
        /// to indicate that it is currently running.
        /// </summary>
        /// 
        /// <value>
        /// Host application UID.
        /// </value>
        /// 
        /// <remarks>
        /// The application is an MQTT client, and thus uses a UID as its MQTT client ID.
        /// </remarks>
        public string HostId { get; }

        /// <summary>
        /// Determines whether the application is (or should be) the primary host application.
        /// </summary>
        /// 
        /// <value>
        /// <c>true</c> if this is the primary host application; otherwise, <c>false</c>.
        /// </value>
        /// 
        /// <remarks>
        /// If the value is true, then states are published and a "well-known topic" is used for
        /// the birth/death certificates.
        /// </remarks>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Determines whether to request a rebirth of the Edge Node of a Device, upon receiving
        /// a <c>DataReceivedCallback</c> while no corresponding BIRTH certificate has been published yet.
        /// </summary>
        /// 
        /// <value>
        /// <c>true</c> to request a rebirth (default); otherwise, <c>false</c>.
        /// </value>
        public bool RequestRebirthOnDataWithoutBirth { get; set; } = true;

        /// <summary>
        /// Specifies how long to wait between two rebirth requests.
        /// </summary>
        /// 
        /// <value>
        /// Number of milliseconds between two rebirth requests. When setting this to 0 or below, rebirth is requested
        /// on every received data. The default is 60000 milliseconds (i.e. 1 minute).
        /// </value>
        public int RebirthRequestTimeout
        {
            get { return _rebirthRequestTimeout; }
            set { _rebirthRequestTimeout = value; }
        }

        #endregion

        #region Methods

        #region Methods related to ILockableStartable

        /// <summary>
        /// Locks the component into the started state (either already started or just to be started).
        /// </summary>
        /// <returns>
        /// <c>true</c> if the state was changed by this call; otherwise <c>false</c> (i.e. it was locked before).
        /// </returns>
        public bool LockStart()
        {
            return false;
        }

        /// <summary>
        /// Unlocks the component from the fixed state.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the state was changed by this call; otherwise <c>false</c> (i.e. it was not locked before).
        /// </returns>
        public bool UnlockStart()
        {
            return false;
        }

        #endregion

        #region Methods related to ISparkplugApplicationProvider

        /// <summary>
        /// Publishes the specified metrics under the same device.
        /// </summary>
        /// <param name="payloadPublicationArguments">Structure with publication arguments.</param>
        /// <returns><c>Exception</c> object (use <c>TryCatch</c> to get the actual exception, such as <c>SparkplugExpectedException</c>) in case of an error; otherwise <c>null</c>.</returns>
        public Exception PublishPayload(
            SparkplugPayloadPublicationArguments payloadPublicationArguments)
        {
            // Checks run in this order so a stopped component reports that it is not started
            // rather than a connection error.
            if (!IsStarted)
                return SparkplugEngine.CreateApplicationNotStartedException();

            // Wait for connection
            var exception = WaitForConnection(ConnectionParameters.PublishConnectionTimeout);
            if (exception != null)
                return exception;

            var metricRecords =
                NetSparkplugUtilities.MetricRecordsFromPayload(
                    (name, type, value) => NetSparkplugApplicationRecord.CreateMetricRecord(name, type, value),
                    payloadPublicationArguments.Payload,
                    payloadPublicationArguments.PublishLastDataOnly,
                    includeMetadataAndDefineTemplates: false,
                    includeProperties: false);

            // Publish the commands
            Task task;
            try
            {
                // A component type other than Edge Node or Device makes InternalPublishCommand
                // return null.
                task = InternalPublishCommand(metricRecords, payloadPublicationArguments);
            }
            catch (Exception sdkException)
            {
                return SparkplugEngine.CreateUnexpectedSdkExceptionException(sdkException);
            }
            if (task is null)
                return new InvalidEnumArgumentException(nameof(payloadPublicationArguments.ComponentType),
                    (int)payloadPublicationArguments.ComponentType, typeof(SparkplugComponentTypes));

            // The call blocks until the SDK finishes the publish; SDK failures are wrapped, while
            // synchronous throws above become unexpected-SDK exceptions.
            exception = task.TryWait();
            if (exception != null)
                return SparkplugEngine.CreateExceptionFromSdkException("PublishPayload", exception);

            return null;
        }

        /// <summary>
        /// Subscribes the specified application metric callbacks, subject to the specified
        /// filtering arguments. The <c>OnDeath</c> callback of the subscribed object is invoked
        /// synchronously to deliver in-simulation metric death certificates.
        /// </summary>
        /// <param name="applicationMetricCallbacks">Application metric callback object to be called on certificates/data.</param>
        /// <param name="metricSubscriptionArguments">Structure with the subscription filtering arguments.</param>
        public void SubscribeMetric(
            ISparkplugApplicationMetricCallbacks applicationMetricCallbacks,
            SparkplugMetricSubscriptionArguments metricSubscriptionArguments)
        {
            // Replaying stored births and adding the subscription happen under one lock, so no
            // birth arriving in between can be missed or delivered twice.
            lock (_serializeSubscriptionsAndBirthManagement)
            {
                // Deliver previously updated births
                foreach (var keyValuePair in FindUpdatedBirthPayloads(metricSubscriptionArguments))
                {
                    var (componentType, groupId, edgeNodeId, deviceId) = keyValuePair.Key;
                    foreach (var payloadElementPair in keyValuePair.Value.PayloadElementCollection)
                    {
                        var metricPath = payloadElementPair.Key;
                        var payloadElement = payloadElementPair.Value;
                        var metricData = payloadElement.MetricData;
                        // Historical and transient filtering is applied per metric here because
                        // the replayed payload is not prefiltered by those flags.
                        if (metricSubscriptionArguments.Match(metricData.IsHistorical, metricData.IsTransient))
                        {
                            var metadata = payloadElement.Metadata ?? SparkplugMetadata.Null;
                            applicationMetricCallbacks.OnBirth(componentType, groupId, edgeNodeId, deviceId, metricPath, metadata, metricData);
                        }
                    }
                }

                // Add subscription
                _metricSubscriptionDictionary
                    .AddNew(applicationMetricCallbacks, metricSubscriptionArguments);
            }
        }

        /// <summary>
        /// Subscribes the specified application payload callbacks, subject to the specified
        /// filtering arguments. The <c>OnDeath</c> callback of the subscribed object is invoked
        /// synchronously to deliver in-simulation payload death certificates.
        /// </summary>
        /// <param name="applicationPayloadCallbacks">Application payload callback object to be called on certificates/data.</param>
        /// <param name="payloadSubscriptionArguments">Structure with the subscription filtering arguments.</param>
        public void SubscribePayload(
            ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks,
            SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
        {
            lock (_serializeSubscriptionsAndBirthManagement)
            {
                // Deliver previously updated births
                foreach (var keyValuePair in FindUpdatedBirthPayloads(payloadSubscriptionArguments))
                {
                    applicationPayloadCallbacks.OnBirth(
                        keyValuePair.Key.Item1,
                        keyValuePair.Key.Item2,
                        keyValuePair.Key.Item3,
                        keyValuePair.Key.Item4,
                        keyValuePair.Value);
                }

                // Add subscription
                _payloadSubscriptionDictionary
                    .AddNew(applicationPayloadCallbacks, payloadSubscriptionArguments);
            }
        }

        /// <summary>
        /// Unsubscribes the application metric callbacks.
        /// </summary>
        /// <param name="applicationMetricCallbacks">Application metric callback object to be unsubscribed.</param>
        public void UnsubscribeMetric(ISparkplugApplicationMetricCallbacks applicationMetricCallbacks)
        {
            // Subscriptions are keyed by reference, so only the exact object passed to subscribe
            // is removed.
            lock (_serializeSubscriptionsAndBirthManagement)
                _metricSubscriptionDictionary.RemoveExisting(applicationMetricCallbacks);
        }

        /// <summary>
        /// Unsubscribes the application payload callbacks.
        /// </summary>
        /// <param name="applicationPayloadCallbacks">Application payload callback object to be unsubscribed.</param>
        public void UnsubscribePayload(ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks)
        {
            lock (_serializeSubscriptionsAndBirthManagement)
                _payloadSubscriptionDictionary.RemoveExisting(applicationPayloadCallbacks);
        }

        #endregion

        #endregion

        #region Protected properties

        /// <summary>
        /// Component record as a strongly-typed object.
        /// </summary>
        /// 
        /// <value>
        /// Component record, or a <c>null</c> reference if it cannot be returned.
        /// </value>
        [CanBeNull]
        protected NetSparkplugApplicationRecord NetSparkplugApplicationRecord
        {
            get { return (NetSparkplugApplicationRecord)NetSparkplugComponentRecord; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// When overridden in the derived class, creates component-specific record (i.e. instance of the component).
        /// </summary>
        /// <remarks>
        /// This method is called by the base class on component start.
        /// </remarks>
        protected override NetSparkplugComponentRecord CreateComponentRecord()
        {
            var connectionDescriptor = SystemDescriptor.ConnectionDescriptor;
            // The A payload format is used only when A alone is requested; B, or both together,
            // selects the B format.
            if (SparkplugVersion.HasFlag(SparkplugVersions.PayloadA) && !SparkplugVersion.HasFlag(SparkplugVersions.PayloadB))
            {
                var sparkplugNetApplication = new SparkplugAApplication(SdkSparkplugSpecificationVersion, this);
                return new NetSparkplugAApplicationRecord(
                    connectionDescriptor,
                    ConnectionParameters,
                    this,
                    sparkplugNetApplication);
            }
            else
            {
                // Default.
                var sparkplugNetApplication = new SparkplugBApplication(SdkSparkplugSpecificationVersion, this);
                return new NetSparkplugBApplicationRecord(
                    connectionDescriptor,
                    ConnectionParameters,
                    this,
                    sparkplugNetApplication);
            }
        }

        /// <summary>
        /// Called when the <see cref="ConnectedCondition"/> has changed.
        /// </summary>
        /// <param name="oldValue">The previous value.</param>
        protected override void OnConnectedConditionChanged(ConnectedCondition oldValue)
        {
            base.OnConnectedConditionChanged(oldValue);

            // Stored births are dropped on disconnect because node state cannot be trusted after
            // reconnecting; nodes must announce themselves again.
            if (ConnectedCondition.ConnectionState == ConnectionState.Disconnected)
            {
                lock (_serializeSubscriptionsAndBirthManagement)
                    _updatedBirthPayloadDictionary.Clear();
            }

            // The event is set while the state is steady, so WaitForConnection blocks only while
            // connecting, and wakes up both when the connection is established and when it fails.
            if (ConnectedCondition.ConnectionState.IsSteady())
                _connectedEvent.Set();
            else
                _connectedEvent.Reset();

            // Send the new connected condition
            var connectedCondition = ConnectedCondition;

            // Subscribers are notified under the lock, so a callback that subscribes or
            // unsubscribes from another thread waits until the notifications finish.
            lock (_serializeSubscriptionsAndBirthManagement)
            {
                foreach (var payloadCallbacks in _payloadSubscriptionDictionary.Keys)
                    payloadCallbacks.OnConnectedConditionChanged(connectedCondition);
                foreach (var metricCallbacks in _metricSubscriptionDictionary.Keys)
                    metricCallbacks.OnConnectedConditionChanged(connectedCondition);
            }
        }

        #endregion

        #region Internal methods

        internal void ProcessBirthReceivedCallback(
            SparkplugComponentTypes componentType,
            ulong? sdkPayloadTimestamp,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [NotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords)
        {
            // The payload is built outside the lock to keep the locked section short; the stored
            // object is then shared with data updates that mutate it in place.
            var updatedBirthPayload = NetSparkplugUtilities.PayloadFromMetricRecords(sdkPayloadTimestamp, metricRecords, null);

            lock (_serializeSubscriptionsAndBirthManagement)
            {
                // Keep track of the last known BIRTH certificate
                _updatedBirthPayloadDictionary[(componentType, groupId, edgeNodeId, deviceId)] = updatedBirthPayload;

                // Remove from "requested rebirth" dictionary
                _rebirthRequestTickCountDictionary.Remove((componentType, groupId, edgeNodeId, deviceId));
                // Note we are calling the generic function.
                ProcessReceivedCallback(
                    componentType, sdkPayloadTimestamp, groupId, edgeNodeId, deviceId, metricRecords, updatedBirthPayload,
                    (payloadCallbacks, payload) =>
                        payloadCallbacks.OnBirth(componentType, groupId, edgeNodeId, deviceId, payload),
                    (metricCallbacks, metricName, metadata, metricData) =>
                        metricCallbacks.OnBirth(componentType, groupId, edgeNodeId, deviceId, metricName, metadata, metricData)
                );
            }
        }

        internal void ProcessDataReceivedCallback(
            SparkplugComponentTypes componentType,
            ulong? sdkPayloadTimestamp,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [NotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords)
        {
            var id = (componentType, groupId, edgeNodeId, deviceId);

            lock (_serializeSubscriptionsAndBirthManagement)
            {
                // Update the last known BIRTH certificate with the newly arrived data
                if (_updatedBirthPayloadDictionary.TryGetValue(id, out var updatedBirthPayload))
                {
                    // Only metrics named in the stored birth are taken from the data, so a metric
                    // never announced in a birth cannot enter the tracked state.
                    var payload = NetSparkplugUtilities.PayloadFromMetricRecords(sdkPayloadTimestamp, metricRecords, updatedBirthPayload.MetricNames);
                    foreach (var keyValuePair in payload.PayloadElementCollection)
                    {
                        var metricPath = keyValuePair.Key;
                        var payloadElement = keyValuePair.Value;
                        // Historical values are not folded into the last known birth, so a
                        // late-arriving historical sample cannot overwrite a newer current value.
                        if (!payloadElement.MetricData.IsHistorical)
                            updatedBirthPayload.SetPayloadElement(metricPath, payloadElement);
                    }
                }

                //Request Edge Node rebirth if needed
                if (updatedBirthPayload is null && RequestRebirthOnDataWithoutBirth)
                {
                    var nowTickCount = _timing.GetTickCount64();

                    // Remember when this request was issued, so we do not "spam" the Edge Node
                    var idArguments = (SparkplugComponentTypes.EdgeNode, groupId, edgeNodeId, "");
                    // The throttle is keyed on the Edge Node alone, with an empty device ID, so
                    // data from many unborn devices under one node yields at most one rebirth
                    // request per RebirthRequestTimeout. A timeout of 0 or less lets every data
                    // message through this check.
                    if (!_rebirthRequestTickCountDictionary.TryGetValue(idArguments, out var tickCount) || TickCountUtilities.IsIntervalOver(tickCount, RebirthRequestTimeout, nowTickCount))
                    {
                        // A rebirth is requested only when some subscription would receive this
                        // component's messages; with no interested subscriber, nothing is sent and
                        // no tick count is recorded.
                        if (MatchAnySubscription(componentType, groupId, edgeNodeId, deviceId))
                        {
                            // The tick count is stored before publishing, so a failed or slow
                            // publish still counts as a request and is not retried until the
                            // interval has passed.
                            _rebirthRequestTickCountDictionary[idArguments] = nowTickCount;

                            // Perform the actual request
                            var payload = new SparkplugPayload
                            {
                                {SparkplugUtilities.NodeControlRebirthMetricName, SparkplugUtilities.NodeControlRebirthCommandMetricData},
                            };
                            // PublishPayload is called while the subscription lock is held and may
                            // block up to the publish connection timeout while waiting for the
                            // connection; every other subscriber and callback waits behind it. Its
                            // returned exception is discarded, so a failed rebirth request is
                            // never reported.
                            ObjectUtilities.Ignore(
                                PublishPayload(
                                    new SparkplugPayloadPublicationArguments(
                                        SparkplugComponentTypes.EdgeNode,
                                        new SparkplugHostDescriptor(SystemDescriptor, HostId),
                                        groupId,
                                        edgeNodeId,
                                        "",
                                        payload)));
                        }
                    }
                }

                // Note we are calling the generic function.
                ProcessReceivedCallback(
                    componentType, sdkPayloadTimestamp, groupId, edgeNodeId, deviceId, metricRecords, updatedBirthPayload: updatedBirthPayload,
                    (payloadCallbacks, payload) =>
                        payloadCallbacks.OnData(componentType, groupId, edgeNodeId, deviceId, payload),
                    (metricCallbacks, metricName, metadata, metricData) =>
                        metricCallbacks.OnData(componentType, groupId, edgeNodeId, deviceId, metricName, metadata, metricData)
                );
            }
        }

        internal void ProcessDeathReceivedCallback(
            SparkplugComponentTypes componentType,
            ulong? sdkPayloadTimestamp,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId)
        {
            lock (_serializeSubscriptionsAndBirthManagement)
            {
                // Note we are calling the generic function.
                ProcessReceivedCallback(
                    componentType, sdkPayloadTimestamp, groupId, edgeNodeId, deviceId, metricRecords: null, updatedBirthPayload: null,
                    (payloadCallbacks, payload) =>
                        payloadCallbacks.OnDeath(componentType, groupId, edgeNodeId, deviceId),
                    (metricCallbacks, metricName, metadata, metricData) =>
                        metricCallbacks.OnDeath(componentType, groupId, edgeNodeId, deviceId, metricName)
                );

                // Remove from "requested rebirth" dictionary
                _rebirthRequestTickCountDictionary.Remove((componentType, groupId, edgeNodeId, deviceId));

                // If an Edge Node dies, then we need to remove all devices registered under that one
                if (componentType == SparkplugComponentTypes.EdgeNode)
                {
                    // An Edge Node death also implies the death of its devices, so their throttle
                    // entries and stored births are dropped; device death callbacks are not raised
                    // for them here.
                    _rebirthRequestTickCountDictionary
                        .RemoveAll(pair => pair.Key.Item1 == SparkplugComponentTypes.Device && pair.Key.Item2 == groupId && pair.Key.Item3 == edgeNodeId);
                }

                // Discard the last know BIRTH payload
                ObjectUtilities.Ignore(_updatedBirthPayloadDictionary.Remove((componentType, groupId, edgeNodeId, deviceId)));

                // If it was an Edge Node, then remove also all Devices under that Edge Node
                if (componentType == SparkplugComponentTypes.EdgeNode)
                {
                    // Without this, a device's stale birth would still be replayed to new
                    // subscribers after its node had died.
                    _updatedBirthPayloadDictionary
                        .RemoveAll(pair => pair.Key.Item1 == SparkplugComponentTypes.Device && pair.Key.Item2 == groupId && pair.Key.Item3 == edgeNodeId);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Finds all updated BIRTH payloads according to the subscription filter.
        /// </summary>
        [ElementsNotNull]
        [NotNull]
        private IEnumerable<KeyValuePair<(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId), SparkplugPayload>> FindUpdatedBirthPayloads(
            [NotNull] SparkplugSubscriptionArguments subscriptionArguments)
        {
            var componentType = subscriptionArguments.ComponentTypes;
            var groupId = subscriptionArguments.GroupId;
            var edgeNodeId = subscriptionArguments.EdgeNodeId;
            // Device ID only narrows the search for Device subscriptions; for other component
            // types it is forced to an empty string to match how node entries are keyed.
            var deviceId = componentType == SparkplugComponentTypes.Device ? subscriptionArguments.DeviceId : "";

            // Attempt to do a quick lookup if componentType, groupId, edgeNodeId, and deviceId are exact strings.
            // Note we are dealing nicely with null strings, we will not throw/crash here.
            if (componentType != SparkplugComponentTypes.Any
                && !MqttUtilities.ContainsWildcards(groupId)
                && !MqttUtilities.ContainsWildcards(edgeNodeId)
                && !MqttUtilities.ContainsWildcards(deviceId))
            {
                // Like the scan below, only the metrics that match the metric-name filter are returned.
                return _updatedBirthPayloadDictionary
                    .TryGetValue((componentType, groupId, edgeNodeId, deviceId), out var payload)
                    ? EnumerableUtilities.One(new KeyValuePair<(SparkplugComponentTypes, string, string, string), SparkplugPayload>((componentType, groupId, edgeNodeId, deviceId),
                        new SparkplugPayload(payload, name => MqttUtilities.MatchTopicFilter(name, subscriptionArguments.MetricName))))
                    : Enumerable.Empty<KeyValuePair<(SparkplugComponentTypes, string, string, string), SparkplugPayload>>();
            }

            // The result is lazily evaluated and reads the dictionary during enumeration, so it
            // must be consumed inside the same lock as the caller.
            return _updatedBirthPayloadDictionary
                // For each subscription filter, filter for the last known updated BIRTH payload
                .Where(pair =>
                    subscriptionArguments.Match(pair.Key.Item1, pair.Key.Item2, pair.Key.Item3, pair.Key.Item4))
                // Convert the result into a payload that contains only the specified metric
                .Select(pair => new KeyValuePair<(SparkplugComponentTypes, string, string, string), SparkplugPayload>(pair.Key,
                    new SparkplugPayload(pair.Value, name => MqttUtilities.MatchTopicFilter(name, subscriptionArguments.MetricName)))
                );
        }

        /// <summary>
        /// Publishes Node or Device Control/Rebirth commands or similar.
        /// </summary>
        [NotNull]
        private Task InternalPublishCommand(
            [NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords,
            [NotNull] SparkplugPayloadPublicationArguments payloadPublicationArguments)
        {
            Task task;
            switch (payloadPublicationArguments.ComponentType)
            {
                case SparkplugComponentTypes.EdgeNode:
                {
                    task = NetSparkplugApplicationRecord.PublishNodeCommand(
                        metricRecords,
                        payloadPublicationArguments.GroupId,
                        payloadPublicationArguments.EdgeNodeId,
                        payloadPublicationArguments.MetricIdentificationMode);
                    break;
                }

                case SparkplugComponentTypes.Device:
                {
                    task = NetSparkplugApplicationRecord.PublishDeviceCommand(
                        metricRecords,
                        payloadPublicationArguments.GroupId,
                        payloadPublicationArguments.EdgeNodeId,
                        payloadPublicationArguments.DeviceId,
                        payloadPublicationArguments.MetricIdentificationMode);
                    break;
                }

                // A null task is returned for unsupported component types; the caller must not
                // wait on it without checking.
                default:
                {
                    return null;
                }
            }
            return task;
        }

        private bool MatchAnySubscription(SparkplugComponentTypes componentType, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
        {
            if (_metricSubscriptionDictionary.Values
                .Any(metricSubscriptionArguments => metricSubscriptionArguments.Match(componentType, groupId, edgeNodeId, deviceId)))
            {
                return true;
            }
            if (_payloadSubscriptionDictionary.Values
                .Any(payloadSubscriptionArguments => payloadSubscriptionArguments.Match(componentType, groupId,edgeNodeId, deviceId)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Processes a received data callback.
        /// </summary>
        /// <param name="metricRecords"><c>null</c> reference in case of a "Death" callback.</param>
        /// <param name="updatedBirthPayload">An updated birth payload, or <c>null</c>.</param>
        private void ProcessReceivedCallback(
            SparkplugComponentTypes componentType,
            ulong? sdkPayloadTimestamp,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [CanBeNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords,
            [CanBeNull] SparkplugPayload updatedBirthPayload,
            [NotNull] Action<ISparkplugApplicationPayloadCallbacks, SparkplugPayload> payloadCallbackAction,
            [NotNull] Action<ISparkplugApplicationMetricCallbacks, string, SparkplugMetadata, SparkplugMetricData> metricCallbackAction)
        {
            var payloadTimestamp = NetSparkplugUtilities.DateTimeFromSdkTimestamp(sdkPayloadTimestamp);

            ProcessReceivedCallbackToPayload(componentType, payloadTimestamp, groupId, edgeNodeId, deviceId, metricRecords, updatedBirthPayload, payloadCallbackAction);

            ProcessReceivedCallbackToMetrics(componentType, groupId, edgeNodeId, deviceId, metricRecords, updatedBirthPayload, metricCallbackAction);
        }

        private void ProcessReceivedCallbackToMetrics(
            SparkplugComponentTypes componentType,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [CanBeNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords,
            [CanBeNull] SparkplugPayload updatedBirthPayload,
            [NotNull] Action<ISparkplugApplicationMetricCallbacks, string, SparkplugMetadata, SparkplugMetricData> metricCallbackAction)
        {
            // To equate a "not found" situation with existing "empty" dictionary entries,
            // we need to detect with TryGet..., and update with "AddNew".
            var id = (componentType, groupId, edgeNodeId, deviceId);

            // A null record list marks a death: each metric path remembered for this ID is
            // reported as dead to each metric subscriber whose filter matches it, then the
            // remembered set is discarded.
            if (metricRecords is null)
            {
                foreach (var keyValuePair in _metricSubscriptionDictionary)
                {
                    var applicationMetricCallbacks = keyValuePair.Key;
                    if (keyValuePair.Value.Match(componentType, groupId, edgeNodeId, deviceId))
                    {
                        // This dictionary has its own lock in addition to the outer one, so
                        // updates to it stay serialized even if this method is reached without the
                        // outer lock.
                        lock (_receivedDataMetricNameSetDictionary)
                        {
                            if (_receivedDataMetricNameSetDictionary.TryGetValue(id, out var metricNameSetForTheID))
                            {
                                foreach (var metricPath in metricNameSetForTheID)
                                    if (keyValuePair.Value.Match(componentType, groupId, edgeNodeId, deviceId, metricPath))
                                        metricCallbackAction.Invoke(applicationMetricCallbacks, metricPath, null, null);
                            }
                        }
                    }
                }
                // Clean-up: Deleting this particular combination from the "seen metricPath data" dictionary
                lock (_receivedDataMetricNameSetDictionary)
                    _receivedDataMetricNameSetDictionary.Remove(id);
            }
            else
            {
                foreach (var metricRecord in metricRecords)
                {
                    var metricPath = metricRecord.Name ?? "";

                    // We are not going to report "bdSeq"
                    if (metricPath == SparkplugUtilities.BirthDeathSequenceMetricName)
                        continue;

                    // Store
                    lock (_receivedDataMetricNameSetDictionary)
                    {
                        // Paths are remembered before the subscription filter is applied, so a
                        // later death can report each path seen to the subscribers that match it
                        // then.
                        if (!_receivedDataMetricNameSetDictionary
                            .TryGetValue(id, out var metricPathSetForTheID))
                        {
                            metricPathSetForTheID = new HashSet<string>();
                            _receivedDataMetricNameSetDictionary.AddNew(id, metricPathSetForTheID);
                        }
                        metricPathSetForTheID.Add(metricPath);
                    }
                    foreach (var keyValuePair in _metricSubscriptionDictionary)
                    {
                        var applicationMetricCallbacks = keyValuePair.Key;
                        var metricSubscriptionArguments = keyValuePair.Value;
                        if (metricSubscriptionArguments.Match(componentType, groupId, edgeNodeId, deviceId, metricPath, metricRecord.IsHistorical ?? false, metricRecord.IsTransient ?? false))
                        {
                            if (!metricSubscriptionArguments.AllowUnknownMetrics)
                            {
                                // A subscriber that disallows unknown metrics gets a value only
                                // when the stored birth names that metric; with no birth stored,
                                // nothing is delivered to it.
                                if (updatedBirthPayload?.Contains(metricPath) != true)
                                    continue;
                            }

                            // Convert to the new payload element
                            var sdkMetadata = metricRecord.MetaData;
                            var metadata = sdkMetadata is null
                                ? SparkplugMetadata.Null
                                : NetSparkplugUtilities.MetadataFromSdkMetaDataAndMetricRecord(sdkMetadata, metricRecord, metricPath);
                            var metricData = NetSparkplugUtilities.MetricDataFromMetricRecord(metricRecord);

                            // Deliver
                            metricCallbackAction.Invoke(applicationMetricCallbacks, metricPath, metadata, metricData);
                        }
                    }
                }
            }
        }

        private void ProcessReceivedCallbackToPayload(
            SparkplugComponentTypes componentType,
            DateTime payloadTimestamp,
            [NotNull] string groupId,
            [NotNull] string edgeNodeId,
            [NotNull] string deviceId,
            [CanBeNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords,
            [CanBeNull] SparkplugPayload updatedBirthPayload,
            [NotNull] Action<ISparkplugApplicationPayloadCallbacks, SparkplugPayload> payloadCallbackAction)
        {
            // Converted payloads are cached per (metric filter, unknown-metrics flag,
            // complete-dataset flag) within one call, so subscribers with identical settings share
            // one payload object; a subscriber that mutates it affects the others.
            Dictionary<(string metricName, bool allowUnknownMetrics, bool deliverCompleteDataset), SparkplugPayload> metricRecordsPayloadDictionary = null;

            foreach (var keyValuePair in _payloadSubscriptionDictionary)
            {
                var payloadCallbacks = keyValuePair.Key;
                var payloadSubscriptionArguments = keyValuePair.Value;
                if (payloadSubscriptionArguments.Match(componentType, groupId, edgeNodeId, deviceId))
                {
                    SparkplugPayload convertedPayload = null;
                    // For a death there are no records, and convertedPayload stays null when
                    // passed to the callback.
                    if (metricRecords != null)
                    {
                        // Find a previously computed payload.
                        metricRecordsPayloadDictionary ??= new Dictionary<(string metricName, bool allowUnknownMetrics, bool deliverCompleteDataset), SparkplugPayload>();
                        var key = (payloadSubscriptionArguments.MetricName, payloadSubscriptionArguments.AllowUnknownMetrics, payloadSubscriptionArguments.DeliverCompleteDataset);
                        if (!metricRecordsPayloadDictionary.TryGetValue(key, out convertedPayload))
                        {
                            // Convert the metric records to a payload
                            convertedPayload =
                                !payloadSubscriptionArguments.AllowUnknownMetrics && updatedBirthPayload is null
                                    ? new SparkplugPayload(payloadTimestamp) // no "known" metricPaths
                                    : NetSparkplugUtilities.PayloadFromMetricRecords(
                                        payloadTimestamp,
                                        metricRecords,
                                        payloadSubscriptionArguments.AllowUnknownMetrics
                                            ? null // deliver all metricPaths
                                            : updatedBirthPayload?.MetricNames, // filter to "known" metricPaths only
                                        payloadSubscriptionArguments.MetricName
                                    );
                            // If needed, add data that are missing in the metricRecords (only those the metric name filter lets through)
                            if (payloadSubscriptionArguments.DeliverCompleteDataset && updatedBirthPayload != null)
                                convertedPayload.WeakAddRange(updatedBirthPayload.PayloadElementCollection
                                    .Where(pair => MqttUtilities.MatchTopicFilter(pair.Key, payloadSubscriptionArguments.MetricName)));
                            // Remember this computed payload.
                            metricRecordsPayloadDictionary
                                .AddNew(
                                    (payloadSubscriptionArguments.MetricName, payloadSubscriptionArguments.AllowUnknownMetrics, payloadSubscriptionArguments.DeliverCompleteDataset),
                                    convertedPayload);
                        }
                    }

                    // Deliver
                    payloadCallbackAction.Invoke(payloadCallbacks, convertedPayload);
                }
            }
        }

        /// <summary>
        /// Waits for 'CONNECTED' state of <see cref="ConnectedCondition.ConnectionState"/>. Returns an exception.
        /// </summary>
        /// <param name="timeoutMilliseconds">Number of milliseconds to wait.</param>
        /// <returns>Returns <c>null</c> when ready; returns <c>Exception</c> when connection gets lost or the wait times out.</returns>
        [Pure]
        [CanBeNull]
        private Exception WaitForConnection(int timeoutMilliseconds)
        {
            switch (ConnectedCondition.ConnectionState)
            {
                case ConnectionState.Disconnected:
                case ConnectionState.Disconnecting:
                    {
                        return SparkplugEngine.CreateApplicationDisconnectedOrDisconnectingException(ConnectedCondition.Exception);
                    }

                case ConnectionState.Connecting:
                    {
                        // The wait is bounded by timeoutMilliseconds and fails with a timeout
                        // exception when the connection is not established in that time.
                        if (!_connectedEvent.WaitOne(timeoutMilliseconds))
                            return new TimeoutException($"Timeout waiting for Sparkplug connection for {timeoutMilliseconds} milliseconds.");
                        // The connection attempt has ended; it may have failed.
                        if (ConnectedCondition.ConnectionState != ConnectionState.Connected)
                            return SparkplugEngine.CreateApplicationDisconnectedOrDisconnectingException(ConnectedCondition.Exception);
                        break;
                    }
            }

            return null;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Callback objects are compared by reference, so two distinct subscriber objects that are
        /// equal by value are still tracked as separate subscriptions.
        /// </summary>
        [NotNull, ElementsNotNull]
        private readonly Dictionary<ISparkplugApplicationMetricCallbacks, SparkplugMetricSubscriptionArguments> _metricSubscriptionDictionary =
            new(ReferenceEqualityComparer<ISparkplugApplicationMetricCallbacks>.Default);

        [NotNull, ElementsNotNull]
        private readonly Dictionary<ISparkplugApplicationPayloadCallbacks, SparkplugPayloadSubscriptionArguments> _payloadSubscriptionDictionary =
            new(ReferenceEqualityComparer<ISparkplugApplicationPayloadCallbacks>.Default);

        /// <remarks>Tuple component names: (Type, GroupId, EdgeNodeId, DeviceId).</remarks>
        [NotNull]
        private readonly Dictionary<(SparkplugComponentTypes, string, string, string), long> _rebirthRequestTickCountDictionary = new();
        /// <summary>
        /// The default of 60000 ms allows one rebirth request per Edge Node per minute.
        /// </summary>
        private int _rebirthRequestTimeout = EasySparkplugHostApplication.DefaultRebirthRequestTimeout;
        
        /// <remarks>Tuple component names: (Type, GroupId, EdgeNodeId, DeviceId).</remarks>
        [NotNull, ElementsNotNull]
        private readonly Dictionary<(SparkplugComponentTypes, string, string, string), HashSet<string>> _receivedDataMetricNameSetDictionary = new();

        /// <summary>
        /// Synchronizes the subscription dictionaries with updated births.
        /// </summary>
        [NotNull]
        private readonly object _serializeSubscriptionsAndBirthManagement = new();

        [NotNull]
        private readonly ManualResetEvent _connectedEvent = new ManualResetEvent(false);

        /// <remarks>Tuple component names: (Type, GroupId, EdgeNodeId, DeviceId).</remarks>
        [NotNull, ElementsNotNull]
        private readonly Dictionary<(SparkplugComponentTypes, string, string, string), SparkplugPayload> _updatedBirthPayloadDictionary = new();

        [NotNull]
        private readonly ITiming _timing = SystemTiming.Instance;

        #endregion
    }

    #endregion
}
