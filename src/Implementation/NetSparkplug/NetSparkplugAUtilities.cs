/*
 * Converts metric records into SDK "A" Kura metrics. It first maps each record's SDK "B" data type
 * to the "A" enumeration, then builds the metric through a helper that may return null. The
 * single-record methods pass that null on to the caller, while the sequence method drops it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BriviNex.BaseLib.Diagnostics;
using SparkplugNet.VersionA.Data;
using DataType = SparkplugNet.VersionA.Data.DataType;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{

    /// <summary>
    /// Utilities relating the NetSparkplug library, SDK "A" version.
    /// </summary>
    internal static class NetSparkplugAUtilities
    {
        #region Metric conversions

        [CanBeNull]
        public static KuraMetric CreateKuraMetricFromMetricRecord(
            [NotNull] NetSparkplugMetricRecord metricRecord)
        {
            // The record's data type is in SDK "B" terms, so it is mapped to the SDK "A"
            // enumeration before the Kura metric is built.
            var sdkDataType = NetSparkplugUtilities.SdkADataTypeFromSdkBDataType(metricRecord.DataType);
            return NetSparkplugUtilities.SafeCreateKuraMetric(metricRecord.Name, sdkDataType, metricRecord.Value);
        }


        public static NetSparkplugMetricRecord CreateMetricRecord(string name, SparkplugNet.VersionB.Data.DataType dataType, object value)
        {
            var sdkDataType = NetSparkplugUtilities.SdkADataTypeFromSdkBDataType(dataType);
            var kuraMetric = NetSparkplugUtilities.SafeCreateKuraMetric(name, sdkDataType, value);
            // When the Kura metric cannot be built, the caller gets null and no record is wrapped.
            if (kuraMetric == null)
                return null;
            return new NetSparkplugAMetricRecord(kuraMetric);
        }

        [NotNull, ItemNotNull]
        public static IEnumerable<KuraMetric> KuraMetricsFromMetricRecords(
            [NotNull, ItemNotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords)
        {
            // Select and Where are deferred, so records are converted only as the result is
            // enumerated. Any record whose conversion yields null is left out, so the result holds
            // only non-null metrics.
            return Check.PassThroughNonNull(metricRecords, nameof(metricRecords))
                .Select(CreateKuraMetricFromMetricRecord)
                .Where(metric => metric != null);
        }

        #endregion
    }
}
