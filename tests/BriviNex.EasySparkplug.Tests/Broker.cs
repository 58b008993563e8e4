using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MQTTnet.Server;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>
    /// An in-process MQTTnet broker on 127.0.0.1, on a free port, for the tests that need one.
    /// </summary>
    public sealed class Broker : IDisposable
    {
        private readonly MqttServer _server;

        public Broker()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var options = new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(Port).Build();
            _server = new MqttServerFactory().CreateMqttServer(options);
            _server.StartAsync().GetAwaiter().GetResult();
        }

        public int Port { get; }

        /// <summary>The broker URL given to system and host descriptors.</summary>
        public string Url => $"mqtt://127.0.0.1:{Port}";

        public MqttServer Server => _server;

        /// <summary>A system descriptor for this broker, with the given Sparkplug version.</summary>
        public SparkplugSystemDescriptor System(SparkplugVersions version = SparkplugSystemDescriptor.DefaultSparkplugVersion) =>
            new SparkplugSystemDescriptor("", new SparkplugConnectionDescriptor(new SparkplugBrokerDescriptor(Url)), version);

        /// <summary>An edge node on this broker, not started, publishing every 200 ms.</summary>
        public EasySparkplugEdgeNodeCore EdgeNode(string groupId, string edgeNodeId) =>
            new EasySparkplugEdgeNodeCore { GroupId = groupId, EdgeNodeId = edgeNodeId, PublishingInterval = 200, SystemDescriptor = System() };

        /// <summary>A consumer whose implicit host application is on this broker.</summary>
        public EasySparkplugConsumerCore Consumer() =>
            new EasySparkplugConsumerCore { ImplicitHostDescriptor = new SparkplugHostDescriptor(new SparkplugBrokerDescriptor(Url)) };

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
            _server.Dispose();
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
}
