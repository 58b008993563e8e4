// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.Core.Interfaces;
using SparkplugNet.Core.Messages;
using SparkplugNet.Core.Utility;

namespace SparkplugNet.Core.Application
{
    /// <summary>
    /// A Sparkplug host application: STATE birth and death when primary, the births, data and
    /// deaths it receives, and the commands it sends. It keeps no node or device registry.
    /// </summary>
    /// <typeparam name="TMetric">The metric type of the Sparkplug version.</typeparam>
    public abstract class SparkplugApplicationBase<TMetric> : SparkplugBase<TMetric> where TMetric : IMetric, new()
    {
        #region Fields

        /// <summary>The bdSeq of the last NBIRTH per (group, edge node); used only on the dispatcher.</summary>
        private readonly Dictionary<(string, string), ulong> _birthBdSeqs = new Dictionary<(string, string), ulong>();

        private SparkplugApplicationOptions? _applicationOptions;
        private long _stateTimestamp;

        #endregion

        #region Construction

        private protected SparkplugApplicationBase(IEnumerable<TMetric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<TMetric>, KnownMetricStorage> knownMetricsStorageFactory, IPayloadCodec<TMetric> codec)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, codec)
        {
        }

        #endregion

        #region Events

        /// <summary>Raised for a received NBIRTH.</summary>
        public event Func<NodeBirthEventArgs, Task>? NodeBirthReceived;

        /// <summary>Raised for a received NDATA, also when no birth was seen and when no metric is left.</summary>
        public event Func<NodeDataEventArgs, Task>? NodeDataReceived;

        /// <summary>Raised for a received NDEATH whose bdSeq matches the last NBIRTH of the node.</summary>
        public event Func<NodeDeathEventArgs, Task>? NodeDeathReceived;

        /// <summary>Raised for a received DBIRTH.</summary>
        public event Func<DeviceBirthEventArgs, Task>? DeviceBirthReceived;

        /// <summary>Raised for a received DDATA.</summary>
        public event Func<DeviceDataEventArgs, Task>? DeviceDataReceived;

        /// <summary>Raised for a received DDEATH.</summary>
        public event Func<DeviceEventArgs, Task>? DeviceDeathReceived;

        #endregion

        #region Start and stop

        /// <summary>
        /// Connects (with the STATE offline will when primary), subscribes the namespace and, when
        /// primary, publishes STATE online. Faults if the first connect fails.
        /// </summary>
        public Task Start(SparkplugApplicationOptions applicationOptions)
        {
            _applicationOptions = applicationOptions;
            return StartCoreAsync(applicationOptions);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Publishes NCMD to an edge node (no seq); the filter runs on the calling thread.
        /// </summary>
        public Task PublishNodeCommand(IEnumerable<TMetric> metrics, string groupIdentifier, string edgeNodeIdentifier)
        {
            return PublishCommand(metrics, SparkplugMessageType.NodeCommand, groupIdentifier, edgeNodeIdentifier, null);
        }

        /// <summary>
        /// Publishes DCMD to a device (no seq); the filter runs on the calling thread.
        /// </summary>
        public Task PublishDeviceCommand(IEnumerable<TMetric> metrics, string groupIdentifier, string edgeNodeIdentifier,
            string deviceIdentifier)
        {
            return PublishCommand(metrics, SparkplugMessageType.DeviceCommand, groupIdentifier, edgeNodeIdentifier,
                deviceIdentifier);
        }

        private Task PublishCommand(IEnumerable<TMetric> metrics, SparkplugMessageType messageType, string groupIdentifier,
            string edgeNodeIdentifier, string? deviceIdentifier)
        {
            try
            {
                var topic = SparkplugTopic.Build(Codec.Namespace, groupIdentifier, messageType, edgeNodeIdentifier,
                    deviceIdentifier);
                var filtered = FilterMetrics(metrics, groupIdentifier, edgeNodeIdentifier, deviceIdentifier, messageType);
                return PublishAsync(topic, Codec.Encode(Now, null, filtered), MqttQualityOfServiceLevel.AtMostOnce, false);
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        #endregion

        #region Connection hooks

        private bool IsPrimary => _applicationOptions?.IsPrimaryApplication == true;

        private string StateTopic => SparkplugTopic.BuildState(SpecificationVersion, _applicationOptions!.ScadaHostIdentifier);

        private protected override void ConfigureWill(MqttClientOptionsBuilder builder)
        {
            if (!IsPrimary)
            {
                return;
            }

            // The birth and the will (and the offline message on Stop) carry the same timestamp.
            Interlocked.Exchange(ref _stateTimestamp, (long)Now);
            builder
                .WithWillTopic(StateTopic)
                .WithWillPayload(StateMessage.CreatePayload(SpecificationVersion, false, Interlocked.Read(ref _stateTimestamp)))
                .WithWillQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                .WithWillRetain(true);
        }

        private protected override async Task OnConnectedAsync(IMqttClient client, CancellationToken cancellationToken)
        {
            // Connected is queued ahead of every message, but raised only once the subscription stands,
            // so a caller that reacts to it does not miss the births that follow.
            var subscribed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EnqueueConnected(subscribed.Task);
            try
            {
                await client.SubscribeAsync($"{Codec.Namespace}/#", MqttQualityOfServiceLevel.AtLeastOnce, cancellationToken)
                    .ConfigureAwait(false);
                subscribed.TrySetResult(true);
            }
            finally
            {
                subscribed.TrySetResult(false);
            }
            if (IsPrimary)
            {
                await PublishAsync(StateTopic,
                    StateMessage.CreatePayload(SpecificationVersion, true, Interlocked.Read(ref _stateTimestamp)),
                    MqttQualityOfServiceLevel.AtLeastOnce, true, cancellationToken).ConfigureAwait(false);
            }
        }

        private protected override async Task OnStoppingAsync()
        {
            if (IsPrimary)
            {
                await PublishAsync(StateTopic,
                    StateMessage.CreatePayload(SpecificationVersion, false, Interlocked.Read(ref _stateTimestamp)),
                    MqttQualityOfServiceLevel.AtLeastOnce, true).ConfigureAwait(false);
            }
        }

        private protected override async Task HandleMessageAsync(string topic, byte[] payload)
        {
            // STATE, NCMD and DCMD (sent by applications) are not for this role.
            if (!SparkplugTopic.TryParse(topic, Codec.Namespace, out var messageType, out var group, out var node,
                    out var device) || messageType is SparkplugMessageType.NodeCommand or SparkplugMessageType.DeviceCommand)
            {
                return;
            }

            var metrics = Codec.Decode(payload);
            var nodeKey = (group, node);
            if (messageType == SparkplugMessageType.NodeBirth && ReadBdSeq(metrics) is { } birthBdSeq)
            {
                _birthBdSeqs[nodeKey] = birthBdSeq;
            }
            else if (messageType == SparkplugMessageType.NodeDeath)
            {
                // A death from an earlier connection (for example a late will) does not end the
                // current one.
                if (ReadBdSeq(metrics) is { } deathBdSeq && _birthBdSeqs.TryGetValue(nodeKey, out var lastBirthBdSeq)
                    && deathBdSeq != lastBirthBdSeq)
                {
                    return;
                }
                _birthBdSeqs.Remove(nodeKey);
            }

            var filtered = FilterMetrics(metrics, group, node, device, messageType);
            switch (messageType)
            {
                case SparkplugMessageType.NodeBirth:
                    await EventDispatcher.InvokeAsync(NodeBirthReceived, new NodeBirthEventArgs(group, node, filtered)).ConfigureAwait(false);
                    break;
                case SparkplugMessageType.NodeData:
                    await EventDispatcher.InvokeAsync(NodeDataReceived, new NodeDataEventArgs(group, node, filtered)).ConfigureAwait(false);
                    break;
                case SparkplugMessageType.NodeDeath:
                    await EventDispatcher.InvokeAsync(NodeDeathReceived, new NodeDeathEventArgs(group, node, filtered)).ConfigureAwait(false);
                    break;
                case SparkplugMessageType.DeviceBirth:
                    await EventDispatcher.InvokeAsync(DeviceBirthReceived,
                        new DeviceBirthEventArgs(group, node, device!, filtered)).ConfigureAwait(false);
                    break;
                case SparkplugMessageType.DeviceData:
                    await EventDispatcher.InvokeAsync(DeviceDataReceived,
                        new DeviceDataEventArgs(group, node, device!, filtered)).ConfigureAwait(false);
                    break;
                case SparkplugMessageType.DeviceDeath:
                    await EventDispatcher.InvokeAsync(DeviceDeathReceived, new DeviceEventArgs(group, node, device!, filtered)).ConfigureAwait(false);
                    break;
            }
        }

        private static ulong? ReadBdSeq(IEnumerable<TMetric> metrics)
        {
            var value = metrics.FirstOrDefault(metric => metric.Name == "bdSeq")?.Value;
            return value is IConvertible convertible && value is not string ? convertible.ToUInt64(null) : null;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Arguments of the NodeDataReceived event.
        /// </summary>
        public class NodeDataEventArgs : NodeEventArgs
        {
            internal NodeDataEventArgs(string groupIdentifier, string edgeNodeIdentifier, IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, metrics)
            {
            }
        }

        /// <summary>
        /// Arguments of the DeviceDataReceived event.
        /// </summary>
        public class DeviceDataEventArgs : DeviceEventArgs
        {
            internal DeviceDataEventArgs(string groupIdentifier, string edgeNodeIdentifier, string deviceIdentifier,
                IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, deviceIdentifier, metrics)
            {
            }
        }

        #endregion
    }
}
