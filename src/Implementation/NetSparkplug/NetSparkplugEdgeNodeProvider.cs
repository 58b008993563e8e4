/*
 * Sparkplug edge node provider on top of the shared component base. It publishes node and device
 * births, data and device deaths through the SDK node record, and reports failures as returned
 * Exception objects instead of throwing. Each publish checks IsStarted and converts the payload to
 * metric records using the record's CreateMetricRecord. It then calls the SDK inside a try block
 * and inspects the returned task with TryWait, mapping either kind of failure through
 * SparkplugEngine. Incoming SDK callbacks, such as commands and application state messages, are
 * filtered by group and edge node id and forwarded to ISparkplugEdgeNodeCallbacks, which also
 * receives every connection condition change. CreateComponentRecord chooses a Payload A or Payload
 * B node from the version flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MQTTnet;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Text.Json;
using BriviNex.BaseLib.Threading.Tasks.Extensions;
using BriviNex.EasySparkplug.Engine.Implementation;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal class NetSparkplugEdgeNodeProvider :
    NetSparkplugComponentProvider,
    ISparkplugEdgeNodeProvider
{
    /// <summary>
    /// The base constructor validates the service provider. The ids and callbacks are stored as
    /// given.
    /// </summary>
    public NetSparkplugEdgeNodeProvider([NotNull] string groupId, [NotNull] string edgeNodeId,
        SparkplugVersions sparkplugVersion,
        [NotNull] IServiceProvider serviceProvider,
        [NotNull] ISparkplugEdgeNodeCallbacks edgeNodeCallbacks)
        : base(sparkplugVersion, Check.PassThroughNonNull(serviceProvider, nameof(serviceProvider)))
    {
        _edgeNodeCallbacks = edgeNodeCallbacks;
        EdgeNodeId = edgeNodeId;
        GroupId = groupId;
    }

    #region Public Properties

    public string EdgeNodeId { get; }

    public string GroupId { get; }

    /// <summary>
    /// The setter rejects null, and the backing field starts as an empty string.
    /// </summary>
    [NotNull]
    public string PrimaryHostId
    {
        get { return _primaryHostId; }
        set { _primaryHostId = Check.PassThroughNonNull(value, nameof(value)); }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// A component that is not started yields an error object. An exception thrown synchronously by
    /// the SDK call becomes an unexpected-SDK error, and a faulted task is mapped with the
    /// operation name.
    /// </summary>
    public Exception PublishDeviceBirth(string deviceId, SparkplugPayload payload)
    {
        if (!IsStarted)
            return SparkplugEngine.CreateEdgeNodeNotStartedException();

        // The last two flags are true for births and false for data. The third flag is the one
        // PublishData passes as lastDataOnly; it is false for a device birth and true for a node
        // birth.
        var metricRecords = NetSparkplugUtilities.MetricRecordsFromPayload(
            (name, type, value) => NetSparkplugNodeRecord.CreateMetricRecord(name, type, value),
            payload,
            false,
            true,
            true);
        Task publishTask;
        try
        {
            publishTask = NetSparkplugNodeRecord.PublishDeviceBirth(metricRecords, deviceId);
        }
        catch (Exception exception)
        {
            return SparkplugEngine.CreateUnexpectedSdkExceptionException(exception);
        }
        // A null result from TryWait means the task finished without fault.
        Exception publishException = publishTask.TryWait();
        if (publishException != null)
        {
            return SparkplugEngine.CreateExceptionFromSdkException("PublishDeviceBirth", publishException);
        }

        return null;
    }

    public Exception PublishData(string deviceId, SparkplugPayload payload, bool lastDataOnly,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        if (!IsStarted)
            return SparkplugEngine.CreateEdgeNodeNotStartedException();

        var metricRecords = NetSparkplugUtilities.MetricRecordsFromPayload(
            (name, type, value) => NetSparkplugNodeRecord.CreateMetricRecord(name, type, value),
            payload,
            lastDataOnly,
            false,
            false);
        Task publishDataTask;
        try
        {
            // A null deviceId publishes node data and any other value publishes device data.
            publishDataTask = InternalPublishData(metricRecords, deviceId, metricIdentificationMode);
        }
        catch (Exception exception)
        {
            return SparkplugEngine.CreateUnexpectedSdkExceptionException(exception);
        }
        Exception publishException = publishDataTask.TryWait();
        if (publishException != null)
        {
            return SparkplugEngine.CreateExceptionFromSdkException("PublishData", publishException);
        }

        return null;
    }

    /// <summary>
    /// A device death carries no metrics, so no payload conversion is needed before the SDK call.
    /// </summary>
    public Exception PublishDeviceDeath(string deviceId)
    {
        if (!IsStarted)
            return SparkplugEngine.CreateEdgeNodeNotStartedException();

        Task publishDeviceDeathTask;
        try
        {
            publishDeviceDeathTask = NetSparkplugNodeRecord.PublishDeviceDeath(deviceId);
        }
        catch (Exception exception)
        {
            return SparkplugEngine.CreateUnexpectedSdkExceptionException(exception);
        }
        Exception publishException = publishDeviceDeathTask.TryWait();
        if (publishException != null)
        {
            return SparkplugEngine.CreateExceptionFromSdkException("PublishDeviceDeath", publishException);
        }
        return null;
    }

    public Exception PublishNodeBirth(SparkplugPayload payload)
    {
        if (!IsStarted)
            return SparkplugEngine.CreateEdgeNodeNotStartedException();

        var metricRecords = NetSparkplugUtilities.MetricRecordsFromPayload(
            (name, type, value) => NetSparkplugNodeRecord.CreateMetricRecord(name, type, value),
            payload,
            true,
            true,
            true);
        Task publishTask;
        try
        {
            publishTask = NetSparkplugNodeRecord.PublishNodeBirth(metricRecords);
        }
        catch (Exception exception)
        {
            return SparkplugEngine.CreateUnexpectedSdkExceptionException(exception);
        }
        Exception publishException = publishTask.TryWait();
        if (publishException != null)
        {
            return SparkplugEngine.CreateExceptionFromSdkException("PublishNodeBirth", publishException);
        }

        return null;
    }

    #endregion


    #region Private and Protected Properties

    /// <summary>
    /// The value is null whenever the base holds no record. The cast relies on
    /// CreateComponentRecord returning node records, which both of its branches do.
    /// </summary>
    [CanBeNull]
    protected NetSparkplugNodeRecord NetSparkplugNodeRecord => (NetSparkplugNodeRecord) NetSparkplugComponentRecord;

    #endregion


    #region Protected Methods

    /// <summary>
    /// PayloadA without PayloadB builds a Payload A node. Every other combination, such as
    /// PayloadA|PayloadB or PayloadB alone, builds a Payload B node. Both nodes receive this
    /// provider, so their MQTT options pass through ModifyMqttClientOptionsBuilder.
    /// </summary>
    protected override NetSparkplugComponentRecord CreateComponentRecord()
    {
        SparkplugConnectionDescriptor connectionDescriptor = SystemDescriptor.ConnectionDescriptor;
        if (SparkplugVersion.HasFlag(SparkplugVersions.PayloadA) && !SparkplugVersion.HasFlag(SparkplugVersions.PayloadB))
        {
            SparkplugANode netSparkplugANode = new SparkplugANode(SdkSparkplugSpecificationVersion, this);
            return new NetSparkplugANodeRecord(connectionDescriptor, ConnectionParameters, this, netSparkplugANode);
        }
        SparkplugBNode netSparkplugBNode = new SparkplugBNode(SdkSparkplugSpecificationVersion, this);
        return new NetSparkplugBNodeRecord(connectionDescriptor, ConnectionParameters, this, netSparkplugBNode);
    }

    /// <summary>
    /// Forwards the new condition to the edge node callbacks after each actual change.
    /// </summary>
    protected override void OnConnectedConditionChanged(ConnectedCondition oldValue)
    {
        base.OnConnectedConditionChanged(oldValue);
        _edgeNodeCallbacks.OnConnectedConditionChanged(ConnectedCondition);
    }

    #endregion


    #region Internal Methods

    /// <summary>
    /// The whole payload is delivered first and then each metric separately. Both steps apply the
    /// group and edge node filter, but only the per-metric step drops the birth/death sequence
    /// metric.
    /// </summary>
    internal void ProcessCommandReceivedCallback(SparkplugComponentTypes componentType, ulong? sdkPayloadTimestamp,
        [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords)
    {
        DateTime payloadTimestamp = NetSparkplugUtilities.DateTimeFromSdkTimestamp(sdkPayloadTimestamp);
        ProcessReceivedCallbackToPayload(payloadTimestamp, groupId, edgeNodeId, deviceId, metricRecords,
            (edgeNodeCallbacks, payload) =>
            {
                edgeNodeCallbacks.OnCommandPayload(componentType, deviceId, payload);
            });
        ProcessReceivedCallbackToMetrics(groupId, edgeNodeId, deviceId, metricRecords,
            (edgeNodeCallbacks, metricName, metricData) =>
            {
                edgeNodeCallbacks.OnCommandMetric(componentType, deviceId, metricName, metricData);
            });
    }

    internal void ProcessDeviceBirthPublishingCallback(ulong? sdkPayloadTimestamp, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords)
    {
        // None.
    }

    internal void ProcessDeviceDeathPublishingCallback(ulong? sdkPayloadTimestamp, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId)
    {
        // None.
    }

    /// <summary>
    /// The plain strings OFFLINE and ONLINE become state messages with timestamp 0. Anything else
    /// is parsed as JSON, where a null result from TryDeserialize means success.
    /// </summary>
    internal void ProcessStatusMessageReceivedCallback([NotNull] string status)
    {
        SparkplugNet.Core.Messages.StateMessage stateMessage;
        if (status == "OFFLINE")
        {
            stateMessage = new SparkplugNet.Core.Messages.StateMessage
            {
                Online = false,
                Timestamp = 0,
            };
        }
        else if (status == "ONLINE")
        {
            stateMessage = new SparkplugNet.Core.Messages.StateMessage
            {
                Online = true,
                Timestamp = 0,
            };
        }
        else if (JsonSerializerUtilities.TryDeserialize<SparkplugNet.Core.Messages.StateMessage>(status, out stateMessage) == null)
        {
            // None.
        }
        else
        {
            // Ignore bad message
            return;
        }

        // JSON that deserializes to null, such as the literal null, produces no callback.
        if (stateMessage is null)
        {
            return;
        }
        // The SDK timestamp is cast to ulong before it is converted to a DateTime.
        _edgeNodeCallbacks.OnApplicationStatePayload(stateMessage.Online,
            NetSparkplugUtilities.DateTimeFromSdkTimestamp((ulong) stateMessage.Timestamp));
    }

    #endregion


    #region Private Methods

    [NotNull]
    private Task InternalPublishData([NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords,
        [CanBeNull] string deviceId,
        SparkplugMetricIdentificationMode metricIdentificationMode)
    {
        // A null device id selects edge node data and any other id selects device data.
        SparkplugComponentTypes componentType = deviceId == null
            ? SparkplugComponentTypes.EdgeNode
            : SparkplugComponentTypes.Device;
        switch (componentType)
        {
            case SparkplugComponentTypes.EdgeNode:
                return NetSparkplugNodeRecord.PublishNodeData(metricRecords,
                        metricIdentificationMode);
            case SparkplugComponentTypes.Device:
                return NetSparkplugNodeRecord.PublishDeviceData(metricRecords, deviceId,
                        metricIdentificationMode);
            default:
                return null;
        }
    }

    /// <summary>
    /// Only the group and edge node ids are compared. The device id and metric name are accepted
    /// but not used, so commands for any device of this node pass.
    /// </summary>
    private bool MatchArguments([NotNull] string groupId, [NotNull] string edgeNodeId,
        [NotNull] string deviceId, [NotNull] string metricName)
    {
        return groupId == GroupId && edgeNodeId == EdgeNodeId;
    }
    
    private void ProcessReceivedCallbackToMetrics(
        [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
        [NotNull, ItemNotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords,
        [NotNull] Action<ISparkplugEdgeNodeCallbacks, string, SparkplugMetricData> metricCallbackAction)
    {
        // We will not forward the "bdSeq" metric
        foreach (NetSparkplugMetricRecord metricRecord in metricRecords)
        {
            // A metric without a name is treated as the empty string.
            string metricName = metricRecord.Name ?? "";
            if (metricName != SparkplugUtilities.BirthDeathSequenceMetricName && MatchArguments(groupId, edgeNodeId, deviceId, metricName))
            {
                SparkplugMetricData metricData = NetSparkplugUtilities.MetricDataFromMetricRecord(metricRecord);
                metricCallbackAction(_edgeNodeCallbacks, metricName, metricData);
            }
        }
    }
    
    private void ProcessReceivedCallbackToPayload(
        DateTime payloadTimestamp,
        [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
        [NotNull, ItemNotNull] IReadOnlyList<NetSparkplugMetricRecord> metricRecords,
        [NotNull] Action<ISparkplugEdgeNodeCallbacks, SparkplugPayload> payloadCallbackAction)
    {
        // string.Empty is passed as the metric name, which MatchArguments does not look at.
        if (!MatchArguments(groupId, edgeNodeId, deviceId, string.Empty))
        {
            return;
        }
        // The payload is built from every metric record, including the birth/death sequence
        // metric, because only the per-metric path filters that metric out.
        SparkplugPayload payload = NetSparkplugUtilities.PayloadFromMetricRecords(
            payloadTimestamp, metricRecords, null, "#");
        payloadCallbackAction(_edgeNodeCallbacks, payload);
    }

    #endregion


    #region Private and Protected Fields

    /// <summary>
    /// Receives every forwarded command, state message and connection change.
    /// </summary>
    [NotNull]
    private readonly ISparkplugEdgeNodeCallbacks _edgeNodeCallbacks;

    [NotNull]
    private string _primaryHostId = "";
    #endregion
}
