// Stand-in replacement for SparkplugNet (written for this project).
// Wire classes of the Sparkplug B payload (sparkplug_b.proto, proto2); nullable members are the
// optional fields, so only the fields that are set reach the wire.

using System.Collections.Generic;
using ProtoBuf;
using SparkplugNet.VersionB.Data;

namespace SparkplugNet.VersionB.Protobuf
{
    [ProtoContract]
    internal sealed class ProtoPayload
    {
        /// <summary>
        /// This stub maps only timestamp, metrics and seq. The Sparkplug B proto also has uuid (4)
        /// and body (5); protobuf-net skips them when decoding here, and they can never be sent.
        /// </summary>
        [ProtoMember(1)] public ulong? Timestamp { get; set; }
        [ProtoMember(2)] public List<ProtoMetric> Metrics { get; set; } = new List<ProtoMetric>();
        [ProtoMember(3)] public ulong? Seq { get; set; }
    }

    [ProtoContract]
    internal sealed class ProtoMetric
    {
        [ProtoMember(1)] public string? Name { get; set; }
        [ProtoMember(2)] public ulong? Alias { get; set; }
        [ProtoMember(3)] public ulong? Timestamp { get; set; }
        [ProtoMember(4)] public uint? Datatype { get; set; }
        [ProtoMember(5)] public bool? IsHistorical { get; set; }
        [ProtoMember(6)] public bool? IsTransient { get; set; }
        [ProtoMember(7)] public bool? IsNull { get; set; }
        [ProtoMember(8)] public MetaData? Metadata { get; set; }
        [ProtoMember(9)] public ProtoPropertySet? Properties { get; set; }
        [ProtoMember(10)] public uint? IntValue { get; set; }
        [ProtoMember(11)] public ulong? LongValue { get; set; }
        [ProtoMember(12)] public float? FloatValue { get; set; }
        [ProtoMember(13)] public double? DoubleValue { get; set; }
        [ProtoMember(14)] public bool? BooleanValue { get; set; }
        [ProtoMember(15)] public string? StringValue { get; set; }
        [ProtoMember(16)] public byte[]? BytesValue { get; set; }
        [ProtoMember(17)] public ProtoDataSet? DatasetValue { get; set; }
        [ProtoMember(18)] public ProtoTemplate? TemplateValue { get; set; }
    }

    [ProtoContract]
    internal sealed class ProtoPropertyValue
    {
        /// <summary>
        /// The Sparkplug B proto also gives a property value propertyset_value (9) and
        /// propertysets_value (10). Without them, a nested property set that is received is skipped
        /// on decode, and none can be sent.
        /// </summary>
        [ProtoMember(1)] public uint? Type { get; set; }
        [ProtoMember(2)] public bool? IsNull { get; set; }
        [ProtoMember(3)] public uint? IntValue { get; set; }
        [ProtoMember(4)] public ulong? LongValue { get; set; }
        [ProtoMember(5)] public float? FloatValue { get; set; }
        [ProtoMember(6)] public double? DoubleValue { get; set; }
        [ProtoMember(7)] public bool? BooleanValue { get; set; }
        [ProtoMember(8)] public string? StringValue { get; set; }
    }

    [ProtoContract]
    internal sealed class ProtoPropertySet
    {
        [ProtoMember(1)] public List<string> Keys { get; set; } = new List<string>();
        [ProtoMember(2)] public List<ProtoPropertyValue> Values { get; set; } = new List<ProtoPropertyValue>();
    }

    [ProtoContract]
    internal sealed class ProtoDataSet
    {
        [ProtoMember(1)] public ulong? NumOfColumns { get; set; }
        [ProtoMember(2)] public List<string> Columns { get; set; } = new List<string>();
        [ProtoMember(3)] public List<uint> Types { get; set; } = new List<uint>();
        [ProtoMember(4)] public List<ProtoRow> Rows { get; set; } = new List<ProtoRow>();
    }

    [ProtoContract]
    internal sealed class ProtoRow
    {
        [ProtoMember(1)] public List<ProtoDataSetValue> Elements { get; set; } = new List<ProtoDataSetValue>();
    }

    [ProtoContract]
    internal sealed class ProtoDataSetValue
    {
        [ProtoMember(1)] public uint? IntValue { get; set; }
        [ProtoMember(2)] public ulong? LongValue { get; set; }
        [ProtoMember(3)] public float? FloatValue { get; set; }
        [ProtoMember(4)] public double? DoubleValue { get; set; }
        [ProtoMember(5)] public bool? BooleanValue { get; set; }
        [ProtoMember(6)] public string? StringValue { get; set; }
    }

    [ProtoContract]
    internal sealed class ProtoTemplate
    {
        [ProtoMember(1)] public string? Version { get; set; }
        [ProtoMember(2)] public List<ProtoMetric> Metrics { get; set; } = new List<ProtoMetric>();
        [ProtoMember(3)] public List<ProtoParameter> Parameters { get; set; } = new List<ProtoParameter>();
        [ProtoMember(4)] public string? TemplateRef { get; set; }
        [ProtoMember(5)] public bool? IsDefinition { get; set; }
    }

    [ProtoContract]
    internal sealed class ProtoParameter
    {
        [ProtoMember(1)] public string? Name { get; set; }
        [ProtoMember(2)] public uint? Type { get; set; }
        [ProtoMember(3)] public uint? IntValue { get; set; }
        [ProtoMember(4)] public ulong? LongValue { get; set; }
        [ProtoMember(5)] public float? FloatValue { get; set; }
        [ProtoMember(6)] public double? DoubleValue { get; set; }
        [ProtoMember(7)] public bool? BooleanValue { get; set; }
        [ProtoMember(8)] public string? StringValue { get; set; }
    }
}
