/*
 * Tests how metric values enter and leave an edge node and its devices, using the Broker test
 * harness. The harness creates edge nodes, consumers that collect notifications, and wire taps
 * that record raw messages with their topic and payload. Most tests configure metrics, start the
 * edge node, and then poll with Broker.WaitFor before asserting, because publishing happens
 * asynchronously. Where the exact wire fields matter, the raw payloads are decoded with
 * protobuf-net into BPayload. The private Read helper lets the synchronous test call PerformRead
 * directly, with no consumer involved.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriviNex.EasySparkplug.Generic;
using BriviNex.EasySparkplug.OperationModel;
using ProtoBuf;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>How values get into and out of edge node and device metrics (J2-J7).</summary>
    public class EdgeNodeValueTests
    {
        /// <summary>
        /// Calls PerformRead and PerformWrite directly on the metrics after Start, so each
        /// configuration method's read and write rules are checked synchronously.
        /// </summary>
        [Fact]
        public void MetricConfigurationRulesOnStartedEdgeNode()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g2", "n2");
            // The ReadValueFunction lambda captures counter, so setting counter to 6 later changes
            // the next read. This shows the function runs on every read.
            int counter = 5;
            // Collects every value that reaches the three write callbacks, including values they
            // then refuse. This lets the test tell a failed conversion, where the callback is
            // never called, from a refusal that the callback returns.
            var written = new List<object>();
            // ValueType alone gives no read source, so a read returns the type's default: 0 as a
            // short, with data type Int16.
            var typed = new SparkplugMetric("Typed").ValueType<short>();
            var byDataType = new SparkplugMetric("ByDataType").ValueType(SparkplugDataType.Float);
            // Writable(false) makes PerformWrite throw. Readable(false) on the next line makes
            // PerformRead throw instead.
            var readOnly = new SparkplugMetric("ReadOnly").ValueType<int>().Writable(false);
            var writeOnly = new SparkplugMetric("WriteOnly").ValueType<int>().Readable(false);
            var readValue = new SparkplugMetric("ReadValue").ReadValueFunction(() => counter);
            var readFunction = new SparkplugMetric("ReadFunction").ReadFunction(() => new SparkplugData<string>("text"));
            var constant = new SparkplugMetric("Constant").ConstantValue(3.5);
            var readWrite = new SparkplugMetric("ReadWrite").ReadWriteValue("abc");
            // Three write styles follow: typed data with a returned acceptance, a plain value that
            // is always accepted, and a plain value with a returned acceptance (here only values
            // below 100).
            var writeFunction = new SparkplugMetric("WriteFunction").WriteFunction<int>(data => { written.Add(data.TypedValue); return true; });
            var writeAction = new SparkplugMetric("WriteAction").WriteValueAction<int>(value => written.Add(value));
            var writeValueFunction = new SparkplugMetric("WriteValueFunction").WriteValueFunction<int>(value => { written.Add(value); return value < 100; });
            foreach (var metric in new[] { typed, byDataType, readOnly, writeOnly, readValue, readFunction, constant, readWrite, writeFunction, writeAction, writeValueFunction })
                edgeNode.Add(metric);
            edgeNode.Start();

            // Read returns SparkplugData, and the cast to SparkplugMetricData exposes DataType.
            var data = (SparkplugMetricData)Read(typed);
            Assert.Equal((short)0, data.Value);
            Assert.Equal(SparkplugDataType.Int16, data.DataType);
            // The Float data type defaults to 0f, a float, so the assertion would fail against a
            // double 0.
            Assert.Equal(0f, Read(byDataType).Value);
            Assert.Throws<InvalidOperationException>(() => readOnly.PerformWrite(new SparkplugData(1)));
            Assert.Throws<InvalidOperationException>(() => Read(writeOnly));

            data = (SparkplugMetricData)Read(readValue);
            Assert.Equal(5, data.Value);
            // The data type is inferred from the int that the function returns: Int32.
            Assert.Equal(SparkplugDataType.Int32, data.DataType);
            counter = 6;
            Assert.Equal(6, Read(readValue).Value);
            data = (SparkplugMetricData)Read(readFunction);
            Assert.Equal("text", data.Value);
            Assert.Equal(SparkplugDataType.String, data.DataType);

            Assert.Equal(3.5, Read(constant).Value);
            // A constant refuses writes by throwing, and the read afterwards still gives 3.5.
            Assert.Throws<InvalidOperationException>(() => constant.PerformWrite(new SparkplugData(4.5)));
            Assert.Equal(3.5, Read(constant).Value);

            // ReadWriteValue keeps the written data, so the next read returns "xyz".
            Assert.True(readWrite.PerformWrite(new SparkplugData("xyz")));
            Assert.Equal("xyz", Read(readWrite).Value);

            Assert.True(writeFunction.PerformWrite(new SparkplugData(7)));
            Assert.True(writeAction.PerformWrite(new SparkplugData(8)));
            Assert.True(writeValueFunction.PerformWrite(new SparkplugData(9)));
            Assert.Equal(new object[] { 7, 8, 9 }, written);
            // An accepted write to the action-based metric is also kept for reads, so it reads 8.
            Assert.Equal(8, Read(writeAction).Value);

            // Refused: a value that does not convert to the function's type, and false from the function.
            Assert.False(writeFunction.PerformWrite(new SparkplugData("seven")));
            // "eight" does not convert to int, so the action is never called and written gains
            // nothing from it.
            Assert.False(writeAction.PerformWrite(new SparkplugData("eight")));
            // 100 converts and is passed to the function, so it appears in written, but the
            // function returns false because 100 < 100 is false.
            Assert.False(writeValueFunction.PerformWrite(new SparkplugData(100)));
            Assert.Equal(new object[] { 7, 8, 9, 100 }, written);
            // The refused 100 is not stored, so the read still returns 9, the last accepted value.
            Assert.Equal(9, Read(writeValueFunction).Value);
        }

        /// <summary>Also J26: what carries name and alias on the wire, per the producers' metric identification mode.</summary>
        [Theory]
        [InlineData(SparkplugMetricIdentificationMode.Alias, "DBIRTH name alias|DCMD alias|DDATA alias|NBIRTH name|NBIRTH name alias|NCMD alias|NDATA alias")]
        [InlineData(SparkplugMetricIdentificationMode.Name, "DBIRTH name|DCMD name|DDATA name|NBIRTH name|NCMD name|NDATA name")]
        [InlineData(SparkplugMetricIdentificationMode.NameAndAlias,
            "DBIRTH name alias|DCMD alias|DDATA name alias|NBIRTH name|NBIRTH name alias|NCMD alias|NDATA name alias")]
        public void ConsumerWritesReachEdgeNodeAndDeviceAndAreEchoed(SparkplugMetricIdentificationMode mode, string wireForms)
        {
            // The same identification mode is set on the edge node and on the device, so the
            // expected forms cover both node (N…) and device (D…) message types.
            using var broker = new Broker();
            // The tap records every message under the group, including the commands the consumer
            // publishes.
            var wire = broker.Wire("spBv1.0/g3/#");
            var edgeNode = broker.EdgeNode("g3", "n3");
            edgeNode.MetricIdentificationMode = mode;
            edgeNode.Add(new SparkplugMetric("Setpoint").ValueType<double>());
            var nodeWrites = new ConcurrentQueue<object>();
            // HandleAndReturn(true) accepts the write. The queue holds only the values that
            // actually reached this handler.
            edgeNode.Write += (sender, e) => { nodeWrites.Enqueue(e.Data.Value); e.HandleAndReturn(true); };
            var deviceWrites = new ConcurrentQueue<int>();
            // The device metric's write action takes an int, and deviceWrites.Enqueue serves
            // directly as that action.
            edgeNode.Devices.Add(new SparkplugDevice("d3", new[] { new SparkplugMetric("Limit").WriteValueAction<int>(deviceWrites.Enqueue) })
                { MetricIdentificationMode = mode });
            var consumer = broker.Consumer(out var notifications);
            consumer.SubscribeEdgeNodeMetric("g3", "n3", "#");
            consumer.SubscribeDeviceMetric("g3", "n3", "d3", "#");
            // The consumer is connected and subscribed before Start, so it sees the births that
            // Start publishes.
            notifications.WaitForConnect();
            edgeNode.Start();
            // Commands are sent only after the consumer has seen the births of both metrics.
            Broker.WaitFor(() => notifications.Names(SparkplugNotificationType.Birth).Intersect(new[] { "Setpoint", "Limit" }).Count() == 2, what: "births");

            // "high" is a string sent to a double metric. Only 42.5 reaches the handler, as the
            // assertion below shows.
            consumer.PublishEdgeNodeMetric("g3", "n3", "Setpoint", new SparkplugMetricData("high"));
            consumer.PublishEdgeNodeMetric("g3", "n3", "Setpoint", new SparkplugMetricData(42.5));
            consumer.PublishDeviceMetric("g3", "n3", "d3", "Limit", new SparkplugMetricData(7));
            // Accepted writes come back as data notifications carrying the written values.
            Broker.WaitFor(() => notifications.HasData("Setpoint", 42.5) && notifications.HasData("Limit", 7), what: "echoed writes");

            // The write of the wrong data type never reached the handler.
            Assert.Equal(new object[] { 42.5 }, nodeWrites);
            Assert.Equal(new[] { 7 }, deviceWrites);

            // Each message type with the fields its metrics carry (bdSeq left out; the NBIRTH "name" only is Node Control/Rebirth).
            Broker.WaitFor(() => wire.Count("spBv1.0/g3/NDATA/n3") > 0 && wire.Count("spBv1.0/g3/DDATA/n3/d3") > 0, what: "data on the wire");
            // Each metric becomes its message type (the third topic segment, e.g. NDATA in
            // spBv1.0/g3/NDATA/n3) followed by " name" and/or " alias" according to which fields
            // are set.
            var forms = wire.Messages.SelectMany(m => Serializer.Deserialize<BPayload>(new MemoryStream(m.Payload)).Metrics
                .Where(metric => metric.Name != "bdSeq")
                .Select(metric => $"{m.Topic.Split('/')[2]}{(metric.Name != null ? " name" : "")}{(metric.Alias != null ? " alias" : "")}"));
            // The distinct forms are sorted ordinally and joined with "|". For example, in Alias
            // mode DCMD, NCMD, DDATA and NDATA carry only the alias, while DBIRTH carries both
            // name and alias.
            Assert.Equal(wireForms, string.Join("|", forms.Distinct().OrderBy(f => f, StringComparer.Ordinal)));
        }

        /// <summary>
        /// Edge node values come from the Read event at each publishing interval. The device's
        /// values come from its poll function, which runs only when PerformPolling is called.
        /// </summary>
        [Fact]
        public void ValuesSuppliedOnDemandArePublished()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g4", "n4");
            edgeNode.Add(new SparkplugMetric("Level").ValueType<int>());
            int level = 1, reads = 0;
            edgeNode.Read += (sender, e) =>
            {
                // Only Level is answered here. Reads of other metrics return without calling
                // HandleAndReturn.
                if (e.Metric.Name != "Level")
                    return;
                // reads is updated with Interlocked and read with Volatile, because the handler
                // may run on a thread other than the test's.
                Interlocked.Increment(ref reads);
                e.HandleAndReturn(new SparkplugData(level));
            };
            // The device is polled only on demand; its poll function supplies the whole payload.
            var device = new SparkplugDevice("d4", new[] { new SparkplugMetric("Flow").ValueType<int>() }) { PublishingInterval = Timeout.Infinite };
            int flow = 10;
            // The poll function captures flow, so a poll builds its payload from the current value
            // of flow.
            device.PollFunction(() => new SparkplugPayload("Flow", new SparkplugMetricData(flow)));
            edgeNode.Devices.Add(device);
            var consumer = broker.Consumer(out var notifications);
            consumer.SubscribeEdgeNodeMetric("g4", "n4", "#");
            consumer.SubscribeDeviceMetric("g4", "n4", "d4", "#");
            notifications.WaitForConnect();
            edgeNode.Start();
            Broker.WaitFor(() => notifications.Names(SparkplugNotificationType.Birth).Contains("Flow"), what: "births");
            // The next read returns 2, which differs from the value last published, so it goes out
            // as data.
            level = 2;
            Broker.WaitFor(() => notifications.HasData("Level", 2), what: "changed level");
            // More publishing intervals with the same value publish nothing more.
            int readsSoFar = Volatile.Read(ref reads);
            Broker.WaitFor(() => Volatile.Read(ref reads) >= readsSoFar + 3, what: "further reads");
            // Exactly one data notification for Level=2 shows that unchanged values are not
            // republished.
            Assert.Single(notifications, e => e.NotificationType == SparkplugNotificationType.Data && e.MetricName == "Level" && Equals(e.MetricData.Value, 2));
            Assert.Equal(2, edgeNode.ReadMetricValue("Level"));

            flow = 11;
            // Polling on demand publishes the payload the poll function returns, here with
            // Flow=11.
            device.PerformPolling();
            Broker.WaitFor(() => notifications.HasData("Flow", 11), what: "polled device payload");
        }

        /// <summary>
        /// Values pushed through UpdateReadData, PublishDataPayload and WriteMetricValue reach
        /// consumers only once the edge node is online.
        /// </summary>
        [Fact]
        public void ValuesPushedFromCodeArePublishedOnlyWhileOnline()
        {
            using var broker = new Broker();
            // With a primary host, the edge node is online only while that host is.
            var edgeNode = broker.EdgeNode("g5", "n5");
            edgeNode.PrimaryHostId = "host5";
            var level = new SparkplugMetric("Level").ValueType<int>();
            edgeNode.Add(level);
            edgeNode.Add(new SparkplugMetric("Mode").ValueType<string>());
            // The consumer's host id matches PrimaryHostId, which ties the edge node's online
            // state to this consumer.
            var consumer = broker.Consumer(out var notifications, "host5");
            bool connected = false;
            edgeNode.SystemConnectionStateChanged += (sender, e) => connected = e.IsConnected;
            edgeNode.Start();
            // The node is connected here but not yet online, so the pushes below happen while
            // ProducerOnline is false.
            Broker.WaitFor(() => connected, what: "connection");
            // The update made while offline is not published as data, but it is kept: the birth
            // later carries 1.
            level.UpdateReadData(1);
            edgeNode.PublishDataPayload(new SparkplugPayload("Mode", new SparkplugMetricData("offline")));
            Assert.False(edgeNode.ProducerOnline);

            // The edge node births only after this subscription, as the wait for Level's birth
            // shows.
            consumer.SubscribeEdgeNodeMetric("g5", "n5", "#");
            Broker.WaitFor(() => notifications.Names(SparkplugNotificationType.Birth).Contains("Level"), what: "birth");
            Assert.Equal(1, notifications.First(e => e.NotificationType == SparkplugNotificationType.Birth && e.MetricName == "Level").MetricData.Value);

            level.UpdateReadData(2);
            edgeNode.PublishDataPayload(new SparkplugPayload("Mode", new SparkplugMetricData("online")));
            // WriteMetricValue also publishes its value, here Level=3.
            edgeNode.WriteMetricValue("Level", 3);
            Broker.WaitFor(() => notifications.HasData("Level", 3), what: "pushed data");
            // What was pushed while offline was dropped, not queued.
            var data = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Data).Select(e => $"{e.MetricName}={e.MetricData.Value}");
            // Only the three pushes made while online appear as data; the earlier Level=1 and
            // Mode=offline do not.
            Assert.Equal(new[] { "Level=2", "Mode=online", "Level=3" }, data);
        }

        /// <summary>
        /// Report by exception groups edge node changes per publishing tick. Device publishing
        /// locks hold device data back until the last unlock.
        /// </summary>
        [Fact]
        public void ReportByExceptionAndPublishingLocksBatchData()
        {
            using var broker = new Broker();
            var edgeNode = broker.EdgeNode("g6", "n6");
            edgeNode.ReportByException = true;
            // A long interval makes it likely that the three quick updates below fall within a
            // single tick.
            edgeNode.PublishingInterval = 1000;
            var x = new SparkplugMetric("X").ValueType<int>();
            edgeNode.Add(x);
            var y = new SparkplugMetric("Y").ValueType<int>();
            var z = new SparkplugMetric("Z").ValueType<int>();
            var device = new SparkplugDevice("d6", new[] { y, z }) { PublishingInterval = Timeout.Infinite };
            edgeNode.Devices.Add(device);
            // Each payload notification holds one whole message, so the values carried by one
            // message can be grouped together.
            var payloads = new ConcurrentQueue<EasySparkplugPayloadNotificationEventArgs>();
            var consumer = broker.Consumer();
            consumer.PayloadNotification += (sender, e) => payloads.Enqueue(e);
            consumer.SubscribeEdgeNodePayload("g6", "n6");
            consumer.SubscribeDevicePayload("g6", "n6", "d6");
            // The values of one metric in each data message received.
            List<string> Values(string deviceId, string metricName) => payloads
                .Where(e => e.NotificationType == SparkplugNotificationType.Data && e.DeviceId == deviceId)
                .Select(e => string.Join(",", e.Payload.PayloadElementCollection.Where(pair => pair.Key == metricName).Select(pair => pair.Value.MetricData.Value)))
                .Where(values => values.Length > 0).ToList();
            payloads.WaitForConnect();
            edgeNode.Start();
            // The device birth arrives after the node birth, so waiting for it means publishing
            // has begun for both.
            Broker.WaitFor(() => payloads.Any(e => e.NotificationType == SparkplugNotificationType.Birth && e.DeviceId == "d6"), what: "births");

            // Report by exception: changes wait for the next tick and go out together.
            x.UpdateReadData(1);
            x.UpdateReadData(2);
            x.UpdateReadData(3);
            // Edge node messages have an empty DeviceId. One message may carry several X values
            // joined by commas, e.g. "2,3".
            Broker.WaitFor(() => Values("", "X").Any(values => values.EndsWith("3")), what: "batched changes");
            // Fewer than three messages for three updates, and at least one message with several
            // values, show that the changes were batched.
            Assert.True(Values("", "X").Count < 3);
            Assert.Contains(Values("", "X"), values => values.Contains(','));

            // Data is held until the last unlock; with PublishLastDataOnly false every value goes out.
            using (device.DisposableLockPublishing())
            {
                // Locks nest. The using block holds one lock and LockPublishing takes a second, so
                // after one unlock the count is still 1 and nothing goes out until the using block
                // ends.
                device.LockPublishing();
                y.UpdateReadData(1);
                z.UpdateReadData(1);
                y.UpdateReadData(2);
                device.UnlockPublishing();
                Assert.Equal(1, device.PublishingLockCount);
            }
            // With PublishLastDataOnly true, the held updates 3 and 4 collapse to "4".
            device.PublishLastDataOnly = true;
            device.LockPublishing();
            y.UpdateReadData(3);
            y.UpdateReadData(4);
            device.UnlockPublishing();
            Broker.WaitFor(() => Values("d6", "Y").Count == 2, what: "device batches");
            // The first batch, released when the using block ends, carries Y as "1,2" and Z as
            // "1". The second batch carries only the last value of Y.
            Assert.Equal(new[] { "1,2", "4" }, Values("d6", "Y"));
            Assert.Equal("1", Values("d6", "Z")[0]);
        }

        /// <summary>
        /// Stops report-by-exception edge nodes whose timer ticks every 5. Stop runs in a task with
        /// a 5000 ms wait, so a hang fails the test instead of blocking it.
        /// </summary>
        [Fact]
        public void ReportByExceptionEdgeNodeStopsWhileTimerTicks()
        {
            using var broker = new Broker();
            for (int i = 0; i < 5; i++)
            {
                var edgeNode = broker.EdgeNode("g6", "stop" + i);
                edgeNode.ReportByException = true;
                edgeNode.PublishingInterval = 5;
                edgeNode.Start();
                Broker.WaitFor(() => edgeNode.ProducerOnline, what: "online");
                Assert.True(Task.Run(edgeNode.Stop).Wait(5000), "Stop did not finish.");
            }
        }

        [Fact]
        public void DeviceBirthDataAndDeathFollowTheDevice()
        {
            using var broker = new Broker();
            // The message types on the wire for the edge node, with the device id for device messages.
            var raw = broker.Wire("spBv1.0/g7/#");
            // Select is deferred, so wire is recomputed from the recorded messages every time it
            // is used. Topics with more than four parts become e.g. "DBIRTH d7", and the rest
            // become just the type, such as "NBIRTH".
            var wire = raw.Messages.Select(m => m.Topic.Split('/')).Select(parts => parts.Length > 4 ? $"{parts[2]} {parts[4]}" : parts[2]);
            var edgeNode = broker.EdgeNode("g7", "n7");
            var temperature = new SparkplugMetric("Temperature").ValueType<double>();
            var device = new SparkplugDevice("d7", new[] { temperature });
            var changes = new ConcurrentQueue<string>();
            device.IsAliveChanged += (sender, e) => changes.Enqueue($"alive={device.IsAlive}");
            device.IsFrozenChanged += (sender, e) => changes.Enqueue($"frozen={device.IsFrozen}");
            edgeNode.Devices.Add(device);
            edgeNode.Start();
            Broker.WaitFor(() => wire.Contains("DBIRTH d7"), what: "device birth");
            // Adding the device to Devices sets its EdgeNode to this node.
            Assert.Same(edgeNode, device.EdgeNode);
            Assert.True(device.IsAlive);
            temperature.UpdateReadData(21.5);
            Broker.WaitFor(() => wire.Contains("DDATA d7"), what: "device data");

            // Freezing raises IsFrozenChanged before IsAliveChanged, and publishes DDEATH.
            device.Freeze();
            Assert.True(device.IsFrozen);
            Assert.False(device.IsAlive);
            Broker.WaitFor(() => wire.Contains("DDEATH d7"), what: "device death on freeze");
            // A frozen device sends no data; its rebirth on thaw carries the current value, and data follows again.
            temperature.UpdateReadData(22.5);
            device.Thaw();
            Broker.WaitFor(() => wire.Count(type => type == "DBIRTH d7") == 2, what: "device rebirth on thaw");
            // The last DBIRTH is decoded to show that the rebirth carries 22.5, the value set
            // while the device was frozen.
            var rebirth = Serializer.Deserialize<BPayload>(new MemoryStream(raw.Messages.Last(m => m.Topic.Contains("DBIRTH")).Payload));
            Assert.Equal(22.5, rebirth.Metrics.Single(m => m.Name == "Temperature").DoubleValue);
            temperature.UpdateReadData(23.5);
            Broker.WaitFor(() => wire.Count(type => type == "DDATA d7") == 2, what: "device data after thaw");

            // Stopping the node publishes the device's DDEATH before NDEATH and makes the device
            // not alive.
            edgeNode.Stop();
            Broker.WaitFor(() => wire.Contains("NDEATH"), what: "node death");
            // The full sequence confirms that no DDATA was published while the device was frozen.
            Assert.Equal(new[] { "NBIRTH", "DBIRTH d7", "DDATA d7", "DDEATH d7", "DBIRTH d7", "DDATA d7", "DDEATH d7", "NDEATH" }, wire);
            // Thawing raises frozen=False before alive=True. Stopping raises only alive=False.
            Assert.Equal(new[] { "alive=True", "frozen=True", "alive=False", "frozen=False", "alive=True", "alive=False" }, changes);
        }

        /// <summary>
        /// Returns the data that PerformRead gives out. An exception from PerformRead, as for a
        /// non-readable metric, reaches the caller.
        /// </summary>
        private static SparkplugData Read(SparkplugMetric metric)
        {
            metric.PerformRead(out var data);
            return data;
        }
    }
}
