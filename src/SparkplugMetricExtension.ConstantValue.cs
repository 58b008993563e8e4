using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Utilities.Internal;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType"> A type of the metric value. </param>
/// <param name="value"> The metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ConstantValue([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));

	// The CLR type is mapped to a Sparkplug data type, then the call goes to the data-type
	// overload.
	return metric.ConstantValue(GetDataType(valueType), value);
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueTypeCode"> A type of the metric value. </param>
/// <param name="value"> The metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric ConstantValue([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode valueTypeCode, [CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// This resolves to the Type overload, so the type code is mapped twice: first to a CLR type,
	// then to a data type.
	return metric.ConstantValue(TypeCodeUtilities.GetTypeNotNull(valueTypeCode), value);
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> A type of the metric value. </param>
/// <param name="value"> The metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ConstantValue([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(dataType, nameof(dataType));

	// The timestamp is taken once, when the constant is set up; every later read reports this same
	// time.
	var timeStampUtcNow = DateTime.UtcNow;
	// A null value is allowed and is stored as the constant value.
	return metric.Constant(dataType, new SparkplugData(value, timeStampUtcNow));
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <typeparam name="TValue"> A Common Language Runtime (CLR) type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="value"> The metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ConstantValue<TValue>([NotNull] this SparkplugMetric metric, [CanBeNull] TValue value)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// typeof(TValue) is the static type argument, not the runtime type of value, so a null value
	// still gets a data type.
	return metric.ConstantValue(typeof(TValue), value);
}




} // class

} // namespace
