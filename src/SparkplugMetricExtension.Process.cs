using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Processes client read operations against the metric.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="readFunction">
/// Method that is called when a metric is being read from Sparkplug client.
/// </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>readFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ProcessRead([NotNull] this SparkplugMetric metric,
	[NotNull] Func<SparkplugData> readFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(readFunction, nameof(readFunction));

	// The handler is added to the event, not swapped in, so calling this twice adds a second
	// handler.
	metric.Read += delegate(object sender, SparkplugMetricReadEventArgs args)
	{
		// The function runs on every client read, with no caching.
		SparkplugData data = readFunction();
		args.HandleAndReturn(data);
	};
	return metric;
}

/// <summary>
/// Processes client write operations against the metric.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="writeFunction">
/// Method that is called when a metric is being modified from the Sparkplug client.
/// </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i>, or <i>writeFunction</i>, is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric ProcessWrite([NotNull] this SparkplugMetric metric,
	[NotNull] Func<SparkplugData, bool> writeFunction)
{
	Always.RequiresNotNull(metric, nameof(metric));
	Always.RequiresNotNull(writeFunction, nameof(writeFunction));

	// Like ProcessRead, this adds a handler; earlier write handlers stay attached.
	metric.Write += delegate(object sender, SparkplugMetricWriteEventArgs args)
	{
		SparkplugData data = args.Data;
		bool result = writeFunction(data);
		// The function's bool result tells the metric whether the write was accepted.
		args.HandleAndReturn(result);
	};
	return metric;
}




} // class

} // namespace
