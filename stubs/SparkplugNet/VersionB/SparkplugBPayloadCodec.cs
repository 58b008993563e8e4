// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ProtoBuf;
using SparkplugNet.Core;
using SparkplugNet.VersionB.Data;
using SparkplugNet.VersionB.Protobuf;

namespace SparkplugNet.VersionB
{
    /// <summary>
    /// Encodes and decodes the Sparkplug B payload, mapping metric values to the wire fields of the
    /// specification ("Datatype Details").
    /// </summary>
    internal sealed class SparkplugBPayloadCodec : IPayloadCodec<Metric>
    {
        public static readonly SparkplugBPayloadCodec Instance = new SparkplugBPayloadCodec();

        public string Namespace => "spBv1.0";

        #region Payload

        public byte[] Encode(ulong timestamp, ulong? seq, IEnumerable<Metric> metrics)
        {
            var payload = new ProtoPayload { Timestamp = timestamp, Seq = seq };
            payload.Metrics.AddRange(metrics.Select(EncodeMetric));
            using var stream = new MemoryStream();
            Serializer.Serialize(stream, payload);
            return stream.ToArray();
        }

        public List<Metric> Decode(byte[] payload)
        {
            var wire = Serializer.Deserialize<ProtoPayload>(new MemoryStream(payload));
            return wire.Metrics.Select(DecodeMetric).ToList();
        }

        public Metric CreateBdSeqMetric(ulong bdSeq)
        {
            return new Metric("bdSeq", DataType.UInt64, bdSeq);
        }

        #endregion

        #region Metric

        private static ProtoMetric EncodeMetric(Metric metric)
        {
            var wire = new ProtoMetric
            {
                Name = metric.Name,
                Alias = metric.Alias,
                Timestamp = metric.Timestamp,
                Datatype = (uint)metric.DataType,
                IsHistorical = metric.IsHistorical,
                IsTransient = metric.IsTransient,
                Metadata = metric.MetaData,
                Properties = EncodePropertySet(metric.Properties),
            };
            if (metric.Value is not { } value)
            {
                wire.IsNull = true;
                return wire;
            }

            switch (metric.DataType)
            {
                case DataType.Int8:
                case DataType.Int16:
                case DataType.Int32:
                    // Sign-extended to 32 bits.
                    wire.IntValue = unchecked((uint)Convert.ToInt32(value));
                    break;
                case DataType.UInt8:
                case DataType.UInt16:
                case DataType.UInt32:
                    wire.IntValue = Convert.ToUInt32(value);
                    break;
                case DataType.Int64:
                    wire.LongValue = unchecked((ulong)Convert.ToInt64(value));
                    break;
                case DataType.UInt64:
                    wire.LongValue = Convert.ToUInt64(value);
                    break;
                case DataType.DateTime:
                    wire.LongValue = (ulong)((DateTimeOffset)value).ToUnixTimeMilliseconds();
                    break;
                case DataType.Float: wire.FloatValue = (float)value; break;
                case DataType.Double: wire.DoubleValue = (double)value; break;
                case DataType.Boolean: wire.BooleanValue = (bool)value; break;
                case DataType.String:
                case DataType.Text:
                    wire.StringValue = (string)value;
                    break;
                case DataType.Uuid: wire.StringValue = value.ToString(); break;
                case DataType.DataSet: wire.DatasetValue = ((DataSet)value).Wire; break;
                case DataType.Bytes:
                case DataType.File:
                case DataType.UInt8Array:
                    wire.BytesValue = (byte[])value;
                    break;
                case DataType.Template: wire.TemplateValue = EncodeTemplate((Template)value); break;
                case DataType.Int8Array: wire.BytesValue = ((sbyte[])value).Select(v => unchecked((byte)v)).ToArray(); break;
                case DataType.Int16Array: wire.BytesValue = Pack((short[])value, 2, BinaryPrimitives.WriteInt16LittleEndian); break;
                case DataType.Int32Array: wire.BytesValue = Pack((int[])value, 4, BinaryPrimitives.WriteInt32LittleEndian); break;
                case DataType.Int64Array: wire.BytesValue = Pack((long[])value, 8, BinaryPrimitives.WriteInt64LittleEndian); break;
                case DataType.UInt16Array: wire.BytesValue = Pack((ushort[])value, 2, BinaryPrimitives.WriteUInt16LittleEndian); break;
                case DataType.UInt32Array: wire.BytesValue = Pack((uint[])value, 4, BinaryPrimitives.WriteUInt32LittleEndian); break;
                case DataType.UInt64Array: wire.BytesValue = Pack((ulong[])value, 8, BinaryPrimitives.WriteUInt64LittleEndian); break;
                case DataType.FloatArray: wire.BytesValue = Pack((float[])value, 4, BinaryPrimitives.WriteSingleLittleEndian); break;
                case DataType.DoubleArray: wire.BytesValue = Pack((double[])value, 8, BinaryPrimitives.WriteDoubleLittleEndian); break;
                case DataType.DateTimeArray:
                    wire.BytesValue = Pack((DateTimeOffset[])value, 8, (s, v) => BinaryPrimitives.WriteInt64LittleEndian(s, v.ToUnixTimeMilliseconds()));
                    break;
                case DataType.BooleanArray: wire.BytesValue = PackBooleans((bool[])value); break;
                case DataType.StringArray:
                    wire.BytesValue = ((string[])value).SelectMany(text => Encoding.UTF8.GetBytes(text).Append((byte)0)).ToArray();
                    break;
                default:
                    throw new NotSupportedException($"A {metric.DataType} metric value cannot be encoded.");
            }
            return wire;
        }

        private static Metric DecodeMetric(ProtoMetric wire)
        {
            var dataType = (DataType)(wire.Datatype ?? 0);
            // Unlike SparkplugNet, which converts the properties it receives, this stub leaves
            // Properties null on every decoded metric, because wire.Properties is read nowhere.
            return new Metric
            {
                Name = wire.Name,
                Alias = wire.Alias,
                Timestamp = wire.Timestamp,
                DataType = dataType,
                IsHistorical = wire.IsHistorical,
                IsTransient = wire.IsTransient,
                MetaData = wire.Metadata,
                Value = wire.IsNull == true ? null : DecodeValue(dataType, wire),
            };
        }

        private static object? DecodeValue(DataType dataType, ProtoMetric wire)
        {
            // Integer types accept either int_value or long_value, as implementations differ.
            var integer = wire.IntValue is { } intValue ? intValue : wire.LongValue;
            var bytes = wire.BytesValue;
            switch (dataType)
            {
                case DataType.Int8: return integer is { } i8 ? unchecked((sbyte)i8) : null;
                case DataType.Int16: return integer is { } i16 ? unchecked((short)i16) : null;
                case DataType.Int32: return integer is { } i32 ? unchecked((int)i32) : null;
                case DataType.Int64: return integer is { } i64 ? unchecked((long)i64) : null;
                case DataType.UInt8: return integer is { } u8 ? unchecked((byte)u8) : null;
                case DataType.UInt16: return integer is { } u16 ? unchecked((ushort)u16) : null;
                case DataType.UInt32: return integer is { } u32 ? unchecked((uint)u32) : null;
                case DataType.UInt64: return integer;
                case DataType.DateTime:
                    return integer is { } ms ? DateTimeOffset.FromUnixTimeMilliseconds(unchecked((long)ms)) : null;
                case DataType.Float: return wire.FloatValue;
                case DataType.Double: return wire.DoubleValue;
                case DataType.Boolean: return wire.BooleanValue;
                case DataType.String:
                case DataType.Text:
                    return wire.StringValue;
                case DataType.Uuid:
                    return Guid.TryParse(wire.StringValue, out var guid) ? guid : wire.StringValue;
                // The data set stays in its wire form inside an internal DataSet, so callers get
                // no columns or rows from it, unlike SparkplugNet, whose data set value exposes
                // them.
                case DataType.DataSet: return wire.DatasetValue is { } dataSet ? new DataSet(dataSet) : null;
                case DataType.Bytes:
                case DataType.File:
                case DataType.UInt8Array:
                    return bytes;
                case DataType.Template: return wire.TemplateValue is { } template ? DecodeTemplate(template) : null;
                case DataType.Int8Array: return bytes?.Select(b => unchecked((sbyte)b)).ToArray();
                case DataType.Int16Array: return Unpack(bytes, 2, BinaryPrimitives.ReadInt16LittleEndian);
                case DataType.Int32Array: return Unpack(bytes, 4, BinaryPrimitives.ReadInt32LittleEndian);
                case DataType.Int64Array: return Unpack(bytes, 8, BinaryPrimitives.ReadInt64LittleEndian);
                case DataType.UInt16Array: return Unpack(bytes, 2, BinaryPrimitives.ReadUInt16LittleEndian);
                case DataType.UInt32Array: return Unpack(bytes, 4, BinaryPrimitives.ReadUInt32LittleEndian);
                case DataType.UInt64Array: return Unpack(bytes, 8, BinaryPrimitives.ReadUInt64LittleEndian);
                case DataType.FloatArray: return Unpack(bytes, 4, BinaryPrimitives.ReadSingleLittleEndian);
                case DataType.DoubleArray: return Unpack(bytes, 8, BinaryPrimitives.ReadDoubleLittleEndian);
                case DataType.DateTimeArray:
                    return Unpack(bytes, 8, s => DateTimeOffset.FromUnixTimeMilliseconds(BinaryPrimitives.ReadInt64LittleEndian(s)));
                case DataType.BooleanArray: return bytes is null ? null : UnpackBooleans(bytes);
                case DataType.StringArray: return bytes is null ? null : SplitStrings(bytes);
                default:
                    // Unknown type: whichever value field is present.
                    return (object?)wire.StringValue ?? integer ?? (object?)wire.DoubleValue ?? (object?)wire.FloatValue ??
                        (object?)wire.BooleanValue ?? bytes;
            }
        }

        #endregion

        #region Arrays

        private delegate void Writer<T>(Span<byte> span, T value);

        private delegate T Reader<T>(ReadOnlySpan<byte> span);

        private static byte[] Pack<T>(T[] values, int size, Writer<T> write)
        {
            var bytes = new byte[values.Length * size];
            for (var index = 0; index < values.Length; index++)
            {
                write(bytes.AsSpan(index * size, size), values[index]);
            }
            return bytes;
        }

        private static T[]? Unpack<T>(byte[]? bytes, int size, Reader<T> read)
        {
            if (bytes is null)
            {
                return null;
            }
            if (bytes.Length % size != 0)
            {
                throw new InvalidDataException($"An array value of {bytes.Length} bytes is not a multiple of {size}.");
            }
            var values = new T[bytes.Length / size];
            for (var index = 0; index < values.Length; index++)
            {
                values[index] = read(bytes.AsSpan(index * size, size));
            }
            return values;
        }

        /// <summary>
        /// A 4-byte little-endian count, then the bits packed most significant bit first.
        /// </summary>
        private static byte[] PackBooleans(bool[] values)
        {
            var bytes = new byte[4 + (values.Length + 7) / 8];
            BinaryPrimitives.WriteInt32LittleEndian(bytes, values.Length);
            for (var index = 0; index < values.Length; index++)
            {
                if (values[index])
                {
                    bytes[4 + index / 8] |= (byte)(0x80 >> (index % 8));
                }
            }
            return bytes;
        }

        private static bool[] UnpackBooleans(byte[] bytes)
        {
            var count = BinaryPrimitives.ReadInt32LittleEndian(bytes);
            if (count < 0 || 4 + (count + 7) / 8 > bytes.Length)
            {
                throw new InvalidDataException("A Boolean array value is truncated.");
            }
            var values = new bool[count];
            for (var index = 0; index < count; index++)
            {
                values[index] = (bytes[4 + index / 8] & (0x80 >> (index % 8))) != 0;
            }
            return values;
        }

        private static string[] SplitStrings(byte[] bytes)
        {
            var values = new List<string>();
            var start = 0;
            for (var index = 0; index < bytes.Length; index++)
            {
                if (bytes[index] == 0)
                {
                    values.Add(Encoding.UTF8.GetString(bytes, start, index - start));
                    start = index + 1;
                }
            }
            if (start < bytes.Length)
            {
                values.Add(Encoding.UTF8.GetString(bytes, start, bytes.Length - start));
            }
            return values.ToArray();
        }

        #endregion

        #region Properties and templates

        private static ProtoPropertySet? EncodePropertySet(PropertySet? propertySet)
        {
            if (propertySet is null)
            {
                return null;
            }
            var wire = new ProtoPropertySet();
            wire.Keys.AddRange(propertySet.Keys);
            wire.Values.AddRange(propertySet.Values.Select(EncodePropertyValue));
            return wire;
        }

        private static ProtoPropertyValue EncodePropertyValue(PropertyValue propertyValue)
        {
            var wire = new ProtoPropertyValue { Type = (uint)propertyValue.Type };
            var value = propertyValue.Value;
            switch (propertyValue.Type)
            {
                case var _ when value is null:
                    wire.IsNull = true;
                    break;
                case DataType.Int8:
                case DataType.Int16:
                case DataType.Int32:
                    wire.IntValue = unchecked((uint)Convert.ToInt32(value));
                    break;
                case DataType.UInt8:
                case DataType.UInt16:
                case DataType.UInt32:
                    wire.IntValue = Convert.ToUInt32(value);
                    break;
                case DataType.Int64: wire.LongValue = unchecked((ulong)Convert.ToInt64(value)); break;
                case DataType.UInt64: wire.LongValue = Convert.ToUInt64(value); break;
                case DataType.DateTime:
                    wire.LongValue = (ulong)((DateTimeOffset)Metric.NormalizeValue(DataType.DateTime, value)!).ToUnixTimeMilliseconds();
                    break;
                case DataType.Float: wire.FloatValue = Convert.ToSingle(value); break;
                case DataType.Double: wire.DoubleValue = Convert.ToDouble(value); break;
                case DataType.Boolean: wire.BooleanValue = Convert.ToBoolean(value); break;
                // String, Text, Uuid, PropertySet, PropertySetList and any other remaining type
                // land here and are sent as Convert.ToString text, with the type rewritten to
                // String. SparkplugNet instead sends nested property sets in their own fields.
                default:
                    wire.Type = (uint)DataType.String;
                    wire.StringValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }
            return wire;
        }

        private static ProtoTemplate EncodeTemplate(Template template)
        {
            var wire = new ProtoTemplate
            {
                Version = template.Version,
                TemplateRef = template.TemplateRef,
                IsDefinition = template.IsDefinition,
            };
            wire.Metrics.AddRange(template.Metrics.Select(EncodeMetric));
            wire.Parameters.AddRange(template.Parameters);
            return wire;
        }

        private static Template DecodeTemplate(ProtoTemplate wire)
        {
            return new Template
            {
                Version = wire.Version,
                TemplateRef = wire.TemplateRef,
                IsDefinition = wire.IsDefinition,
                Metrics = wire.Metrics.Select(DecodeMetric).ToList(),
                Parameters = wire.Parameters,
            };
        }

        #endregion
    }
}
