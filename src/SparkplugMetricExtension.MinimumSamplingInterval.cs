using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Generic;

namespace BriviNex.EasySparkplug
{
partial class SparkplugMetricExtension
{

/// <summary>
/// Validates a minimum sampling interval for the metric.
/// </summary>
/// <param name="metric"> A metric. </param>
/// <param name="minimumSamplingInterval"> The minimum sampling interval, in milliseconds. </param>
/// <returns>
/// The metric passed as parameter; this allows for a "fluent" operation.
/// </returns>
[NotNull]
[ThrowsNothing]
internal static SparkplugMetric SetMinimumSamplingInterval(
	[NotNull] this SparkplugMetric metric,
	[UnitOfMeasure("ms")] int minimumSamplingInterval)
{
	// Only the interval is checked and the metric is not changed. Constant passes -1 here, which
	// this check must accept.
	TimeoutUtilities.ValidateTimeout(minimumSamplingInterval, nameof(minimumSamplingInterval));

	return metric;
}




} // class

} // namespace
