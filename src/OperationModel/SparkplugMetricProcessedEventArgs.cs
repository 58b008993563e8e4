using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
  /// <summary>
  /// Provides data for a metric event.
  /// </summary>
  /// <exception cref="ThrowsNothingAttribute">
  /// Getter and setter of any property do not throw.
  /// </exception>
  [ExceptionContractAnnotation(true)]
  public class SparkplugMetricProcessedEventArgs : SparkplugProducerProcessedEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="edgeNode">The EDge Node object reporting the data.</param>
    /// <param name="device">The Device object reporting the data.</param>
    /// <param name="metric">The metric containing the data.</param>
    /// <exception cref="ThrowsNothingAttribute">
    /// Method does not throw under any circumstances.
    /// </exception>
    [ThrowsNothing]
    public SparkplugMetricProcessedEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode,
        [CanBeNull] SparkplugDevice device, [NotNull] SparkplugMetric metric)
      : base(edgeNode.PassThroughNonNull("edgeNode"), device)
    {
      // The base constructor has already checked edgeNode; device may be null, because the data
      // can come from the edge node itself.
      metric.RequiresNotNull("metric");
      // The metric is stored as given, and the property has no setter, so it stays fixed for the
      // life of the event.
      Metric = metric;
    }

    /// <summary>
    /// Gets the metric which caused this event. Cannot be <c>null</c>.
    /// </summary>
    [NotNull]
    [ThrowsNothing]
    public SparkplugMetric Metric { get; }
  }
}
