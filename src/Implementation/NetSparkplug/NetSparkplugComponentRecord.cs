/*
 * Holds the connection descriptor, connection parameters and provider shared by the
 * SparkplugNet-based component records, and declares the lifecycle each subclass implements:
 * HookEvents, StartAsync, StopAsync and UnhookEvents. GetSdkSparkplugOptionsData turns the
 * descriptor's broker URL and the provider's MQTT client configuration into the flat values the
 * SDK options need. These are the host, port, client id, credentials, reconnect interval, protocol
 * version, and TLS and WebSocket options. Failures come back as a returned exception instead of a
 * throw, and null means success.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using MQTTnet;

using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB.Data;

using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Portable;
using BriviNex.MqttNet;
using BriviNex.MqttNet.Utilities;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
internal abstract class NetSparkplugComponentRecord
{
    /// <summary>
    /// Because it is static, one source is shared by every instance of every subclass rather than
    /// one per record.
    /// </summary>
    [NotNull]
    protected static readonly CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();

    protected NetSparkplugComponentRecord(
        [NotNull] SparkplugConnectionDescriptor connectionDescriptor,
        [NotNull] SparkplugConnectionParameters connectionParameters,
        [NotNull] NetSparkplugComponentProvider netSparkplugComponentProvider)
    {
        this.ConnectionDescriptor = connectionDescriptor;
        this.ConnectionParameters = connectionParameters;
        this.NetSparkplugComponentProvider = netSparkplugComponentProvider;
    }

    [NotNull]
    protected static string GetDisconnectReasonDisplayName(MqttClientDisconnectReason mqttClientDisconnectReason)
    {
        // A reason value of -1 is shown as "None"; every other value uses the enum's ToString,
        // which gives the member name, or the number for a value that has no name.
        return (int)mqttClientDisconnectReason == -1
            ? "None"
            : mqttClientDisconnectReason.ToString();
    }

    [CanBeNull]
    protected Exception GetSdkSparkplugOptionsData(
        [NotNull] string clientIdPrefixPart,
        [NotNull] out string brokerAddress,
        out int port,
        [NotNull] out string clientId,
        [NotNull] out string userName,
        [NotNull] out string password,
        out TimeSpan reconnectInterval,
        out SparkplugMqttProtocolVersion sdkSparkplugMqttProtocolVersion,
        [CanBeNull] out MqttClientTlsOptions mqttClientTlsOptions,
        [CanBeNull] out MqttClientWebSocketOptions mqttClientWebSocketOptions
        )
    {
        var sparkplugBrokerDescriptor = this.ConnectionDescriptor.BrokerDescriptor;

        // Every out parameter gets a default first, so on each early error return the caller still
        // receives empty strings, zero values and null options.
        brokerAddress = "";
        port = 0;
        clientId = "";
        userName = "";
        password = "";
        reconnectInterval = TimeSpan.Zero;
        sdkSparkplugMqttProtocolVersion = default;
        mqttClientTlsOptions = null;
        mqttClientWebSocketOptions = null;

        // A client id set on the descriptor wins; only a null or empty one is replaced by a
        // generated id built from the given prefix part.
        clientId = this.ConnectionDescriptor.ClientId;
        if (string.IsNullOrEmpty(clientId))
        {
            clientId = MqttUtilities.GenerateClientId(clientIdPrefixPart);
        }

        var connectionState = new MqttNetConnectionState();
        var resolveResult = MqttNetUtilities.ResolveMqttClientOptions(
            this.NetSparkplugComponentProvider.MqttClientConfiguration,
            sparkplugBrokerDescriptor.UrlString,
            clientId,
            false,
            this.NetSparkplugComponentProvider,
            connectionState);
        if (!resolveResult.Succeeded)
        {
            return resolveResult.Exception;
        }

        var mqttClientOptions = resolveResult.Value;
        // The returned client id is taken from the resolved options, not from the value computed
        // above, and null becomes an empty string.
        clientId = mqttClientOptions.ClientId ?? "";

        switch (mqttClientOptions.ChannelOptions)
        {
            case MqttClientTcpOptions mqttClientTcpOptions:
                // With TLS, the TLS options are passed on as well; the host and port are taken in
                // both cases.
                if (mqttClientTcpOptions.TlsOptions?.UseTls == true)
                {
                    mqttClientTlsOptions = mqttClientTcpOptions.TlsOptions;
                }
                {
                    // The endpoint must be a DnsEndPoint carrying a host; any other endpoint type,
                    // such as an IP endpoint, ends with an error and leaves the host and port outs
                    // at their defaults.
                    if ((mqttClientTcpOptions.RemoteEndpoint as DnsEndPoint)?.Host is not { } host)
                    {
                        const string errorId = "BriviNex.{D2C81818}";
                        return new CustomException("Host is missing in the TCP broker descriptor for SparkplugNet.")
                            .SetErrorId(errorId);
                    }
                    brokerAddress = host;
                    port = (mqttClientTcpOptions.RemoteEndpoint as DnsEndPoint)?.Port ?? -1;
                }
                break;
            case MqttClientWebSocketOptions mqttClientWebSocketOptions2:
                // For WebSocket the TLS options are passed on as they are, without the UseTls
                // check made for TCP, and the host and port outs stay at "" and 0.
                mqttClientTlsOptions = mqttClientWebSocketOptions2.TlsOptions;
                mqttClientWebSocketOptions = mqttClientWebSocketOptions2;
                break;
            default:
            {
                const string errorId = "BriviNex.{015701C4}";
                return new CustomException("Client channel options do not resolve to TCP or WebSocket for SparkplugNet.")
                    .SetErrorId(errorId);
            }
        }

        if (mqttClientOptions.Credentials is { } mqttClientCredentialsProvider)
        {
            // A null user name becomes an empty string, and the password bytes are decoded as
            // UTF-8; for example, the bytes 0x61 0x62 give "ab".
            userName = mqttClientCredentialsProvider.GetUserName(mqttClientOptions) ?? "";
            password = mqttClientCredentialsProvider.GetPassword(mqttClientOptions) is { } passwordAsBytes
                ? global::System.Text.Encoding.UTF8.GetString(passwordAsBytes)
                : "";
        }

        // ReconnectInterval is read as milliseconds, so a value of 5000 gives a five-second
        // TimeSpan.
        reconnectInterval = TimeSpan.FromMilliseconds(this.ConnectionParameters.ReconnectInterval);
        // Only MQTT 5.0 maps to V500; every other protocol version falls back to V311.
        sdkSparkplugMqttProtocolVersion = mqttClientOptions.ProtocolVersion switch
        {
            MQTTnet.Formatter.MqttProtocolVersion.V500 => SparkplugMqttProtocolVersion.V500,
            _ => SparkplugMqttProtocolVersion.V311,
        };

        return null;
    }

    [NotNull]
    protected SparkplugConnectionDescriptor ConnectionDescriptor { get; }

    [NotNull]
    protected SparkplugConnectionParameters ConnectionParameters { get; }

    [NotNull]
    protected NetSparkplugComponentProvider NetSparkplugComponentProvider { get; }

    public abstract void HookEvents();

    [NotNull]
    public abstract Task StartAsync();

    [NotNull]
    public abstract Task StopAsync();

    public abstract void UnhookEvents();
}
}
