// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using SparkplugNet.Core.Application;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB.Data;

namespace SparkplugNet.VersionB
{
    /// <summary>
    /// A Sparkplug B (spBv1.0) host application.
    /// </summary>
    public class SparkplugApplication : SparkplugApplicationBase<Metric>
    {
        /// <summary>
        /// Initializes the host application; every message passes the filter of the storage the factory makes.
        /// </summary>
        public SparkplugApplication(IEnumerable<Metric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<Metric>, KnownMetricStorage> knownMetricsStorageFactory)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, SparkplugBPayloadCodec.Instance)
        {
        }
    }
}
