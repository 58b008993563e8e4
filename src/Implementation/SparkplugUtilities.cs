using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Utilities.Internal;

namespace BriviNex.EasySparkplug.Implementation
{
	/// <summary>
	/// Sparkplug utility methods.
	/// </summary>
	[ExceptionContractAnnotation(true)]
	internal static class SparkplugUtilities
	{
		/// <summary>
		/// Name of the special metric for birth/death signalling.
		/// </summary>
		public const string BirthDeathSequenceMetricName = "bdSeq";

		/// <summary>
		/// Metric data for the command inviting the Edge of Network node to do a "rebirth".
		/// </summary>
		[NotNull]
		public static readonly SparkplugMetricData NodeControlRebirthCommandMetricData = new SparkplugMetricData(true);

		/// <summary>
		/// Name of the special metric for inviting the Edge of Node to do a "rebirth".
		/// </summary>
		public const string NodeControlRebirthMetricName = "Node Control/Rebirth";

		/// <summary>
		/// Determines, whether the specified single time is a valid time in local time.
		/// </summary>
		/// <returns>
		/// True if the time is <see cref="DateTime.MinValue"/> or of local kind; otherwise, false.
		/// </returns>
		[MustUseReturnValue]
		[Pure]
		[ThrowsNothing]
		public static bool IsValidTimeLocal(DateTime time)
		{
			// DateTime.MinValue counts as valid whatever its Kind, so it can stand for an unset
			// time.
			return (time == DateTime.MinValue) || (time.Kind == DateTimeKind.Local);
		}

		/// <summary>
		/// Validates a single time local.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// <em>kind</em> is not local time.
		/// </exception>
		[AssertionMethod]
		[Throws(typeof(ArgumentException))]
		public static void ValidateTimeLocal(DateTime time, [NotNull, InvokerParameterName] string paramName)
		{
			// Throws ArgumentException naming paramName when the time is neither MinValue nor of
			// local kind.
			Always.Requires(IsValidTimeLocal(time), paramName);
		}

		/// <summary>
		/// Determines Sparkplug metric data type from <see cref="SparkplugMetricData"/> object and the <see cref="SparkplugMetadata"/>.
		/// </summary>
		public static SparkplugDataType DetermineDataTypeFromMetricDataAndMetadata([NotNull] SparkplugMetricData metricData, [CanBeNull] SparkplugMetadata metadata)
		{
			// An explicit data type on the metric data wins; metadata is used only when the type
			// is Unknown.
			var dataType = metricData.DataType;
			if (dataType == SparkplugDataType.Unknown)
			{
				// When metadata exists its type is used even if Unknown, and the value is not
				// inspected.
				dataType = (metadata != null)
					? metadata.DataType
					: DetermineDataTypeFromValue(metricData.Value);
			}
			return dataType;
		}

		/// <summary>
		/// Determines Sparkplug metric data type from value.
		/// </summary>
		public static SparkplugDataType DetermineDataTypeFromValue([CanBeNull] object value)
		{
			// A null value gives a null type and therefore Unknown.
			return DetermineDataTypeFromValueType(value?.GetType());
		}

		/// <summary>
		/// Determines Sparkplug metric data type from value type.
		/// </summary>
		public static SparkplugDataType DetermineDataTypeFromValueType([CanBeNull] Type valueType)
		{
			// Each TypeCode value is an index into ScalarDataTypeArray, so the array must list one
			// entry per TypeCode in numeric order.
			var typeCode = TypeCodeUtilities.FromType(valueType);
			// For example TypeCode.Int32 has the value 9, and entry 9 of the array is Int32.
			var dataType = ScalarDataTypeArray[(int) typeCode];
			if (dataType != SparkplugDataType.Unknown)
				return dataType;

			// Scalars with no Sparkplug mapping, such as decimal or DBNull, stop here as Unknown.
			if (typeCode != TypeCode.Object)
				return dataType;

			if (valueType == typeof(Guid))
				return SparkplugDataType.Uuid;
			if (valueType == typeof(sbyte[]))
				return SparkplugDataType.Int8Array;
			if (valueType == typeof(short[]))
				return SparkplugDataType.Int16Array;
			if (valueType == typeof(int[]))
				return SparkplugDataType.Int32Array;
			if (valueType == typeof(long[]))
				return SparkplugDataType.Int64Array;
			// A byte array maps to Bytes, not to an unsigned array type.
			if (valueType == typeof(byte[]))
				return SparkplugDataType.Bytes;
			if (valueType == typeof(ushort[]))
				return SparkplugDataType.UInt16Array;
			if (valueType == typeof(uint[]))
				return SparkplugDataType.UInt32Array;
			if (valueType == typeof(ulong[]))
				return SparkplugDataType.UInt64Array;
			if (valueType == typeof(float[]))
				return SparkplugDataType.FloatArray;
			if (valueType == typeof(double[]))
				return SparkplugDataType.DoubleArray;
			if (valueType == typeof(bool[]))
				return SparkplugDataType.BooleanArray;
			if (valueType == typeof(string[]))
				return SparkplugDataType.StringArray;
			if (valueType == typeof(DateTime[]))
				return SparkplugDataType.DateTimeArray;

			// Other object types, including jagged and multi-dimensional arrays, have no mapping.
			return SparkplugDataType.Unknown;
		}

		/// <summary>
		/// Determines the Template Definition Name from the <see cref="SparkplugMetricData"/> object and the <see cref="SparkplugMetadata"/>.
		/// </summary>
		[NotNull]
		public static string DetermineTemplateDefinitionNameFromMetricDataAndMetadata([NotNull] SparkplugMetricData metricData, [CanBeNull] SparkplugMetadata metadata)
		{
			// A template definition name is returned only for the Template type; for any other
			// type the result is an empty string.
			switch (DetermineDataTypeFromMetricDataAndMetadata(metricData, metadata))
			{
				case SparkplugDataType.Template:
				{
					string result = metricData.TemplateDefinitionName;
					// The name on the metric data wins; metadata is consulted only when that name
					// is null or empty.
					if (string.IsNullOrEmpty(result))
					{
						result = (metadata == null) ? string.Empty : metadata.TemplateDefinitionName;
					}
					return result;
				}
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Array of Sparkplug data types of scalar .NET types.
		/// </summary>
		/// <remarks>
		/// The indices are equal to the enumeration values of <see cref="TypeCode"/>.
		/// </remarks>
		[NotNull]
		private static readonly SparkplugDataType[] ScalarDataTypeArray =
		{
			SparkplugDataType.Unknown,  // TypeCode.Empty
			SparkplugDataType.Unknown,  // TypeCode.Object
			SparkplugDataType.Unknown,  // TypeCode.DBNull
			SparkplugDataType.Boolean,  // TypeCode.Boolean
			SparkplugDataType.String,   // TypeCode.Char
			SparkplugDataType.Int8,     // TypeCode.SByte
			SparkplugDataType.UInt8,    // TypeCode.Byte
			SparkplugDataType.Int16,    // TypeCode.Int16
			SparkplugDataType.UInt16,   // TypeCode.UInt16
			SparkplugDataType.Int32,    // TypeCode.Int32
			SparkplugDataType.UInt32,   // TypeCode.UInt32
			SparkplugDataType.Int64,    // TypeCode.Int64
			SparkplugDataType.UInt64,   // TypeCode.UInt64
			SparkplugDataType.Float,    // TypeCode.Single
			SparkplugDataType.Double,   // TypeCode.Double
			SparkplugDataType.Unknown,  // TypeCode.Decimal
			SparkplugDataType.DateTime, // TypeCode.DateTime
			SparkplugDataType.Unknown,  // TypeCode.(none)
			SparkplugDataType.String,   // TypeCode.String
		};
	}
}
