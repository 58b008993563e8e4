using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.EasySparkplug.Implementation;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Gets the Sparkplug data type that corresponds to a Common Language Runtime (CLR) type.
/// </summary>
/// <param name="type"> A type. </param>
/// <returns>
/// The Sparkplug data type to use.
/// </returns>
[ThrowsNothing]
private static SparkplugDataType GetDataType([NotNull] Type type)
{
	// Every Type-based overload maps its CLR type through this one method.
	return SparkplugUtilities.DetermineDataTypeFromValueType(type);
}

/// <summary>
/// Gets the default value for the given data type.
/// </summary>
/// <param name="dataType"> The data type. </param>
/// <returns>
/// The default value.
/// </returns>
[CanBeNull]
[ThrowsNothing]
private static object GetDefaultValue(SparkplugDataType dataType)
{
	// Each default has exactly the CLR type of its data type; for example Int16 returns a boxed
	// short, not an int 0. Arrays default to empty, never null.
	switch (dataType)
	{
		case SparkplugDataType.Int8:
			return (sbyte)0;
		case SparkplugDataType.Int16:
			return (Int16)0;
		case SparkplugDataType.Int32:
			return 0;
		case SparkplugDataType.Int64:
			return 0L;
		case SparkplugDataType.UInt8:
			return (byte)0;
		case SparkplugDataType.UInt16:
			return (UInt16)0;
		case SparkplugDataType.UInt32:
			return (uint)0;
		case SparkplugDataType.UInt64:
			return (UInt64)0;
		case SparkplugDataType.Float:
			return (float)0;
		case SparkplugDataType.Double:
			return (double)0;
		case SparkplugDataType.Boolean:
			return false;
		case SparkplugDataType.String:
			return string.Empty;
		case SparkplugDataType.DateTime:
			return DateTime.MinValue;
		case SparkplugDataType.Text:
			return string.Empty;
		case SparkplugDataType.Uuid:
			return Guid.Empty;
		case SparkplugDataType.Bytes:
			return Array.Empty<byte>();
		case SparkplugDataType.Int8Array:
			return Array.Empty<sbyte>();
		case SparkplugDataType.Int16Array:
			return Array.Empty<Int16>();
		case SparkplugDataType.Int32Array:
			return Array.Empty<Int32>();
		case SparkplugDataType.Int64Array:
			return Array.Empty<Int64>();
		case SparkplugDataType.UInt8Array:
			return Array.Empty<byte>();
		case SparkplugDataType.UInt16Array:
			return Array.Empty<UInt16>();
		case SparkplugDataType.UInt32Array:
			return Array.Empty<UInt32>();
		case SparkplugDataType.UInt64Array:
			return Array.Empty<UInt64>();
		case SparkplugDataType.FloatArray:
			return Array.Empty<float>();
		case SparkplugDataType.DoubleArray:
			return Array.Empty<double>();
		case SparkplugDataType.BooleanArray:
			return Array.Empty<bool>();
		case SparkplugDataType.StringArray:
			return Array.Empty<string>();
		case SparkplugDataType.DateTimeArray:
			return Array.Empty<DateTime>();
		// A data type not listed here gets a null default value.
		default:
			return null;
	}
}




} // class

} // namespace
