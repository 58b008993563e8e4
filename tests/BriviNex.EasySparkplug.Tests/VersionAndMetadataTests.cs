using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BriviNex.EasySparkplug.OperationModel;
using MQTTnet;
using MQTTnet.Protocol;
using ProtoBuf;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>Sparkplug A and B, specification 2.2 and 3.0 STATE (J20); metadata received by a consumer (J21).</summary>
    public class VersionAndMetadataTests
    {
        [Fact]
        public void PayloadASystemSpeaksSparkplugA()
        {
            using var broker = new Broker();
            using var wire = new Wire(broker, "#");
            var system = broker.System(SparkplugVersions.PayloadA);
            var edgeNode = broker.EdgeNode("gA", "nA");
            edgeNode.SystemDescriptor = system;
            edgeNode.Add(new SparkplugMetric("Counter").ReadWriteValue(7));
            edgeNode.Add(new SparkplugMetric("Name").ReadWriteValue("abc"));
            edgeNode.Add(new SparkplugMetric("Small").ReadWriteValue((ushort)5)); // UInt16: not in Sparkplug A
            var notifications = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var consumer = new EasySparkplugConsumerCore { ImplicitHostDescriptor = new SparkplugHostDescriptor(system, "") };
            consumer.MetricNotification += (sender, e) => notifications.Enqueue(e);
            consumer.SubscribeEdgeNodeMetric("gA", "nA", "#");
            try
            {
                edgeNode.Start();
                Broker.WaitFor(() => notifications.Count(e => e.NotificationType == SparkplugNotificationType.Birth && e.MetricName is "Counter" or "Name") == 2, what: "births");
                var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth).ToDictionary(e => e.MetricName);
                Assert.Equal(7, births["Counter"].MetricData.Value);
                Assert.Equal("abc", births["Name"].MetricData.Value);

                // On the wire: spAv1.0 topics and a Kura payload, without the UInt16 metric.
                var birth = wire.WaitFor("spAv1.0/gA/NBIRTH/nA");
                var kura = Serializer.Deserialize<KuraPayload>(new MemoryStream(birth.Payload));
                Assert.Equal(new[] { "Counter", "Name", "Node Control/Rebirth", "bdSeq" }, kura.Metrics.Select(m => m.Name).OrderBy(n => n, StringComparer.Ordinal));
                var counter = kura.Metrics.Single(m => m.Name == "Counter");
                Assert.Equal((3, 7), (counter.Type, counter.IntValue)); // INT32
                Assert.DoesNotContain(wire.Messages, m => m.Topic.StartsWith("spBv1.0/gA/"));

                // A command from the consumer goes out as Sparkplug A and comes back as data.
                consumer.PublishEdgeNodeMetric("gA", "nA", "Name", new SparkplugMetricData("xyz"));
                Broker.WaitFor(() => notifications.Any(e => e.NotificationType == SparkplugNotificationType.Data && e.MetricName == "Name" && Equals(e.MetricData.Value, "xyz")), what: "data after command");
                Assert.Contains(wire.Messages, m => m.Topic == "spAv1.0/gA/NCMD/nA");
            }
            finally
            {
                consumer.Dispose();
                edgeNode.Stop();
                edgeNode.Dispose();
            }
        }

        [Theory]
        [InlineData(SparkplugVersions.PayloadB | SparkplugVersions.Specification22, "STATE/h1")]
        [InlineData(SparkplugVersions.PayloadB | SparkplugVersions.Specification30, "spBv1.0/STATE/h1")]
        public void EdgeNodeFollowsPrimaryHostState(SparkplugVersions version, string stateTopic)
        {
            using var broker = new Broker();
            using var wire = new Wire(broker, "#");
            var system = broker.System(version);
            var edgeNode = broker.EdgeNode("gS", "nS");
            edgeNode.SystemDescriptor = system;
            edgeNode.PrimaryHostId = "h1";
            edgeNode.Add(new SparkplugMetric("Counter").ReadWriteValue(1));
            int connections = 0;
            edgeNode.SystemConnectionStateChanged += (sender, e) =>
            {
                if (e.IsConnected)
                    Interlocked.Increment(ref connections);
            };
            var births = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var consumer = new EasySparkplugConsumerCore { ImplicitHostDescriptor = new SparkplugHostDescriptor(system, "h1") };
            consumer.MetricNotification += (sender, e) =>
            {
                if (e.NotificationType == SparkplugNotificationType.Birth)
                    births.Enqueue(e);
            };
            try
            {
                edgeNode.Start();
                Broker.WaitFor(() => connections >= 1, what: "edge node connected");

                // The host comes online: the edge node births only after its STATE.
                consumer.SubscribeEdgeNodeMetric("gS", "nS", "#");
                Broker.WaitFor(() => births.Any(e => e.MetricName == "Counter"), what: "birth");
                var messages = wire.Messages.ToList();
                int online = messages.FindIndex(m => m.Topic == stateTopic);
                Assert.True(online >= 0 && online < messages.FindIndex(m => m.Topic == "spBv1.0/gS/NBIRTH/nS"), "STATE online before NBIRTH");
                AssertState(messages[online], version, online: true);

                // The host goes offline: the edge node dies and reconnects to wait for the host again.
                consumer.Dispose();
                var offline = wire.WaitFor(stateTopic, m => m.Index > online);
                AssertState(offline, version, online: false);
                wire.WaitFor("spBv1.0/gS/NDEATH/nS", m => m.Index > offline.Index);
                Broker.WaitFor(() => connections >= 2, what: "edge node reconnected");
            }
            finally
            {
                consumer.Dispose();
                edgeNode.Stop();
                edgeNode.Dispose();
            }
        }

        private static void AssertState(Message message, SparkplugVersions version, bool online)
        {
            var text = Encoding.UTF8.GetString(message.Payload);
            if (version.HasFlag(SparkplugVersions.Specification22))
            {
                Assert.Equal(online ? "ONLINE" : "OFFLINE", text);
            }
            else
            {
                using var json = JsonDocument.Parse(text);
                Assert.Equal(online, json.RootElement.GetProperty("online").GetBoolean());
                Assert.True(json.RootElement.GetProperty("timestamp").GetInt64() > 0);
            }
        }

        [Fact]
        public void BirthMetadataReachesConsumer()
        {
            using var broker = new Broker();
            using var foreignNode = new Wire(broker, "spBv1.0/STATE/#");
            var notifications = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var consumer = broker.Consumer();
            consumer.MetricNotification += (sender, e) => notifications.Enqueue(e);
            try
            {
                consumer.SubscribeEdgeNodeMetric("gM", "nM", "#");
                foreignNode.WaitFor(null); // the primary host is online (and subscribed)

                var payload = new BPayload { Timestamp = 1, Seq = 0 };
                payload.Metrics.Add(new BMetric
                {
                    Name = "Doc", Datatype = 12, StringValue = "hello", // String
                    Metadata = new BMetaData
                    {
                        IsMultiPart = true, ContentType = "text/plain", Size = 1234, Seq = 2, FileName = "a.txt", FileType = "txt",
                        Md5 = "5d41402abc4b2a76b9719d911017c592", Description = "A document",
                    },
                    Properties = new BPropertySet { Keys = { "engUnit" }, Values = { new BPropertyValue { Type = 12, StringValue = "mm" } } },
                });
                payload.Metrics.Add(new BMetric
                {
                    Name = "Motor1", Datatype = 19, TemplateValue = new BTemplate { TemplateRef = "Motor", IsDefinition = false }, // Template
                    Metadata = new BMetaData { Description = "An instance" },
                });
                payload.Metrics.Add(new BMetric { Name = "bdSeq", Datatype = 8, LongValue = 0 });
                foreignNode.Publish("spBv1.0/gM/NBIRTH/nM", payload);

                // The receiving side reads MetaData (and a template's reference) but no PropertySet, so
                // properties are not compared; the metric that has them still arrives whole.

                Broker.WaitFor(() => notifications.Count(e => e.NotificationType == SparkplugNotificationType.Birth && e.MetricName is "Doc" or "Motor1") == 2, what: "births");
                var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth).ToDictionary(e => e.MetricName);
                Assert.Equal("hello", births["Doc"].MetricData.Value);
                var metadata = births["Doc"].Metadata;
                Assert.Equal(
                    (SparkplugDataType.String, true, "text/plain", 1234L, 2L, "a.txt", "txt", "5d41402abc4b2a76b9719d911017c592", "A document"),
                    (metadata.DataType, metadata.IsMultiPart, metadata.ContentType, metadata.Size, metadata.Sequence, metadata.FileName,
                        metadata.FileType, metadata.Md5, metadata.Description));
                Assert.Equal("Motor", births["Motor1"].Metadata.TemplateDefinitionName);
                Assert.Equal("An instance", births["Motor1"].Metadata.Description);
            }
            finally
            {
                consumer.Dispose();
            }
        }

        #region Wire helpers

        private sealed record Message(int Index, string Topic, byte[] Payload, bool Retain);

        /// <summary>A plain MQTTnet client that records what it receives, in order, and can publish.</summary>
        private sealed class Wire : IDisposable
        {
            private readonly IMqttClient _client = new MqttClientFactory().CreateMqttClient();
            private readonly ConcurrentQueue<Message> _messages = new ConcurrentQueue<Message>();
            private int _count;

            public Wire(Broker broker, string topicFilter)
            {
                _client.ApplicationMessageReceivedAsync += e =>
                {
                    var message = e.ApplicationMessage;
                    lock (_messages)
                        _messages.Enqueue(new Message(_count++, message.Topic, message.Payload.ToArray(), message.Retain));
                    return Task.CompletedTask;
                };
                _client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", broker.Port).Build()).GetAwaiter().GetResult();
                _client.SubscribeAsync(topicFilter, MqttQualityOfServiceLevel.AtLeastOnce).GetAwaiter().GetResult();
            }

            public IEnumerable<Message> Messages => _messages;

            /// <summary>Waits for a message on the topic (any topic when null) that matches the condition.</summary>
            public Message WaitFor(string topic, Func<Message, bool> condition = null)
            {
                Message found = null;
                Broker.WaitFor(() => (found = _messages.FirstOrDefault(m => (topic == null || m.Topic == topic) && (condition == null || condition(m)))) != null,
                    what: topic ?? "a message");
                return found;
            }

            public void Publish<T>(string topic, T payload)
            {
                var stream = new MemoryStream();
                Serializer.Serialize(stream, payload);
                _client.PublishBinaryAsync(topic, stream.ToArray()).GetAwaiter().GetResult();
            }

            public void Dispose()
            {
                _client.DisconnectAsync().GetAwaiter().GetResult();
                _client.Dispose();
            }
        }

        #endregion

        #region Wire formats (Sparkplug A Kura payload, Sparkplug B payload)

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
            [ProtoMember(4)] public uint Datatype { get; set; }
            [ProtoMember(8)] public BMetaData Metadata { get; set; }
            [ProtoMember(9)] public BPropertySet Properties { get; set; }
            [ProtoMember(11)] public ulong? LongValue { get; set; }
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
}
