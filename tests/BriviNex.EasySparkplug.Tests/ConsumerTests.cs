/*
 * Runs consumer jobs end to end against a test broker, and each test builds its own broker, edge
 * node and consumer. Subscription callbacks fill ConcurrentQueue collections from other threads,
 * and Broker.WaitFor polls them until the expected notifications have arrived. Metric
 * subscriptions are checked for name and wildcard filters, late subscription, and the historical,
 * transient and unknown-metric filters. Payload subscriptions are checked for complete or changed
 * datasets, name filters and payload-less deaths. Further tests cover commands, publishing to a
 * dead broker, rebirth throttling, unsubscribing, and starting and stopping the host application.
 * Where births matter, the test subscribes and waits for the connection before it starts the edge
 * node.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using BriviNex.BaseLib;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.System;
using Xunit;
using static BriviNex.EasySparkplug.OperationModel.SparkplugNotificationType;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>Consumer jobs through a broker: metric and payload subscriptions, commands, rebirth, unsubscribe (J13-J17).</summary>
    public class ConsumerTests
    {
        /// <summary>J13: metric-name and wildcard id filters on birth and death; a subscription made after the birth gets the last birth.</summary>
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
            // Each of the five subscriptions differs in one place: an exact metric name, any
            // group, any edge node with metric B, device d1 under any node, and a group the node
            // is not in, which must see no birth.
            consumer.SubscribeEdgeNodeMetric("g1", "n1", "A", (s, e) => byName.Enqueue(e));
            consumer.SubscribeEdgeNodeMetric("+", "n1", "#", (s, e) => anyGroup.Enqueue(e));
            consumer.SubscribeEdgeNodeMetric("g1", "#", "B", (s, e) => anyNode.Enqueue(e));
            consumer.SubscribeDeviceMetric("g1", "+", "d1", "#", (s, e) => device.Enqueue(e));
            consumer.SubscribeEdgeNodeMetric("g2", "#", "#", (s, e) => otherGroup.Enqueue(e));
            byName.WaitForConnect();
            edgeNode.Start();
            // anyGroup needs three births because the node birth carries A, B and Node
            // Control/Rebirth, the last one not added by NodeWithDevice. The device birth arrives
            // separately, so it is waited for on its own.
            Broker.WaitFor(() => device.Any(e => e.NotificationType == Birth) && anyGroup.Count(e => e.NotificationType == Birth) >= 3, what: "births");

            Assert.Equal(new[] { "A" }, byName.Names(Birth));
            Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, anyGroup.Names(Birth));
            Assert.Equal(new[] { "B" }, anyNode.Names(Birth));
            Assert.Equal(new[] { "X" }, device.Names(Birth));
            Assert.Equal("d1", device.First(e => e.NotificationType == Birth).DeviceId);
            Assert.DoesNotContain(otherGroup, e => e.NotificationType == Birth);

            edgeNode.WriteMetricValue("B", "y");
            Broker.WaitFor(() => anyNode.Any(e => e.NotificationType == Data), what: "data");
            // A plain List is enough here because the assertion follows the two Subscribe calls
            // with no wait. The test therefore expects the last birth to be delivered during each
            // call, and to carry y, the value after the data, rather than the born value x.
            var late = new List<EasySparkplugMetricNotificationEventArgs>();
            consumer.SubscribeEdgeNodeMetric("g1", "n1", "B", (s, e) => late.Add(e));
            consumer.SubscribeEdgeNodeMetric("+", "n1", "B", (s, e) => late.Add(e));
            Assert.Equal(new object[] { "y", "y" }, Values(late, Birth));

            // A death reaches each subscription for the metric names its filter selects.
            edgeNode.Stop();
            Broker.WaitFor(() => anyGroup.Count(e => e.NotificationType == Death) >= 3 && byName.Any(e => e.NotificationType == Death)
                && anyNode.Any(e => e.NotificationType == Death), what: "deaths");
            Assert.Equal(new[] { "A" }, byName.Names(Death));
            Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, anyGroup.Names(Death));
            Assert.Equal(new[] { "B" }, anyNode.Names(Death));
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
            // All four subscriptions use the same node and the # wildcard, so they differ only in
            // the filter set on each.
            consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#"), (s, e) => all.Enqueue(e));
            consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { HistoricalFilter = BooleanFilter.True },
                (s, e) => historical.Enqueue(e));
            consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { TransientFilter = BooleanFilter.False },
                (s, e) => notTransient.Enqueue(e));
            consumer.SubscribeMetric(new SparkplugMetricSubscriptionArguments(descriptor, "#") { AllowUnknownMetrics = false },
                (s, e) => knownOnly.Enqueue(e));
            all.WaitForConnect();
            edgeNode.Start();
            Broker.WaitFor(() => all.Any(e => e.NotificationType == Birth), what: "birth");

            var now = DateTime.UtcNow;
            // The assertions below show the argument order as value, timestamp, transient and
            // historical. So 10 is historical and not transient, while 11 is transient and not
            // historical.
            edgeNode.PublishDataPayload(new SparkplugPayload { { "A", new SparkplugMetricData(10, now, false, SparkplugDataType.Int32, true) } });
            edgeNode.PublishDataPayload(new SparkplugPayload { { "A", new SparkplugMetricData(11, now, true, SparkplugDataType.Int32, false) } });
            edgeNode.PublishDataPayload(new SparkplugPayload
            {
                { "A", new SparkplugMetricData(12, now, SparkplugDataType.Int32) },
                { "Unknown", new SparkplugMetricData(13, now, SparkplugDataType.Int32) },
            });
            // Four data notifications are expected: one each for 10 and 11, and two from the last
            // payload, A = 12 and Unknown = 13, which was never born.
            Broker.WaitFor(() => all.Count(e => e.NotificationType == Data) >= 4, what: "data");

            Assert.Equal(new object[] { 10 }, Values(historical, Data));
            // 13 passes notTransient because it carries no transient flag. knownOnly drops it
            // because the birth did not define Unknown, while A's three values all pass.
            Assert.Equal(new object[] { 10, 12, 13 }, Values(notTransient, Data));
            Assert.Equal(new object[] { 10, 11, 12 }, Values(knownOnly, Data));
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
            consumer.SubscribeEdgeNodePayload(descriptor, (s, e) => complete.Enqueue(e));
            consumer.SubscribePayload(new SparkplugPayloadSubscriptionArguments(descriptor) { DeliverCompleteDataset = false }, (s, e) => changes.Enqueue(e));
            consumer.SubscribePayload(new SparkplugPayloadSubscriptionArguments(descriptor) { MetricName = "A" }, (s, e) => named.Enqueue(e));
            consumer.SubscribeDevicePayload("g1", "n1", "d1", (s, e) => device.Enqueue(e));
            complete.WaitForConnect();
            edgeNode.Start();
            Broker.WaitFor(() => device.Any(e => e.NotificationType == Birth), what: "device birth");

            // The node birth lists only node metrics; X belongs to the device birth, which reaches
            // only the device subscription. Assert.Single also requires exactly one birth payload
            // per subscription.
            Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, Names(Assert.Single(complete, e => e.NotificationType == Birth).Payload));
            Assert.Equal(new[] { "A" }, Names(Assert.Single(named, e => e.NotificationType == Birth).Payload));
            Assert.Equal(new[] { "X" }, Names(Assert.Single(device, e => e.NotificationType == Birth).Payload));

            edgeNode.WriteMetricValue("B", "y");
            Broker.WaitFor(() => complete.Any(e => e.NotificationType == Data), what: "data");
            edgeNode.WriteMetricValue("A", 2);
            Broker.WaitFor(() => complete.Count(e => e.NotificationType == Data) >= 2, what: "data");
            // After B and then A are written, the last complete data payload holds every node
            // metric with its current value, 2 and y. The first payload on changes holds only B,
            // the one metric that changed.
            var last = complete.Last(e => e.NotificationType == Data).Payload;
            Assert.Equal(new[] { "A", "B", "Node Control/Rebirth" }, Names(last));
            Assert.Equal((2, "y"), (last.MetricDataDictionary["A"].Value, last.MetricDataDictionary["B"].Value));
            Assert.Equal(new[] { "B" }, Names(changes.First(e => e.NotificationType == Data).Payload));
            Assert.All(named.Where(e => e.NotificationType == Data), e => Assert.Equal(new[] { "A" }, Names(e.Payload)));

            edgeNode.Stop();
            Broker.WaitFor(() => complete.Any(e => e.NotificationType == Death) && device.Any(e => e.NotificationType == Death), what: "deaths");
            // The node death reaches a payload subscription with a null Payload, not an empty one.
            Assert.Null(complete.Single(e => e.NotificationType == Death).Payload);
            // The args from the four subscription callbacks must be the same set that the
            // PayloadNotification event raised, compared by the args type's own equality. The wait
            // until the counts match gives the event time to catch up before the sets are
            // compared.
            var callbacks = complete.Concat(changes).Concat(named).Concat(device).ToHashSet();
            Broker.WaitFor(() => events.Count == callbacks.Count, what: "events");
            Assert.Equal(callbacks, events.ToHashSet());
        }

        /// <summary>J15: node and device commands (payload, metric, publication arguments) reach the edge node.</summary>
        [Fact]
        public void PublishedCommandsReachEdgeNodeAndDevice()
        {
            using var broker = new Broker();
            var edgeNode = NodeWithDevice(broker);
            var commands = edgeNode.Commands();
            var consumer = broker.Consumer();
            var edgeNodeDescriptor = new SparkplugEdgeNodeDescriptor("g1", "n1");
            edgeNode.Start();
            // This test has no subscriptions and so sees no birth, so it waits on the edge node's
            // own online state before sending commands.
            Broker.WaitFor(() => edgeNode.ProducerOnline, what: "edge node online");

            consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(2));
            consumer.PublishEdgeNodePayload(edgeNodeDescriptor, new SparkplugPayload
            {
                { "A", new SparkplugMetricData(3) },
                { "B", new SparkplugMetricData("y") },
            });
            consumer.PublishDeviceMetric("g1", "n1", "d1", "X", new SparkplugMetricData(3.5));
            // A timestamp of Local kind is sent also where the local time is not UTC.
            string zone = Environment.GetEnvironmentVariable("TZ");
            // TZ is set to a zone away from UTC and the cached zone data cleared, so that Local
            // time differs from UTC wherever the runtime takes its zone from TZ. The finally block
            // restores the old TZ, which may be null and then removes the variable, and clears the
            // cache again for later tests.
            Environment.SetEnvironmentVariable("TZ", "Europe/Prague");
            TimeZoneInfo.ClearCachedData();
            try
            {
                consumer.PublishDevicePayload(new SparkplugDeviceDescriptor("g1", "n1", "d1"),
                    new SparkplugPayload("X", new SparkplugMetricData(4.5, new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Local))));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            // Any is rejected as soon as it is set in the initializer, before anything is
            // published.
            Assert.Throws<InvalidEnumArgumentException>(() => new SparkplugMetricPublicationArguments { ComponentType = SparkplugComponentTypes.Any });
            consumer.PublishMetric(new SparkplugMetricPublicationArguments(edgeNodeDescriptor, new SparkplugMetricData(4)) { MetricName = "A" });
            // Six commands are expected in all. Four node metrics come from one metric, the
            // two-metric payload and the publication arguments, giving A=2, A=3, B=y and A=4, plus
            // two device metrics. The assertions below expect them in publish order.
            Broker.WaitFor(() => commands.Count >= 6, what: "commands");

            Assert.Equal(new[] { "A=2", "A=3", "B=y", "A=4" },
                commands.Where(e => e.ComponentTypes == SparkplugComponentTypes.EdgeNode).Select(e => $"{e.MetricName}={e.MetricData.Value}"));
            Assert.Equal(new[] { "d1:X=3.5", "d1:X=4.5" },
                commands.Where(e => e.ComponentTypes == SparkplugComponentTypes.Device).Select(e => $"{e.DeviceId}:{e.MetricName}={e.MetricData.Value}"));
        }

        /// <summary>J15: a command to a broker nobody listens on fails soon with SparkplugException.</summary>
        [Fact]
        public void PublishToUnreachableBrokerFails()
        {
            // Broker.FreePort supplies the port, and no broker is started on it, so the publish
            // has nothing to connect to.
            using var consumer = new EasySparkplugConsumerCore
            {
                ImplicitHostDescriptor = new SparkplugHostDescriptor(new SparkplugBrokerDescriptor($"mqtt://127.0.0.1:{Broker.FreePort()}")),
            };
            var stopwatch = Stopwatch.StartNew();
            Assert.Throws<SparkplugException>(() => consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1)));
            // The ten-second bound checks that the failure comes from a short connect attempt
            // rather than a long wait or retry.
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10), $"took {stopwatch.Elapsed}");

            // A malformed broker URL fails the same way.
            using var malformed = new EasySparkplugConsumerCore
            {
                ImplicitHostDescriptor = new SparkplugHostDescriptor(new SparkplugBrokerDescriptor("mqtt://127.0.0.1:notaport")),
            };
            Assert.Throws<SparkplugException>(() => malformed.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1)));
        }

        /// <summary>J16: rebirth requests to an edge node that never answers go out once per RebirthRequestTimeout.</summary>
        [Fact]
        public void RebirthRequestsAreThrottled()
        {
            using var broker = new Broker();
            var consumer = broker.Consumer(out var notifications);
            // ghost stands in for an edge node that never starts. It records the commands sent to
            // its command topic and publishes hand-made payloads on its own data topic.
            var ghost = broker.Wire("spBv1.0/g1/NCMD/ghost");
            consumer.SubscribeEdgeNodeMetric("g1", "ghost", "#");
            // The timeout is set on the host application that the consumer's
            // ImplicitHostDescriptor resolves to. At 500, the 600 ms sleep below outlasts it.
            EasySparkplugInfrastructure.Instance.FindOrCreateHostApplication(consumer.ImplicitHostDescriptor).RebirthRequestTimeout = 500;
            notifications.WaitForConnect();
            // NDATA with one Int32 metric "A" and no birth before it.
            void PublishNodeData(int value) => ghost.Publish("spBv1.0/g1/NDATA/ghost", new BPayload
            {
                Timestamp = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), Seq = (ulong)value,
                Metrics = { new BMetric { Name = "A", Datatype = 3, IntValue = (uint)value } },
            });
            int DataCount() => notifications.Count(e => e.NotificationType == Data);

            // Data 1, 2 and 3 arrive within one timeout and lead to a single rebirth request. Data
            // 4, sent after the 600 ms pause, leads to the second one.
            for (int i = 1; i <= 3; i++)
                PublishNodeData(i);
            Broker.WaitFor(() => DataCount() == 3, what: "data");
            Thread.Sleep(600);
            PublishNodeData(4);
            Broker.WaitFor(() => DataCount() == 4 && ghost.Messages.Count() >= 2, what: "rebirth requests");
            // The short pause lets any third, unwanted request arrive before the count is required
            // to be exactly 2.
            Thread.Sleep(100);
            Assert.Equal(2, ghost.Messages.Count());
            // Protobuf stores strings as raw UTF-8, so the rebirth metric name can be found by
            // searching the decoded bytes as text.
            Assert.All(ghost.Messages, m => Assert.Contains(IEasySparkplugConsumerExtension.NodeControlRebirthMetricName, Encoding.UTF8.GetString(m.Payload)));
        }

        /// <summary>J17: unsubscribed metric and payload subscriptions get no more notifications; unknown handles are fine.</summary>
        [Fact]
        public void UnsubscribeStopsNotifications()
        {
            using var broker = new Broker();
            int counter = 0;
            var edgeNode = broker.EdgeNode("g1", "n1");
            // ++counter counts the edge node's reads, which the last step uses to confirm that
            // publishing went on.
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => ++counter));
            var consumer = broker.Consumer();
            var metric1 = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var metric2 = new ConcurrentQueue<EasySparkplugMetricNotificationEventArgs>();
            var payload1 = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var payload2 = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            int m1 = consumer.SubscribeEdgeNodeMetric("g1", "n1", "Counter", (s, e) => metric1.Enqueue(e));
            consumer.SubscribeEdgeNodeMetric("g1", "n1", "Counter", (s, e) => metric2.Enqueue(e));
            int p1 = consumer.SubscribeEdgeNodePayload("g1", "n1", (s, e) => payload1.Enqueue(e));
            consumer.SubscribeEdgeNodePayload("g1", "n1", (s, e) => payload2.Enqueue(e));
            edgeNode.Start();
            Broker.WaitFor(() => metric1.Any(e => e.NotificationType == Data) && payload1.Any(e => e.NotificationType == Data), what: "data");

            consumer.UnsubscribeMetric(m1);
            consumer.UnsubscribePayload(p1);
            // Unsubscribing m1 a second time and unsubscribing 12345, which was never issued, must
            // both pass without an exception.
            consumer.UnsubscribeMetric(m1);
            consumer.UnsubscribePayload(12345);
            int metric1Count = metric1.Count, payload1Count = payload1.Count;
            // payload2 still receives, so two more data payloads there mark time passing, and
            // metric1 and payload1 must not grow meanwhile.
            WaitForTwoMore(payload2);
            Assert.Equal((metric1Count, payload1Count), (metric1.Count, payload1.Count));

            // This removes metric subscriptions only, so payload2 can still serve as the clock.
            consumer.UnsubscribeAllMetrics();
            int metric2Count = metric2.Count;
            WaitForTwoMore(payload2);
            Assert.Equal(metric2Count, metric2.Count);

            consumer.UnsubscribeAllPayloads();
            // With no subscriptions left, counter becomes the clock: two more reads show the edge
            // node still publishing while payload2 receives nothing.
            int payload2Count = payload2.Count, polls = counter;
            Broker.WaitFor(() => counter >= polls + 2, what: "polls");
            Assert.Equal(payload2Count, payload2.Count);
        }

        /// <summary>J17: with AutoStartStop the host application runs while subscriptions or a publish need it; Dispose releases it.</summary>
        [Fact]
        public void HostApplicationStartsAndStopsWithUse()
        {
            using var broker = new Broker();
            var consumer = broker.Consumer();
            // The same descriptor yields the host application the consumer uses, so its Starting
            // and Stopped events can be counted here.
            var host = EasySparkplugInfrastructure.Instance.FindOrCreateHostApplication(consumer.ImplicitHostDescriptor);
            int starts = 0, stops = 0;
            host.Starting += (s, e) => starts++;
            host.Stopped += (s, e) => stops++;
            // With no subscriptions, a publish starts the host application and stops it again
            // before returning: one start, one stop, and not running.
            consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(1));
            Assert.Equal((1, 1, false), (starts, stops, host.IsStarted));

            int handle = consumer.SubscribeEdgeNodeMetric("g1", "n1", "#");
            consumer.SubscribeEdgeNodePayload("g1", "n1");
            consumer.PublishEdgeNodeMetric("g1", "n1", "A", new SparkplugMetricData(2));
            // The second start came with the first subscription. Removing one of the two
            // subscriptions keeps the host running, and UnsubscribeAll then brings the stops to
            // two.
            consumer.UnsubscribeMetric(handle);
            Assert.True(host.IsStarted);
            consumer.UnsubscribeAll();
            Assert.Equal((2, 2, false), (starts, stops, host.IsStarted));

            consumer.SubscribeDeviceMetric("g1", "n1", "d1", "#");
            Assert.True(host.IsStarted);
            // Dispose stops the host application even though a device subscription is still in
            // place.
            consumer.Dispose();
            Assert.False(host.IsStarted);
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

        /// <summary>
        /// Returns once two more data payloads than at the call have reached payloads, so tests can
        /// use it as a clock that runs while the edge node publishes.
        /// </summary>
        private static void WaitForTwoMore(ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs> payloads)
        {
            int count = payloads.Count(e => e.NotificationType == Data);
            Broker.WaitFor(() => payloads.Count(e => e.NotificationType == Data) >= count + 2, what: "more data");
        }

        /// <summary>
        /// Sorts names ordinally, so the assertions do not depend on the order of the payload
        /// dictionary.
        /// </summary>
        private static string[] Names(SparkplugPayload payload) =>
            payload.MetricDataDictionary.Keys.OrderBy(n => n, StringComparer.Ordinal).ToArray();

        /// <summary>
        /// Returns the values of one notification type in queue order, which for a ConcurrentQueue
        /// is arrival order.
        /// </summary>
        private static object[] Values(IEnumerable<EasySparkplugMetricNotificationEventArgs> notifications, SparkplugNotificationType type) =>
            notifications.Where(e => e.NotificationType == type).Select(e => e.MetricData.Value).ToArray();

        #endregion
    }
}
