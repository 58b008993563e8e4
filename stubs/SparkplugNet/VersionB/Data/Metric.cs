// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SparkplugNet.Core.Interfaces;

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// A Sparkplug B metric.
    /// </summary>
    public class Metric : IMetric
    {
        #region Construction

        /// <summary>
        /// Initializes an empty metric (type Unknown, null value).
        /// </summary>
        public Metric()
        {
        }

        /// <summary>
        /// Initializes a metric without a name (for example one that is sent by alias).
        /// </summary>
        public Metric(DataType dataType, object? value, DateTimeOffset? timestamp)
            : this(null, dataType, value, timestamp)
        {
        }

        /// <summary>
        /// Initializes a metric. The value is converted to the CLR type of the data type; a value
        /// that cannot be converted throws.
        /// </summary>
        public Metric(string? name, DataType dataType, object? value, DateTimeOffset? timestamp = null)
        {
            Name = name;
            DataType = dataType;
            Value = NormalizeValue(dataType, value);
            Timestamp = timestamp is { } t ? (ulong)t.ToUnixTimeMilliseconds() : null;
        }

        #endregion

        #region Properties

        /// <summary>The metric name; null when the metric is identified by alias only.</summary>
        public string? Name { get; set; }

        /// <summary>The metric alias.</summary>
        public ulong? Alias { get; set; }

        /// <summary>The metric timestamp, in Unix milliseconds.</summary>
        public ulong? Timestamp { get; set; }

        /// <summary>The data type.</summary>
        public DataType DataType { get; internal set; }

        /// <summary>Whether the value is historical.</summary>
        public bool? IsHistorical { get; set; }

        /// <summary>Whether the value is transient.</summary>
        public bool? IsTransient { get; set; }

        /// <summary>Whether the value is null.</summary>
        public bool IsNull => Value is null;

        /// <summary>The metadata.</summary>
        public MetaData? MetaData { get; set; }

        /// <summary>The properties.</summary>
        public PropertySet? Properties { get; set; }

        /// <summary>
        /// The value, as the CLR type of the data type (for example <see cref="ushort"/> for UInt16,
        /// <see cref="DateTimeOffset"/> for DateTime, typed arrays for the array types).
        /// </summary>
        public object? Value { get; internal set; }

        #endregion

        #region Value conversion

        /// <summary>
        /// Converts a value to the CLR type used for the data type, or throws.
        /// </summary>
        internal static object? NormalizeValue(DataType dataType, object? value)
        {
            if (value is null)
            {
                return null;
            }

            switch (dataType)
            {
                case DataType.Int8: return ChangeType<sbyte>(value);
                case DataType.Int16: return ChangeType<short>(value);
                case DataType.Int32: return ChangeType<int>(value);
                case DataType.Int64: return ChangeType<long>(value);
                case DataType.UInt8: return ChangeType<byte>(value);
                case DataType.UInt16: return ChangeType<ushort>(value);
                case DataType.UInt32: return ChangeType<uint>(value);
                case DataType.UInt64: return ChangeType<ulong>(value);
                case DataType.Float: return ChangeType<float>(value);
                case DataType.Double: return ChangeType<double>(value);
                case DataType.Boolean: return ChangeType<bool>(value);
                case DataType.String:
                case DataType.Text:
                    return ChangeType<string>(value);
                case DataType.DateTime: return ToDateTimeOffset(value);
                case DataType.Uuid:
                    return value switch
                    {
                        Guid guid => guid,
                        string text => Guid.Parse(text),
                        _ => throw new InvalidCastException($"A {value.GetType()} is not a UUID.")
                    };
                case DataType.DataSet: return Require<DataSet>(value);
                case DataType.Bytes:
                case DataType.File:
                case DataType.UInt8Array:
                    return ToArray<byte>(value);
                case DataType.Template: return Require<Template>(value);
                case DataType.Int8Array: return ToArray<sbyte>(value);
                case DataType.Int16Array: return ToArray<short>(value);
                case DataType.Int32Array: return ToArray<int>(value);
                case DataType.Int64Array: return ToArray<long>(value);
                case DataType.UInt16Array: return ToArray<ushort>(value);
                case DataType.UInt32Array: return ToArray<uint>(value);
                case DataType.UInt64Array: return ToArray<ulong>(value);
                case DataType.FloatArray: return ToArray<float>(value);
                case DataType.DoubleArray: return ToArray<double>(value);
                case DataType.BooleanArray: return ToArray<bool>(value);
                case DataType.StringArray: return ToArray<string>(value);
                case DataType.DateTimeArray: return ConvertArray(value, ToDateTimeOffset);
                case DataType.Unknown:
                    return value;
                default:
                    throw new NotSupportedException($"The data type {dataType} cannot hold a metric value.");
            }
        }

        private static T ChangeType<T>(object value)
        {
            if (value is T typed)
            {
                return typed;
            }

            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private static T Require<T>(object value)
        {
            return value is T typed ? typed : throw new InvalidCastException($"A {value.GetType()} is not a {typeof(T).Name}.");
        }

        private static T[] ToArray<T>(object value)
        {
            return value as T[] ?? ConvertArray(value, ChangeType<T>);
        }

        private static T[] ConvertArray<T>(object value, Func<object, T> convert)
        {
            // A string is enumerable (of char) but is not an array value.
            if (value is string || value is not IEnumerable enumerable)
            {
                throw new InvalidCastException($"A {value.GetType()} is not an array value.");
            }

            var list = new List<T>();
            foreach (var element in enumerable)
            {
                list.Add(convert(element ?? throw new InvalidCastException("An array element is null.")));
            }
            return list.ToArray();
        }

        private static DateTimeOffset ToDateTimeOffset(object value)
        {
            switch (value)
            {
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToUniversalTime();
                case DateTime dateTime:
                    // An unspecified kind is taken as UTC; a local time is converted.
                    return dateTime.Kind == DateTimeKind.Local
                        ? new DateTimeOffset(dateTime.ToUniversalTime(), TimeSpan.Zero)
                        : new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), TimeSpan.Zero);
                case long milliseconds:
                    return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
                case ulong milliseconds:
                    return DateTimeOffset.FromUnixTimeMilliseconds(checked((long)milliseconds));
                default:
                    return new DateTimeOffset(ChangeType<DateTime>(value).ToUniversalTime(), TimeSpan.Zero);
            }
        }

        #endregion
    }
}
