using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{

partial class SparkplugMetricExtension
{

/// <summary>
/// Sets the metric as readable.
/// </summary>
/// <param name="metric"> Metric whose readable is set. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// If <b>metric</b> is not already readable (see <b>IsReadable</b> parameter), then any further attempt of
/// the SparkplugClient to read the value via the lower protocol will be denied. (However, the property
/// <see cref="SparkplugMetric.IsReadable" /> can also be changed by user.)
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Readable([NotNull] this SparkplugMetric metric)
{
	// IsReadable is always set to true here; it is never cleared.
	return Always.PassThroughNonNull(metric, "metric").Readable(true);
}

/// <summary>
/// Sets whether the metric can be read.
/// </summary>
/// <param name="metric"> Metric whose readable is set. </param>
/// <param name="readable">
/// <b>true</b> to allow read operations on the metric.
///   <p> <b>False</b> to deny.</p>
/// </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
/// <exception cref="ArgumentNullException"> <i>metric</i> is <b>null</b>&#160;(<b>Nothing</b> in Visual&#160;Basic). </exception>
/// <remarks>
/// If <b>metric</b> is not already readable (see <b>IsReadable</b> parameter), then any further attempt of
/// the SparkplugClient to read the value via the lower protocol will be denied. (However, the property
/// <see cref="SparkplugMetric.IsReadable" /> can also be changed by user.)
/// </remarks>
[NotNull]
[Throws(typeof(ArgumentNullException))]
public static SparkplugMetric Readable([NotNull] this SparkplugMetric metric, bool readable)
{
	Always.RequiresNotNull(metric, nameof(metric));

	// Only the flag is changed. Read handlers and ReadData stay as they are.
	metric.IsReadable = readable;
	return metric;
}





} // class

} // namespace
