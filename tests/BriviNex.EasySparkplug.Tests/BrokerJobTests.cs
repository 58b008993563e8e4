/*
 * Checks the first end-to-end path through a test broker. A consumer subscribed to all metrics of
 * g1/n1 sees births of both metrics with their type and value, then new data when the counter
 * changes, then a death once the edge node stops.
 */
using System.Linq;
using BriviNex.EasySparkplug.OperationModel;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>First end-to-end jobs through a broker (J1, J13).</summary>
    public class BrokerJobTests
    {
        [Fact]
        public void EdgeNodeMetricsReachConsumer()
        {
            using var broker = new Broker();
            int counter = 10;
            var edgeNode = broker.EdgeNode("g1", "n1");
            edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => counter));
            edgeNode.Add(new SparkplugMetric("Name").ReadWriteValue("abc"));
            var consumer = broker.Consumer(out var notifications);
            consumer.SubscribeEdgeNodeMetric("g1", "n1", "#");
            notifications.WaitForConnect();

            edgeNode.Start();
            Broker.WaitFor(() => notifications.Count(e => e.NotificationType == SparkplugNotificationType.Birth) >= 2, what: "births");
            // A consumer that joins after the birth asks for a rebirth, so a metric may be born twice.
            var births = notifications.Where(e => e.NotificationType == SparkplugNotificationType.Birth)
                .GroupBy(e => e.MetricName).ToDictionary(group => group.Key, group => group.Last());
            // Counter is given no type of its own, so Int32 comes from the int that its read
            // function returns.
            Assert.Equal(SparkplugDataType.Int32, births["Counter"].MetricData.DataType);
            Assert.Equal("abc", births["Name"].MetricData.Value);

            // Only the captured variable changes here, and the test expects the edge node to read
            // it again and send 11 as data without any further call.
            counter = 11;
            Broker.WaitFor(() => notifications.HasData("Counter", 11), what: "data");

            edgeNode.Stop();
            Broker.WaitFor(() => notifications.Any(e => e.NotificationType == SparkplugNotificationType.Death), what: "death");
        }
    }
}
