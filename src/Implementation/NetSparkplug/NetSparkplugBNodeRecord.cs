/*
 * Adapts a SparkplugNet version B edge node to the record interface its base classes define.
 * Outgoing births, deaths and data are converted from NetSparkplugMetricRecord to SDK metrics
 * through NetSparkplugBUtilities and handed to the SDK node. SDK events are translated back into
 * calls on the edge node provider. HookEvents attaches eight handlers and UnhookEvents detaches
 * the same eight, so the two are meant to be called in pairs. StartAsync builds the SDK options
 * first and starts the node only if that succeeds, and each handler does its work synchronously
 * before returning a completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

using SparkplugNet.Core;
using SparkplugNet.Core.Node;
using SparkplugNet.Core.Utility;
using SparkplugNet.VersionB;
using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
internal class NetSparkplugBNodeRecord : NetSparkplugNodeRecord
{
    /// <summary>
    /// The SDK node that this record subscribes to and to which it forwards every publish, start
    /// and stop.
    /// </summary>
    [NotNull]
    private readonly SparkplugNode _sdkSparkplugNode;

    /// <summary>
    /// The first three arguments are null-checked on their way to the base constructor, while
    /// sdkSparkplugNode is stored without a check, so callers must not pass null for it.
    /// </summary>
    public NetSparkplugBNodeRecord(
        [NotNull] SparkplugConnectionDescriptor connectionDescriptor,
        [NotNull] SparkplugConnectionParameters connectionParameters,
        [NotNull] NetSparkplugEdgeNodeProvider netSparkplugEdgeNodeProvider,
        [NotNull] SparkplugNode sdkSparkplugNode)
        : base(
            Check.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)),
            Check.PassThroughNonNull(connectionParameters, nameof(connectionParameters)),
            Check.PassThroughNonNull(netSparkplugEdgeNodeProvider, nameof(netSparkplugEdgeNodeProvider)))
    {
        this._sdkSparkplugNode = sdkSparkplugNode;
    }

    [NotNull]
    public override NetSparkplugMetricRecord CreateMetricRecord(string name, DataType dataType, object value)
    {
        // Creation is delegated to NetSparkplugBUtilities, the same helper whose
        // CreateMetricFromMetricRecord the publish methods use to turn records back into SDK
        // metrics.
        return NetSparkplugBUtilities.CreateMetricRecord(name, dataType, value);
    }

    public override void HookEvents()
    {
        // Each subscription here has a matching removal in UnhookEvents; calling HookEvents twice
        // without unhooking would attach every handler twice, so each event would be forwarded
        // twice.
        this._sdkSparkplugNode.Connected += this.OnVersionBNodeConnected;
        this._sdkSparkplugNode.Connecting += this.OnVersionBNodeConnecting;
        this._sdkSparkplugNode.Disconnected += this.OnVersionBNodeDisconnected;
        this._sdkSparkplugNode.DeviceBirthPublishing += this.OnVersionBNodeDeviceBirthPublishing;
        this._sdkSparkplugNode.DeviceCommandReceived += this.OnVersionBNodeDeviceCommandReceived;
        this._sdkSparkplugNode.DeviceDeathPublishing += this.OnVersionBNodeDeviceDeathPublishing;
        this._sdkSparkplugNode.NodeCommandReceived += this.OnVersionBNodeNodeCommandReceived;
        this._sdkSparkplugNode.StatusMessageReceived += this.OnVersionBNodeStatusMessageReceived;
    }

    [NotNull]
    public override Task PublishDeviceBirth(IEnumerable<NetSparkplugMetricRecord> metricRecords, string deviceId)
    {
        // The records are converted into a list eagerly here, whereas the node birth and data
        // paths below pass a lazy sequence whose conversion runs only when the SDK enumerates it.
        return this._sdkSparkplugNode.PublishDeviceBirthMessage(
            metricRecords.Select(NetSparkplugBUtilities.CreateMetricFromMetricRecord).ToList(), deviceId);
    }

    [NotNull]
    public override Task PublishDeviceDeath(string deviceId)
    {
        return this._sdkSparkplugNode.PublishDeviceDeathMessage(deviceId);
    }

    [NotNull]
    public override Task PublishNodeBirth(IEnumerable<NetSparkplugMetricRecord> metricRecords)
    {
        return this._sdkSparkplugNode.PublishNodeBirth(metricRecords.Select(NetSparkplugBUtilities.CreateMetricFromMetricRecord));
    }

    [NotNull]
    public override Task PublishDeviceData(
        IEnumerable<NetSparkplugMetricRecord> metricRecords,
        string deviceId,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // The mode is set before PublishDeviceData is called, and every data publish sets it anew,
        // so a mode left over from an earlier call is replaced.
        VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = metricIdentificationMode;
        return this._sdkSparkplugNode.PublishDeviceData(metricRecords.Select(NetSparkplugBUtilities.CreateMetricFromMetricRecord), deviceId);
    }

    [NotNull]
    public override Task PublishNodeData(
        IEnumerable<NetSparkplugMetricRecord> metricRecords,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // The ordering is the same as in PublishDeviceData: the mode is set first, then the
        // node-level metrics are published through PublishMetrics.
        VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = metricIdentificationMode;
        return this._sdkSparkplugNode.PublishMetrics(metricRecords.Select(NetSparkplugBUtilities.CreateMetricFromMetricRecord));
    }

    [NotNull]
    public override Task StartAsync()
    {
        // CreateSdkSparkplugNodeOptions reports failure by returning an exception rather than
        // throwing it. On failure that exception is wrapped in a faulted task, so callers see it
        // when they await, and the SDK node is never started.
        var result = this.CreateSdkSparkplugNodeOptions(out var sdkSparkplugNodeOptions);
        if (result is {})
        {
            return Task.FromException(result);
        }

        return this._sdkSparkplugNode.Start(sdkSparkplugNodeOptions);
    }

    [NotNull]
    public override Task StopAsync()
    {
        return this._sdkSparkplugNode.Stop();
    }

    public override void UnhookEvents()
    {
        // Removes exactly the handlers attached in HookEvents; in C# removing a handler that was
        // never attached has no effect, so calling this without a prior HookEvents changes
        // nothing.
        this._sdkSparkplugNode.Connected -= this.OnVersionBNodeConnected;
        this._sdkSparkplugNode.Connecting -= this.OnVersionBNodeConnecting;
        this._sdkSparkplugNode.Disconnected -= this.OnVersionBNodeDisconnected;
        this._sdkSparkplugNode.DeviceBirthPublishing -= this.OnVersionBNodeDeviceBirthPublishing;
        this._sdkSparkplugNode.DeviceCommandReceived -= this.OnVersionBNodeDeviceCommandReceived;
        this._sdkSparkplugNode.DeviceDeathPublishing -= this.OnVersionBNodeDeviceDeathPublishing;
        this._sdkSparkplugNode.NodeCommandReceived -= this.OnVersionBNodeNodeCommandReceived;
        this._sdkSparkplugNode.StatusMessageReceived -= this.OnVersionBNodeStatusMessageReceived;
    }

    private Task OnVersionBNodeConnected(SparkplugBase<Metric>.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        this.NetSparkplugEdgeNodeProvider.ProcessConnectedCallback();
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeConnecting(SparkplugBase<Metric>.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        this.NetSparkplugEdgeNodeProvider.ProcessConnectingCallback();
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeDisconnected([NotNull] SparkplugBase<Metric>.ConnectionEventArgs sdkConnectionEventArgs)
    {
        // When the SDK supplies no exception, one is created from the reason's display name
        // instead. For example, a reason of -1 yields an exception built from "None".
        var disconnectReasonDisplayName = GetDisconnectReasonDisplayName(sdkConnectionEventArgs.Reason);
        var exception = sdkConnectionEventArgs.Exception ??
                        Engine.Implementation.SparkplugEngine.CreateApplicationDisconnectedException(disconnectReasonDisplayName);
        this.NetSparkplugEdgeNodeProvider.ProcessDisconnectionCallback(exception);
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeDeviceBirthPublishing(
        [NotNull] SparkplugBase<Metric>.DeviceBirthEventArgs sdkDeviceBirthEventArgs)
    {
        // Device births pass null as the first argument, and each SDK metric is wrapped in a
        // NetSparkplugBMetricRecord, so the provider receives record objects in a materialized
        // list rather than SDK metrics.
        this.NetSparkplugEdgeNodeProvider.ProcessDeviceBirthPublishingCallback(
            null,
            sdkDeviceBirthEventArgs.GroupIdentifier,
            sdkDeviceBirthEventArgs.EdgeNodeIdentifier,
            sdkDeviceBirthEventArgs.DeviceIdentifier,
            sdkDeviceBirthEventArgs.Metrics
                .Select(metric => new NetSparkplugBMetricRecord(metric))
                .ToList());
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeDeviceCommandReceived(
        [NotNull] SparkplugNodeBase<Metric>.DeviceCommandEventArgs sdkDeviceCommandEventArgs)
    {
        // Device commands pass SparkplugComponentTypes.Device together with the device identifier
        // taken from the SDK event.
        this.NetSparkplugEdgeNodeProvider.ProcessCommandReceivedCallback(
            SparkplugComponentTypes.Device,
            null,
            sdkDeviceCommandEventArgs.GroupIdentifier,
            sdkDeviceCommandEventArgs.EdgeNodeIdentifier,
            sdkDeviceCommandEventArgs.DeviceIdentifier,
            sdkDeviceCommandEventArgs.Metrics
                .Select(metric => new NetSparkplugBMetricRecord(metric))
                .ToList());
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeDeviceDeathPublishing(
        [NotNull] SparkplugBase<Metric>.DeviceEventArgs sdkDeviceEventArgs)
    {
        this.NetSparkplugEdgeNodeProvider.ProcessDeviceDeathPublishingCallback(
            null,
            sdkDeviceEventArgs.GroupIdentifier,
            sdkDeviceEventArgs.EdgeNodeIdentifier,
            sdkDeviceEventArgs.DeviceIdentifier);
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeNodeCommandReceived([NotNull] SparkplugNodeBase<Metric>.NodeCommandEventArgs sdkNodeCommandEventArgs)
    {
        // Node commands carry no device, so the device identifier is passed as an empty string
        // alongside SparkplugComponentTypes.EdgeNode.
        this.NetSparkplugEdgeNodeProvider.ProcessCommandReceivedCallback(
            SparkplugComponentTypes.EdgeNode,
            null,
            sdkNodeCommandEventArgs.GroupIdentifier,
            sdkNodeCommandEventArgs.EdgeNodeIdentifier,
            "",
            sdkNodeCommandEventArgs.Metrics
                .Select(metric => new NetSparkplugBMetricRecord(metric))
                .ToList());
        return Task.CompletedTask;
    }

    private Task OnVersionBNodeStatusMessageReceived(
        [NotNull] SparkplugNodeBase<Metric>.StatusMessageEventArgs sdkStatusMessageEventArgs)
    {
        // A null status from the SDK is passed on as an empty string.
        this.NetSparkplugEdgeNodeProvider.ProcessStatusMessageReceivedCallback(sdkStatusMessageEventArgs.Status ?? "");
        return Task.CompletedTask;
    }
}
}
