using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <param name="readValueFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>readValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadValueFunction<TValue>([NotNull] this SparkplugMetric metric,
	[NotNull] Func<TValue> readValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(readValueFunction, nameof(readValueFunction));

	// The wrapper boxes the TValue result into object for the non-generic overload.
	return metric.ReadValueFunction(typeof(TValue), delegate { return readValueFunction(); });
}

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> A type of the metric value. </param>
/// <param name="readValueFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i>, or <i>readValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadValueFunction([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	[NotNull] Func<object> readValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(readValueFunction, nameof(readValueFunction));

	// Each read gets a fresh UTC timestamp, taken when the function is called.
	return metric.ReadFunction(dataType, delegate { return new SparkplugData(readValueFunction(), DateTime.UtcNow); });
}

/// <summary>
/// Uses a given function to handle read operations from the client.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType"> A type of the metric value. </param>
/// <param name="readValueFunction"> A read handler function. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i>, or <i>readValueFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ReadValueFunction([NotNull] this SparkplugMetric metric, [NotNull] Type valueType,
	[NotNull] Func<object> readValueFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));
	Always.RequiresNotNull(readValueFunction, nameof(readValueFunction));

	// The CLR type is mapped to a data type, then this goes to the data-type overload.
	return metric.ReadValueFunction(GetDataType(valueType), readValueFunction);
}


} // class

} // namespace
