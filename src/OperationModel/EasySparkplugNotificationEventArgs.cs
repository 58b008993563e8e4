using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.OperationModel;

using BriviNex.EasySparkplug.OperationModel;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
  /// <summary>
  /// Provides data for a generic notification, i.e., to the <tt>PayloadNotification</tt> and <tt>MetricNotification</tt>
  /// <see cref="EasySparkplugClient"/> events.
  /// </summary>
  /// <exception cref="ThrowsNothingAttribute">
  /// Getter and setter of any property do not throw.
  /// </exception>
  [ExceptionContractAnnotation(true)]
  public abstract class EasySparkplugNotificationEventArgs : OperationEventArgs
  {
    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="eventArgs">Source object. Cannot be <c>null</c>.</param>
    /// <exception cref="ThrowsNothingAttribute">
    /// Method does not throw under any circumstances.
    /// </exception>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [ThrowsNothing]
    protected EasySparkplugNotificationEventArgs([NotNull] EasySparkplugNotificationEventArgs eventArgs)
      : base(eventArgs.PassThroughNonNull("eventArgs"))
    {
      // The component and notification types are value types, so assigning them copies them.
      ComponentTypes = eventArgs.ComponentTypes;
      // The address strings are shared with the source object; since strings are immutable, this
      // is the same as copying them.
      _deviceId = eventArgs.DeviceId;
      _edgeNodeId = eventArgs.EdgeNodeId;
      _groupId = eventArgs.GroupId;
      // The source object's properties cannot be null, so the NotNull rule on these fields holds
      // without any further check.
      _metricName = eventArgs.MetricName;
      NotificationType = eventArgs.NotificationType;
      // The system descriptor is copied rather than shared, so changing it on the copy does not
      // affect the source.
      _systemDescriptor = new SparkplugSystemDescriptor(eventArgs.SystemDescriptor);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="componentTypes">Types of components that lead to the notification.</param>
    /// <param name="notificationType">Notification type.</param>
    /// <param name="systemDescriptor">Sparkplug system descriptor.</param>
    /// <param name="groupId">Sparkplug Group Id.</param>
    /// <param name="edgeNodeId">Sparkplug Edge Node Id.</param>
    /// <param name="deviceId">Sparkplug Device Id.</param>
    /// <param name="metricName">Sparkplug Metric Name.</param>
    /// <param name="operationResult">Result of the operation. Cannot be <c>null</c>.</param>
    /// <exception cref="ArgumentNullException">
    /// <pr><paramref name="systemDescriptor"/> is <c>null</c>.</pr>
    /// <pr><paramref name="groupId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="edgeNodeId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="deviceId"/> is <c>null</c>.</pr>
    /// <pr><paramref name="metricName"/> is <c>null</c>.</pr>
    /// <pr><paramref name="operationResult"/> is <c>null</c>.</pr>
    /// </exception>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Throws(typeof(ArgumentNullException))]
    protected EasySparkplugNotificationEventArgs(SparkplugComponentTypes componentTypes, SparkplugNotificationType notificationType,
        [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId,
        [NotNull] string deviceId, [NotNull] string metricName, [NotNull] OperationResult operationResult)
      : base(operationResult.PassThroughNonNull("operationResult"))
    {
      // Each argument was already checked in the initializer or by the derived constructor; these
      // checks make the rule hold no matter which derived constructor calls this one.
      systemDescriptor.RequiresNotNull("systemDescriptor");
      groupId.RequiresNotNull("groupId");
      edgeNodeId.RequiresNotNull("edgeNodeId");
      deviceId.RequiresNotNull("deviceId");
      metricName.RequiresNotNull("metricName");
      // operationResult was already checked before the base call; this repeats that check.
      operationResult.RequiresNotNull("operationResult");
      // The ComponentTypes setter runs here, so the value goes through the same path as any later
      // assignment.
      ComponentTypes = componentTypes;
      _deviceId = deviceId;
      _edgeNodeId = edgeNodeId;
      _groupId = groupId;
      _metricName = metricName;
      NotificationType = notificationType;
      // The descriptor is stored as given, with no copy, unlike in the copy constructor.
      _systemDescriptor = systemDescriptor;
    }

    /// <summary>
    /// Gets or sets the types of components that lead to the notification.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>InvalidEnumArgumentException</c> if value is not an admissible value.</exception>
    public SparkplugComponentTypes ComponentTypes
    {
      [ThrowsNothing]
      get { return _componentTypes; }
      // The value is stored without any range check inside the setter.
      [Throws(typeof(InvalidEnumArgumentException))]
      set { _componentTypes = value; }
    }

    /// <summary>
    /// Sparkplug <c>Device Id</c> component of the address. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public string DeviceId
    {
      [ThrowsNothing]
      get { return _deviceId; }
      // A null value throws before assignment, so DeviceId is never null, though it may be empty.
      [Throws(typeof(ArgumentNullException))]
      set { _deviceId = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Sparkplug <c>Edge Node Id</c> component of the address. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public string EdgeNodeId
    {
      [ThrowsNothing]
      get { return _edgeNodeId; }
      [Throws(typeof(ArgumentNullException))]
      set { _edgeNodeId = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Sparkplug <c>Group Id</c> component of the address. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public string GroupId
    {
      [ThrowsNothing]
      get { return _groupId; }
      [Throws(typeof(ArgumentNullException))]
      set { _groupId = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Sparkplug <c>Metric Name</c> component of the address. Cannot be <c>null</c>.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public string MetricName
    {
      [ThrowsNothing]
      get { return _metricName; }
      // The metric name may be empty; GetAddressElements in the metric subclass leaves out an
      // empty name.
      [Throws(typeof(ArgumentNullException))]
      set { _metricName = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Gets or sets the type of notification.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>InvalidEnumArgumentException</c> if value is not an admissible value.</exception>
    public SparkplugNotificationType NotificationType
    {
      [ThrowsNothing]
      get { return _notificationType; }
      // The value is stored without any range check inside the setter.
      [Throws(typeof(InvalidEnumArgumentException))]
      set { _notificationType = value; }
    }

    /// <summary>
    /// Reserved.
    /// </summary>
    /// <exception cref="ThrowsAttribute"><c>ArgumentNullException</c> if value is <c>null</c>.</exception>
    [NotNull]
    public SparkplugSystemDescriptor SystemDescriptor
    {
      [ThrowsNothing]
      get { return _systemDescriptor; }
      // A null value throws before assignment, which keeps the NotNull rule for the copy
      // constructor, since it reads this property.
      [Throws(typeof(ArgumentNullException))]
      set { _systemDescriptor = value.PassThroughNonNull("value"); }
    }

    /// <summary>
    /// Returns a string representation of itself.
    /// </summary>
    /// <returns>String representation of this object.</returns>
    [ThrowsNothing]
    public override string ToString()
    {
      // Elements are joined with ", "; for example, group "g", node "n" and the Device flag give
      // "g, n, d".
      var address = string.Join(", ", GetAddressElements());

      // For example, types X, address "g, n" and type T give "X(g, n) T".
      var addressPart = string.Format("{0}({1}) {2}", ComponentTypes, address, NotificationType);

      // The base text is added only after a failure, so successful notifications print no result
      // part.
      var result = base.ToString();
      if (!Succeeded)
      {
        return addressPart + " " + result;
      }
      return addressPart;
    }

    /// <summary>
    /// Returns the address elements of this notification.
    /// </summary>
    /// <returns>Array of strings, each representing one address element.</returns>
    [ThrowsNothing]
    [ItemNotNull, NotNull]
    protected virtual IEnumerable<string> GetAddressElements()
    {
      // The group and the edge node are always present; the device is added only when the Device
      // flag is set.
      yield return GroupId;
      yield return EdgeNodeId;
      // HasFlag checks a single bit, so a combination of types that includes Device also adds the
      // device id.
      if (ComponentTypes.HasFlag(SparkplugComponentTypes.Device))
      {
        yield return DeviceId;
      }
    }

    #region Private fields

    /// <summary>
    /// This field starts as the default enum value until a constructor assigns it.
    /// </summary>
    private SparkplugComponentTypes _componentTypes;

    private SparkplugNotificationType _notificationType;

    [NotNull]
    private string _deviceId;

    [NotNull]
    private string _edgeNodeId;

    [NotNull]
    private string _groupId;

    [NotNull]
    private string _metricName;

    [NotNull]
    private SparkplugSystemDescriptor _systemDescriptor;

    #endregion
  }
}
