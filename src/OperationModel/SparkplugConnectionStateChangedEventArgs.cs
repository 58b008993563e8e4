using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.EasySparkplug.OperationModel;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
  /// <summary>
  /// Provides data for the <tt>StateChanged</tt> events on Sparkplug objects like <see cref="EasySparkplugClient"/>.
  /// </summary>
  /// <exception cref="ThrowsNothingAttribute">
  /// Getter and setter of any property do not throw.
  /// </exception>
  [ExceptionContractAnnotation(true)]
  public class SparkplugConnectionStateChangedEventArgs : ConnectedConditionChangedEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    [ThrowsNothing]
    public SparkplugConnectionStateChangedEventArgs()
    {
      // A fresh descriptor keeps BrokerDescriptor not null even when this constructor takes no
      // arguments.
      _brokerDescriptor = new SparkplugBrokerDescriptor();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="connectedCondition">Connection condition after the change.</param>
    /// <param name="statistics">Instance of a <see cref="ConnectedConditionStatistics"/> class.</param>
    /// <param name="brokerDescriptor">Instance of a <see cref="SparkplugBrokerDescriptor"/> class.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="statistics"/> is <c>null</c>.</pr>
    /// <pr><paramref name="brokerDescriptor"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public SparkplugConnectionStateChangedEventArgs([NotNull] ConnectedCondition connectedCondition,
        [NotNull] ConnectedConditionStatistics statistics, [NotNull] SparkplugBrokerDescriptor brokerDescriptor)
      : base(connectedCondition.PassThroughNonNull("connectedCondition"), statistics.PassThroughNonNull("statistics"))
    {
      // The base constructor has already validated the condition and the statistics before this
      // check runs.
      brokerDescriptor.RequiresNotNull("brokerDescriptor");
      // The descriptor is stored as given and shared with the caller.
      _brokerDescriptor = brokerDescriptor;
    }

    /// <summary>
    /// The broker descriptor. Cannot be <c>null</c>.
    /// </summary>
    [NotNull]
    public SparkplugBrokerDescriptor BrokerDescriptor
    {
      [ThrowsNothing]
      get { return _brokerDescriptor; }
      // A null value throws before assignment, so ToString can always format the descriptor.
      [Throws(typeof(ArgumentNullException))]
      set { _brokerDescriptor = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Returns a string representation of itself.
    /// </summary>
    /// <returns>String representation of this object.</returns>
    [NotNull]
    [ThrowsNothing]
    public override string ToString()
    {
      // The doubled braces print literal braces; for example, descriptor B and base text S give
      // "{B} S".
      return string.Format("{{{0}}} {1}", BrokerDescriptor, base.ToString());
    }

    #region Private fields

    [NotNull]
    private SparkplugBrokerDescriptor _brokerDescriptor;

    #endregion
  }
}
