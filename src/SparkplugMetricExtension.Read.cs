using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.EasySparkplug.Generic;

namespace BriviNex.EasySparkplug
{
partial class SparkplugMetricExtension
{

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="readFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> or <i>readFunction</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
// ReSharper disable once RedundantNameQualifier
public static SparkplugMetric ReadFunction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Func<BriviNex.EasySparkplug.Generic.SparkplugData<TValue>> readFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(readFunction, nameof(readFunction));

	// This resolves to the Type overload. The Func<SparkplugData<TValue>> is passed as
	// Func<SparkplugData>, which relies on delegate covariance.
	return metric.ReadFunction(typeof(TValue), readFunction);
}

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> A type of the metric value. </param>
/// <param name="readFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i>, or <i>readFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadFunction([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[NotNull] Func<SparkplugData> readFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(readFunction, nameof(readFunction));

	// ValueType with a single argument resets ReadData and WriteData to the type's default. The
	// handler is attached first, and these defaults are then used as the stored data.
	return metric.ProcessRead(readFunction).ValueType(dataType).Readable();
}

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType"> A type of the metric value. </param>
/// <param name="readFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i>, or <i>readFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadFunction([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[NotNull] Func<SparkplugData> readFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));
	Always.RequiresNotNull(readFunction, nameof(readFunction));

	// The CLR type is mapped to a data type, then this goes to the data-type overload.
	return metric.ReadFunction(GetDataType(valueType), readFunction);
}




} // class

} // namespace
