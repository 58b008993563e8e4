/*
 * Converts between metric records and SDK "B" Metric objects. One method copies a record's fields
 * onto a new Metric, and the other builds a Metric from a name, type and value and wraps it in a
 * record.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using SparkplugNet.VersionB.Data;
using DataType = SparkplugNet.VersionB.Data.DataType;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{

    /// <summary>
    /// Utilities relating the NetSparkplug library, SDK "B" version.
    /// </summary>
    internal static class NetSparkplugBUtilities
    {
        [NotNull]
        public static Metric CreateMetricFromMetricRecord(
            [NotNull] NetSparkplugMetricRecord metricRecord)
        {
            // The initializer runs after the constructor, so the Metric keeps the Timestamp set
            // below, converted from the record's nullable value.
            return new Metric(metricRecord.DataType, metricRecord.Value, metricRecord.Timestamp)
            {
                Alias = metricRecord.Alias,
                IsHistorical = metricRecord.IsHistorical,
                IsTransient = metricRecord.IsTransient,
                MetaData = metricRecord.MetaData,
                Name = metricRecord.Name,
                Timestamp =
                    NetSparkplugUtilities.SdkTimestampFromNullableDateTimeOffset(metricRecord.Timestamp),
            };
        }

        public static NetSparkplugMetricRecord CreateMetricRecord(string name, DataType dataType, object value)
        {
            var metric = NetSparkplugUtilities.SafeCreateMetric(name, dataType, value);
            // A null from the safe factory is passed on, so callers must expect null instead of a
            // record.
            if (metric == null)
                return null;
            return new NetSparkplugBMetricRecord(metric);
        }
    }
}
