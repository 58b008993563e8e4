// Stand-in replacement for SparkplugNet (written for this project).

using System;

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// A property value of a Sparkplug B metric.
    /// </summary>
    public class PropertyValue
    {
        /// <summary>
        /// Initializes the property value. With <see cref="DataType.Unknown"/>, the type is inferred
        /// from the CLR type of the value.
        /// </summary>
        public PropertyValue(DataType type, object? value)
        {
            Type = type == DataType.Unknown && value is not null ? InferType(value) : type;
            Value = value;
        }

        internal DataType Type { get; }

        internal object? Value { get; }

        private static DataType InferType(object value)
        {
            switch (value)
            {
                case sbyte: return DataType.Int8;
                case short: return DataType.Int16;
                case int: return DataType.Int32;
                case long: return DataType.Int64;
                case byte: return DataType.UInt8;
                case ushort: return DataType.UInt16;
                case uint: return DataType.UInt32;
                case ulong: return DataType.UInt64;
                case float: return DataType.Float;
                case double: return DataType.Double;
                case bool: return DataType.Boolean;
                case DateTime: return DataType.DateTime;
                case DateTimeOffset: return DataType.DateTime;
                default: return DataType.String;
            }
        }
    }
}
