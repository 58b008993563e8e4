// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Globalization;
using SparkplugNet.Core.Interfaces;

namespace SparkplugNet.VersionA.Data
{
    /// <summary>
    /// A Sparkplug A (Kura payload) metric.
    /// </summary>
    public class KuraMetric : IMetric
    {
        /// <summary>
        /// Initializes an empty metric.
        /// </summary>
        public KuraMetric()
        {
        }

        /// <summary>
        /// Initializes a metric. The value is converted to the CLR type of the data type; a value
        /// that cannot be converted throws.
        /// </summary>
        public KuraMetric(string? name, DataType dataType, object? value)
        {
            Name = name;
            DataType = dataType;
            Value = NormalizeValue(dataType, value);
        }

        /// <summary>The metric name.</summary>
        public string? Name { get; internal set; }

        /// <summary>The data type.</summary>
        public DataType DataType { get; internal set; }

        /// <summary>The value, as the CLR type of the data type, or null.</summary>
        public object? Value { get; internal set; }

        private static object? NormalizeValue(DataType dataType, object? value)
        {
            if (value is null)
            {
                return null;
            }

            var clrType = dataType switch
            {
                DataType.Double => typeof(double),
                DataType.Float => typeof(float),
                DataType.Int64 => typeof(long),
                DataType.Int32 => typeof(int),
                DataType.Boolean => typeof(bool),
                DataType.String => typeof(string),
                DataType.Bytes => typeof(byte[]),
                _ => throw new NotSupportedException($"Unknown Kura data type {dataType}.")
            };
            // Convert.ChangeType throws InvalidCastException for a value that does not convert
            // (for Bytes, anything but a byte array).
            return clrType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, clrType, CultureInfo.InvariantCulture);
        }
    }
}
