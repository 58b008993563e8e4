using System.Collections.Generic;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using SparkplugNet.Core;
using SparkplugNet.Core.Enumerations;
using SparkplugNet.VersionA.Data;

/// <summary>
/// A dynamic enumeration of known metrics, using the SparkplugNet VersionA component.
/// </summary>
#if SPARKPLUGNET_INTERNALS_VISIBLE
    public
#else
    internal
#endif
    class VersionADynamicKnownMetricStorage : DynamicKnownMetricStorage<KuraMetric>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="VersionADynamicKnownMetricStorage" /> class.
    /// </summary>
    /// <param name="knownMetrics">An enumeration of known metrics that are known ahead of time.</param>
    /// <param name="logger">A logger.</param>
    /// <param name="isApplication">A flag indicating if the storage is for an application.</param>
    public VersionADynamicKnownMetricStorage([NotNull] IEnumerable<KuraMetric> knownMetrics,
        ILogger<SparkplugBase<KuraMetric>.KnownMetricStorage>? logger, bool isApplication)
        : base(knownMetrics, logger, isApplication)
    {
    }

    /// <inheritdoc />
    public override IEnumerable<KuraMetric> FilterMetrics(IEnumerable<KuraMetric> metrics,
        string groupIdentifier, string edgeNodeIdentifier, string? deviceIdentifier,
        SparkplugMessageType sparkplugMessageType)
    {
        return metrics; // No filtering
    }
}
