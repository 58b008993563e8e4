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
/// <param name="data"> The constant metric data. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i>, or <i>data</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Constant([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[NotNull] SparkplugData data)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));
	Always.RequiresNotNull(data, nameof(data));

	// The Type is mapped to a Sparkplug data type here, so every Constant overload ends in the
	// SparkplugDataType one, which does the actual work.
	return Constant(metric, GetDataType(valueType), data);
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueTypeCode"> A type code of the metric value. </param>
/// <param name="data"> The constant metric data. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>data</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric Constant([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode valueTypeCode, [NotNull] SparkplugData data)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(data, nameof(data));

	// The type code becomes a CLR type first, then goes through the Type overload; an out-of-range
	// code throws here, before the metric is changed.
	return Constant(metric, TypeCodeUtilities.GetTypeNotNull(valueTypeCode), data);
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> A type of the metric value. </param>
/// <param name="data"> The constant metric data. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i>, or <i>data</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Constant([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[NotNull] SparkplugData data)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(dataType, nameof(dataType));
	Always.RequiresNotNull(data, nameof(data));

	// With PropagateRead off, reads are answered from ReadData rather than passed on, which is
	// what keeps the value fixed.
	metric.PropagateRead = false;
	// A clone is stored so that later changes to the caller's data object do not alter the
	// constant.
	metric.ReadData = data.TypedClone();
	// ValueType is called with false so the default-value initialization does not overwrite the
	// ReadData just set. Order matters: ReadData must be set before this chain, and writes are
	// switched off last.
	return metric.ValueType(dataType, false).Readable().Writable(false).SetMinimumSamplingInterval(-1);
}

/// <summary>
/// Sets the metric to a constant value.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="data"> The constant metric data. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>data</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a constant / read-only one that cannot respond to reads or writes from the client.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
// ReSharper disable once RedundantNameQualifier
public static SparkplugMetric Constant<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] BriviNex.EasySparkplug.Generic.SparkplugData<TValue> data)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(data, nameof(data));

	// SparkplugData<TValue> is passed where SparkplugData is expected, and typeof(TValue) chooses
	// the data type.
	return metric.Constant(typeof(TValue), data);
}




} // class

} // namespace
