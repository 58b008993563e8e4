using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Generic;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Sets the metric as writable, assuming no timestamp writes.
/// </summary>
/// <param name="metric"> Metric whose writable is set. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// If <b>metric</b> is not already writable (see <b>IsWritable</b> parameter), then any further attempt of
/// the Sparkplug client to write the value via the lower protocol will be denied. (However, the property
/// <see cref="SparkplugMetric.IsWritable" /> can also be changed by user.)
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Writable([NotNull] this SparkplugMetric metric)
{
	// Timestamp writes are always turned off by this overload.
	return Always.PassThroughNonNull(metric, "metric").Writable(true, false);
}

/// <summary>
/// Sets whether the metric can be written, assuming no timestamp writes.
/// </summary>
/// <param name="metric"> Metric whose writable is set. </param>
/// <param name="writable">
/// <b>true</b> to allow write operations on the metric.
///   <p> <b>False</b> to deny.</p> </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// If <b>metric</b> is not already writable (see <b>IsWritable</b> parameter), then any further attempt of
/// the Sparkplug client to write the value via the lower protocol will be denied. (However, the property
/// <see cref="SparkplugMetric.IsWritable" /> can also be changed by user.)
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Writable([NotNull] this SparkplugMetric metric, bool writable)
{
	// Passing false clears IsWritable. Timestamp writes are always turned off.
	return Always.PassThroughNonNull(metric, "metric").Writable(writable, false);
}

/// <summary>
/// Sets whether the metric can be written.
/// </summary>
/// <param name="metric"> Metric whose writable is set. </param>
/// <param name="writable">
/// <b>true</b> to allow write operations on the metric.
///   <p> <b>False</b> to deny.</p> </param>
/// <param name="writableTimestamp">
/// <b>true</b> to allow write operations on the metric's timestamp.
///   <p> <b>False</b> to deny.</p> </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// If <b>metric</b> is not already writable (see <b>IsWritable</b> parameter), then any further attempt of
/// the Sparkplug client to write the value via the lower protocol will be denied. (However, the property
/// <see cref="SparkplugMetric.IsWritable" /> can also be changed by user.)
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Writable([NotNull] this SparkplugMetric metric, bool writable, bool writableTimestamp)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// Both flags are overwritten together, so a later call resets any earlier timestamp setting.
	metric.IsWritable = writable;
	metric.WritableTimestamp = writableTimestamp;
	return metric;
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType">
/// The Common Language Runtime (CLR) type that will determine the metric data type.
/// </param>
/// <param name="writeFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, <i>valueType</i>, or <i>writeFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteFunction([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[NotNull] Func<SparkplugData, bool> writeFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));
	Always.RequiresNotNull(writeFunction, nameof(writeFunction));

	// The CLR type is mapped to a data type, then this goes to the data-type overload.
	return metric.WriteFunction(GetDataType(valueType), writeFunction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueTypeCode">
/// The type code that will determine the metric data type.
/// </param>
/// <param name="writeFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <i>valueTypeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> Data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric WriteFunction([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode valueTypeCode, [NotNull] Func<SparkplugData, bool> writeFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeFunction, nameof(writeFunction));

	// The type code becomes a CLR type first; an invalid code throws here.
	return metric.WriteFunction(TypeCodeUtilities.GetTypeNotNull(valueTypeCode), writeFunction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType">
/// The Sparkplug data type of the metric. </param>
/// <param name="writeFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// The metric is set to be writable, and write timestamp values are accepted.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteFunction([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[NotNull] Func<SparkplugData, bool> writeFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeFunction, nameof(writeFunction));

	// This raw SparkplugData overload is the only write setup that turns on timestamp writes.
	return metric.InternalWriteFunction(dataType, true, writeFunction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type that will determine the metric data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="writeFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
// ReSharper disable once RedundantNameQualifier
public static SparkplugMetric WriteFunction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Func<BriviNex.EasySparkplug.Generic.SparkplugData<TValue>, bool> writeFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeFunction, nameof(writeFunction));

	// Each write wraps the raw data in a new typed SparkplugData<TValue> before calling the
	// handler; a value that is not a TValue is refused without calling it.
	return metric.WriteFunction(typeof(TValue), data => (data.Value is null || data.Value is TValue)
		&& writeFunction(new BriviNex.EasySparkplug.Generic.SparkplugData<TValue>(data)));
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The action will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="declaredType">
/// The Common Language Runtime (CLR) type that will determine the metric data type.
/// </param>
/// <param name="writeValueAction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueAction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueAction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Type declaredType, [NotNull] Action<TValue> writeValueAction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(declaredType, nameof(declaredType));
	Always.RequiresNotNull(writeValueAction, nameof(writeValueAction));

	// This generic call binds to the SparkplugDataType overload because of the converted argument.
	return metric.WriteValueAction(GetDataType(declaredType), writeValueAction);
}

/// <summary>
/// Uses a given action to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The action will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="declaredTypeCode">
/// The type code that will determine the metric data type.
/// </param>
/// <param name="writeValueAction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueAction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric WriteValueAction<TValue>([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode declaredTypeCode, [NotNull] Action<TValue> writeValueAction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeValueAction, nameof(writeValueAction));

	// This resolves to the Type overload of WriteValueAction.
	return metric.WriteValueAction(TypeCodeUtilities.GetTypeNotNull(declaredTypeCode), writeValueAction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The action will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="dataType">
/// The data type of the metric.
/// </param>
/// <param name="writeValueAction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueAction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueAction<TValue>([NotNull] this SparkplugMetric metric,
	SparkplugDataType dataType, [NotNull] Action<TValue> writeValueAction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(dataType, nameof(dataType));
	Always.RequiresNotNull(writeValueAction, nameof(writeValueAction));

	// Timestamp writes are turned off, since the action only receives the value.
	return metric.InternalWriteFunction(dataType, false, data =>
	{
		TValue convertedValue;
		// A value that cannot convert to TValue rejects the write, and the action is not called.
		// For example, text that does not parse as an int makes the write fail.
		if (!ConvertValue(data.Value, out convertedValue))
		{
			return false; // Cannot write
		}
		writeValueAction(convertedValue);
		return true;
	});
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The action will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from metric data type is possible and metric data type matches its declared type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="writeValueAction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueAction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueAction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Action<TValue> writeValueAction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeValueAction, nameof(writeValueAction));

	// The declared type comes from TValue, so the data type always matches the action's parameter
	// type.
	return metric.WriteValueAction(typeof(TValue), writeValueAction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The function will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given metric data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="declaredType">
/// The Common Language Runtime (CLR) type that will determine the metric data type. </param>
/// <param name="writeValueFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method adds a write function to the metric, and changes metric data type (including setting the write ValueType
/// property) so that it matches the type <typeparamref name="TValue"/>. Additionally, the metric is set to be writable,
/// and write timestamp values are accepted, but ignored.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueFunction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Type declaredType, [NotNull] Func<TValue, bool> writeValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(declaredType, nameof(declaredType));
	Always.RequiresNotNull(writeValueFunction, nameof(writeValueFunction));

	// The CLR type is mapped to a data type, then this goes to the data-type overload.
	return metric.WriteValueFunction(GetDataType(declaredType), writeValueFunction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The function will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given metric data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="declaredTypeCode">
/// The type code that will determine the metric data type. </param>
/// <param name="writeValueFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method adds a write function to the metric, and changes metric data type (including setting the write ValueType
/// property) so that it matches the type <typeparamref name="TValue"/>. Additionally, the metric is set to be writable,
/// and write timestamp values are accepted, but ignored.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric WriteValueFunction<TValue>([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode declaredTypeCode, [NotNull] Func<TValue, bool> writeValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeValueFunction, nameof(writeValueFunction));

	// This resolves to the Type overload; an invalid code throws here.
	return metric.WriteValueFunction(TypeCodeUtilities.GetTypeNotNull(declaredTypeCode), writeValueFunction);
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The function will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from declared type is possible and declared type matches given metric data type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="dataType">
/// The Sparkplug data type of the metric. </param>
/// <param name="writeValueFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method adds a write function to the metric, and changes metric data type (including setting the write ValueType
/// property) so that it matches the type <typeparamref name="TValue"/>. Additionally, the metric is set to be writable,
/// and write timestamp values are accepted, but ignored.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueFunction<TValue>([NotNull] this SparkplugMetric metric,
	SparkplugDataType dataType, [NotNull] Func<TValue, bool> writeValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(dataType, nameof(dataType));
	Always.RequiresNotNull(writeValueFunction, nameof(writeValueFunction));

	return metric.InternalWriteFunction(dataType, false, delegate(SparkplugData data)
	{
		TValue convertedValue;
		// A failed conversion rejects the write without calling the function. Otherwise the
		// function's result decides whether the write is accepted.
		return ConvertValue(data.Value, out convertedValue) ? writeValueFunction(convertedValue) : false;
	});
}

/// <summary>
/// Uses a given function to handle write operations from the client.
/// </summary>
/// <typeparam name="TValue">
/// The Common Language Runtime (CLR) type of the metric. The function will be called with strong type of <typeparamref name="TValue"/>
/// in case that conversion from metric data type is possible and metric data type matches its declared type.
/// </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="writeValueFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method adds a write function to the metric, and changes metric data type (including setting the write ValueType
/// property) so that it matches the type <typeparamref name="TValue"/>. Additionally, the metric is set to be writable,
/// and write timestamp values are accepted, but ignored.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric WriteValueFunction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Func<TValue, bool> writeValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeValueFunction, nameof(writeValueFunction));

	// The declared type comes from TValue.
	return metric.WriteValueFunction(typeof(TValue), writeValueFunction);
}

/// <summary>
/// Attaches a write handler function to the metric, sets its data type, and makes it writable.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> The Sparkplug data type of the metric. </param>
/// <param name="writableTimestamp">
/// <b>true</b> to allow write operations on the metric's timestamp.
///   <p> <b>False</b> to deny.</p> </param>
/// <param name="writeFunction"> A write handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
[NotNull]
[ThrowsNothing]
private static SparkplugMetric InternalWriteFunction([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	bool writableTimestamp, [NotNull] Func<SparkplugData, bool> writeFunction)
{
	// The one-argument ValueType resets ReadData and WriteData to the type's default. Handlers
	// stack with any already on the metric.
	return metric.ProcessWrite(writeFunction).ValueType(dataType).Writable(true, writableTimestamp);
}

} // class

} // namespace
