using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib;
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
/// Sets the metric to a variable.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType"> A type of the metric value. </param>
/// <param name="value"> The initial metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a variable that can maintain its value. It can optionally respond to reads and/or writes from
/// the client, if setup for such behavior.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadWriteValue([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));

	// The CLR type is mapped to a data type, then this goes to the data-type overload.
	return metric.ReadWriteValue(GetDataType(valueType), value);

}

/// <summary>
/// Sets the metric to a variable.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueTypeCode"> A type code of the metric value. </param>
/// <param name="value"> The initial metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <exception cref="ArgumentOutOfRangeException"> The <paramref name="valueTypeCode" /> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method changes the metric to a variable that can maintain its value. It can optionally respond to reads and/or writes from
/// the client, if setup for such behavior.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
[Throws(typeof(ArgumentOutOfRangeException))]
[Throws(typeof(InvalidEnumArgumentException))]
public static SparkplugMetric ReadWriteValue([NotNull] this SparkplugMetric metric,
	[ValueLimits(TypeCode.Object, TypeCode.SByte)] TypeCode valueTypeCode, [CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// The type code becomes a CLR type first; an invalid code throws here.
	return metric.ReadWriteValue(TypeCodeUtilities.GetTypeNotNull(valueTypeCode), value);
}

/// <summary>
/// Sets the metric to a variable.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> A type of the metric value. </param>
/// <param name="value"> The initial metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This extension method changes the metric to a variable that can maintain its value. It can optionally respond to reads and/or writes from
/// the client, if setup for such behavior.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadWriteValue([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[CanBeNull] object value)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(dataType, nameof(dataType));

	// Reads and writes are kept local, not passed to handlers. With WriteLoopback on, a client
	// write also becomes the value that is read back.
	metric.PropagateRead = false;
	metric.PropagateWrite = false;
	metric.WriteLoopback = true;
	// Set the metric value.
	metric.UpdateWriteData(new SparkplugData(value, DateTime.UtcNow));
	// Make the metric readable (so that it can react on reads from the client) and writable (reacting on writes from the client).
	return metric.ValueType(dataType, false).Readable().Writable();
}

/// <summary>
/// Sets the metric to a variable.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="value"> The initial metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method changes the metric to a variable that can maintain its value. It can optionally respond to reads and/or writes from
/// the client, if setup for such behavior.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadWriteValue<TValue>([NotNull] this SparkplugMetric metric, [CanBeNull] TValue value)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// typeof(TValue) picks the data type, so a null value still gets one.
	return metric.ReadWriteValue(typeof(TValue), value);
}

/// <summary>
/// Sets the metric to a variable.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="value"> The initial metric value. </param>
/// <param name="arrayDimensions"> The defined dimensions of the array (number of items per dimension). </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentOutOfRangeException"> The <i>typeCode</i> parameter is invalid. </exception>
/// <exception cref="InvalidEnumArgumentException"> OPC data type could not be determined from the given Common Language Runtime (CLR) type. </exception>
/// <remarks>
/// This extension method changes the metric to a variable that can maintain its value. It can optionally respond to reads and/or writes from
/// the client, if setup for such behavior.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadWriteValue<TValue>([NotNull] this SparkplugMetric metric, [CanBeNull] TValue value,
	[NotNull] params int[] arrayDimensions)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(arrayDimensions, nameof(arrayDimensions));

	// arrayDimensions is checked for null, but it has no other effect on the metric.
	return metric.ReadWriteValue(typeof(TValue), value);
}




} // class

} // namespace
