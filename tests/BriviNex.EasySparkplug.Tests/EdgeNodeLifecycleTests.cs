/*
 * Runs edge nodes against the test broker and checks a node's lifecycle by the topics recorded on
 * the wire and by the events it raises. The data source can connect manually or with the system,
 * and it retries after reported failures. The system can be connected manually, and birth waits
 * for a primary host's online STATE. Rebirth comes on demand or on a consumer's command, and
 * command and connection notifications reach node and device. Producer monitoring raises birth,
 * rebirth and death events. Most tests subscribe the wire before starting the node, so every
 * message from the first birth on is recorded in order. Timing steps wait on conditions, except
 * where the test must show that no message arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriviNex.BaseLib.Communication;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.Services;
using BriviNex.EasySparkplug.System;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>Edge node lifecycle jobs: data source, also following the system or the birth (J8), manual system connection
    /// and primary host (J9), rebirth, also on a consumer's request (J10, J16), command/connection notifications (J11),
    /// producer monitoring (J12).</summary>
    public class EdgeNodeLifecycleTests
    {
        [Fact]
        public void DataSourceConnectsManuallyRetriesAfterFailureAndGatesPublishing()
        {
            using var broker = new Broker();
            var wire = broker.Wire("spBv1.0/#");
            // Counts how often the data source connect and disconnect handlers run, and lets the
            // connect handler number its attempts.
            int counter = 1, connects = 0, disconnects = 0;
            var edgeNode = broker.EdgeNode("g8", "n8");
            edgeNode.PublishingInterval = 50;
            edgeNode.DataSourceConnectionMode = SparkplugDataSourceConnectionMode.Manual;
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => counter++));
            var conditions = new ConcurrentQueue<ConnectedCondition>();
            // The first connection is reported later; the first retry fails again from within its handler, later ones succeed at once.
            edgeNode.ConnectDataSource += (sender, e) =>
            {
                // Attempts 1 and 2 set Handled, so their outcome is reported separately; from
                // attempt 3 on, Handled is false and the source counts as connected as soon as the
                // handler returns.
                int attempt = Interlocked.Increment(ref connects);
                e.Handled = attempt <= 2;
                if (attempt == 2)
                    edgeNode.DataSourceConnectionFailure(new InvalidOperationException("still down"), 300);
            };
            edgeNode.DisconnectDataSource += (sender, e) => Interlocked.Increment(ref disconnects);
            ConnectedConditionStatistics statistics = null;
            edgeNode.DataSourceConditionChanged += (sender, e) => { conditions.Enqueue(e.ConnectedCondition); statistics = e.Statistics; };
            const string ndata = "spBv1.0/g8/NDATA/n8";
            edgeNode.Start();
            // In Manual mode, Start brings the birth but never calls the connect handler, as the
            // following assertion shows.
            Broker.WaitFor(() => wire.Count("spBv1.0/g8/NBIRTH/n8") == 1, what: "NBIRTH");
            Assert.Equal(0, connects);

            // PerformConnectDataSource runs the handler synchronously, so the count is already 1
            // when the call returns.
            edgeNode.PerformConnectDataSource();
            Assert.Equal(1, connects);
            // Reporting the first attempt as failed, with the retry argument 300, leads to a
            // second attempt; that one fails from inside its handler, and only the third connects.
            // No NDATA is published until a connection succeeds.
            edgeNode.DataSourceConnectionFailure(new InvalidOperationException("source down"), 300);
            Broker.WaitFor(() => connects == 2, what: "reconnect attempt");
            Assert.Equal(0, wire.Count(ndata));
            Broker.WaitFor(() => wire.Count(ndata) > 0, what: "NDATA");

            edgeNode.PerformDisconnectDataSource();
            Assert.Equal(1, disconnects);
            // The conditions trace three attempts: Connecting then Disconnected for each of the
            // two failures, Connecting then Connected for the third, and the Disconnecting and
            // Disconnected pair from the deliberate disconnect.
            Assert.Equal(new[]
                {
                    ConnectionState.Connecting, ConnectionState.Disconnected, ConnectionState.Connecting,
                    ConnectionState.Disconnected, ConnectionState.Connecting, ConnectionState.Connected,
                    ConnectionState.Disconnecting, ConnectionState.Disconnected,
                },
                conditions.Select(c => c.ConnectionState));
            // Entries 1 and 3 are the two Disconnected conditions that follow failures, and each
            // carries the exception passed to DataSourceConnectionFailure.
            Assert.Equal("source down", conditions.ElementAt(1).Exception?.Message);
            Assert.Equal("still down", conditions.ElementAt(3).Exception?.Message);
            // The statistics from the last event cover the whole run: one successful connection,
            // one deliberate disconnection and two failures.
            Assert.Equal((1, 1, 2), (statistics.ConnectionCount, statistics.DisconnectionCount, statistics.FailureCount));

            // A failure of a connected data source stops publishing, also after a second connection,
            // and disconnecting on purpose cancels the reconnect pending after it.
            edgeNode.PerformConnectDataSource();
            // Two connect calls in a row bring connects to 4 and then 5, both connecting at once
            // because Handled is false from attempt 3 on.
            edgeNode.PerformConnectDataSource();
            edgeNode.DataSourceConnectionFailure(new InvalidOperationException("source down"), 300);
            edgeNode.PerformDisconnectDataSource();
            // The first sleep outlasts the retry argument, and a second one follows; an unchanged
            // NDATA count, connects still at 5 and disconnects still at 1 show that no retry ran
            // and nothing more was published.
            Thread.Sleep(300);
            int sent = wire.Count(ndata);
            Thread.Sleep(300);
            Assert.Equal((5, 1, sent), (connects, disconnects, wire.Count(ndata)));
        }

        /// <summary>
        /// In WhenSystemConnected mode, the source connects with the system and disconnects exactly
        /// once on Stop; Stop runs on a task with a timeout to show it returns instead of blocking.
        /// </summary>
        [Fact]
        public void SystemConnectedDataSourceDisconnectsOnceAndStopReturns()
        {
            using var broker = new Broker();
            var wire = broker.Wire("spBv1.0/g8s/#");
            int counter = 0, connects = 0, disconnects = 0;
            var edgeNode = broker.EdgeNode("g8s", "n");
            edgeNode.PublishingInterval = 150;
            edgeNode.DataSourceConnectionMode = SparkplugDataSourceConnectionMode.WhenSystemConnected;
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => ++counter));
            edgeNode.ConnectDataSource += (sender, e) => connects++;
            edgeNode.DisconnectDataSource += (sender, e) => disconnects++;
            edgeNode.Start();
            Broker.WaitFor(() => wire.Count("spBv1.0/g8s/NDATA/n") > 0, what: "NDATA");

            Assert.True(Task.Run(edgeNode.Stop).Wait(10000), "Stop did not return");
            wire.WaitFor("spBv1.0/g8s/NDEATH/n");
            Assert.Equal((1, 1), (connects, disconnects));
        }

        /// <summary>
        /// Devices in either automatic mode send their deaths before the node's death when the node
        /// stops.
        /// </summary>
        [Fact]
        public void DevicesFollowingSystemOrBirthSendDeathsOnStop()
        {
            using var broker = new Broker();
            var wire = broker.Wire("spBv1.0/g8d/#");
            var edgeNode = broker.EdgeNode("g8d", "n");
            edgeNode.Devices.Add(new SparkplugDevice("d1") { DataSourceConnectionMode = SparkplugDataSourceConnectionMode.WhenSystemConnected });
            edgeNode.Devices.Add(new SparkplugDevice("d2") { DataSourceConnectionMode = SparkplugDataSourceConnectionMode.WhenProducerOnline });
            edgeNode.Start();
            Broker.WaitFor(() => wire.Count("spBv1.0/g8d/DBIRTH/n/d1") + wire.Count("spBv1.0/g8d/DBIRTH/n/d2") == 2, what: "DBIRTHs");

            edgeNode.Stop();
            wire.WaitFor("spBv1.0/g8d/NDEATH/n");
            // Skip(3) passes over NBIRTH and the two DBIRTHs, so what remains must be both device
            // deaths followed by the node death.
            Assert.Equal(new[] { "DDEATH", "DDEATH", "NDEATH" }, wire.Messages.Select(m => m.Topic.Split('/')[2]).Skip(3));
        }

        [Fact]
        public void ManuallyConnectedSystemCarriesDevices()
        {
            using var broker = new Broker();
            var wire = broker.Wire("spBv1.0/g9m/#");
            int counter = 0;
            var edgeNode = broker.EdgeNode("g9m", "n");
            // With AutoConnectSystem off, Start does not connect; PerformConnectSystem does, and
            // only then do births and device data appear.
            edgeNode.AutoConnectSystem = false;
            edgeNode.Devices.Add(new SparkplugDevice("d1", new[] { new SparkplugMetric("X").ReadValueFunction(() => ++counter) }) { PublishingInterval = 100 });
            edgeNode.Devices.Add(new SparkplugDevice("d2") { DataSourceConnectionMode = SparkplugDataSourceConnectionMode.WhenSystemConnected });
            edgeNode.Devices.Add(new SparkplugDevice("d3") { DataSourceConnectionMode = SparkplugDataSourceConnectionMode.WhenProducerOnline });
            edgeNode.Start();
            edgeNode.PerformConnectSystem();
            wire.WaitFor("spBv1.0/g9m/DDATA/n/d1");

            edgeNode.PerformDisconnectSystem();
            wire.WaitFor("spBv1.0/g9m/NDEATH/n");
            // Distinct lists the kinds of message in first-seen order: the disconnect ends data
            // with device deaths and then the node death.
            Assert.Equal(new[] { "NBIRTH", "DBIRTH", "DDATA", "DDEATH", "NDEATH" }, wire.Messages.Select(m => m.Topic.Split('/')[2]).Distinct());

            // Stopping first leaves the system connected; disconnecting it afterwards still ends the node's session.
            edgeNode.PerformConnectSystem();
            // d3 is born again after the reconnect, bringing its DBIRTH count to 2.
            Broker.WaitFor(() => wire.Count("spBv1.0/g9m/DBIRTH/n/d3") == 2, what: "second DBIRTH");
            edgeNode.Stop();
            edgeNode.PerformDisconnectSystem();
            Broker.WaitFor(() => wire.Count("spBv1.0/g9m/NDEATH/n") == 2, what: "second NDEATH");
        }

        [Fact]
        public void PrimaryHostStateGatesBirthOnManuallyConnectedSystem()
        {
            using var broker = new Broker();
            var wire = broker.Wire("spBv1.0/#");
            var edgeNode = broker.EdgeNode("g9", "n9");
            // With a primary host id, the node holds NBIRTH until that host's STATE reports it
            // online, even after the system has connected.
            edgeNode.PrimaryHostId = "host9";
            edgeNode.AutoConnectSystem = false;
            var states = new ConcurrentQueue<ConnectionState>();
            var online = new ConcurrentQueue<string>();
            edgeNode.SystemConnectionStateChanged += (sender, e) => states.Enqueue(e.ConnectionState);
            edgeNode.ApplicationOnlineChanged += (sender, e) => online.Enqueue("application " + edgeNode.ApplicationOnline);
            edgeNode.ProducerOnlineChanged += (sender, e) => online.Enqueue("producer " + edgeNode.ProducerOnline);
            const string stateTopic = "spBv1.0/STATE/host9", nbirth = "spBv1.0/g9/NBIRTH/n9";
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            edgeNode.Start();
            // Start without auto-connect raises no system connection state event.
            Assert.Empty(states);
            edgeNode.PerformConnectSystem();
            Broker.WaitFor(() => states.Contains(ConnectionState.Connected), what: "system connected");

            // Each STATE is published with a larger timestamp than the one before; the topic order
            // shows that NBIRTH was sent only after the online STATE.
            wire.PublishState(stateTopic, true, timestamp);
            Broker.WaitFor(() => wire.Count(nbirth) == 1, what: "NBIRTH");
            var topics = wire.Messages.Select(m => m.Topic).ToList();
            Assert.True(topics.IndexOf(stateTopic) < topics.IndexOf(nbirth), "NBIRTH before the host's STATE");
            Assert.True(edgeNode.ApplicationOnline);
            Assert.True(edgeNode.ProducerOnline);

            // An offline STATE makes the node send NDEATH and go offline while the system stays
            // connected; the next online STATE brings a second NBIRTH.
            wire.PublishState(stateTopic, false, timestamp + 1);
            Broker.WaitFor(() => wire.Count("spBv1.0/g9/NDEATH/n9") == 1, what: "NDEATH");
            Assert.False(edgeNode.ProducerOnline);
            wire.PublishState(stateTopic, true, timestamp + 2);
            Broker.WaitFor(() => wire.Count(nbirth) == 2, what: "second NBIRTH");
            // ApplicationOnline changes just before ProducerOnline in both directions.
            Assert.Equal(new[]
                {
                    "application True", "producer True", "application False", "producer False",
                    "application True", "producer True",
                },
                online);

            edgeNode.PerformDisconnectSystem();
            Broker.WaitFor(() => states.LastOrDefault() == ConnectionState.Disconnected, what: "system disconnected");
        }

        [Fact]
        public void RebirthRepublishesCurrentValues()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g10", "n10");
            var level = new SparkplugMetric("Level").ReadWriteValue(1);
            edgeNode.Add(level);
            var device = new SparkplugDevice("d1");
            var temperature = new SparkplugMetric("Temperature").ReadWriteValue(20);
            device.Add(temperature);
            edgeNode.Devices.Add(device);
            var commands = edgeNode.Commands();
            var consumer = broker.Consumer(out var notifications);
            var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth);
            // births is a deferred query, so each Born call rescans all notifications received so
            // far for a birth with that name and value.
            bool Born(string name, int value) => births.Any(e => e.MetricName == name && Equals(e.MetricData.Value, value));
            consumer.SubscribeEdgeNodeMetric("g10", "n10", "#");
            consumer.SubscribeDeviceMetric("g10", "n10", "d1", "#");
            // The consumer subscribes and connects before the node starts, so it sees the first
            // births.
            notifications.WaitForConnect();
            edgeNode.Start();
            Broker.WaitFor(() => Born("Level", 1) && Born("Temperature", 20), what: "births");

            // UpdateReadData changes the values without publishing them; the rebirth then sends
            // the new values in fresh births.
            level.UpdateReadData(2);
            temperature.UpdateReadData(21);
            edgeNode.PerformRebirth();
            Broker.WaitFor(() => Born("Level", 2) && Born("Temperature", 21), what: "rebirth");

            level.UpdateReadData(3);
            // The consumer's request rebirths the device as well, so Temperature has a third birth
            // although its value is still 21.
            consumer.EdgeNodeRebirth("g10", "n10");
            Broker.WaitFor(() => Born("Level", 3) && births.Count(e => e.MetricName == "Temperature") == 3,
                what: "rebirth on request");
            // The request is one "Node Control/Rebirth" = true command (J16).
            var command = Assert.Single(commands);
            Assert.Equal((IEasySparkplugConsumerExtension.NodeControlRebirthMetricName, true), (command.MetricName, command.MetricData.Value));
        }

        [Fact]
        public void CommandAndConnectionNotificationsReachEdgeNodeAndDevice()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g11", "n11");
            edgeNode.Add(new SparkplugMetric("Setpoint").ReadWriteValue(0));
            var device = new SparkplugDevice("d1");
            device.Add(new SparkplugMetric("Mode").ReadWriteValue("auto"));
            edgeNode.Devices.Add(device);
            var nodeLog = new ConcurrentQueue<string>();
            var deviceLog = new ConcurrentQueue<string>();
            // Renders a metric notification as its type, the device id (empty for the node
            // itself), the metric name and the value, so node entries read " :" and device entries
            // " d1:".
            string Metric(EasySparkplugMetricNotificationEventArgs e) =>
                $"metric {e.NotificationType} {e.Arguments.DeviceId}:{e.MetricName}={e.MetricData?.Value}";
            string Payload(EasySparkplugPayloadNotificationEventArgs e) =>
                $"payload {e.NotificationType} {e.DeviceId}:{string.Join(",", e.Payload?.Select(p => p.Key) ?? [])}";
            edgeNode.MetricNotification += (sender, e) => nodeLog.Enqueue(Metric(e));
            edgeNode.PayloadNotification += (sender, e) => nodeLog.Enqueue(Payload(e));
            device.MetricNotification += (sender, e) => deviceLog.Enqueue(Metric(e));
            device.PayloadNotification += (sender, e) => deviceLog.Enqueue(Payload(e));
            var consumer = broker.Consumer(out var notifications);
            consumer.SubscribeEdgeNodeMetric("g11", "n11", "#");
            consumer.SubscribeDeviceMetric("g11", "n11", "d1", "#");
            notifications.WaitForConnect();
            edgeNode.Start();
            Broker.WaitFor(() => notifications.Names(SparkplugNotificationType.Birth).Length >= 3, what: "births");
            // Connect notifications carry no metric name, value or payload keys, which gives the
            // bare "=" and ":" forms.
            Broker.WaitFor(() => nodeLog.Contains("metric Connect :=") && nodeLog.Contains("payload Connect :")
                && deviceLog.Contains("metric Connect d1:=") && deviceLog.Contains("payload Connect d1:"), what: "connect notifications");

            consumer.PublishEdgeNodeMetric("g11", "n11", "Setpoint", new SparkplugMetricData(5));
            Broker.WaitFor(() => nodeLog.Contains("metric Command :Setpoint=5") && nodeLog.Contains("payload Command :Setpoint"),
                what: "node command notifications");
            consumer.PublishDeviceMetric("g11", "n11", "d1", "Mode", new SparkplugMetricData("manual"));
            Broker.WaitFor(() => deviceLog.Contains("metric Command d1:Mode=manual") && deviceLog.Contains("payload Command d1:Mode"),
                what: "device command notifications");
            // The node's command reaches only the node's handlers, never the device's.
            Assert.DoesNotContain(deviceLog, s => s.Contains("Setpoint"));

            edgeNode.Stop();
            // Disconnect notifications are checked without waiting, so Stop must raise them before
            // it returns.
            Assert.Contains("metric Disconnect :=", nodeLog);
            Assert.Contains("payload Disconnect :", nodeLog);
        }

        [Fact]
        public void MonitoringServiceReportsBirthRebirthAndDeath()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g12", "n12");
            edgeNode.Add(new SparkplugMetric("Level").ReadWriteValue(1));
            var device = new SparkplugDevice("d1");
            device.Add(new SparkplugMetric("Temperature").ReadWriteValue(20));
            edgeNode.Devices.Add(device);
            var log = new ConcurrentQueue<string>();
            void Monitor(string name, object monitoring)
            {
                var producerMonitoring = Assert.IsAssignableFrom<ISparkplugProducerMonitoring>(monitoring);
                producerMonitoring.Birth += (sender, e) => log.Enqueue(name + " Birth");
                producerMonitoring.Rebirth += (sender, e) => log.Enqueue(name + " Rebirth");
                producerMonitoring.Death += (sender, e) => log.Enqueue(name + " Death");
            }
            // GetService on both the node and the device returns an object implementing
            // ISparkplugProducerMonitoring, whose events are logged under that name.
            Monitor("node", edgeNode.GetService(typeof(ISparkplugProducerMonitoring)));
            Monitor("device", device.GetService(typeof(ISparkplugProducerMonitoring)));
            edgeNode.Start();
            Broker.WaitFor(() => log.Contains("device Birth"), what: "births");
            edgeNode.PerformRebirth();
            edgeNode.Stop();
            Broker.WaitFor(() => log.Contains("node Death"), what: "node death");
            // Birth and rebirth go from node to device, while death goes from device to node.
            Assert.Equal(new[] { "node Birth", "device Birth", "node Rebirth", "device Rebirth", "device Death", "node Death" }, log);
        }

        [Fact]
        public void MissingSystemReportsFailedConnection()
        {
            var infrastructure = EasySparkplugInfrastructure.Instance;
            bool autoCreateSystem = infrastructure.AutoCreateSystem;
            // A broker descriptor for which no test broker is started, used with an empty system
            // id.
            var brokerDescriptor = new SparkplugBrokerDescriptor("mqtt://127.0.0.1:1");
            var edgeNode = new EasySparkplugEdgeNodeCore
            {
                GroupId = "gf", EdgeNodeId = "nf",
                SystemDescriptor = new SparkplugSystemDescriptor("", new SparkplugConnectionDescriptor(brokerDescriptor),
                    SparkplugSystemDescriptor.DefaultSparkplugVersion),
            };
            var events = new ConcurrentQueue<SparkplugConnectionStateChangedEventArgs>();
            edgeNode.SystemConnectionStateChanged += (sender, e) => events.Enqueue(e);
            // The infrastructure instance is shared, so AutoCreateSystem is turned off only inside
            // the try block and restored in finally; with it off, no system is created for the
            // descriptor.
            infrastructure.AutoCreateSystem = false;
            try
            {
                // Start reports exactly one event before returning: Disconnected, with an
                // exception and the descriptor of the broker that was tried.
                edgeNode.Start();
                var failure = Assert.Single(events);
                Assert.Equal(ConnectionState.Disconnected, failure.ConnectionState);
                Assert.NotNull(failure.ConnectedCondition.Exception);
                Assert.Equal(brokerDescriptor, failure.BrokerDescriptor);
                Assert.False(edgeNode.ProducerOnline);
            }
            finally
            {
                infrastructure.AutoCreateSystem = autoCreateSystem;
                Broker.StopAndDispose(edgeNode);
            }
        }
    }
}
