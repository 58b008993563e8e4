using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using JetBrains.Annotations;
using MQTTnet;
using MQTTnet.Formatter;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel;
using BriviNex.BaseLib.OperationModel.Generic;
using BriviNex.BaseLib.Portable;
using BriviNex.BaseLib.Security.Internal;

namespace BriviNex.MqttNet.Utilities
{
    /// <summary>
    /// Builds MQTTnet client options from broker URLs and client configurations.
    /// </summary>
    public static class MqttNetUtilities
    {
        #region Public methods

        /// <summary>
        /// Resolves a broker URL and a client configuration into MQTTnet client options.
        /// </summary>
        /// <param name="configuration">The client configuration (certificate security).</param>
        /// <param name="brokerUrlString">
        /// The broker URL: mqtt (TCP, port 1883), mqtts (TLS, 8883), ws (WebSocket, 80) or wss (WebSocket with TLS,
        /// 443), optionally with percent-encoded <c>user:password@</c>.
        /// </param>
        /// <param name="clientId">The MQTT client identifier.</param>
        /// <param name="persistentSession"><c>false</c> connects with a clean session.</param>
        /// <param name="owner">The owner of the connection.</param>
        /// <param name="connectionState">The context of the connection the options are for.</param>
        /// <returns>The options, or a failed result when the URL or the options are not valid.</returns>
        [NotNull]
        public static ValueResult<MqttClientOptions> ResolveMqttClientOptions(
            [NotNull] MqttClientConfiguration configuration,
            [CanBeNull] string brokerUrlString,
            [CanBeNull] string clientId,
            bool persistentSession,
            [CanBeNull] object owner,
            [NotNull] MqttNetConnectionState connectionState)
        {
            Always.RequiresNotNull(configuration, nameof(configuration));
            Always.RequiresNotNull(connectionState, nameof(connectionState));

            try
            {
                if (!Uri.TryCreate(brokerUrlString, UriKind.Absolute, out Uri brokerUri))
                    return ValueResult.Failure<MqttClientOptions>(
                        new CustomException($"The broker URL \"{brokerUrlString}\" is not a valid absolute URL.")
                            .SetErrorId("BriviNex.{6B0E2D41}"));

                if (GetSchemeDefaults(brokerUri.Scheme) is not (bool useWebSocket, bool useTls, int defaultPort))
                    return ValueResult.Failure<MqttClientOptions>(
                        new CustomException($"The scheme \"{brokerUri.Scheme}\" of broker URL \"{brokerUrlString}\" is not supported; use mqtt, mqtts, ws or wss.")
                            .SetErrorId("BriviNex.{9C3A7F52}"));

                // IdnHost gives IPv6 addresses without brackets and international names in ASCII form.
                string host = brokerUri.IdnHost;
                if (string.IsNullOrEmpty(host))
                    return ValueResult.Failure<MqttClientOptions>(
                        new CustomException($"The broker URL \"{brokerUrlString}\" has no host.")
                            .SetErrorId("BriviNex.{2E85B6C0}"));
                // Uri reports -1 when the URL gives no port and the scheme has no default known to it.
                int port = brokerUri.Port > 0 ? brokerUri.Port : defaultPort;

                MqttClientOptionsBuilder builder = new MqttClientOptionsBuilder()
                    .WithClientId(clientId ?? "")
                    // MQTT 3.1.1, which every broker accepts (MQTTnet would default to 5.0).
                    .WithProtocolVersion(MqttProtocolVersion.V311)
                    .WithCleanSession(!persistentSession);

                if (useWebSocket)
                {
                    // The WebSocket URI keeps scheme, host, port, path and query, but not the user info.
                    string webSocketUri = new UriBuilder(brokerUri.Scheme, brokerUri.Host, port, brokerUri.AbsolutePath, brokerUri.Query)
                        .Uri.AbsoluteUri;
                    builder = builder.WithWebSocketServer(webSocketBuilder => webSocketBuilder.WithUri(webSocketUri));
                }
                else
                {
                    // Gives a DnsEndPoint as the remote endpoint of the TCP options.
                    builder = builder.WithTcpServer(host, port);
                }

                if (useTls)
                    builder = builder.WithTlsOptions(CreateTlsOptions(host, configuration.CertificateSecurityProvider));

                if (!string.IsNullOrEmpty(brokerUri.UserInfo))
                {
                    // The password follows the first ':'; without one, there is no password.
                    string[] userInfoParts = brokerUri.UserInfo.Split(':', 2);
                    builder = builder.WithCredentials(Uri.UnescapeDataString(userInfoParts[0]),
                        userInfoParts.Length < 2 ? null : Encoding.UTF8.GetBytes(Uri.UnescapeDataString(userInfoParts[1])));
                }

                return ValueResult.Success(builder.Build());
            }
            catch (Exception exception)
            {
                return ValueResult.Failure<MqttClientOptions>(exception);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gives the transport, TLS use and default port of a broker URL scheme; <c>null</c> for an unsupported scheme.
        /// </summary>
        private static (bool UseWebSocket, bool UseTls, int DefaultPort)? GetSchemeDefaults([NotNull] string scheme)
        {
            return scheme.ToLowerInvariant() switch
            {
                "mqtt" => (false, false, 1883),
                "mqtts" => (false, true, 8883),
                "ws" => (true, false, 80),
                "wss" => (true, true, 443),
                _ => null,
            };
        }

        /// <summary>
        /// Creates the TLS options for the host; certificate validation and client certificates go
        /// through the provider when there is one.
        /// </summary>
        [NotNull]
        private static MqttClientTlsOptions CreateTlsOptions([NotNull] string host,
            [CanBeNull] ICertificateSecurityProvider certificateSecurityProvider)
        {
            var tlsOptions = new MqttClientTlsOptions
            {
                UseTls = true,
                TargetHost = host,
            };
            if (certificateSecurityProvider != null)
            {
                tlsOptions.CertificateValidationHandler = eventArgs =>
                    certificateSecurityProvider.ValidateRemoteCertificate(host, eventArgs.Certificate, eventArgs.Chain, eventArgs.SslPolicyErrors);
                tlsOptions.ClientCertificatesProvider = new ClientCertificatesProvider(host, certificateSecurityProvider);
            }
            return tlsOptions;
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Hands the client certificates of an <see cref="ICertificateSecurityProvider"/> to MQTTnet.
        /// </summary>
        private sealed class ClientCertificatesProvider : IMqttClientCertificatesProvider
        {
            public ClientCertificatesProvider([NotNull] string host, [NotNull] ICertificateSecurityProvider certificateSecurityProvider)
            {
                _host = host;
                _certificateSecurityProvider = certificateSecurityProvider;
            }

            public X509CertificateCollection GetCertificates()
            {
                return _certificateSecurityProvider.GetClientCertificates(_host);
            }

            [NotNull] private readonly string _host;
            [NotNull] private readonly ICertificateSecurityProvider _certificateSecurityProvider;
        }

        #endregion
    }
}
