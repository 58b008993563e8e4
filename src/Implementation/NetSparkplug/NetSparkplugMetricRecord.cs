/*
 * Wraps an SDK metric so the rest of the code sees a version-neutral record. Name and value are
 * read straight from the wrapped IMetric, while the other fields are left to version-specific
 * subclasses, and ToString builds a one-line text form from them.
 */
using System;

using JetBrains.Annotations;

using SparkplugNet.Core.Interfaces;
using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
internal abstract class NetSparkplugMetricRecord
{
    [NotNull]
    private readonly IMetric _sdkMetric;

    protected NetSparkplugMetricRecord([NotNull] IMetric sdkMetric)
    {
        this._sdkMetric = sdkMetric;
    }

    public abstract ulong? Alias { get; set; }

    [CanBeNull]
    public string Name => this._sdkMetric.Name;
    public abstract DataType DataType { get; }

    [CanBeNull]
    public object Value => this._sdkMetric.Value;

    public abstract bool? IsHistorical { get; set; }

    public abstract bool IsNull { get; }

    public abstract bool? IsTransient { get; set; }

    [CanBeNull]
    public abstract MetaData MetaData { get; set; }

    [CanBeNull]
    public abstract PropertySet Properties { get; set; }

    public abstract DateTimeOffset? Timestamp { get; set; }

    public override string ToString()
    {
        // When the name is null or empty, the alias is shown instead, so alias 7 gives "#7". An
        // empty timestamp part still leaves its surrounding spaces, so name "Temp", no timestamp
        // and value 21.5 give "Temp : {<type>} 21.5".
        var nameOrAlias = string.IsNullOrEmpty(this.Name ?? string.Empty)
            ? string.Format("#{0}", this.Alias)
            : this.Name;
        var timestampPart = this.Timestamp is {}
            ? string.Format("@{0}", this.Timestamp)
            : "";
        var valuePart = string.Format("{{{0}}} {1}", this.DataType, this.Value);
        return nameOrAlias + " " + timestampPart + ": " + valuePart;
    }
}
}
