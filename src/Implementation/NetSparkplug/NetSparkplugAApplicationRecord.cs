/*
 * Adapts a SparkplugNet Version A application to the shared application record base. Outgoing
 * device and node commands are converted to Kura metrics and handed to the SDK object, which also
 * receives the start and stop calls. HookEvents subscribes nine handlers to SDK events, and
 * UnhookEvents removes the same nine. Each handler forwards its event to a callback on the
 * provider, wraps any received metrics as NetSparkplugAMetricRecord lists and returns a completed
 * task. StartAsync first builds options through the base class; if that reports an exception, it
 * returns a faulted task and never starts the SDK.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

/// <summary>
/// EasySparkplug application record, using the SparkplugNet VersionA component.
/// </summary>
internal class NetSparkplugAApplicationRecord : NetSparkplugApplicationRecord
{
    /// <summary>
    /// Every publish, start, stop and event subscription goes through this SDK object. Only the
    /// three base-class arguments go through the non-null pass-through check; this one is stored as
    /// given.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly SparkplugNet.VersionA.SparkplugApplication _sdkSparkplugApplication;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="NetSparkplugAApplicationRecord" /> class.
    /// </summary>
    /// <param name="connectionDescriptor">The connection descriptor.</param>
    /// <param name="connectionParameters">The connection parameters.</param>
    /// <param name="netSparkplugApplicationProvider">The NetSparkplugApplicationProvider.</param>
    /// <param name="sdkSparkplugApplication">The SDK Sparkplug application.</param>
    public NetSparkplugAApplicationRecord(
        [JetBrains.Annotations.NotNull] SparkplugConnectionDescriptor connectionDescriptor,
        [JetBrains.Annotations.NotNull] SparkplugConnectionParameters connectionParameters,
        [JetBrains.Annotations.NotNull] NetSparkplugApplicationProvider netSparkplugApplicationProvider,
        [JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication sdkSparkplugApplication)
        : base(
            BriviNex.BaseLib.Diagnostics.Check.PassThroughNonNull(connectionDescriptor),
            BriviNex.BaseLib.Diagnostics.Check.PassThroughNonNull(connectionParameters),
            BriviNex.BaseLib.Diagnostics.Check.PassThroughNonNull(netSparkplugApplicationProvider))
    {
        _sdkSparkplugApplication = sdkSparkplugApplication;
    }

    /// <inheritdoc/>
    public override NetSparkplugMetricRecord CreateMetricRecord(string name, SparkplugNet.VersionB.Data.DataType dataType, object value)
    {
        // Delegates to the Version A utilities, so records created here wrap Kura metrics that can
        // later go out in commands.
        return NetSparkplugAUtilities.CreateMetricRecord(name, dataType, value);
    }

    /// <inheritdoc/>
    public override void HookEvents()
    {
        // Each call adds every handler once more. Calling HookEvents twice without UnhookEvents in
        // between would deliver each event to the provider twice.
        _sdkSparkplugApplication.Connected += OnApplicationVersionAConnected;
        _sdkSparkplugApplication.Connecting += OnApplicationVersionAConnecting;
        _sdkSparkplugApplication.Disconnected += OnApplicationVersionADisconnected;
        _sdkSparkplugApplication.DeviceBirthReceived += OnApplicationVersionADeviceBirthReceived;
        _sdkSparkplugApplication.DeviceDataReceived += OnApplicationVersionADeviceDataReceived;
        _sdkSparkplugApplication.DeviceDeathReceived += OnApplicationVersionADeviceDeathReceived;
        _sdkSparkplugApplication.NodeBirthReceived += OnApplicationVersionANodeBirthReceived;
        _sdkSparkplugApplication.NodeDataReceived += OnApplicationVersionANodeDataReceived;
        _sdkSparkplugApplication.NodeDeathReceived += OnApplicationVersionANodeDeathReceived;
    }

    /// <inheritdoc/>
    public override global::System.Threading.Tasks.Task PublishDeviceCommand(IEnumerable<NetSparkplugMetricRecord> metricRecords, string groupId, string edgeNodeId, string deviceId,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // The metric identification mode is not forwarded. The Version A SDK call receives only
        // the converted Kura metrics and the group, edge node and device identifiers.
        return _sdkSparkplugApplication.PublishDeviceCommand(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords), groupId, edgeNodeId, deviceId);
    }

    /// <inheritdoc/>
    public override global::System.Threading.Tasks.Task PublishNodeCommand(IEnumerable<NetSparkplugMetricRecord> metricRecords, string groupId, string edgeNodeId,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // As with device commands, the identification mode is dropped, and only the group and edge
        // node identifiers reach the SDK.
        return _sdkSparkplugApplication.PublishNodeCommand(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords), groupId, edgeNodeId);
    }

    /// <inheritdoc/>
    public override global::System.Threading.Tasks.Task StartAsync()
    {
        // The options builder returns an exception instead of throwing it. A non-null result
        // becomes a faulted task that callers see when they await, and in that case Start is never
        // called.
        var exception = CreateSdkSparkplugApplicationOptions(out var sdkOptions);
        return exception != null ? global::System.Threading.Tasks.Task.FromException(exception) :
            _sdkSparkplugApplication.Start(sdkOptions);
    }

    /// <inheritdoc/>
    public override global::System.Threading.Tasks.Task StopAsync()
    {
        // Returns the SDK's stop task directly, so callers await the SDK's own shutdown.
        return _sdkSparkplugApplication.Stop();
    }

    /// <inheritdoc/>
    public override void UnhookEvents()
    {
        // Removes exactly the delegates that HookEvents added. Under C# event rules, removing a
        // handler that was never attached has no effect, so unhooking twice is harmless.
        _sdkSparkplugApplication.Connected -= OnApplicationVersionAConnected;
        _sdkSparkplugApplication.Connecting -= OnApplicationVersionAConnecting;
        _sdkSparkplugApplication.Disconnected -= OnApplicationVersionADisconnected;
        _sdkSparkplugApplication.DeviceBirthReceived -= OnApplicationVersionADeviceBirthReceived;
        _sdkSparkplugApplication.DeviceDataReceived -= OnApplicationVersionADeviceDataReceived;
        _sdkSparkplugApplication.DeviceDeathReceived -= OnApplicationVersionADeviceDeathReceived;
        _sdkSparkplugApplication.NodeBirthReceived -= OnApplicationVersionANodeBirthReceived;
        _sdkSparkplugApplication.NodeDataReceived -= OnApplicationVersionANodeDataReceived;
        _sdkSparkplugApplication.NodeDeathReceived -= OnApplicationVersionANodeDeathReceived;
    }

    //// Event handlers

    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionAConnected([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        // The event arguments are not used. The provider callback runs synchronously, so an
        // already-completed task is returned.
        NetSparkplugApplicationProvider.ProcessConnectedCallback();
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Signals the provider that a connection attempt is under way; the arguments are ignored just
    /// as in the connected handler.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionAConnecting([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessConnectingCallback();
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Device births pass the Device component type and null as the second argument. ToList
    /// materialises the wrapped metrics at once, so the provider receives a finished list and not a
    /// lazy query over the SDK's metric collection.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionADeviceBirthReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.DeviceBirthEventArgs sdkDeviceBirthEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessBirthReceivedCallback(
            SparkplugComponentTypes.Device,
            null,
            sdkDeviceBirthEventArgs.GroupIdentifier,
            sdkDeviceBirthEventArgs.EdgeNodeIdentifier,
            sdkDeviceBirthEventArgs.DeviceIdentifier,
            sdkDeviceBirthEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList<NetSparkplugMetricRecord>());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors the device birth handler, but goes to the data callback. Each SDK metric becomes one
    /// NetSparkplugAMetricRecord in the same order.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionADeviceDataReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.DeviceDataEventArgs sdkDeviceDataEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessDataReceivedCallback(
            SparkplugComponentTypes.Device,
            null,
            sdkDeviceDataEventArgs.GroupIdentifier,
            sdkDeviceDataEventArgs.EdgeNodeIdentifier,
            sdkDeviceDataEventArgs.DeviceIdentifier,
            sdkDeviceDataEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList<NetSparkplugMetricRecord>());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// A death carries no metrics, so only the identifiers reach the provider.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionADeviceDeathReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.DeviceEventArgs sdkDeviceDeathEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessDeathReceivedCallback(
            SparkplugComponentTypes.Device,
            null,
            sdkDeviceDeathEventArgs.GroupIdentifier,
            sdkDeviceDeathEventArgs.EdgeNodeIdentifier,
            sdkDeviceDeathEventArgs.DeviceIdentifier);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Turns the SDK's disconnect reason into an exception for the provider.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionADisconnected([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.ConnectionEventArgs sdkConnectionEventArgs)
    {
        // This display name is used only when the SDK supplies no exception of its own.
        string disconnectReasonDisplayName = NetSparkplugComponentRecord.GetDisconnectReasonDisplayName(sdkConnectionEventArgs.Reason);
        // The SDK's exception takes priority. Otherwise an application-disconnected exception is
        // built from the reason's display name, so the provider gets an exception in either case.
        var exception = sdkConnectionEventArgs.Exception ?? Engine.Implementation.SparkplugEngine.CreateApplicationDisconnectedException(disconnectReasonDisplayName);
        NetSparkplugApplicationProvider.ProcessDisconnectionCallback(exception);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Node-level events pass string.Empty as the device identifier and the EdgeNode component
    /// type. This distinguishes them from the device handlers, which pass the SDK's device
    /// identifier.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionANodeBirthReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.NodeBirthEventArgs sdkNodeBirthEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessBirthReceivedCallback(
            SparkplugComponentTypes.EdgeNode,
            null,
            sdkNodeBirthEventArgs.GroupIdentifier,
            sdkNodeBirthEventArgs.EdgeNodeIdentifier,
            string.Empty,
            sdkNodeBirthEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList<NetSparkplugMetricRecord>());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Node data is handled like node birth, with an empty device identifier, but goes to the data
    /// callback.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionANodeDataReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.NodeDataEventArgs sdkNodeDataEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessDataReceivedCallback(
            SparkplugComponentTypes.EdgeNode,
            null,
            sdkNodeDataEventArgs.GroupIdentifier,
            sdkNodeDataEventArgs.EdgeNodeIdentifier,
            string.Empty,
            sdkNodeDataEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList<NetSparkplugMetricRecord>());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Node death, like device death, forwards identifiers only, with an empty device identifier
    /// for the edge node level.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    global::System.Threading.Tasks.Task OnApplicationVersionANodeDeathReceived([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.SparkplugApplication.NodeDeathEventArgs sdkNodeDeathEventArgs)
    {
        NetSparkplugApplicationProvider.ProcessDeathReceivedCallback(
            SparkplugComponentTypes.EdgeNode,
            null,
            sdkNodeDeathEventArgs.GroupIdentifier,
            sdkNodeDeathEventArgs.EdgeNodeIdentifier,
            string.Empty);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }
}
