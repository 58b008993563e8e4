// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MQTTnet;
using MQTTnet.Formatter;
using MQTTnet.Protocol;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.Core.Interfaces;

namespace SparkplugNet.Core
{
    /// <summary>
    /// The connection engine shared by Sparkplug nodes and applications: one MQTT client, an
    /// ordered event dispatcher, the known-metric storage (its filter is serialized by a lock) and
    /// the reconnect loop.
    /// </summary>
    /// <typeparam name="TMetric">The metric type of the Sparkplug version.</typeparam>
    public abstract class SparkplugBase<TMetric> where TMetric : IMetric, new()
    {
        #region Fields

        private readonly object _filterLock = new object();
        private readonly KnownMetricStorage _knownMetricsStorage;

        private IMqttClient? _client;
        private EventDispatcher? _dispatcher;
        private CancellationTokenSource? _lifetime;
        private SemaphoreSlim? _connectionLost;
        private Task? _supervisor;
        private SparkplugOptionsBase? _options;

        /// <summary>1 while a fully set-up connection is live; the first to reset it handles the loss.</summary>
        private int _connected;

        private volatile bool _stopping;

        #endregion

        #region Construction

        private protected SparkplugBase(IEnumerable<TMetric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<TMetric>, KnownMetricStorage> knownMetricsStorageFactory, IPayloadCodec<TMetric> codec)
        {
            if (knownMetrics is null)
            {
                throw new ArgumentNullException(nameof(knownMetrics));
            }

            SpecificationVersion = specificationVersion;
            Codec = codec;
            _knownMetricsStorage = knownMetricsStorageFactory(knownMetrics);
        }

        #endregion

        #region Events

        /// <summary>Raised before every connect attempt, the first and each reconnect.</summary>
        public event Func<SparkplugEventArgs, Task>? Connecting;

        /// <summary>Raised (from the event dispatcher) after a connection is set up.</summary>
        public event Func<SparkplugEventArgs, Task>? Connected;

        /// <summary>
        /// Raised when a live connection is lost, when a reconnect attempt fails, and on Stop
        /// (before the Stop task completes).
        /// </summary>
        public event Func<ConnectionEventArgs, Task>? Disconnected;

        #endregion

        #region Overridables

        /// <summary>
        /// Builds the MQTT client options from a builder that already holds the server, TLS or
        /// WebSocket, credentials, client id, protocol version, clean session and will. Called on
        /// every connect attempt.
        /// </summary>
        protected virtual MqttClientOptions BuildMqttClientOptions(MqttClientOptionsBuilder builder)
        {
            return builder.Build();
        }

        /// <summary>Adds the will of this role to the builder of a connect attempt.</summary>
        private protected abstract void ConfigureWill(MqttClientOptionsBuilder builder);

        /// <summary>Subscribes and publishes what the role needs once connected; calls <see cref="EnqueueConnected"/>.</summary>
        private protected abstract Task OnConnectedAsync(IMqttClient client, CancellationToken cancellationToken);

        /// <summary>Publishes the role's death message before a normal disconnect.</summary>
        private protected abstract Task OnStoppingAsync();

        /// <summary>Handles a received message; runs on the event dispatcher.</summary>
        private protected abstract Task HandleMessageAsync(string topic, byte[] payload);

        #endregion

        #region Members for the roles

        internal SparkplugSpecificationVersion SpecificationVersion { get; }

        internal IPayloadCodec<TMetric> Codec { get; }

        /// <summary>The current time in Unix milliseconds.</summary>
        internal static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>
        /// Runs the known-metric filter on the calling thread, serialized with all other filter
        /// calls of this instance, and returns its result as a new list.
        /// </summary>
        private protected List<TMetric> FilterMetrics(IEnumerable<TMetric> metrics, string groupIdentifier,
            string edgeNodeIdentifier, string? deviceIdentifier, SparkplugMessageType messageType)
        {
            var materialized = (metrics ?? throw new ArgumentNullException(nameof(metrics))).ToList();
            lock (_filterLock)
            {
                return _knownMetricsStorage.FilterMetrics(materialized, groupIdentifier, edgeNodeIdentifier,
                    deviceIdentifier, messageType).ToList();
            }
        }

        /// <summary>Queues event work on the dispatcher (dropped when not started or stopping).</summary>
        private protected void Enqueue(Func<Task> work)
        {
            _dispatcher?.Enqueue(work);
        }

        /// <summary>Queues the Connected event, raised once <paramref name="ready"/> gives true (the role's set-up stands).</summary>
        private protected void EnqueueConnected(Task<bool> ready)
        {
            Enqueue(async () =>
            {
                if (await ready.ConfigureAwait(false))
                    await EventDispatcher.InvokeAsync(Connected, new SparkplugEventArgs()).ConfigureAwait(false);
            });
        }

        /// <summary>Publishes a message; faults when not started or not connected.</summary>
        private protected async Task PublishAsync(string topic, byte[] payload, MqttQualityOfServiceLevel qualityOfServiceLevel,
            bool retain, CancellationToken cancellationToken = default)
        {
            var client = _client ?? throw new InvalidOperationException("The Sparkplug client is not started.");
            var message = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(payload)
                .WithQualityOfServiceLevel(qualityOfServiceLevel)
                .WithRetainFlag(retain)
                .Build();
            await client.PublishAsync(message, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Connects the first time. Faults (without retry and without a Disconnected event) when
        /// the first connect fails.
        /// </summary>
        private protected async Task StartCoreAsync(SparkplugOptionsBase options)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (_client is not null)
            {
                throw new InvalidOperationException("The Sparkplug client is already started.");
            }

            _options = options;
            _stopping = false;
            var client = new MqttClientFactory().CreateMqttClient();
            client.ApplicationMessageReceivedAsync += args => OnApplicationMessageReceivedAsync(client, args);
            client.DisconnectedAsync += args => OnClientDisconnectedAsync(client, args);
            _client = client;
            _dispatcher = new EventDispatcher();
            _lifetime = CancellationTokenSource.CreateLinkedTokenSource(options.CancellationToken);
            _connectionLost = new SemaphoreSlim(0);
            try
            {
                // The first Connecting is raised inline, so it precedes the outcome of Start.
                await EventDispatcher.InvokeAsync(Connecting, new SparkplugEventArgs()).ConfigureAwait(false);
                await ConnectOnceAsync(client, _lifetime.Token).ConfigureAwait(false);
            }
            catch
            {
                Release();
                throw;
            }

            var lifetimeToken = _lifetime.Token;
            _supervisor = Task.Run(() => SuperviseAsync(client, lifetimeToken));
        }

        /// <summary>
        /// Publishes the death message of the role (NDEATH, or STATE offline for a primary host),
        /// disconnects, stops reconnecting and raises Disconnected. Safe to call from an event handler.
        /// </summary>
        public async Task Stop()
        {
            var client = _client;
            if (client is null)
            {
                return;
            }

            _stopping = true;
            _lifetime?.Cancel();
            try
            {
                if (_supervisor is { } supervisor)
                {
                    await supervisor.ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine($"SparkplugNet: the reconnect loop failed: {exception}");
            }

            _dispatcher?.Stop();
            try
            {
                if (client.IsConnected)
                {
                    await OnStoppingAsync().ConfigureAwait(false);
                    await client.DisconnectAsync(new MqttClientDisconnectOptionsBuilder()
                        .WithReason(MqttClientDisconnectOptionsReason.NormalDisconnection)
                        .Build()).ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine($"SparkplugNet: the normal disconnect failed: {exception}");
            }

            Interlocked.Exchange(ref _connected, 0);
            await EventDispatcher.InvokeAsync(Disconnected,
                new ConnectionEventArgs(MqttClientDisconnectReason.NormalDisconnection, null)).ConfigureAwait(false);
            Release();
        }

        #endregion

        #region Connection engine

        private async Task ConnectOnceAsync(IMqttClient client, CancellationToken cancellationToken)
        {
            var options = _options!;
            var builder = new MqttClientOptionsBuilder()
                .WithClientId(options.ClientId)
                .WithProtocolVersion(options.MqttProtocolVersion == SparkplugMqttProtocolVersion.V500
                    ? MqttProtocolVersion.V500
                    : MqttProtocolVersion.V311)
                .WithCleanSession(true);
            if (!string.IsNullOrEmpty(options.UserName))
            {
                builder.WithCredentials(options.UserName, options.Password);
            }

            var webSocketOptions = options.MqttWebSocketOptions;
            if (webSocketOptions is not null)
            {
                builder.WithWebSocketServer(webSocket => webSocket.WithUri(webSocketOptions.Uri));
            }
            else
            {
                var tlsOptions = options.MqttTlsOptions;
                var host = options.BrokerAddress;
                if (string.IsNullOrEmpty(host) && tlsOptions?.UseTls == true)
                {
                    host = tlsOptions.TargetHost ?? "";
                }
                builder.WithTcpServer(host, options.Port > 0 ? options.Port : null);
                if (tlsOptions is not null)
                {
                    builder.WithTlsOptions(tlsOptions);
                }
            }

            ConfigureWill(builder);
            var mqttClientOptions = BuildMqttClientOptions(builder);
            if (webSocketOptions is not null)
            {
                // Keeps everything the caller set on the WebSocket channel (TLS, headers, proxy).
                mqttClientOptions.ChannelOptions = webSocketOptions;
            }

            await client.ConnectAsync(mqttClientOptions, cancellationToken).ConfigureAwait(false);
            await OnConnectedAsync(client, cancellationToken).ConfigureAwait(false);
            Interlocked.Exchange(ref _connected, 1);
            if (!client.IsConnected)
            {
                // Lost before the flag was set: the Disconnected handler ignored it.
                OnConnectionLost(MqttClientDisconnectReason.UnspecifiedError, null);
            }
        }

        /// <summary>
        /// Waits for connection losses and reconnects after the reconnect interval, with a fresh
        /// will, until stopped.
        /// </summary>
        private async Task SuperviseAsync(IMqttClient client, CancellationToken cancellationToken)
        {
            var interval = _options!.ReconnectInterval;
            if (interval < TimeSpan.FromMilliseconds(100))
            {
                interval = TimeSpan.FromMilliseconds(100);
            }

            try
            {
                while (true)
                {
                    await _connectionLost!.WaitAsync(cancellationToken).ConfigureAwait(false);
                    while (true)
                    {
                        await Task.Delay(interval, cancellationToken).ConfigureAwait(false);
                        Enqueue(() => EventDispatcher.InvokeAsync(Connecting, new SparkplugEventArgs()));
                        try
                        {
                            await ConnectOnceAsync(client, cancellationToken).ConfigureAwait(false);
                            break;
                        }
                        catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
                        {
                            Enqueue(() => EventDispatcher.InvokeAsync(Disconnected,
                                new ConnectionEventArgs(MqttClientDisconnectReason.UnspecifiedError, exception)));
                            if (client.IsConnected)
                            {
                                // Connected but the set-up failed: start over with a new connection.
                                await client.DisconnectAsync(cancellationToken: CancellationToken.None).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
            }
        }

        private void OnConnectionLost(MqttClientDisconnectReason reason, Exception? exception)
        {
            if (_stopping || Interlocked.Exchange(ref _connected, 0) == 0)
            {
                return;
            }

            Enqueue(() => EventDispatcher.InvokeAsync(Disconnected, new ConnectionEventArgs(reason, exception)));
            _connectionLost?.Release();
        }

        private Task OnClientDisconnectedAsync(IMqttClient client, MqttClientDisconnectedEventArgs args)
        {
            if (ReferenceEquals(client, _client))
            {
                OnConnectionLost(args.Reason, args.Exception);
            }
            return Task.CompletedTask;
        }

        private Task OnApplicationMessageReceivedAsync(IMqttClient client, MqttApplicationMessageReceivedEventArgs args)
        {
            // Copy the message and return at once; the work runs on the dispatcher.
            if (ReferenceEquals(client, _client) && !_stopping)
            {
                var topic = args.ApplicationMessage.Topic;
                var payload = args.ApplicationMessage.Payload.ToArray();
                Enqueue(() => HandleMessageAsync(topic, payload));
            }
            return Task.CompletedTask;
        }

        private void Release()
        {
            _dispatcher?.Stop();
            _dispatcher = null;
            _lifetime?.Cancel();
            _lifetime?.Dispose();
            _lifetime = null;
            _supervisor = null;
            _client?.Dispose();
            _client = null;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// The known-metric storage: it filters and rewrites (for example names and aliases) the
        /// metrics of every outgoing and incoming message.
        /// </summary>
        public abstract class KnownMetricStorage
        {
            /// <summary>
            /// Initializes the storage.
            /// </summary>
            protected KnownMetricStorage(IEnumerable<TMetric> knownMetrics, ILogger<KnownMetricStorage>? logger)
            {
            }

            /// <summary>
            /// Filters the metrics of a message.
            /// </summary>
            public abstract IEnumerable<TMetric> FilterMetrics(IEnumerable<TMetric> metrics, string groupIdentifier,
                string edgeNodeIdentifier, string? deviceIdentifier, SparkplugMessageType sparkplugMessageType);
        }

        /// <summary>
        /// Arguments of the connection events.
        /// </summary>
        public class SparkplugEventArgs : EventArgs
        {
            internal SparkplugEventArgs()
            {
            }
        }

        /// <summary>
        /// Arguments of the Disconnected event.
        /// </summary>
        public class ConnectionEventArgs : SparkplugEventArgs
        {
            internal ConnectionEventArgs(MqttClientDisconnectReason reason, Exception? exception)
            {
                Reason = reason;
                Exception = exception;
            }

            /// <summary>The disconnect reason.</summary>
            public MqttClientDisconnectReason Reason { get; }

            /// <summary>The exception that caused the disconnection, if any.</summary>
            public Exception? Exception { get; }
        }

        /// <summary>
        /// Arguments of an event about an edge node and the metrics of its message.
        /// </summary>
        public class NodeEventArgs : SparkplugEventArgs
        {
            internal NodeEventArgs(string groupIdentifier, string edgeNodeIdentifier, IEnumerable<TMetric> metrics)
            {
                GroupIdentifier = groupIdentifier;
                EdgeNodeIdentifier = edgeNodeIdentifier;
                Metrics = metrics;
            }

            /// <summary>The group identifier.</summary>
            public string GroupIdentifier { get; }

            /// <summary>The edge node identifier.</summary>
            public string EdgeNodeIdentifier { get; }

            /// <summary>The metrics of the message, after the known-metric filter.</summary>
            public IEnumerable<TMetric> Metrics { get; }
        }

        /// <summary>
        /// Arguments of a node birth event.
        /// </summary>
        public class NodeBirthEventArgs : NodeEventArgs
        {
            internal NodeBirthEventArgs(string groupIdentifier, string edgeNodeIdentifier, IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, metrics)
            {
            }
        }

        /// <summary>
        /// Arguments of a node death event.
        /// </summary>
        public class NodeDeathEventArgs : NodeEventArgs
        {
            internal NodeDeathEventArgs(string groupIdentifier, string edgeNodeIdentifier, IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, metrics)
            {
            }
        }

        /// <summary>
        /// Arguments of an event about a device.
        /// </summary>
        public class DeviceEventArgs : NodeEventArgs
        {
            internal DeviceEventArgs(string groupIdentifier, string edgeNodeIdentifier, string deviceIdentifier,
                IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, metrics)
            {
                DeviceIdentifier = deviceIdentifier;
            }

            /// <summary>The device identifier.</summary>
            public string DeviceIdentifier { get; }
        }

        /// <summary>
        /// Arguments of a device birth event.
        /// </summary>
        public class DeviceBirthEventArgs : DeviceEventArgs
        {
            internal DeviceBirthEventArgs(string groupIdentifier, string edgeNodeIdentifier, string deviceIdentifier,
                IEnumerable<TMetric> metrics)
                : base(groupIdentifier, edgeNodeIdentifier, deviceIdentifier, metrics)
            {
            }
        }

        #endregion
    }
}
