// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using SparkplugNet.Core;
using SparkplugNet.VersionA.Data;

namespace SparkplugNet.VersionA
{
    /// <summary>
    /// Encodes and decodes the Sparkplug A (Kura) payload. It has no seq field and no null flag:
    /// a null value is a metric with a type and no value field.
    /// </summary>
    internal sealed class KuraPayloadCodec : IPayloadCodec<KuraMetric>
    {
        public static readonly KuraPayloadCodec Instance = new KuraPayloadCodec();

        public string Namespace => "spAv1.0";

        public byte[] Encode(ulong timestamp, ulong? seq, IEnumerable<KuraMetric> metrics)
        {
            var payload = new ProtoKuraPayload { Timestamp = (long)timestamp };
            foreach (var metric in metrics)
            {
                var wire = new ProtoKuraMetric { Name = metric.Name ?? "", Type = (int)metric.DataType };
                switch (metric.Value)
                {
                    case null: break;
                    case double value: wire.DoubleValue = value; break;
                    case float value: wire.FloatValue = value; break;
                    case long value: wire.LongValue = value; break;
                    case int value: wire.IntValue = value; break;
                    case bool value: wire.BoolValue = value; break;
                    case string value: wire.StringValue = value; break;
                    case byte[] value: wire.BytesValue = value; break;
                    default: throw new InvalidCastException($"A {metric.Value.GetType()} cannot be sent in a Kura metric.");
                }
                payload.Metrics.Add(wire);
            }

            using var stream = new MemoryStream();
            Serializer.Serialize(stream, payload);
            return stream.ToArray();
        }

        public List<KuraMetric> Decode(byte[] payload)
        {
            var wire = Serializer.Deserialize<ProtoKuraPayload>(new MemoryStream(payload));
            var result = new List<KuraMetric>();
            foreach (var metric in wire.Metrics)
            {
                var dataType = (DataType)metric.Type;
                object? value = dataType switch
                {
                    DataType.Double => metric.DoubleValue,
                    DataType.Float => metric.FloatValue,
                    DataType.Int64 => metric.LongValue,
                    DataType.Int32 => metric.IntValue,
                    DataType.Boolean => metric.BoolValue,
                    DataType.String => metric.StringValue,
                    DataType.Bytes => metric.BytesValue,
                    _ => throw new InvalidDataException($"Unknown Kura metric type {metric.Type}.")
                };
                result.Add(new KuraMetric { Name = metric.Name, DataType = dataType, Value = value });
            }
            return result;
        }

        public KuraMetric CreateBdSeqMetric(ulong bdSeq)
        {
            return new KuraMetric("bdSeq", DataType.Int64, (long)bdSeq);
        }
    }

    [ProtoContract]
    internal sealed class ProtoKuraPayload
    {
        /// <summary>
        /// Only the timestamp and metrics of the Kura payload are mapped. The Kura proto also
        /// defines position (2) and body (5001), which this stub lacks, so protobuf-net skips them
        /// when decoding and Encode never writes them.
        /// </summary>
        [ProtoMember(1)] public long? Timestamp { get; set; }
        [ProtoMember(5000)] public List<ProtoKuraMetric> Metrics { get; set; } = new List<ProtoKuraMetric>();
    }

    [ProtoContract]
    internal sealed class ProtoKuraMetric
    {
        [ProtoMember(1, IsRequired = true)] public string Name { get; set; } = "";
        [ProtoMember(2, IsRequired = true)] public int Type { get; set; }
        [ProtoMember(3)] public double? DoubleValue { get; set; }
        [ProtoMember(4)] public float? FloatValue { get; set; }
        [ProtoMember(5)] public long? LongValue { get; set; }
        [ProtoMember(6)] public int? IntValue { get; set; }
        [ProtoMember(7)] public bool? BoolValue { get; set; }
        [ProtoMember(8)] public string? StringValue { get; set; }
        [ProtoMember(9)] public byte[]? BytesValue { get; set; }
    }
}
