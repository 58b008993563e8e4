using System;
using System.Diagnostics;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Testing;
using BriviNex.EasySparkplug.OperationModel;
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
  public class SparkplugMetricReadEventArgs : SparkplugMetricProcessedEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="edgeNode">The Edge Node object reporting the data.</param>
    /// <param name="device">The Device object reporting the data.</param>
    /// <param name="metric">The metric containing the data.</param>
    /// <exception cref="ThrowsNothingAttribute">
    /// Method does not throw under any circumstances.
    /// </exception>
    [ThrowsNothing]
    public SparkplugMetricReadEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode,
        [CanBeNull] SparkplugDevice device, [NotNull] SparkplugMetric metric)
      : base(edgeNode, device, metric)
    {
    }

    /// <summary>
    /// Gets and sets the result that shall be returned to the caller. Cannot be <c>null</c>.
    /// </summary>
    /// <remarks>
    /// The property initial value is new <tt>SparkplugData()</tt>; to actually deliver a result, set the
    /// <see cref="OperationEventArgs.Handled"/> to true or use the
    /// <see cref="HandleAndReturn"/> Method.
    /// </remarks>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [InvalidValue(null, typeof(ArgumentNullException))]
    [NotNull]
    public SparkplugData Result
    {
      // The getter never returns null; before any assignment it returns the default empty
      // SparkplugData.
      [ThrowsNothing]
      get { return _result; }
      // A null value throws ArgumentNullException before assignment, so the previous result stays
      // in place.
      [Throws(typeof(ArgumentNullException))]
      set { _result = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Returns the specified metric data.
    /// </summary>
    /// <param name="data">The data to be returned.</param>
    /// <remarks>
    /// This is a shortcut for setting the <see cref="Result"/> and <see cref="OperationEventArgs.Handled"/> properties.
    /// </remarks>
    /// <exception cref="ThrowsNothingAttribute">Method does not throw under any circumstances.</exception>
    [ThrowsNothing]
    public void HandleAndReturn([NotNull] SparkplugData data)
    {
      // This check runs first, so a null argument leaves both Result and Handled unchanged.
      data.RequiresNotNull("data");
      // The result is set before Handled, so once Handled reads true, the result is already in
      // place.
      Result = data;
      Handled = true;
    }

    #region Private fields

    /// <summary>
    /// The initializer runs before the constructor body, so Result is never null, even if a handler
    /// never sets it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [NotNull]
    private SparkplugData _result = new SparkplugData();

    #endregion
  }
}
