/*
 * Runs a Sparkplug edge node and a consumer in one process against the same broker. The node
 * publishes Counter and a writable Setpoint, and prints each write it is asked for. The consumer
 * prints every metric notification of demoNode, writes 42.0 to Setpoint after three seconds, and
 * shuts everything down three seconds later.
 */
using System;
using System.Threading;
using BriviNex.EasySparkplug;

// An edge node and a consumer against a Sparkplug broker (localhost:1883 unless a broker URL is given).
var broker = new SparkplugBrokerDescriptor(args.Length > 0 ? args[0] : "mqtt://localhost:1883");

int counter = 0;
var edgeNode = new EasySparkplugEdgeNodeCore
{
    GroupId = "easyGroup",
    EdgeNodeId = "demoNode",
    SystemDescriptor = new SparkplugSystemDescriptor(broker),
};
// Post-increment returns the old value, so the first read gives 0 and each later read gives one
// more.
edgeNode.Add(new SparkplugMetric("Counter").ReadValueFunction(() => counter++));
edgeNode.Add(new SparkplugMetric("Setpoint").ValueType<double>().Readable().Writable());
edgeNode.Write += (sender, e) =>
{
    Console.WriteLine($"Edge node: write of {e.Metric.Name} = {e.Data.Value}");
    e.HandleAndReturn(true);
};
edgeNode.Start();

var consumer = new EasySparkplugConsumerCore { ImplicitHostDescriptor = new SparkplugHostDescriptor(broker) };
consumer.MetricNotification += (sender, e) => Console.WriteLine($"Consumer: {e}");
consumer.SubscribeEdgeNodeMetric("easyGroup", "demoNode", "#");

Thread.Sleep(3000);
consumer.PublishEdgeNodeMetric("easyGroup", "demoNode", "Setpoint", new SparkplugMetricData(42.0));
Thread.Sleep(3000);

consumer.UnsubscribeAll();
consumer.Dispose();
edgeNode.Stop();
edgeNode.Dispose();
