// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using SparkplugNet.Core.Application;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionA.Data;

namespace SparkplugNet.VersionA
{
    /// <summary>
    /// A Sparkplug A (Kura payload, spAv1.0) host application.
    /// </summary>
    public class SparkplugApplication : SparkplugApplicationBase<KuraMetric>
    {
        /// <summary>
        /// Initializes the host application; every message passes the filter of the storage the factory makes.
        /// </summary>
        public SparkplugApplication(IEnumerable<KuraMetric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<KuraMetric>, KnownMetricStorage> knownMetricsStorageFactory)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, KuraPayloadCodec.Instance)
        {
        }
    }
}
