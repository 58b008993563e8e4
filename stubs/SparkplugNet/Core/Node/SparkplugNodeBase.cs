// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.Core.Interfaces;
using SparkplugNet.Core.Utility;

namespace SparkplugNet.Core.Node
{
    /// <summary>
    /// A Sparkplug edge node: the NDEATH will with bdSeq, seq numbering, births, data and deaths
    /// of the node and its devices, and the NCMD, DCMD and STATE messages it receives. It never
    /// publishes a birth by itself.
    /// </summary>
    /// <typeparam name="TMetric">The metric type of the Sparkplug version.</typeparam>
    public abstract class SparkplugNodeBase<TMetric> : SparkplugBase<TMetric> where TMetric : IMetric, new()
    {
        #region Fields

        /// <summary>
        /// The last bdSeq used per (group, edge node); kept across node objects, since a new one
        /// is made for every start.
        /// </summary>
        private static readonly ConcurrentDictionary<(string, string), ulong> LastBdSeqs =
            new ConcurrentDictionary<(string, string), ulong>();

        /// <summary>Orders seq numbering with the wire order.</summary>
        private readonly SemaphoreSlim _publishGate = new SemaphoreSlim(1, 1);

        private SparkplugNodeOptions? _nodeOptions;
        private string? _stateTopic;
        private ulong _bdSeq;
        private ulong _nextSeq;

        #endregion

        #region Construction

        private protected SparkplugNodeBase(IEnumerable<TMetric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<TMetric>, KnownMetricStorage> knownMetricsStorageFactory, IPayloadCodec<TMetric> codec)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, codec)
        {
        }

        #endregion

        #region Events

        /// <summary>Raised when a device birth is about to be published.</summary>
        public event Func<DeviceBirthEventArgs, Task>? DeviceBirthPublishing;

        /// <summary>Raised when a device death is about to be published.</summary>
        public event Func<DeviceEventArgs, Task>? DeviceDeathPublishing;

        /// <summary>Raised for a received NCMD.</summary>
        public event Func<NodeCommandEventArgs, Task>? NodeCommandReceived;

        /// <summary>Raised for a received DCMD.</summary>
        public event Func<DeviceCommandEventArgs, Task>? DeviceCommandReceived;

        /// <summary>Raised for a received STATE message of the primary host (raw text).</summary>
        public event Func<StatusMessageEventArgs, Task>? StatusMessageReceived;

        #endregion

        #region Start and stop

        /// <summary>
        /// Connects with the NDEATH will and subscribes NCMD, DCMD and (with a primary host id)
        /// STATE. Faults if the first connect fails.
        /// </summary>
        public Task Start(SparkplugNodeOptions nodeOptions)
        {
            _nodeOptions = nodeOptions;
            _stateTopic = string.IsNullOrEmpty(nodeOptions?.ScadaHostIdentifier)
                ? null
                : SparkplugTopic.BuildState(SpecificationVersion, nodeOptions!.ScadaHostIdentifier);
            return StartCoreAsync(nodeOptions!);
        }

        #endregion

        #region Publishing

        /// <summary>
        /// Publishes NBIRTH (seq 0, with the bdSeq of the current will) and restarts seq numbering.
        /// </summary>
        public Task PublishNodeBirth(IEnumerable<TMetric> metrics)
        {
            return PublishMessage(metrics, SparkplugMessageType.NodeBirth, null);
        }

        /// <summary>
        /// Publishes NDATA.
        /// </summary>
        public Task PublishMetrics(IEnumerable<TMetric> metrics)
        {
            return PublishMessage(metrics, SparkplugMessageType.NodeData, null);
        }

        /// <summary>
        /// Raises DeviceBirthPublishing and publishes DBIRTH.
        /// </summary>
        public Task PublishDeviceBirthMessage(List<TMetric> metrics, string deviceIdentifier)
        {
            return PublishMessage(metrics, SparkplugMessageType.DeviceBirth, deviceIdentifier);
        }

        /// <summary>
        /// Publishes DDATA.
        /// </summary>
        public Task PublishDeviceData(IEnumerable<TMetric> metrics, string deviceIdentifier)
        {
            return PublishMessage(metrics, SparkplugMessageType.DeviceData, deviceIdentifier);
        }

        /// <summary>
        /// Raises DeviceDeathPublishing and publishes DDEATH.
        /// </summary>
        public Task PublishDeviceDeathMessage(string deviceIdentifier)
        {
            return PublishMessage(Enumerable.Empty<TMetric>(), SparkplugMessageType.DeviceDeath, deviceIdentifier);
        }

        /// <summary>
        /// Filters synchronously on the calling thread, then publishes in seq order.
        /// </summary>
        private Task PublishMessage(IEnumerable<TMetric> metrics, SparkplugMessageType messageType, string? deviceIdentifier)
        {
            try
            {
                var options = _nodeOptions ?? throw new InvalidOperationException("The Sparkplug node is not started.");
                var group = options.GroupIdentifier;
                var node = options.EdgeNodeIdentifier;
                var topic = SparkplugTopic.Build(Codec.Namespace, group, messageType, node, deviceIdentifier);
                var filtered = FilterMetrics(metrics, group, node, deviceIdentifier, messageType);
                if (messageType == SparkplugMessageType.DeviceBirth)
                {
                    var args = new DeviceBirthEventArgs(group, node, deviceIdentifier!, filtered);
                    Enqueue(() => EventDispatcher.InvokeAsync(DeviceBirthPublishing, args));
                }
                else if (messageType == SparkplugMessageType.DeviceDeath)
                {
                    var args = new DeviceEventArgs(group, node, deviceIdentifier!, filtered);
                    Enqueue(() => EventDispatcher.InvokeAsync(DeviceDeathPublishing, args));
                }

                return PublishSequencedAsync(topic, messageType, filtered);
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        private async Task PublishSequencedAsync(string topic, SparkplugMessageType messageType, List<TMetric> metrics)
        {
            await _publishGate.WaitAsync().ConfigureAwait(false);
            try
            {
                var seq = messageType == SparkplugMessageType.NodeBirth ? 0 : _nextSeq;
                if (messageType == SparkplugMessageType.NodeBirth)
                {
                    // Added after the filter, by name and without an alias.
                    metrics.Add(Codec.CreateBdSeqMetric(Interlocked.Read(ref _bdSeq)));
                }

                await PublishAsync(topic, Codec.Encode(Now, seq, metrics), MqttQualityOfServiceLevel.AtMostOnce, false)
                    .ConfigureAwait(false);
                _nextSeq = (seq + 1) % 256;
            }
            finally
            {
                _publishGate.Release();
            }
        }

        #endregion

        #region Connection hooks

        private protected override void ConfigureWill(MqttClientOptionsBuilder builder)
        {
            var options = _nodeOptions!;
            var bdSeq = LastBdSeqs.AddOrUpdate((options.GroupIdentifier, options.EdgeNodeIdentifier), 0UL,
                (_, last) => (last + 1) % 256);
            Interlocked.Exchange(ref _bdSeq, bdSeq);
            builder
                .WithWillTopic(NodeDeathTopic)
                .WithWillPayload(CreateNodeDeathPayload(bdSeq))
                .WithWillQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                .WithWillRetain(false);
        }

        private protected override async Task OnConnectedAsync(IMqttClient client, CancellationToken cancellationToken)
        {
            var options = _nodeOptions!;
            var prefix = $"{Codec.Namespace}/{options.GroupIdentifier}";
            await client.SubscribeAsync($"{prefix}/NCMD/{options.EdgeNodeIdentifier}",
                MqttQualityOfServiceLevel.AtLeastOnce, cancellationToken).ConfigureAwait(false);
            await client.SubscribeAsync($"{prefix}/DCMD/{options.EdgeNodeIdentifier}/+",
                MqttQualityOfServiceLevel.AtLeastOnce, cancellationToken).ConfigureAwait(false);
            EnqueueConnected(Task.FromResult(true));
            if (_stateTopic is not null)
            {
                // After Connected, so the retained STATE arrives after it.
                await client.SubscribeAsync(_stateTopic, MqttQualityOfServiceLevel.AtLeastOnce, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        private protected override async Task OnStoppingAsync()
        {
            await _publishGate.WaitAsync().ConfigureAwait(false);
            try
            {
                await PublishAsync(NodeDeathTopic, CreateNodeDeathPayload(Interlocked.Read(ref _bdSeq)),
                    MqttQualityOfServiceLevel.AtLeastOnce, false).ConfigureAwait(false);
            }
            finally
            {
                _publishGate.Release();
            }
        }

        private protected override async Task HandleMessageAsync(string topic, byte[] payload)
        {
            var options = _nodeOptions!;
            if (topic == _stateTopic)
            {
                await EventDispatcher.InvokeAsync(StatusMessageReceived,
                    new StatusMessageEventArgs(Encoding.UTF8.GetString(payload))).ConfigureAwait(false);
                return;
            }

            if (!SparkplugTopic.TryParse(topic, Codec.Namespace, out var messageType, out var group, out var node,
                    out var device) || group != options.GroupIdentifier || node != options.EdgeNodeIdentifier
                || messageType is not (SparkplugMessageType.NodeCommand or SparkplugMessageType.DeviceCommand))
            {
                return;
            }

            var metrics = FilterMetrics(Codec.Decode(payload), group, node, device, messageType);
            await (device is null
                ? EventDispatcher.InvokeAsync(NodeCommandReceived, new NodeCommandEventArgs(group, node, metrics))
                : EventDispatcher.InvokeAsync(DeviceCommandReceived, new DeviceCommandEventArgs(group, node, device, metrics)))
                .ConfigureAwait(false);
        }

        private string NodeDeathTopic => SparkplugTopic.Build(Codec.Namespace, _nodeOptions!.GroupIdentifier,
            SparkplugMessageType.NodeDeath, _nodeOptions.EdgeNodeIdentifier, null);

        private byte[] CreateNodeDeathPayload(ulong bdSeq)
        {
            return Codec.Encode(Now, null, new[] { Codec.CreateBdSeqMetric(bdSeq) });
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Arguments of the NodeCommandReceived event.
        /// </summary>
        public class NodeCommandEventArgs : NodeEventArgs
        {
            internal NodeCommandEventArgs(string groupIdentifier, string edgeNodeIdentifier,
                IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, metrics)
            {
            }
        }

        /// <summary>
        /// Arguments of the DeviceCommandReceived event.
        /// </summary>
        public class DeviceCommandEventArgs : DeviceEventArgs
        {
            internal DeviceCommandEventArgs(string groupIdentifier, string edgeNodeIdentifier, string deviceIdentifier,
                IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, deviceIdentifier, metrics)
            {
            }
        }

        /// <summary>
        /// Arguments of the StatusMessageReceived event.
        /// </summary>
        public class StatusMessageEventArgs : SparkplugEventArgs
        {
            internal StatusMessageEventArgs(string? status)
            {
                Status = status;
            }

            /// <summary>The STATE payload as text: ONLINE/OFFLINE (2.2) or JSON (3.0).</summary>
            public string? Status { get; }
        }

        #endregion
    }
}
