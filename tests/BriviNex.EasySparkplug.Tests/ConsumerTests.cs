using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BriviNex.BaseLib;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.System;
using MQTTnet;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>Consumer jobs through a broker: metric and payload subscriptions, commands, rebirth, unsubscribe (J13-J17).</summary>
    public class ConsumerTests
    {
        private const SparkplugNotificationType Birth = SparkplugNotificationType.Birth;
        private const SparkplugNotificationType Data = SparkplugNotificationType.Data;
        private const SparkplugNotificationType Death = SparkplugNotificationType.Death;
        private const SparkplugNotificationType Connect = SparkplugNotificationType.Connect;

        /// <summary>J13: metric-name and wildcard id filters; a subscription made after the birth gets the last birth.</summary>
        [Fact]
        public void MetricSubscriptionFiltersSelectMetrics()
        {
            using var broker = new Broker();
            var edgeNode = NodeWithDevice(broker);
            var consumer = broker.Consumer();
            var byName = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var anyGroup = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var anyNode = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var device = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var otherGroup = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            try
            {
                consumer.SubscribeEdgeNodeMetric("g1", "n1", "A", (s, e) => byName.Enqueue(e));
                consumer.SubscribeEdgeNodeMetric("+", "n1", "#", (s, e) => anyGroup.Enqueue(e));
                consumer.SubscribeEdgeNodeMetric("g1", "#", "B", (s, e) => anyNode.Enqueue(e));
                consumer.SubscribeDeviceMetric("g1", "+", "d1", "#", (s, e) => device.Enqueue(e));
                consumer.SubscribeEdgeNodeMetric("g2", "#", "#", (s, e) => otherGroup.Enqueue(e));
                Broker.WaitFor(() => byName.Any(e => e.NotificationType == Connect), what: "connect");
                edgeNode.Start();
                Broker.WaitFor(() => device.Any(e => e.NotificationType == Birth) && anyGroup.Count(e => e.NotificationType == Birth) >= 3, what: "births");

                Assert.Equal(new[] { "A" }, Names(byName, Birth));
                Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, Names(anyGroup, Birth));
                Assert.Equal(new[] { "B" }, Names(anyNode, Birth));
                Assert.Equal(new[] { "X" }, Names(device, Birth));
                Assert.Equal("d1", device.First(e => e.NotificationType == Birth).DeviceId);
                Assert.DoesNotContain(otherGroup, e => e.NotificationType == Birth);

                edgeNode.WriteMetricValue("B", "y");
                Broker.WaitFor(() => anyNode.Any(e => e.NotificationType == Data), what: "data");
                var late = new List<EasySparkplugMetricNotificationEventArgs>();
                consumer.SubscribeEdgeNodeMetric("g1", "n1", "B", (s, e) => late.Add(e));
                consumer.SubscribeEdgeNodeMetric("+", "n1", "B", (s, e) => late.Add(e));
                Assert.Equal(new object[] { "y", "y" }, Values(late, Birth));
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J13: historical and transient filters, and AllowUnknownMetrics = false, on data.</summary>
        [Fact]
        public void DataFiltersSelectHistoricalTransientAndKnownMetrics()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("A").ReadWriteValue(1));
            var consumer = broker.Consumer();
            var all = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var historical = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var notTransient = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var knownOnly = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var descriptor = new SparkplugEdgeNodeDescriptor("g1", "n1");
            try
            {
                consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#"), (s, e) => all.Enqueue(e));
                consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { HistoricalFilter = BooleanFilter.True },
                    (s, e) => historical.Enqueue(e));
                consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { TransientFilter = BooleanFilter.False },
                    (s, e) => notTransient.Enqueue(e));
                consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { AllowUnknownMetrics = false },
                    (s, e) => knownOnly.Enqueue(e));
                Broker.WaitFor(() => all.Any(e => e.NotificationType == Connect), what: "connect");
                edgeNode.Start();
                Broker.WaitFor(() => all.Any(e => e.NotificationType == Birth), what: "birth");

                var now = DateTime.UtcNow;
                edgeNode.PublishDataPayload(new SparkplugPayload { { "A", new SparkplugMetricData(10, now, false, SparkplugDataType.Int32, true) } });
                edgeNode.PublishDataPayload(new SparkplugPayload { { "A", new SparkplugMetricData(11, now, true, SparkplugDataType.Int32, false) } });
                edgeNode.PublishDataPayload(new SparkplugPayload
                {
                    { "A", new SparkplugMetricData(12, now, SparkplugDataType.Int32) },
                    { "Unknown", new SparkplugMetricData(13, now, SparkplugDataType.Int32) },
                });
                Broker.WaitFor(() => all.Count(e => e.NotificationType == Data) >= 4, what: "data");

                Assert.Equal(new object[] { 10 }, Values(historical, Data));
                Assert.Equal(new object[] { 10, 12, 13 }, Values(notTransient, Data));
                Assert.Equal(new object[] { 10, 11, 12 }, Values(knownOnly, Data));
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J14: one payload per birth and data, complete dataset, metric-name filter, death without payload.</summary>
        [Fact]
        public void PayloadSubscriptionsDeliverBirthDataAndDeath()
        {
            using var broker = new Broker();
            var edgeNode = NodeWithDevice(broker);
            var consumer = broker.Consumer();
            var events = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var complete = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var changes = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var named = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var device = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            consumer.PayloadNotification += (s, e) => events.Enqueue(e);
            var descriptor = new SparkplugEdgeNodeDescriptor("g1", "n1");
            try
            {
                consumer.SubscribeEdgeNodePayload(descriptor, (s, e) => complete.Enqueue(e));
                consumer.SubscribePayload(new SparkplugPayloadSubscriptionArguments(descriptor) { DeliverCompleteDataset = false }, (s, e) => changes.Enqueue(e));
                consumer.SubscribePayload(new SparkplugPayloadSubscriptionArguments(descriptor) { MetricName = "A" }, (s, e) => named.Enqueue(e));
                consumer.SubscribeDevicePayload("g1", "n1", "d1", (s, e) => device.Enqueue(e));
                Broker.WaitFor(() => complete.Any(e => e.NotificationType == Connect), what: "connect");
                edgeNode.Start();
                Broker.WaitFor(() => device.Any(e => e.NotificationType == Birth), what: "device birth");

                Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, Names(Assert.Single(complete, e => e.NotificationType == Birth).Payload));
                Assert.Equal(new[] { "A" }, Names(Assert.Single(named, e => e.NotificationType == Birth).Payload));
                Assert.Equal(new[] { "X" }, Names(Assert.Single(device, e => e.NotificationType == Birth).Payload));

                edgeNode.WriteMetricValue("B", "y");
                Broker.WaitFor(() => complete.Any(e => e.NotificationType == Data), what: "data");
                edgeNode.WriteMetricValue("A", 2);
                Broker.WaitFor(() => complete.Count(e => e.NotificationType == Data) >= 2, what: "data");
                var last = complete.Last(e => e.NotificationType == Data).Payload;
                Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, Names(last));
                Assert.Equal((2, "y"), (last.MetricDataDictionary["A"].Value, last.MetricDataDictionary["B"].Value));
                Assert.Equal(new[] { "B" }, Names(changes.First(e => e.NotificationType == Data).Payload));
                Assert.All(named.Where(e => e.NotificationType == Data), e => Assert.Equal(new[] { "A" }, Names(e.Payload)));

                edgeNode.Stop();
                Broker.WaitFor(() => complete.Any(e => e.NotificationType == Death) && device.Any(e => e.NotificationType == Death), what: "deaths");
                Assert.Null(complete.Single(e => e.NotificationType == Death).Payload);
                var callbacks = complete.Concat(changes).Concat(named).Concat(device).ToHashSet();
                Broker.WaitFor(() => events.Count == callbacks.Count, what: "events");
                Assert.Equal(callbacks, events.ToHashSet());
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J15: node and device commands (payload, metric, publication arguments) reach the edge node.</summary>
        [Fact]
        public void PublishedCommandsReachEdgeNodeAndDevice()
        {
            using var broker = new Broker();
            var edgeNode = NodeWithDevice(broker);
            var commands = Commands(edgeNode);
            var consumer = broker.Consumer();
            var edgeNodeDescriptor = new SparkplugEdgeNodeDescriptor("g1", "n1");
            try
            {
                edgeNode.Start();
                Broker.WaitFor(() => edgeNode.ProducerOnline, what: "edge node online");

                consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(2));
                consumer.PublishEdgeNodePayload(edgeNodeDescriptor, new SparkplugPayload
                {
                    { "A", new SparkplugMetricData(3) },
                    { "B", new SparkplugMetricData("y") },
                });
                consumer.PublishDeviceMetric("g1", "n1", "d1", "X", new SparkplugMetricData(3.5));
                consumer.PublishDevicePayload(new SparkplugDeviceDescriptor("g1", "n1", "d1"), new SparkplugPayload("X", new SparkplugMetricData(4.5)));
                consumer.PublishMetric(new SparkplugMetricPublicationArguments(edgeNodeDescriptor, new SparkplugMetricData(4)) { MetricName = "A" });
                Broker.WaitFor(() => commands.Count >= 6, what: "commands");

                Assert.Equal(new[] { "A=2", "A=3", "B=y", "A=4" },
                    commands.Where(e => e.ComponentTypes == SparkplugComponentTypes.EdgeNode).Select(e => $"{e.MetricName}={e.MetricData.Value}"));
                Assert.Equal(new[] { "d1:X=3.5", "d1:X=4.5" },
                    commands.Where(e => e.ComponentTypes == SparkplugComponentTypes.Device).Select(e => $"{e.DeviceId}:{e.MetricName}={e.MetricData.Value}"));
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J15: a command to a broker nobody listens on fails soon with SparkplugException.</summary>
        [Fact]
        public void PublishToUnreachableBrokerFails()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var consumer = new EasySparkplugConsumerCore
            {
                ImplicitHostDescriptor = new SparkplugHostDescriptor(new SparkplugBrokerDescriptor($"mqtt://127.0.0.1:{port}")),
            };
            var stopwatch = Stopwatch.StartNew();
            Assert.Throws<SparkplugException>(() => consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1)));
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10), $"took {stopwatch.Elapsed}");

            // A malformed broker URL fails the same way.
            using var malformed = new EasySparkplugConsumerCore
            {
                ImplicitHostDescriptor = new SparkplugHostDescriptor(new SparkplugBrokerDescriptor("mqtt://127.0.0.1:notaport")),
            };
            Assert.Throws<SparkplugException>(() => malformed.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1)));
        }

        /// <summary>J16: EdgeNodeRebirth sends "Node Control/Rebirth" = true and the edge node is born again.</summary>
        [Fact]
        public void EdgeNodeRebirthBringsNewBirth()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("A").ReadWriteValue(1));
            var commands = Commands(edgeNode);
            var consumer = broker.Consumer();
            var notifications = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            try
            {
                consumer.SubscribeEdgeNodePayload("g1", "n1", (s, e) => notifications.Enqueue(e));
                Broker.WaitFor(() => notifications.Any(e => e.NotificationType == Connect), what: "connect");
                edgeNode.Start();
                Broker.WaitFor(() => notifications.Any(e => e.NotificationType == Birth), what: "birth");

                consumer.EdgeNodeRebirth("g1", "n1");
                Broker.WaitFor(() => notifications.Count(e => e.NotificationType == Birth) == 2, what: "rebirth");
                var command = Assert.Single(commands);
                Assert.Equal((IEasySparkplugConsumerExtension.NodeControlRebirthMetricName, true), (command.MetricName, command.MetricData.Value));
                Assert.Equal(1, notifications.Last().Payload.MetricDataDictionary["A"].Value);
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J16: data from an edge node whose birth the consumer has not seen makes it ask for a rebirth.</summary>
        [Fact]
        public void DataWithoutBirthRequestsRebirth()
        {
            using var broker = new Broker();
            int counter = 0;
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => ++counter));
            var commands = Commands(edgeNode);
            var consumer = broker.Consumer();
            var births = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            try
            {
                edgeNode.Start();
                Broker.WaitFor(() => edgeNode.ProducerOnline, what: "edge node online");
                consumer.SubscribeEdgeNodeMetric("g1", "n1", "Counter", (s, e) =>
                {
                    if (e.NotificationType == Birth)
                        births.Enqueue(e);
                });
                Broker.WaitFor(() => !births.IsEmpty, what: "birth after the rebirth request");
                Assert.Equal(IEasySparkplugConsumerExtension.NodeControlRebirthMetricName, Assert.Single(commands).MetricName);
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J16: rebirth requests to an edge node that never answers go out once per RebirthRequestTimeout.</summary>
        [Fact]
        public void RebirthRequestsAreThrottled()
        {
            using var broker = new Broker();
            var consumer = broker.Consumer();
            var connected = new ManualResetEventSlim();
            var data = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var requests = new ConcurrentQueue<byte[]>();
            using var client = new MqttClientFactory().CreateMqttClient();
            client.ApplicationMessageReceivedAsync += e =>
            {
                requests.Enqueue(e.ApplicationMessage.Payload.ToArray());
                return Task.CompletedTask;
            };
            try
            {
                client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", broker.Port).Build()).GetAwaiter().GetResult();
                client.SubscribeAsync("spBv1.0/g1/NCMD/ghost").GetAwaiter().GetResult();
                consumer.SubscribeEdgeNodeMetric("g1", "ghost", "#", (s, e) =>
                {
                    if (e.NotificationType == Connect)
                        connected.Set();
                    if (e.NotificationType == Data)
                        data.Enqueue(e);
                });
                EasySparkplugInfrastructure.Instance.FindOrCreateHostApplication(consumer.ImplicitHostDescriptor).RebirthRequestTimeout = 500;
                Assert.True(connected.Wait(10000));

                for (int i = 1; i <= 3; i++)
                    PublishNodeData(client, "g1", "ghost", i);
                Broker.WaitFor(() => data.Count == 3, what: "data");
                Thread.Sleep(600);
                PublishNodeData(client, "g1", "ghost", 4);
                Broker.WaitFor(() => data.Count == 4 && requests.Count >= 2, what: "rebirth requests");
                Thread.Sleep(100);
                Assert.Equal(2, requests.Count);
                Assert.All(requests, payload => Assert.Contains(IEasySparkplugConsumerExtension.NodeControlRebirthMetricName, Encoding.UTF8.GetString(payload)));
            }
            finally
            {
                consumer.Dispose();
            }
        }

        /// <summary>J17: unsubscribed metric and payload subscriptions get no more notifications; unknown handles are fine.</summary>
        [Fact]
        public void UnsubscribeStopsNotifications()
        {
            using var broker = new Broker();
            int counter = 0;
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => ++counter));
            var consumer = broker.Consumer();
            var metric1 = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var metric2 = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var payload1 = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var payload2 = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            try
            {
                int m1 = consumer.SubscribeEdgeNodeMetric("g1", "n1", "Counter", (s, e) => metric1.Enqueue(e));
                consumer.SubscribeEdgeNodeMetric("g1", "n1", "Counter", (s, e) => metric2.Enqueue(e));
                int p1 = consumer.SubscribeEdgeNodePayload("g1", "n1", (s, e) => payload1.Enqueue(e));
                consumer.SubscribeEdgeNodePayload("g1", "n1", (s, e) => payload2.Enqueue(e));
                edgeNode.Start();
                Broker.WaitFor(() => metric1.Any(e => e.NotificationType == Data) && payload1.Any(e => e.NotificationType == Data), what: "data");

                consumer.UnsubscribeMetric(m1);
                consumer.UnsubscribePayload(p1);
                consumer.UnsubscribeMetric(m1);
                consumer.UnsubscribePayload(12345);
                int metric1Count = metric1.Count, payload1Count = payload1.Count;
                WaitForTwoMore(payload2);
                Assert.Equal((metric1Count, payload1Count), (metric1.Count, payload1.Count));

                consumer.UnsubscribeAllMetrics();
                int metric2Count = metric2.Count;
                WaitForTwoMore(payload2);
                Assert.Equal(metric2Count, metric2.Count);

                consumer.UnsubscribeAllPayloads();
                int payload2Count = payload2.Count, polls = counter;
                Broker.WaitFor(() => counter >= polls + 2, what: "polls");
                Assert.Equal(payload2Count, payload2.Count);
            }
            finally
            {
                Release(consumer, edgeNode);
            }
        }

        /// <summary>J17: with AutoStartStop the host application runs while subscriptions or a publish need it; Dispose releases it.</summary>
        [Fact]
        public void HostApplicationStartsAndStopsWithUse()
        {
            using var broker = new Broker();
            var consumer = broker.Consumer();
            var host = EasySparkplugInfrastructure.Instance.FindOrCreateHostApplication(consumer.ImplicitHostDescriptor);
            int starts = 0, stops = 0;
            host.Starting += (s, e) => starts++;
            host.Stopped += (s, e) => stops++;
            try
            {
                consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1));
                Assert.Equal((1, 1, false), (starts, stops, host.IsStarted));

                int handle = consumer.SubscribeEdgeNodeMetric("g1", "n1", "#");
                consumer.SubscribeEdgeNodePayload("g1", "n1");
                consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(2));
                consumer.UnsubscribeMetric(handle);
                Assert.True(host.IsStarted);
                consumer.UnsubscribeAll();
                Assert.Equal((2, 2, false), (starts, stops, host.IsStarted));

                consumer.SubscribeDeviceMetric("g1", "n1", "d1", "#");
                Assert.True(host.IsStarted);
                consumer.Dispose();
                Assert.False(host.IsStarted);
            }
            finally
            {
                consumer.Dispose();
            }
        }

        #region Helpers

        /// <summary>Edge node g1/n1 with metrics A = 1 and B = "x", and device d1 with metric X = 2.5.</summary>
        private static EasySparkplugEdgeNodeCore NodeWithDevice(Broker broker)
        {
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("A").ReadWriteValue(1));
            edgeNode.Add(new SparkplugMetric("B").ReadWriteValue("x"));
            edgeNode.Devices.Add(new SparkplugDevice("d1", new[] { new SparkplugMetric("X").ReadWriteValue(2.5) }));
            return edgeNode;
        }

        /// <summary>Collects the command notifications the edge node receives.</summary>
        private static ConcurrentQueue<EasySparkplugMetricNotificationEventArgs> Commands(EasySparkplugEdgeNodeCore edgeNode)
        {
            var commands = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            edgeNode.MetricNotification += (s, e) =>
            {
                if (e.NotificationType == SparkplugNotificationType.Command)
                    commands.Enqueue(e);
            };
            return commands;
        }

        private static void Release(EasySparkplugConsumerCore consumer, EasySparkplugEdgeNodeCore edgeNode)
        {
            consumer.Dispose();
            if (edgeNode.IsStarted)
                edgeNode.Stop();
            edgeNode.Dispose();
        }

        private static void WaitForTwoMore(ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs> payloads)
        {
            int count = payloads.Count(e => e.NotificationType == Data);
            Broker.WaitFor(() => payloads.Count(e => e.NotificationType == Data) >= count + 2, what: "more data");
        }

        private static string[] Names(SparkplugPayload payload) =>
            payload.MetricDataDictionary.Keys.OrderBy(n => n, StringComparer.Ordinal).ToArray();

        private static string[] Names(IEnumerable<EasySparkplugMetricNotificationEventArgs> notifications, SparkplugNotificationType type) =>
            notifications.Where(e => e.NotificationType == type).Select(e => e.MetricName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        private static object[] Values(IEnumerable<EasySparkplugMetricNotificationEventArgs> notifications, SparkplugNotificationType type) =>
            notifications.Where(e => e.NotificationType == type).Select(e => e.MetricData.Value).ToArray();

        /// <summary>Publishes NDATA with one Int32 metric "A" and no birth before it (Sparkplug B protobuf, encoded here).</summary>
        private static void PublishNodeData(IMqttClient client, string groupId, string edgeNodeId, int value)
        {
            var metric = new List<byte> { 1 << 3 | 2, 1, (byte)'A' }; // name
            metric.Add(4 << 3); // datatype: Int32
            Varint(metric, 3);
            metric.Add(10 << 3); // int_value
            Varint(metric, (ulong)value);
            var payload = new List<byte> { 1 << 3 }; // timestamp
            Varint(payload, (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            payload.Add(2 << 3 | 2); // metrics
            Varint(payload, (ulong)metric.Count);
            payload.AddRange(metric);
            payload.Add(3 << 3); // seq
            Varint(payload, (ulong)value);
            client.PublishAsync(new MqttApplicationMessageBuilder().WithTopic($"spBv1.0/{groupId}/NDATA/{edgeNodeId}")
                .WithPayload(payload.ToArray()).Build()).GetAwaiter().GetResult();
        }

        private static void Varint(List<byte> bytes, ulong value)
        {
            for (; value >= 0x80; value >>= 7)
                bytes.Add((byte)(value | 0x80));
            bytes.Add((byte)value);
        }

        #endregion
    }
}
