using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{

/// <summary>
/// A record for NET Sparkplug application.
/// </summary>
internal abstract class NetSparkplugApplicationRecord : NetSparkplugComponentRecord
{
    /// <summary>
    /// Creates a <see cref="NetSparkplugMetricRecord"/>.
    /// </summary>
    [CanBeNull]
    public abstract NetSparkplugMetricRecord CreateMetricRecord([CanBeNull] string name,
        SparkplugNet.VersionB.Data.DataType dataType, [CanBeNull] object value);

    /// <summary>
    /// Publishes a Sparkplug device command.
    /// </summary>
    [NotNull]
    public abstract global::System.Threading.Tasks.Task PublishDeviceCommand([NotNull] global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, SparkplugMetricIdentificationMode metricIdentificationMode);

    /// <summary>
    /// Publishes a Sparkplug node command.
    /// </summary>
    [NotNull]
    public abstract global::System.Threading.Tasks.Task PublishNodeCommand([NotNull] global::System.Collections.Generic.IEnumerable<NetSparkplugMetricRecord> metricRecords, [NotNull] string groupId, [NotNull] string edgeNodeId, SparkplugMetricIdentificationMode metricIdentificationMode);

    /// <summary>
    /// Constructor.
    /// </summary>
    protected NetSparkplugApplicationRecord([NotNull] SparkplugConnectionDescriptor connectionDescriptor,
        [NotNull] SparkplugConnectionParameters connectionParameters,
        [NotNull] NetSparkplugApplicationProvider netSparkplugApplicationProvider)
        : base(Check.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)),
            Check.PassThroughNonNull(connectionParameters, nameof(connectionParameters)),
            Check.PassThroughNonNull(netSparkplugApplicationProvider, nameof(netSparkplugApplicationProvider)))
    {
        // This is kept as the concrete provider type so the options builder can read HostId and
        // IsPrimary, which are application settings.
        NetSparkplugApplicationProvider = netSparkplugApplicationProvider;
    }

    #region Details

    /// <summary>
    /// The application provider.
    /// </summary>
    [NotNull]
    protected NetSparkplugApplicationProvider NetSparkplugApplicationProvider { get; }

    /// <summary>
    /// Converts de-serialized Sparkplug options to <see cref="SparkplugNet.Core.Application.SparkplugApplicationOptions"/>,
    /// returning an exception if there is a problem.
    /// </summary>
    [CanBeNull]
    protected global::System.Exception CreateSdkSparkplugApplicationOptions([CanBeNull] out SparkplugNet.Core.Application.SparkplugApplicationOptions sdkSparkplugApplicationOptions)
    {
        // The out value is set to null first so that every early return leaves it defined.
        sdkSparkplugApplicationOptions = null;

        // Get common default values of options.
        var getSdkSparkplugOptionsDataException = GetSdkSparkplugOptionsData(
            NetSparkplugApplicationProvider.HostId,
            out var host,
            out var port,
            out var clientId,
            out var userName,
            out var password,
            out var reconnectInterval,
            out var sparkplugMqttProtocolVersion,
            out var mqttClientTlsOptions,
            out var mqttClientWebSocketOptions);

        // If there was an exception, return it.
        if (getSdkSparkplugOptionsDataException is object)
            return getSdkSparkplugOptionsDataException;

        // Override defaults with application provider options specifics.
        var hostId = NetSparkplugApplicationProvider.HostId;
        // The primary flag comes only from the application provider; the shared option data does
        // not cover it.
        var isPrimaryApplication = NetSparkplugApplicationProvider.IsPrimary;

        // Declare the result.
        sdkSparkplugApplicationOptions = new SparkplugNet.Core.Application.SparkplugApplicationOptions(
            host,
            port,
            clientId,
            userName,
            password,
            hostId,
            reconnectInterval,
            sparkplugMqttProtocolVersion,
            mqttClientTlsOptions,
            mqttClientWebSocketOptions,
            isPrimaryApplication,
            CancellationTokenSource.Token);

        // No error.
        return null;
    }

    #endregion
}
}
