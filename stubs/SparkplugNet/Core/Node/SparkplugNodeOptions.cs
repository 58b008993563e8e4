// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Threading;
using MQTTnet;
using SparkplugNet.Core.Enumerations;

namespace SparkplugNet.Core.Node
{
    /// <summary>
    /// Options of an edge node.
    /// </summary>
    public class SparkplugNodeOptions : SparkplugOptionsBase
    {
        /// <summary>
        /// Initializes the node options.
        /// </summary>
        public SparkplugNodeOptions(string brokerAddress, int port, string clientId, string userName,
            string password, string scadaHostIdentifier, TimeSpan reconnectInterval,
            SparkplugMqttProtocolVersion mqttProtocolVersion, MqttClientTlsOptions? mqttTlsOptions,
            MqttClientWebSocketOptions? mqttWebSocketOptions, string groupIdentifier, string edgeNodeIdentifier,
            CancellationToken? cancellationToken = null)
            : base(brokerAddress, port, clientId, userName, password, scadaHostIdentifier, reconnectInterval,
                mqttProtocolVersion, mqttTlsOptions, mqttWebSocketOptions, cancellationToken)
        {
            GroupIdentifier = groupIdentifier ?? "";
            EdgeNodeIdentifier = edgeNodeIdentifier ?? "";
        }

        /// <summary>
        /// Accepted for compatibility; this implementation never publishes NBIRTH by itself.
        /// </summary>
        public bool PublishNodeBirthOnReconnect { get; set; }

        /// <summary>
        /// Accepted for compatibility; this implementation never republishes device births by itself.
        /// </summary>
        public bool PublishKnownDeviceMetricsOnReconnect { get; set; }

        internal string GroupIdentifier { get; }

        internal string EdgeNodeIdentifier { get; }
    }
}
