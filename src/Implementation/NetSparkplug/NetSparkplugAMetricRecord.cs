namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;


/// <summary>
/// EasySparkplug metric record, using the SparkplugNet VersionA component.
/// </summary>
internal class NetSparkplugAMetricRecord : NetSparkplugMetricRecord
{
    [JetBrains.Annotations.NotNull] private readonly SparkplugNet.VersionA.Data.KuraMetric _sdkKuraMetric;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="NetSparkplugAMetricRecord" /> class.
    /// </summary>
    /// <param name="sdkKuraMetric">The Kura metric created by the SDK.</param>
    public NetSparkplugAMetricRecord([JetBrains.Annotations.NotNull] SparkplugNet.VersionA.Data.KuraMetric sdkKuraMetric)
        : base(BriviNex.BaseLib.Diagnostics.Check.PassThroughNonNull(sdkKuraMetric))
    {
        _sdkKuraMetric = sdkKuraMetric;
    }

    /// <inheritdoc/>
    public override SparkplugNet.VersionB.Data.DataType DataType => NetSparkplugUtilities.SdkBDataTypeFromSdkADataType(_sdkKuraMetric.DataType);

    /// <inheritdoc/>
    public override bool IsNull => _sdkKuraMetric.Value == null;
    
    /// <inheritdoc/>
    public override ulong? Alias { get; set; }
    
    /// <inheritdoc/>
    public override bool? IsHistorical { get; set; }
    
    /// <inheritdoc/>
    public override bool? IsTransient { get; set; }
    
    /// <inheritdoc/>
    public override SparkplugNet.VersionB.Data.MetaData? MetaData { get; set; }
    
    /// <inheritdoc/>
    public override SparkplugNet.VersionB.Data.PropertySet? Properties { get; set; }
    
    /// <inheritdoc/>
    public override global::System.DateTimeOffset? Timestamp { get; set; }
}
