using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.OperationModel;

using BriviNex.EasySparkplug.OperationModel;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
  /// <summary>
  /// Provides data for the <tt>MetricNotification</tt> event.
  /// </summary>
  /// <exception cref="ThrowsNothingAttribute">
  /// Getter and setter of any property do not throw.
  /// </exception>
  [ExceptionContractAnnotation(true)]
  public class EasySparkplugMetricNotificationEventArgs : EasySparkplugNotificationEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="arguments">Arguments for the subscription. Cannot be <c>null</c>.</param>
    /// <param name="componentTypes">Types of components that lead to the notification.</param>
    /// <param name="notificationType">Notification type.</param>
    /// <param name="systemDescriptor">Sparkplug system descriptor.</param>
    /// <param name="groupId">Sparkplug Group Id.</param>
    /// <param name="edgeNodeId">Sparkplug Edge Node Id.</param>
    /// <param name="deviceId">Sparkplug Device Id.</param>
    /// <param name="metricName">Sparkplug Metric Name.</param>
    /// <exception cref="ThrowsNothingAttribute">
    /// Method does not throw under any circumstances.
    /// </exception>
    [ThrowsNothing]
    public EasySparkplugMetricNotificationEventArgs([NotNull] EasySparkplugMetricSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)
      : this(arguments.PassThroughNonNull("arguments"), componentTypes, notificationType,
        systemDescriptor.PassThroughNonNull("systemDescriptor"),
        groupId.PassThroughNonNull("groupId"), edgeNodeId.PassThroughNonNull("edgeNodeId"),
        deviceId.PassThroughNonNull("deviceId"), metricName.PassThroughNonNull("metricName"),
        OperationResult.Success)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="arguments">Arguments for the subscription. Cannot be <c>null</c>.</param>
    /// <param name="componentTypes">Types of components that lead to the notification.</param>
    /// <param name="notificationType">Notification type.</param>
    /// <param name="systemDescriptor">Sparkplug system descriptor.</param>
    /// <param name="groupId">Sparkplug Group Id.</param>
    /// <param name="edgeNodeId">Sparkplug Edge Node Id.</param>
    /// <param name="deviceId">Sparkplug Device Id.</param>
    /// <param name="metricName">Sparkplug Metric Name.</param>
    /// <param name="operationResult">Result of the operation. Cannot be <c>null</c>.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="arguments"/> is <c>null</c>.</pr>
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// <pr><paramref name="operationResult"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public EasySparkplugMetricNotificationEventArgs([NotNull] EasySparkplugMetricSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [NotNull] OperationResult operationResult)
      : this(arguments.PassThroughNonNull("arguments"), componentTypes, notificationType,
        systemDescriptor, groupId, edgeNodeId, deviceId, metricName,
        operationResult, null, null)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="arguments">Arguments for the subscription. Cannot be <c>null</c>.</param>
    /// <param name="componentTypes">Types of components that lead to the notification.</param>
    /// <param name="notificationType">Notification type.</param>
    /// <param name="systemDescriptor">Sparkplug system descriptor.</param>
    /// <param name="groupId">Sparkplug Group Id.</param>
    /// <param name="edgeNodeId">Sparkplug Edge Node Id.</param>
    /// <param name="deviceId">Sparkplug Device Id.</param>
    /// <param name="metricName">Sparkplug Metric Name.</param>
    /// <param name="metadata">Sparkplug metric metadata. Can be <c>null</c>.</param>
    /// <param name="metricData">Sparkplug metric data. Can be <c>null</c>.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="arguments"/> is <c>null</c>.</pr>
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public EasySparkplugMetricNotificationEventArgs([NotNull] EasySparkplugMetricSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [CanBeNull] SparkplugMetadata metadata,
        [CanBeNull] SparkplugMetricData metricData)
      : this(arguments.PassThroughNonNull("arguments"), componentTypes, notificationType,
        systemDescriptor.PassThroughNonNull("systemDescriptor"),
        groupId.PassThroughNonNull("groupId"), edgeNodeId.PassThroughNonNull("edgeNodeId"),
        deviceId.PassThroughNonNull("deviceId"), metricName.PassThroughNonNull("metricName"),
        OperationResult.Success, metadata, metricData)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="arguments">Arguments for the subscription. Cannot be <c>null</c>.</param>
    /// <param name="componentTypes">Types of components that lead to the notification.</param>
    /// <param name="notificationType">Notification type.</param>
    /// <param name="systemDescriptor">Sparkplug system descriptor.</param>
    /// <param name="groupId">Sparkplug Group Id.</param>
    /// <param name="edgeNodeId">Sparkplug Edge Node Id.</param>
    /// <param name="deviceId">Sparkplug Device Id.</param>
    /// <param name="metricName">Sparkplug Metric Name.</param>
    /// <param name="operationResult">Result of the operation. Cannot be <c>null</c>.</param>
    /// <param name="metadata">Sparkplug metric metadata. Can be <c>null</c>.</param>
    /// <param name="metricData">Sparkplug metric data. Can be <c>null</c>.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="arguments"/> is <c>null</c>.</pr>
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// <pr><paramref name="operationResult"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public EasySparkplugMetricNotificationEventArgs([NotNull] EasySparkplugMetricSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [NotNull] OperationResult operationResult,
        [CanBeNull] SparkplugMetadata metadata, [CanBeNull] SparkplugMetricData metricData)
      : base(componentTypes, notificationType, systemDescriptor.PassThroughNonNull("systemDescriptor"),
        groupId.PassThroughNonNull("groupId"), edgeNodeId.PassThroughNonNull("edgeNodeId"),
        deviceId.PassThroughNonNull("deviceId"), metricName.PassThroughNonNull("metricName"),
        operationResult.PassThroughNonNull("operationResult"))
    {
      // The chained constructors already validate every argument through PassThroughNonNull; this
      // check keeps the rule in force for this constructor, which is the only one that calls the
      // base constructor directly.
      arguments.RequiresNotNull("arguments");
      // The field is not null from here on, which backs the NotNull contract on the Arguments
      // getter.
      _arguments = arguments;
      // Metadata and MetricData stay null when the shorter constructors are used, since those pass
      // null for both.
      Metadata = metadata;
      // Both references are stored as given, with no copy, so the caller and this object share one
      // instance.
      MetricData = metricData;
    }

    /// <summary>
    /// Arguments for the subscription. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public EasySparkplugMetricSubscriptionArguments Arguments
    {
      // The getter never returns null, because the constructor and the setter both refuse null.
      [ThrowsNothing]
      get { return _arguments; }
      // A null value throws ArgumentNullException before the field is assigned, so the previous
      // arguments stay in place.
      [Throws(typeof(ArgumentNullException))]
      set { _arguments = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// The Sparkplug metric data. Can be <c>null</c>.
    /// </summary>
    [CanBeNull]
    [ThrowsNothing]
    public SparkplugMetricData MetricData { get; set; }

    /// <summary>
    /// The Sparkplug metric metadata. Can be <c>null</c>.
    /// </summary>
    [CanBeNull]
    [ThrowsNothing]
    public SparkplugMetadata Metadata { get; set; }

    /// <summary>
    /// Returns a string representation of itself.
    /// </summary>
    /// <returns>String representation of this object.</returns>
    [ThrowsNothing]
    public override string ToString()
    {
      // The base text already holds the address, the component types and the notification type,
      // and it holds the operation result only when the operation failed.
      var result = base.ToString();
      // Metric data is appended only when present, so a notification without data prints just the
      // base text.
      if (MetricData != null)
      {
        // For example, a base text of "X(g, n) T" and data D gives "X(g, n) T; D".
        return string.Format("{0}; {1}", result, MetricData);
      }
      return result;
    }

    /// <summary>
    /// Returns the address elements of this notification.
    /// </summary>
    /// <returns>Array of strings, each representing one address element.</returns>
    [ThrowsNothing]
    protected override IEnumerable<string> GetAddressElements()
    {
      // An empty metric name adds no element, so the address never ends with an empty trailing
      // part.
      if (!string.IsNullOrEmpty(MetricName))
      {
        // The metric name is always the last element, after the group, the edge node and, when the
        // Device flag is set, the device.
        return base.GetAddressElements().AppendOne(MetricName);
      }

      // A null metric name cannot reach this point because the field never holds null, so only an
      // empty string takes this path.
      return base.GetAddressElements();
    }

    #region Private fields

    /// <summary>
    /// Only the constructor and the Arguments setter assign this field, and both refuse null.
    /// </summary>
    [NotNull]
    private EasySparkplugMetricSubscriptionArguments _arguments;

    #endregion
  }
}
