using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.EasySparkplug.Generic;
using BriviNex.EasySparkplug.Implementation;

namespace BriviNex.EasySparkplug
{
partial class SparkplugMetricExtension
{

/// <summary>
/// Sets the Common Language Runtime (CLR) data type of the value.
/// </summary>
/// <typeparam name="TValue"> A type of the metric value. </typeparam>
/// <param name="metric"> A metric. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ValueType<TValue>([NotNull] this SparkplugMetric metric)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// This overload initializes the metric with the default value for its data type.
	return metric.ValueType(typeof(TValue));
}

/// <summary>
/// Sets the data type of the metric value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> Type of the metric value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This method sets up a default value of the metric based on the <paramref name="dataType" /> parameter.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ValueType([NotNull] this SparkplugMetric metric, SparkplugDataType dataType)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// true means any data stored earlier is replaced by the type's default.
	return metric.ValueType(dataType, true);
}

/// <summary>
/// Sets the data type of the metric value, optionally initializing it.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="dataType"> Type of the metric value. </param>
/// <param name="initializeData">
/// A value indicating whether to initialize the data.
/// </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>dataType</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This method sets up a default value of the metric based on the <paramref name="dataType" /> parameter.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ValueType([NotNull] this SparkplugMetric metric, SparkplugDataType dataType,
	bool initializeData)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// DataType is set before GetDefaultValue reads it back, so this order must stay.
	metric.DataType = dataType;
	if (initializeData)
	{
		// Initialize the data with the default value of the data type.
		var initialValue = GetDefaultValue(metric.DataType);
		// First, let's work on read path
		var readSparkplugData = new SparkplugData(initialValue, DateTime.UtcNow);
		// ReadData and WriteData get separate instances so changing one path does not change the
		// other. A data type with no default is stored as null data.
		metric.ReadData = readSparkplugData;
		// The write path uses a separate instance of the data, made by a clone.
		metric.WriteData = readSparkplugData.TypedClone();
	}
	return metric;
}

/// <summary>
/// Sets the data type of the metric value.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="valueType"> Type of the value. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>valueType</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// This method sets up a default value of the metric based on the <paramref name="valueType" /> parameter.
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ValueType([NotNull] this SparkplugMetric metric, [NotNull] Type valueType)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(valueType, nameof(valueType));

	return metric.ValueType(GetDataType(valueType));
}




} // class

} // namespace
