// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Threading;
using MQTTnet;
using SparkplugNet.Core.Enumerations;

namespace SparkplugNet.Core.Application
{
    /// <summary>
    /// Options of a host application.
    /// </summary>
    public class SparkplugApplicationOptions : SparkplugOptionsBase
    {
        /// <summary>
        /// Initializes the application options.
        /// </summary>
        public SparkplugApplicationOptions(string brokerAddress, int port, string clientId, string userName,
            string password, string scadaHostIdentifier, TimeSpan reconnectInterval,
            SparkplugMqttProtocolVersion mqttProtocolVersion, MqttClientTlsOptions? mqttTlsOptions,
            MqttClientWebSocketOptions? mqttWebSocketOptions, bool isPrimaryApplication,
            CancellationToken? cancellationToken = null)
            : base(brokerAddress, port, clientId, userName, password, scadaHostIdentifier, reconnectInterval,
                mqttProtocolVersion, mqttTlsOptions, mqttWebSocketOptions, cancellationToken)
        {
            IsPrimaryApplication = isPrimaryApplication;
        }

        internal bool IsPrimaryApplication { get; }
    }
}
