// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.Core.Interfaces
{
    /// <summary>
    /// The common part of Sparkplug A and B metrics.
    /// </summary>
    public interface IMetric
    {
        /// <summary>The metric name, or null when the metric is sent by alias only.</summary>
        string? Name { get; }

        /// <summary>The metric value, or null.</summary>
        object? Value { get; }
    }
}
