using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BriviNex.EasySparkplug.OperationModel;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using ProtoBuf;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>
    /// An in-process MQTTnet broker on 127.0.0.1, on a free port, for the tests that need one. The edge nodes,
    /// consumers and wires made by it are released (consumers first, started edge nodes stopped) when it is disposed.
    /// </summary>
    public sealed class Broker : IDisposable
    {
        private readonly MqttServer _server;
        private readonly List<IDisposable> _owned = new List<IDisposable>();

        public Broker()
        {
            Port = FreePort();
            var options = new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(Port).Build();
            _server = new MqttServerFactory().CreateMqttServer(options);
            _server.StartAsync().GetAwaiter().GetResult();
        }

        public int Port { get; }

        /// <summary>The broker URL given to system and host descriptors.</summary>
        public string Url => $"mqtt://127.0.0.1:{Port}";

        /// <summary>A TCP port on 127.0.0.1 that nothing listens on.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A system descriptor for this broker, with the given Sparkplug version.</summary>
        public SparkplugSystemDescriptor System(SparkplugVersions version = SparkplugSystemDescriptor.DefaultSparkplugVersion) =>
            new SparkplugSystemDescriptor("", new SparkplugConnectionDescriptor(new SparkplugBrokerDescriptor(Url)), version);

        /// <summary>An edge node on this broker, not started, publishing every 200 ms.</summary>
        public EasySparkplugEdgeNodeCore EdgeNode(string groupId, string edgeNodeId,
            SparkplugVersions version = SparkplugSystemDescriptor.DefaultSparkplugVersion) => Own(new EasySparkplugEdgeNodeCore
            {
                GroupId = groupId, EdgeNodeId = edgeNodeId, PublishingInterval = 200, SystemDescriptor = System(version),
            });

        /// <summary>A consumer whose implicit host application (the system default one when hostId is empty) is on this broker.</summary>
        public EasySparkplugConsumerCore Consumer(string hostId = "", SparkplugVersions version = SparkplugSystemDescriptor.DefaultSparkplugVersion) =>
            Own(new EasySparkplugConsumerCore { ImplicitHostDescriptor = new SparkplugHostDescriptor(System(version), hostId) });

        /// <summary>A consumer as <see cref="Consumer(string, SparkplugVersions)"/> whose metric notifications are all collected.</summary>
        public EasySparkplugConsumerCore Consumer(out ConcurrentQueue<EasySparkplugMetricNotificationEventArgs> notifications,
            string hostId = "", SparkplugVersions version = SparkplugSystemDescriptor.DefaultSparkplugVersion)
        {
            var queue = notifications = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var consumer = Consumer(hostId, version);
            consumer.MetricNotification += (sender, e) => queue.Enqueue(e);
            return consumer;
        }

        /// <summary>A plain MQTT client on this broker, subscribed to the topic filter.</summary>
        public Wire Wire(string topicFilter = "#") => Own(new Wire(Port, topicFilter));

        private T Own<T>(T component) where T : IDisposable
        {
            _owned.Add(component);
            return component;
        }

        public void Dispose()
        {
            foreach (var consumer in _owned.OfType<EasySparkplugConsumerCore>())
                consumer.Dispose();
            foreach (var edgeNode in _owned.OfType<EasySparkplugEdgeNodeCore>())
                StopAndDispose(edgeNode);
            foreach (var wire in _owned.OfType<Wire>())
                wire.Dispose();
            _server.StopAsync().GetAwaiter().GetResult();
            _server.Dispose();
        }

        public static void StopAndDispose(EasySparkplugEdgeNodeCore edgeNode)
        {
            if (edgeNode.IsStarted)
                edgeNode.Stop();
            edgeNode.Dispose();
        }

        /// <summary>Waits until the condition holds, or fails the test after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int timeoutMilliseconds = 10000, string what = "condition")
        {
            var deadline = Environment.TickCount64 + timeoutMilliseconds;
            while (!condition())
            {
                if (Environment.TickCount64 > deadline)
                    throw new TimeoutException($"Timed out waiting for {what}.");
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>Reading and waiting on collected notifications.</summary>
    public static class Notifications
    {
        /// <summary>Waits until the consumer is connected (and subscribed on the broker), so that it sees the births that follow.</summary>
        public static void WaitForConnect(this IEnumerable<EasySparkplugNotificationEventArgs> notifications) =>
            Broker.WaitFor(() => notifications.Any(e => e.NotificationType == SparkplugNotificationType.Connect), what: "consumer connection");

        /// <summary>The metric names of the notifications of the type, in ordinal order.</summary>
        public static string[] Names(this IEnumerable<EasySparkplugMetricNotificationEventArgs> notifications, SparkplugNotificationType type) =>
            notifications.Where(e => e.NotificationType == type).Select(e => e.MetricName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        public static bool HasData(this IEnumerable<EasySparkplugMetricNotificationEventArgs> notifications, string metricName, object value) =>
            notifications.Any(e => e.NotificationType == SparkplugNotificationType.Data && e.MetricName == metricName && Equals(e.MetricData.Value, value));

        /// <summary>Collects the command notifications the edge node receives.</summary>
        public static ConcurrentQueue<EasySparkplugMetricNotificationEventArgs> Commands(this EasySparkplugEdgeNodeCore edgeNode)
        {
            var commands = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            edgeNode.MetricNotification += (sender, e) =>
            {
                if (e.NotificationType == SparkplugNotificationType.Command)
                    commands.Enqueue(e);
            };
            return commands;
        }
    }

    /// <summary>An MQTT message seen on the wire; Index is its place in the order of receipt.</summary>
    public sealed record Message(int Index, string Topic, byte[] Payload);

    /// <summary>A plain MQTTnet client that records what it receives, in order, and publishes raw messages.</summary>
    public sealed class Wire : IDisposable
    {
        private readonly IMqttClient _client = new MqttClientFactory().CreateMqttClient();
        private readonly ConcurrentQueue<Message> _messages = new ConcurrentQueue<Message>();
        private int _count;

        public Wire(int port, string topicFilter)
        {
            _client.ApplicationMessageReceivedAsync += e =>
            {
                var message = e.ApplicationMessage;
                lock (_messages)
                    _messages.Enqueue(new Message(_count++, message.Topic, message.Payload.ToArray()));
                return Task.CompletedTask;
            };
            _client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build()).GetAwaiter().GetResult();
            _client.SubscribeAsync(topicFilter, MqttQualityOfServiceLevel.AtLeastOnce).GetAwaiter().GetResult();
        }

        public IEnumerable<Message> Messages => _messages;

        public int Count(string topic) => _messages.Count(m => m.Topic == topic);

        /// <summary>Waits for a message on the topic (any topic when null) that matches the condition.</summary>
        public Message WaitFor(string topic, Func<Message, bool> condition = null)
        {
            Message found = null;
            Broker.WaitFor(() => (found = _messages.FirstOrDefault(m => (topic == null || m.Topic == topic) && (condition == null || condition(m)))) != null,
                what: topic ?? "a message");
            return found;
        }

        /// <summary>Publishes the payload serialized as protobuf (see the contracts below).</summary>
        public void Publish<T>(string topic, T payload)
        {
            var stream = new MemoryStream();
            Serializer.Serialize(stream, payload);
            _client.PublishBinaryAsync(topic, stream.ToArray()).GetAwaiter().GetResult();
        }

        /// <summary>Publishes a retained Sparkplug 3.0 STATE message of a host application.</summary>
        public void PublishState(string topic, bool online, long timestamp)
        {
            var message = new MqttApplicationMessageBuilder().WithTopic(topic)
                .WithPayload(Encoding.UTF8.GetBytes($"{{\"online\":{(online ? "true" : "false")},\"timestamp\":{timestamp}}}"))
                .WithRetainFlag().Build();
            _client.PublishAsync(message).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            _client.DisconnectAsync().GetAwaiter().GetResult();
            _client.Dispose();
        }
    }

    #region Wire formats (Sparkplug A Kura payload, Sparkplug B payload; only the fields the tests use)

    [ProtoContract]
    public sealed class KuraPayload
    {
        [ProtoMember(5000)] public List<KuraMetric> Metrics { get; set; } = new List<KuraMetric>();
    }

    [ProtoContract]
    public sealed class KuraMetric
    {
        [ProtoMember(1)] public string Name { get; set; }
        [ProtoMember(2)] public int Type { get; set; }
        [ProtoMember(6)] public int? IntValue { get; set; }
    }

    [ProtoContract]
    public sealed class BPayload
    {
        [ProtoMember(1)] public ulong Timestamp { get; set; }
        [ProtoMember(2)] public List<BMetric> Metrics { get; set; } = new List<BMetric>();
        [ProtoMember(3)] public ulong Seq { get; set; }
    }

    [ProtoContract]
    public sealed class BMetric
    {
        [ProtoMember(1)] public string Name { get; set; }
        [ProtoMember(2)] public ulong? Alias { get; set; }
        [ProtoMember(4)] public uint Datatype { get; set; }
        [ProtoMember(8)] public BMetaData Metadata { get; set; }
        [ProtoMember(9)] public BPropertySet Properties { get; set; }
        [ProtoMember(10)] public uint? IntValue { get; set; }
        [ProtoMember(11)] public ulong? LongValue { get; set; }
        [ProtoMember(13)] public double? DoubleValue { get; set; }
        [ProtoMember(15)] public string StringValue { get; set; }
        [ProtoMember(18)] public BTemplate TemplateValue { get; set; }
    }

    [ProtoContract]
    public sealed class BMetaData
    {
        [ProtoMember(1)] public bool? IsMultiPart { get; set; }
        [ProtoMember(2)] public string ContentType { get; set; }
        [ProtoMember(3)] public ulong? Size { get; set; }
        [ProtoMember(4)] public ulong? Seq { get; set; }
        [ProtoMember(5)] public string FileName { get; set; }
        [ProtoMember(6)] public string FileType { get; set; }
        [ProtoMember(7)] public string Md5 { get; set; }
        [ProtoMember(8)] public string Description { get; set; }
    }

    [ProtoContract]
    public sealed class BPropertySet
    {
        [ProtoMember(1)] public List<string> Keys { get; set; } = new List<string>();
        [ProtoMember(2)] public List<BPropertyValue> Values { get; set; } = new List<BPropertyValue>();
    }

    [ProtoContract]
    public sealed class BPropertyValue
    {
        [ProtoMember(1)] public uint Type { get; set; }
        [ProtoMember(8)] public string StringValue { get; set; }
    }

    [ProtoContract]
    public sealed class BTemplate
    {
        [ProtoMember(4)] public string TemplateRef { get; set; }
        [ProtoMember(5)] public bool? IsDefinition { get; set; }
    }

    #endregion
}
