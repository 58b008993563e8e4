using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.OperationModel;

using BriviNex.EasySparkplug.OperationModel;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
  /// <summary>
  /// Provides data for the <tt>PayloadNotification</tt> event.
  /// </summary>
  /// <exception cref="ThrowsNothingAttribute">
  /// Getter and setter of any property do not throw.
  /// </exception>
  [ExceptionContractAnnotation(true)]
  public class EasySparkplugPayloadNotificationEventArgs : EasySparkplugNotificationEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="eventArgs">Source object. Cannot be <c>null</c>.</param>
    /// <exception cref="ThrowsNothingAttribute">
    /// Method does not throw under any circumstances.
    /// </exception>
    [ThrowsNothing]
    public EasySparkplugPayloadNotificationEventArgs([NotNull] EasySparkplugPayloadNotificationEventArgs eventArgs)
      : base(eventArgs.PassThroughNonNull("eventArgs"))
    {
      // The arguments are copied rather than shared, so changes made through the copy do not reach
      // the source.
      _arguments = new EasySparkplugPayloadSubscriptionArguments(eventArgs.Arguments);
      // A null payload stays null; a non-null payload is copied so the two objects do not share
      // it.
      Payload = (eventArgs.Payload == null) ? null : new SparkplugPayload(eventArgs.Payload);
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
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="arguments"/> is <c>null</c>.</pr>
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public EasySparkplugPayloadNotificationEventArgs([NotNull] EasySparkplugPayloadSubscriptionArguments arguments,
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
    public EasySparkplugPayloadNotificationEventArgs([NotNull] EasySparkplugPayloadSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [NotNull] OperationResult operationResult)
      : this(arguments.PassThroughNonNull("arguments"), componentTypes, notificationType,
        systemDescriptor, groupId, edgeNodeId, deviceId, metricName,
        operationResult, null)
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
    /// <param name="payload">Sparkplug payload. Can be <c>null</c>.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="arguments"/> is <c>null</c>.</pr>
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// </exception>
    [Throws(typeof(ArgumentNullException))]
    public EasySparkplugPayloadNotificationEventArgs([NotNull] EasySparkplugPayloadSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [CanBeNull] SparkplugPayload payload)
      : this(arguments.PassThroughNonNull("arguments"), componentTypes, notificationType,
        systemDescriptor.PassThroughNonNull("systemDescriptor"),
        groupId.PassThroughNonNull("groupId"), edgeNodeId.PassThroughNonNull("edgeNodeId"),
        deviceId.PassThroughNonNull("deviceId"), metricName.PassThroughNonNull("metricName"),
        OperationResult.Success, payload)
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
    /// <param name="payload">Sparkplug payload. Can be <c>null</c>.</param>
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
    public EasySparkplugPayloadNotificationEventArgs([NotNull] EasySparkplugPayloadSubscriptionArguments arguments,
        SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId,
        [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
        [NotNull] OperationResult operationResult, [CanBeNull] SparkplugPayload payload)
      : base(componentTypes, notificationType, systemDescriptor.PassThroughNonNull("systemDescriptor"),
        groupId.PassThroughNonNull("groupId"), edgeNodeId.PassThroughNonNull("edgeNodeId"),
        deviceId.PassThroughNonNull("deviceId"), metricName.PassThroughNonNull("metricName"),
        operationResult.PassThroughNonNull("operationResult"))
    {
      // The chained constructors already validate through PassThroughNonNull; this check covers a
      // direct call to the most complete constructor.
      arguments.RequiresNotNull("arguments");
      // The field is not null from here on, which backs the NotNull contract on the Arguments
      // getter.
      _arguments = arguments;
      // Payload stays null when the shorter constructors pass null, and it is stored as given,
      // with no copy.
      Payload = payload;
    }

    /// <summary>
    /// Arguments for the subscription. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public EasySparkplugPayloadSubscriptionArguments Arguments
    {
      // The getter never returns null, because the constructor and the setter both refuse null.
      [ThrowsNothing]
      get { return _arguments; }
      // A null value throws ArgumentNullException before assignment, so the previous arguments
      // stay in place.
      [Throws(typeof(ArgumentNullException))]
      set { _arguments = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// The Sparkplug payload. Can be <c>null</c>.
    /// </summary>
    [CanBeNull]
    [ThrowsNothing]
    public SparkplugPayload Payload { get; set; }

    /// <summary>
    /// Returns a string representation of itself.
    /// </summary>
    /// <returns>String representation of this object.</returns>
    [ThrowsNothing]
    public override string ToString()
    {
      // The base text already holds the address, the component types and the notification type,
      // and it holds the result only on failure.
      var result = base.ToString();
      // The payload is appended only when present, so a notification without a payload prints just
      // the base text.
      if (Payload != null)
      {
        // For example, a base text of "X(g, n) T" and payload P gives "X(g, n) T; P".
        return string.Format("{0}; {1}", result, Payload);
      }
      return result;
    }

    #region Private fields

    /// <summary>
    /// Only the constructors and the Arguments setter assign this field, and each refuses null or
    /// copies a value that is not null.
    /// </summary>
    [NotNull]
    private EasySparkplugPayloadSubscriptionArguments _arguments;

    #endregion
  }
}
