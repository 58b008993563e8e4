// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using SparkplugNet.Core.Node;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionA.Data;

namespace SparkplugNet.VersionA
{
    /// <summary>
    /// A Sparkplug A (Kura payload, spAv1.0) edge node.
    /// </summary>
    public class SparkplugNode : SparkplugNodeBase<KuraMetric>
    {
        /// <summary>
        /// Initializes the edge node; every message passes the filter of the storage the factory makes.
        /// </summary>
        public SparkplugNode(IEnumerable<KuraMetric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<KuraMetric>, KnownMetricStorage> knownMetricsStorageFactory)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, KuraPayloadCodec.Instance)
        {
        }
    }
}
