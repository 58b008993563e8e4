using System.Linq;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.Engine.Implementation;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{

/// <summary>
/// A record for NET Sparkplug A node.
/// </summary>
internal class NetSparkplugANodeRecord : NetSparkplugNodeRecord
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public NetSparkplugANodeRecord([NotNull] SparkplugConnectionDescriptor connectionDescriptor,
        [NotNull] SparkplugConnectionParameters connectionParameters,
        [NotNull] NetSparkplugEdgeNodeProvider netSparkplugEdgeNodeProvider,
        [NotNull] SparkplugNet.VersionA.SparkplugNode sdkSparkplugNode)
        : base(Check.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)),
            Check.PassThroughNonNull(connectionParameters, nameof(connectionParameters)),
            Check.PassThroughNonNull(netSparkplugEdgeNodeProvider, nameof(netSparkplugEdgeNodeProvider)))
    {
        // The argument is stored without a null check, unlike the three passed to the base
        // constructor; every publish, start, stop and event hook relies on it being set.
        _sdkSparkplugNode = sdkSparkplugNode;
    }

    /// <summary>
    /// Creates a <see cref="NetSparkplugMetricRecord"/>.
    /// </summary>
    public override NetSparkplugMetricRecord CreateMetricRecord(string name, SparkplugNet.VersionB.Data.DataType dataType, object value)
    {
        // If the data type is not supported by NET Sparkplug version A, return null.
        if (!NetSparkplugUtilities.IsSdkBDataTypeSupportedInA(dataType))
            return null;

        // Remap NET Sparkplug version B data type to A (only differences are time, and date-time).
        var sdkADataType = NetSparkplugUtilities.SdkADataTypeFromSdkBDataType(dataType);
        // A null metric from the safe factory means the name, type or value could not form a Kura
        // metric; the caller receives null rather than an exception.
        var sdkKuraMetric = NetSparkplugUtilities.SafeCreateKuraMetric(name, sdkADataType, value);
        if (sdkKuraMetric is null)
            return null;
        // Wrapping keeps version A metrics behind the common record type, so the engine handles
        // both protocol versions the same way.
        return new NetSparkplugAMetricRecord(sdkKuraMetric);
    }

    /// <summary>
    /// Hooks events of the encapsulated object.
    /// </summary>
    public override void HookEvents()
    {
        // Each handler added here must be removed in UnhookEvents with the same method group, or
        // the node keeps calling into this record after it is released.
        _sdkSparkplugNode.Connected += OnVersionANodeConnected;
        _sdkSparkplugNode.Connecting += OnVersionANodeConnecting;
        _sdkSparkplugNode.Disconnected += OnVersionANodeDisconnected;
        _sdkSparkplugNode.DeviceBirthPublishing += OnVersionANodeDeviceBirthPublishing;
        _sdkSparkplugNode.DeviceCommandReceived += OnVersionANodeDeviceCommandReceived;
        _sdkSparkplugNode.DeviceDeathPublishing += OnVersionANodeDeviceDeathPublishing;
        _sdkSparkplugNode.NodeCommandReceived += OnVersionANodeNodeCommandReceived;
        _sdkSparkplugNode.StatusMessageReceived += OnVersionANodeStatusMessageReceived;
    }

    /// <summary>
    /// Publishes a Sparkplug device birth message.
    /// </summary>
    public override global::System.Threading.Tasks.Task PublishDeviceBirth(global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords, string deviceId)
    {
        // The list is materialized here because this SDK call takes a list, while the other
        // publish calls take the sequence as is.
        return _sdkSparkplugNode.PublishDeviceBirthMessage(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords).ToList(),
            deviceId);
    }

    /// <summary>
    /// Publishes data chanes for the Sparkplug device.
    /// </summary>
    public override global::System.Threading.Tasks.Task PublishDeviceData(global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords, string deviceId, SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // Version A metrics carry no alias, so the identification mode is not used by this version
        // A path.
        return _sdkSparkplugNode.PublishDeviceData(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords), deviceId);
    }

    /// <summary>
    /// Publishes a Sparkplug device death message.
    /// </summary>
    public override global::System.Threading.Tasks.Task PublishDeviceDeath(string deviceId)
    {
        return _sdkSparkplugNode.PublishDeviceDeathMessage(
            deviceId);
    }

    /// <summary>
    /// Publishes a Sparkplug node birth message.
    /// </summary>
    public override global::System.Threading.Tasks.Task PublishNodeBirth(global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords)
    {
        // The node birth sends the metrics given here; later data publishes go through
        // PublishMetrics.
        return _sdkSparkplugNode.PublishNodeBirth(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords));
    }

    /// <summary>
    /// Publishes data changes for the Sparkplug Edge Node.
    /// </summary>
    public override global::System.Threading.Tasks.Task PublishNodeData(global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords, SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // Node data goes out through PublishMetrics; the identification mode is not used here
        // either.
        return _sdkSparkplugNode.PublishMetrics(
            NetSparkplugAUtilities.KuraMetricsFromMetricRecords(metricRecords));
    }

    /// <summary>
    /// Starts the encapsulated object.
    /// </summary>
    public override global::System.Threading.Tasks.Task StartAsync()
    {
        // Collect and prepare parameters.
        var exception = CreateSdkSparkplugNodeOptions(out var sdkSparkplugNodeOptions);
        // An option error is returned as a faulted task instead of being thrown, so callers see it
        // only when they await the task.
        if (exception is object)
            return global::System.Threading.Tasks.Task.FromException(exception);

        // Start is reached only when the options were built without error.
        return _sdkSparkplugNode.Start(sdkSparkplugNodeOptions);
    }

    /// <summary>
    /// Stops the encapsulated object.
    /// </summary>
    public override global::System.Threading.Tasks.Task StopAsync()
    {
        // Stopping leaves the event hooks in place; UnhookEvents is a separate step.
        return _sdkSparkplugNode.Stop();
    }

    /// <summary>
    /// Unhooks events of the encapsulated object.
    /// </summary>
    public override void UnhookEvents()
    {
        // The removals mirror HookEvents one for one; a handler added there but not removed here
        // stays attached.
        _sdkSparkplugNode.Connected -= OnVersionANodeConnected;
        _sdkSparkplugNode.Connecting -= OnVersionANodeConnecting;
        _sdkSparkplugNode.Disconnected -= OnVersionANodeDisconnected;
        _sdkSparkplugNode.DeviceBirthPublishing -= OnVersionANodeDeviceBirthPublishing;
        _sdkSparkplugNode.DeviceCommandReceived -= OnVersionANodeDeviceCommandReceived;
        _sdkSparkplugNode.DeviceDeathPublishing -= OnVersionANodeDeviceDeathPublishing;
        _sdkSparkplugNode.NodeCommandReceived -= OnVersionANodeNodeCommandReceived;
        _sdkSparkplugNode.StatusMessageReceived -= OnVersionANodeStatusMessageReceived;
    }

    #region SDK Event Handlers

    /// <summary>
    /// Event handler for the node's <i>Connected</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeConnected(SparkplugNet.Core.SparkplugBase<SparkplugNet.VersionA.Data.KuraMetric>.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        // The SDK event arguments are not needed; the provider only learns that the connection is
        // up.
        NetSparkplugEdgeNodeProvider.ProcessConnectedCallback();
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>Connecting</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeConnecting(SparkplugNet.Core.SparkplugBase<SparkplugNet.VersionA.Data.KuraMetric>.SparkplugEventArgs sdkSparkplugEventArgs)
    {
        // The arguments are ignored here as well; only the state change goes to the provider.
        NetSparkplugEdgeNodeProvider.ProcessConnectingCallback();
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>Disconnected</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeDisconnected([NotNull] SparkplugNet.Core.SparkplugBase<SparkplugNet.VersionA.Data.KuraMetric>.ConnectionEventArgs sdkConnectionEventArgs)
    {
        // The reason name is computed even when an exception is present, because the fallback
        // exception needs it.
        var disconnectReasonName = GetDisconnectReasonDisplayName(sdkConnectionEventArgs.Reason);
        // The provider always receives an exception: the one from the SDK if any, otherwise one
        // built from the disconnect reason.
        var exception = sdkConnectionEventArgs.Exception ?? SparkplugEngine.CreateApplicationDisconnectedException(disconnectReasonName);
        NetSparkplugEdgeNodeProvider.ProcessDisconnectionCallback(exception);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>DeviceBirthPublishing</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeDeviceBirthPublishing([NotNull] SparkplugNet.Core.SparkplugBase<SparkplugNet.VersionA.Data.KuraMetric>.DeviceBirthEventArgs sdkDeviceBirthEventArgs)
    {
        // The first argument is passed as null by every handler of this version A node.
        NetSparkplugEdgeNodeProvider.ProcessDeviceBirthPublishingCallback(
            null,
            sdkDeviceBirthEventArgs.GroupIdentifier,
            sdkDeviceBirthEventArgs.EdgeNodeIdentifier,
            sdkDeviceBirthEventArgs.DeviceIdentifier,
            sdkDeviceBirthEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList());
        // The handlers finish synchronously, so the SDK never waits on engine work.
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>DeviceCommandReceived</i> event.
    /// </summary>
    /// <remarks>
    /// Although the NET Sparkplug API is based on a single claas, <i>SparkplugNodeBase&lt;TMetric&gt;</i>,
    /// some parameters of <i>DeviceCommandReceived</i> handler differ between
    /// the version A children (i.e. <i>SparkplugNode&lt;KuraMetric&gt;</i>)
    /// and version B children (i.e. <i>SparkplugNode&lt;Metric&gt;</i>).
    /// The version A version of parameter is <i>IReadOnlyList&lt;KuraMetric&gt;</i>,
    /// the version B version of parameter is <i>IReadOnlyDictionary&lt;string, Metric&gt;</i>.
    /// </remarks>
    private global::System.Threading.Tasks.Task OnVersionANodeDeviceCommandReceived([NotNull] SparkplugNet.Core.Node.SparkplugNodeBase<SparkplugNet.VersionA.Data.KuraMetric>.DeviceCommandEventArgs sdkDeviceCommandEventArgs)
    {
        // The metrics are copied into a new list of wrappers, so the provider does not hold the
        // SDK's list.
        NetSparkplugEdgeNodeProvider.ProcessCommandReceivedCallback(
            SparkplugComponentTypes.Device,
            null,
            sdkDeviceCommandEventArgs.GroupIdentifier,
            sdkDeviceCommandEventArgs.EdgeNodeIdentifier,
            sdkDeviceCommandEventArgs.DeviceIdentifier,
            sdkDeviceCommandEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>DeviceDeathPublishing</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeDeviceDeathPublishing([NotNull] SparkplugNet.Core.SparkplugBase<SparkplugNet.VersionA.Data.KuraMetric>.DeviceEventArgs sdkDeviceEventArgs)
    {
        NetSparkplugEdgeNodeProvider.ProcessDeviceDeathPublishingCallback(
            null,
            sdkDeviceEventArgs.GroupIdentifier,
            sdkDeviceEventArgs.EdgeNodeIdentifier,
            sdkDeviceEventArgs.DeviceIdentifier);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>NodeCommandReceived</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeNodeCommandReceived([NotNull] SparkplugNet.Core.Node.SparkplugNodeBase<SparkplugNet.VersionA.Data.KuraMetric>.NodeCommandEventArgs sdkNodeCommandEventArgs)
    {
        // A node command has no device, so an empty device identifier is passed instead of null.
        NetSparkplugEdgeNodeProvider.ProcessCommandReceivedCallback(
            SparkplugComponentTypes.EdgeNode,
            null,
            sdkNodeCommandEventArgs.GroupIdentifier,
            sdkNodeCommandEventArgs.EdgeNodeIdentifier,
            string.Empty,
            sdkNodeCommandEventArgs.Metrics.Select(metric => new NetSparkplugAMetricRecord(metric)).ToList());
        return global::System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Event handler for the node's <i>StatusMessageReceived</i> event.
    /// </summary>
    private global::System.Threading.Tasks.Task OnVersionANodeStatusMessageReceived([NotNull] SparkplugNet.Core.Node.SparkplugNodeBase<SparkplugNet.VersionA.Data.KuraMetric>.StatusMessageEventArgs sdkStatusMessageEventArgs)
    {
        // A null status becomes an empty string, so the provider never receives null.
        NetSparkplugEdgeNodeProvider.ProcessStatusMessageReceivedCallback(sdkStatusMessageEventArgs.Status ?? string.Empty);
        return global::System.Threading.Tasks.Task.CompletedTask;
    }
    #endregion

    #region Details

    /// <summary>
    /// The encapsulated NET Sparkplug version A node.
    /// </summary>
    [NotNull]
    private readonly SparkplugNet.VersionA.SparkplugNode _sdkSparkplugNode;

    #endregion
}
}
