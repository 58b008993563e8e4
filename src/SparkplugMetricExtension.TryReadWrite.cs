/*
 * Reads and writes a metric while reporting failure as a returned exception object instead of
 * throwing one; a null return means success. Each method checks the metric's readable or writable
 * flag before performing the operation, and a write also fails when PerformWrite returns false.
 */
using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.Generic;
using BriviNex.EasySparkplug.Implementation;

namespace BriviNex.EasySparkplug
{
partial class SparkplugMetricExtension
{

[CanBeNull]
[ThrowsNothing]
internal static Exception TryRead([NotNull] this SparkplugMetric metric, [CanBeNull] out SparkplugData data)
{
	// Assigned first so that on the not-readable path the caller receives null data along with the
	// exception.
	data = null;

	// Check that the metric is readable
	if (!metric.IsReadable)
		return SparkplugEngine.CreateMetricNotReadableException(metric.Name);

	// Read the metric
	metric.PerformRead(out data);

	return null; // No exception
}

/// <summary>
/// Writability is checked before PerformWrite, so a non-writable metric is never passed the data.
/// </summary>
[CanBeNull]
[ThrowsNothing]
internal static Exception TryWrite([NotNull] this SparkplugMetric metric, [NotNull] SparkplugData data)
{
	// Check that the metric is writable
	if (!metric.IsWritable)
		return SparkplugEngine.CreateMetricNotWritableException(metric.Name);

	// Write the metric
	if (!metric.PerformWrite(data))
		return SparkplugEngine.CreateMetricWriteFailureException(metric.Name);

	return null; // No exception
}

}

}
