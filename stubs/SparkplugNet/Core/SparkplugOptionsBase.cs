// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Threading;
using MQTTnet;
using SparkplugNet.Core.Enumerations;

namespace SparkplugNet.Core
{
    /// <summary>
    /// Connection options shared by nodes and applications.
    /// </summary>
    public abstract class SparkplugOptionsBase
    {
        /// <summary>
        /// Initializes the options. A port of zero or less means the default port (1883, or 8883
        /// with TLS).
        /// </summary>
        protected SparkplugOptionsBase(string brokerAddress, int port, string clientId, string userName,
            string password, string scadaHostIdentifier, TimeSpan reconnectInterval,
            SparkplugMqttProtocolVersion mqttProtocolVersion, MqttClientTlsOptions? mqttTlsOptions,
            MqttClientWebSocketOptions? mqttWebSocketOptions, CancellationToken? cancellationToken)
        {
            BrokerAddress = brokerAddress ?? "";
            Port = port;
            ClientId = clientId ?? "";
            UserName = userName ?? "";
            Password = password ?? "";
            ScadaHostIdentifier = scadaHostIdentifier ?? "";
            ReconnectInterval = reconnectInterval;
            MqttProtocolVersion = mqttProtocolVersion;
            MqttTlsOptions = mqttTlsOptions;
            MqttWebSocketOptions = mqttWebSocketOptions;
            CancellationToken = cancellationToken ?? CancellationToken.None;
        }

        internal string BrokerAddress { get; }

        internal int Port { get; }

        internal string ClientId { get; }

        internal string UserName { get; }

        internal string Password { get; }

        /// <summary>For a node the primary host id (may be empty); for an application its own host id.</summary>
        internal string ScadaHostIdentifier { get; }

        internal TimeSpan ReconnectInterval { get; }

        internal SparkplugMqttProtocolVersion MqttProtocolVersion { get; }

        internal MqttClientTlsOptions? MqttTlsOptions { get; }

        internal MqttClientWebSocketOptions? MqttWebSocketOptions { get; }

        internal CancellationToken CancellationToken { get; }
    }
}
