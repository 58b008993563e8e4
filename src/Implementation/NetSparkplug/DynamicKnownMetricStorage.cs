/*
 * Base for the SDK's known-metric storage. It passes the metrics and logger to the SparkplugNet
 * base unchanged, and keeps a read-only flag for derived classes that says whether the storage
 * serves an application or an edge node.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using SparkplugNet.Core;
using SparkplugNet.Core.Interfaces;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal abstract class DynamicKnownMetricStorage<TMetric> :
    SparkplugBase<TMetric>.KnownMetricStorage
    where TMetric : IMetric, new()
{
    protected DynamicKnownMetricStorage([NotNull] IEnumerable<TMetric> knownMetrics,
        [CanBeNull] ILogger<SparkplugBase<TMetric>.KnownMetricStorage> logger, bool isApplication)
        : base(knownMetrics, logger)
    {
        IsApplication = isApplication;
    }
    
    protected bool IsApplication { get; }
}
