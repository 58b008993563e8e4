// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Collections.Generic;
using SparkplugNet.Core.Node;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionB.Data;

namespace SparkplugNet.VersionB
{
    /// <summary>
    /// A Sparkplug B (spBv1.0) edge node.
    /// </summary>
    public class SparkplugNode : SparkplugNodeBase<Metric>
    {
        /// <summary>
        /// Initializes the edge node; every message passes the filter of the storage the factory makes.
        /// </summary>
        public SparkplugNode(IEnumerable<Metric> knownMetrics, SparkplugSpecificationVersion specificationVersion,
            Func<IEnumerable<Metric>, KnownMetricStorage> knownMetricsStorageFactory)
            : base(knownMetrics, specificationVersion, knownMetricsStorageFactory, SparkplugBPayloadCodec.Instance)
        {
        }
    }
}
