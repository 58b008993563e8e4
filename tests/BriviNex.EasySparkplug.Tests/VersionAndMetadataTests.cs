/*
 * Checks that edge nodes and consumers speak the Sparkplug version they are built with. This
 * covers Sparkplug A topics and Kura payloads, the 2.2 and 3.0 forms of the primary host STATE
 * message, and metadata decoded from a birth. The edge node tests start a node, wait on
 * notifications or recorded wire messages, and then decode raw payloads with protobuf-net or
 * System.Text.Json. The metadata test publishes a hand-built BPayload from a raw wire connection,
 * so the consumer is tested against exact protobuf fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using BriviNex.EasySparkplug.OperationModel;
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
            var wire = broker.Wire();
            var edgeNode = broker.EdgeNode("gA", "nA", SparkplugVersions.PayloadA);
            edgeNode.Add(new SparkplugMetric("Counter").ReadWriteValue(7));
            edgeNode.Add(new SparkplugMetric("Name").ReadWriteValue("abc"));
            edgeNode.Add(new SparkplugMetric("Small").ReadWriteValue((ushort)5)); // UInt16: not in Sparkplug A
            var consumer = broker.Consumer(out var notifications, version: SparkplugVersions.PayloadA);
            consumer.SubscribeEdgeNodeMetric("gA", "nA", "#");
            edgeNode.Start();
            // Only the two metrics that Sparkplug A carries are counted, because Small never
            // arrives.
            Broker.WaitFor(() => notifications.Count(e => e.NotificationType == SparkplugNotificationType.Birth && e.MetricName is "Counter" or "Name") == 2, what: "births");
            var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth).ToDictionary(e => e.MetricName);
            Assert.Equal(7, births["Counter"].MetricData.Value);
            Assert.Equal("abc", births["Name"].MetricData.Value);

            // On the wire: spAv1.0 topics and a Kura payload, without the UInt16 metric.
            var birth = wire.WaitFor("spAv1.0/gA/NBIRTH/nA");
            var kura = Serializer.Deserialize<KuraPayload>(new MemoryStream(birth.Payload));
            // Sorted ordinally, the names include the node's own Node Control/Rebirth and bdSeq,
            // and exclude Small.
            Assert.Equal(new[] { "Counter", "Name", "Node Control/Rebirth", "bdSeq" }, kura.Metrics.Select(m => m.Name).OrderBy(n => n, StringComparer.Ordinal));
            var counter = kura.Metrics.Single(m => m.Name == "Counter");
            Assert.Equal((3, 7), (counter.Type, counter.IntValue)); // INT32
            // No message on a spBv1.0 topic for this group shows the node publishes only Sparkplug
            // A.
            Assert.DoesNotContain(wire.Messages, m => m.Topic.StartsWith("spBv1.0/gA/"));

            // A command from the consumer goes out as Sparkplug A and comes back as data.
            consumer.PublishEdgeNodeMetric("gA", "nA", "Name", new SparkplugMetricData("xyz"));
            Broker.WaitFor(() => notifications.HasData("Name", "xyz"), what: "data after command");
            Assert.Contains(wire.Messages, m => m.Topic == "spAv1.0/gA/NCMD/nA");
        }

        [Theory]
        [InlineData(SparkplugVersions.PayloadB | SparkplugVersions.Specification22, "STATE/h1")]
        [InlineData(SparkplugVersions.PayloadB | SparkplugVersions.Specification30, "spBv1.0/STATE/h1")]
        public void EdgeNodeFollowsPrimaryHostState(SparkplugVersions version, string stateTopic)
        {
            using var broker = new Broker();
            var wire = broker.Wire();
            var edgeNode = broker.EdgeNode("gS", "nS", version);
            // With a primary host set, the node connects first and births only after the host's
            // STATE reports it online.
            edgeNode.PrimaryHostId = "h1";
            edgeNode.Add(new SparkplugMetric("Counter").ReadWriteValue(1));
            // Counts connected events. A second one shows that the node reconnected after the host
            // went offline.
            int connections = 0;
            edgeNode.SystemConnectionStateChanged += (sender, e) =>
            {
                if (e.IsConnected)
                    Interlocked.Increment(ref connections);
            };
            var consumer = broker.Consumer(out var notifications, "h1", version);
            edgeNode.Start();
            Broker.WaitFor(() => connections >= 1, what: "edge node connected");

            // The host comes online: the edge node births only after its STATE.
            consumer.SubscribeEdgeNodeMetric("gS", "nS", "#");
            Broker.WaitFor(() => notifications.Names(SparkplugNotificationType.Birth).Contains("Counter"), what: "birth");
            var messages = wire.Messages.ToList();
            // FindIndex returns -1 when NBIRTH is missing, so the check below also fails in that
            // case.
            int online = messages.FindIndex(m => m.Topic == stateTopic);
            Assert.True(online >= 0 && online < messages.FindIndex(m => m.Topic == "spBv1.0/gS/NBIRTH/nS"), "STATE online before NBIRTH");
            AssertState(messages[online], version, online: true);

            // The host goes offline: the edge node dies and reconnects to wait for the host again.
            consumer.Dispose();
            // The offline STATE is searched only after the online one, and NDEATH only after the
            // offline STATE, which fixes the order of the three messages.
            var offline = wire.WaitFor(stateTopic, m => m.Index > online);
            AssertState(offline, version, online: false);
            wire.WaitFor("spBv1.0/gS/NDEATH/nS", m => m.Index > offline.Index);
            Broker.WaitFor(() => connections >= 2, what: "edge node reconnected");
        }

        /// <summary>
        /// A 2.2 STATE payload is plain text, ONLINE or OFFLINE. A 3.0 payload is JSON with an
        /// online flag and a positive timestamp.
        /// </summary>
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

        /// <summary>
        /// A hand-built NBIRTH goes straight onto the wire, so the consumer decodes exactly the
        /// fields set here.
        /// </summary>
        [Fact]
        public void BirthMetadataReachesConsumer()
        {
            using var broker = new Broker();
            var foreignNode = broker.Wire();
            var consumer = broker.Consumer(out var notifications);
            consumer.SubscribeEdgeNodeMetric("gM", "nM", "#");
            // The birth is published only once, so the consumer must be subscribed before it is
            // sent.
            notifications.WaitForConnect();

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
            // bdSeq is added as in an edge node birth.
            payload.Metrics.Add(new BMetric { Name = "bdSeq", Datatype = 8, LongValue = 0 });
            foreignNode.Publish("spBv1.0/gM/NBIRTH/nM", payload);

            // The receiving side reads MetaData (and a template's reference) but no PropertySet, so
            // properties are not compared; the metric that has them still arrives whole.

            Broker.WaitFor(() => notifications.Count(e => e.NotificationType == SparkplugNotificationType.Birth && e.MetricName is "Doc" or "Motor1") == 2, what: "births");
            var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth).ToDictionary(e => e.MetricName);
            Assert.Equal("hello", births["Doc"].MetricData.Value);
            var metadata = births["Doc"].Metadata;
            // Each BMetaData field maps to a same-named metadata property, with Seq becoming
            // Sequence. DataType follows the metric's Datatype.
            Assert.Equal(
                (SparkplugDataType.String, true, "text/plain", 1234L, 2L, "a.txt", "txt", "5d41402abc4b2a76b9719d911017c592", "A document"),
                (metadata.DataType, metadata.IsMultiPart, metadata.ContentType, metadata.Size, metadata.Sequence, metadata.FileName,
                    metadata.FileType, metadata.Md5, metadata.Description));
            // The template instance's TemplateRef appears as TemplateDefinitionName.
            Assert.Equal("Motor", births["Motor1"].Metadata.TemplateDefinitionName);
            Assert.Equal("An instance", births["Motor1"].Metadata.Description);
        }
    }
}
