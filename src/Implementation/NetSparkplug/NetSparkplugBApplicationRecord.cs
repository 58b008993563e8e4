/*
 * Bridges a SparkplugNet version B application to the engine's application provider. HookEvents
 * subscribes private handlers to the SDK's connection, birth, data and death events, and each
 * handler hands the event to the matching NetSparkplugApplicationProvider callback, wrapping
 * received metrics in NetSparkplugBMetricRecord. Outgoing node and device commands go the other
 * way: engine metric records are turned into SDK metrics and published by the SDK application.
 * StartAsync builds the SDK options first and starts the SDK only if that succeeds. HookEvents and
 * UnhookEvents are meant to be paired around the application's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.Engine.Implementation;
using SparkplugNet.Core;
using SparkplugNet.Core.Application;
using SparkplugNet.VersionB;
using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
#region Internal application record for Sparkplug B
    //#########################################################################
    internal class NetSparkplugBApplicationRecord : NetSparkplugApplicationRecord
    {
        /// <summary>
        /// The SDK application that every event subscription, publish, start and stop in this class
        /// goes through; it is supplied by the caller rather than created here.
        /// </summary>
        [NotNull]
        private readonly SparkplugApplication _sdkSparkplugApplication;

        /// <summary>
        /// The first three arguments are checked for null before reaching the base constructor; the
        /// SDK application is stored as given.
        /// </summary>
        public NetSparkplugBApplicationRecord([NotNull] SparkplugConnectionDescriptor connectionDescriptor,
            [NotNull] SparkplugConnectionParameters connectionParameters,
            [NotNull] NetSparkplugApplicationProvider netSparkplugApplicationProvider,
            [NotNull] SparkplugApplication sdkSparkplugApplication)
            : base(connectionDescriptor.PassThroughNonNull(nameof(connectionDescriptor)),
                  connectionParameters.PassThroughNonNull(nameof(connectionParameters)),
                  netSparkplugApplicationProvider.PassThroughNonNull(nameof(netSparkplugApplicationProvider)))
        {
            _sdkSparkplugApplication = sdkSparkplugApplication;
        }

        /// <summary>
        /// Delegates to the version B utilities so the metric record type matches what the publish
        /// methods convert back into SDK metrics.
        /// </summary>
        public override NetSparkplugMetricRecord CreateMetricRecord(string name, DataType dataType, object value)
        {
            return NetSparkplugBUtilities.CreateMetricRecord(name, dataType, value);
        }

        /// <summary>
        /// Each += adds one more subscription, so calling this twice without UnhookEvents in
        /// between makes every callback fire twice per event.
        /// </summary>
        public override void HookEvents()
        {
            _sdkSparkplugApplication.Connected += OnApplicationVersionBConnected;
            _sdkSparkplugApplication.Connecting += OnApplicationVersionBConnecting;
            _sdkSparkplugApplication.Disconnected += OnApplicationVersionBDisconnected;
            _sdkSparkplugApplication.DeviceBirthReceived += OnApplicationVersionBDeviceBirthReceived;
            _sdkSparkplugApplication.DeviceDataReceived += OnApplicationVersionBDeviceDataReceived;
            _sdkSparkplugApplication.DeviceDeathReceived += OnApplicationVersionBDeviceDeathReceived;
            _sdkSparkplugApplication.NodeBirthReceived += OnApplicationVersionBNodeBirthReceived;
            _sdkSparkplugApplication.NodeDataReceived += OnApplicationVersionBNodeDataReceived;
            _sdkSparkplugApplication.NodeDeathReceived += OnApplicationVersionBNodeDeathReceived;
        }

        /// <summary>
        /// Converts engine metric records to SDK metrics and publishes them as a device command
        /// addressed by group, edge node and device identifiers.
        /// </summary>
        public override Task PublishDeviceCommand(IEnumerable<NetSparkplugMetricRecord> metricRecords,
            string groupId, string edgeNodeId, string deviceId,
            SparkplugMetricIdentificationMode metricIdentificationMode)
        {
            // The mode is stored before publishing because the Select below is lazy: records are
            // converted only when the SDK enumerates them during the publish call.
            VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = metricIdentificationMode;
            return _sdkSparkplugApplication.PublishDeviceCommand(metricRecords.Select(
                NetSparkplugBUtilities.CreateMetricFromMetricRecord), groupId, edgeNodeId, deviceId);
        }

        /// <summary>
        /// Same as PublishDeviceCommand, but the command is addressed to an edge node, so no device
        /// identifier is passed.
        /// </summary>
        public override Task PublishNodeCommand(IEnumerable<NetSparkplugMetricRecord> metricRecords,
            string groupId, string edgeNodeId,
            SparkplugMetricIdentificationMode metricIdentificationMode)
        {
            VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = metricIdentificationMode;
            return _sdkSparkplugApplication.PublishNodeCommand(metricRecords.Select(
                NetSparkplugBUtilities.CreateMetricFromMetricRecord), groupId, edgeNodeId);
        }

        public override Task StartAsync()
        {
            // Builds the SDK start options from the record's settings; a non-null return value is
            // the error that prevented building them.
            var e = this.CreateSdkSparkplugApplicationOptions(out var sdkSparkplugApplicationOptions);
            if (e != null)
            {
                // Reports option errors through a faulted task instead of throwing, so callers see
                // every start failure by awaiting the result.
                return Task.FromException(e);
            }

            return _sdkSparkplugApplication.Start(sdkSparkplugApplicationOptions);
        }

        public override Task StopAsync()
        {
            return _sdkSparkplugApplication.Stop();
        }

        /// <summary>
        /// Removes exactly the handlers added in HookEvents, so no provider callbacks arrive from
        /// the SDK after this returns.
        /// </summary>
        public override void UnhookEvents()
        {
            _sdkSparkplugApplication.Connected -= OnApplicationVersionBConnected;
            _sdkSparkplugApplication.Connecting -= OnApplicationVersionBConnecting;
            _sdkSparkplugApplication.Disconnected -= OnApplicationVersionBDisconnected;
            _sdkSparkplugApplication.DeviceBirthReceived -= OnApplicationVersionBDeviceBirthReceived;
            _sdkSparkplugApplication.DeviceDataReceived -= OnApplicationVersionBDeviceDataReceived;
            _sdkSparkplugApplication.DeviceDeathReceived -= OnApplicationVersionBDeviceDeathReceived;
            _sdkSparkplugApplication.NodeBirthReceived -= OnApplicationVersionBNodeBirthReceived;
            _sdkSparkplugApplication.NodeDataReceived -= OnApplicationVersionBNodeDataReceived;
            _sdkSparkplugApplication.NodeDeathReceived -= OnApplicationVersionBNodeDeathReceived;
        }

        /// <summary>
        /// All handlers do their work synchronously and then return an already completed task.
        /// </summary>
        private Task OnApplicationVersionBConnected([NotNull] SparkplugBase<Metric>.SparkplugEventArgs
            sdkSparkplugEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessConnectedCallback();
            return Task.CompletedTask;
        }

        private Task OnApplicationVersionBConnecting([NotNull] SparkplugBase<Metric>.SparkplugEventArgs
            sdkSparkplugEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessConnectingCallback();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The metrics are wrapped and copied into a list with ToList before the callback. The
        /// wrappers still share the SDK Metric objects, so changes made through them reach the SDK
        /// metrics.
        /// </summary>
        private Task OnApplicationVersionBDeviceBirthReceived(
            [NotNull] SparkplugBase<Metric>.DeviceBirthEventArgs sdkDeviceBirthEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessBirthReceivedCallback(SparkplugComponentTypes.Device, null,
                sdkDeviceBirthEventArgs.GroupIdentifier,
                sdkDeviceBirthEventArgs.EdgeNodeIdentifier, sdkDeviceBirthEventArgs.DeviceIdentifier,
                sdkDeviceBirthEventArgs.Metrics.Select(metric => new NetSparkplugBMetricRecord(metric)).ToList());
            return Task.CompletedTask;
        }

        private Task OnApplicationVersionBDeviceDataReceived(
            [NotNull] SparkplugApplicationBase<Metric>.DeviceDataEventArgs sdkDeviceDataEventArgs)
        {
            // Device data takes the same path as a device birth, with the data callback used
            // instead.
            this.NetSparkplugApplicationProvider.ProcessDataReceivedCallback(SparkplugComponentTypes.Device, null,
                sdkDeviceDataEventArgs.GroupIdentifier,
                sdkDeviceDataEventArgs.EdgeNodeIdentifier, sdkDeviceDataEventArgs.DeviceIdentifier,
                sdkDeviceDataEventArgs.Metrics.Select(metric => new NetSparkplugBMetricRecord(metric)).ToList());
            return Task.CompletedTask;
        }

        private Task OnApplicationVersionBDeviceDeathReceived(
            [NotNull] SparkplugBase<Metric>.DeviceEventArgs sdkDeviceDeathEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessDeathReceivedCallback(SparkplugComponentTypes.Device, null,
                sdkDeviceDeathEventArgs.GroupIdentifier,
                sdkDeviceDeathEventArgs.EdgeNodeIdentifier, sdkDeviceDeathEventArgs.DeviceIdentifier);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turns any disconnect into an exception for the provider, whatever the cause.
        /// </summary>
        private Task OnApplicationVersionBDisconnected(
            [NotNull] SparkplugBase<Metric>.ConnectionEventArgs sdkConnectionEventArgs)
        {
            var disconnectedMessage = NetSparkplugComponentRecord.GetDisconnectReasonDisplayName(
                sdkConnectionEventArgs.Reason);
            // An exception carried by the SDK event is preferred; only when it is null is a new
            // exception created from the display name of the disconnect reason.
            var disconnectionException = sdkConnectionEventArgs.Exception
                                         ?? SparkplugEngine.CreateApplicationDisconnectedException(disconnectedMessage);
            this.NetSparkplugApplicationProvider.ProcessDisconnectionCallback(disconnectionException);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Node-level births use the same callback as device births, but with the EdgeNode
        /// component type and string.Empty as the device identifier.
        /// </summary>
        private Task OnApplicationVersionBNodeBirthReceived(
            [NotNull] SparkplugBase<Metric>.NodeBirthEventArgs sdkNodeBirthEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessBirthReceivedCallback(SparkplugComponentTypes.EdgeNode, null,
                sdkNodeBirthEventArgs.GroupIdentifier,
                sdkNodeBirthEventArgs.EdgeNodeIdentifier, string.Empty,
                sdkNodeBirthEventArgs.Metrics.Select(metric => new NetSparkplugBMetricRecord(metric)).ToList());
            return Task.CompletedTask;
        }

        private Task OnApplicationVersionBNodeDataReceived(
            [NotNull] SparkplugApplicationBase<Metric>.NodeDataEventArgs sdkNodeDataEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessDataReceivedCallback(SparkplugComponentTypes.EdgeNode, null,
                sdkNodeDataEventArgs.GroupIdentifier,
                sdkNodeDataEventArgs.EdgeNodeIdentifier, string.Empty,
                sdkNodeDataEventArgs.Metrics.Select(metric => new NetSparkplugBMetricRecord(metric)).ToList());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Node death reports no metrics, matching device death; only the component type and the
        /// identifiers are passed on.
        /// </summary>
        private Task OnApplicationVersionBNodeDeathReceived([NotNull] SparkplugBase<Metric>.NodeDeathEventArgs
            sdkNodeDeathEventArgs)
        {
            this.NetSparkplugApplicationProvider.ProcessDeathReceivedCallback(SparkplugComponentTypes.EdgeNode, null,
                sdkNodeDeathEventArgs.GroupIdentifier,
                sdkNodeDeathEventArgs.EdgeNodeIdentifier, string.Empty);
            return Task.CompletedTask;
        }
    }
    //#########################################################################
#endregion
}
