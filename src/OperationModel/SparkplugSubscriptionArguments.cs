using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Represents arguments for various Sparkplug subscription-related operations.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugSubscriptionArguments : SparkplugArguments
    {
        #region Public Defaults

        /// <summary>
        /// Default value for the <see cref="AllowUnknownMetrics"/> property.
        /// </summary>
        public const bool DefaultAllowUnknownMetrics = true;

        /// <summary>
        /// Default value for the <see cref="ComponentTypes"/> property.
        /// </summary>
        public const SparkplugComponentTypes DefaultComponentTypes = SparkplugComponentTypes.Any;

        #endregion

        #region Backup Data

        /// <summary>
        /// Starts as Any, matching DefaultComponentTypes, so that by default the subscription does
        /// not restrict the component type.
        /// </summary>
        private SparkplugComponentTypes _componentTypes = SparkplugComponentTypes.Any;

        #endregion


        /// <summary>
        /// Gets or sets a value indicating whether exchange of messages initiated by unknown metric should be still allowed.
        /// </summary>
        [DefaultValue(true)]
        [ThrowsNothing]
        public bool AllowUnknownMetrics { get; set; } = true;

        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the structure, with default values of its properties.
        /// </summary>
        [ThrowsNothing]
        public SparkplugSubscriptionArguments()
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug device, with component types set to device.
        /// </summary>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments(
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)

            : this(SparkplugComponentTypes.Device, SparkplugHostDescriptor.Null,
                deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId,
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug edge node, with component types set to edge node.
        /// </summary>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments(
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)

            : this(SparkplugComponentTypes.EdgeNode, SparkplugHostDescriptor.Null,
                edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty,
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug device, with component types set to device.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName)

            : this(SparkplugComponentTypes.Device, hostDescriptor,
                deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId,
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug edge node, with component types set to edge node.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName)

            : this(SparkplugComponentTypes.EdgeNode, hostDescriptor,
                edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty,
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugSubscriptionArguments"/> structure.
        /// </summary>
        /// <param name="arguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments([NotNull] SparkplugSubscriptionArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // The base copies the descriptor fields. These two settings belong to this class and
            // must be copied here to survive cloning through derived copy constructors.
            AllowUnknownMetrics = arguments.AllowUnknownMetrics;
            ComponentTypes = arguments.ComponentTypes;
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified component types.
        /// </summary>
        /// <param name="componentTypes">Which types of Sparkplug components to support.</param>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="groupId">The group ID (if not applicable, use '#')</param>
        /// <param name="edgeNodeId">The edge node ID (if not applicable, use '#')</param>
        /// <param name="deviceId">The device ID (if not applicable, use '#').</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSubscriptionArguments(
            SparkplugComponentTypes componentTypes, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
            [NotNull] string metricName)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(groupId, nameof(groupId)),
                Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Always.PassThroughNonNull(deviceId, nameof(deviceId)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            // Assigned through the property after the base constructor has stored the descriptor
            // fields and metric name.
            ComponentTypes = componentTypes;
        }

        #endregion


        /// <summary>
        /// Gets or sets the types of component to which the subscription can connect.
        /// </summary>
        [DefaultValue(SparkplugComponentTypes.Any)]
        public SparkplugComponentTypes ComponentTypes
        {
            // Returns the stored set of component types.
            [ThrowsNothing] get { return _componentTypes; }

            [Throws(typeof(InvalidEnumArgumentException))]
            set
            {
                // Stores the value as given.
                _componentTypes = value;
            }
        }


        /// <summary>
        /// Matches the component type and the IDs only, without the metric name. The overload below
        /// calls this first.
        /// </summary>
        [ThrowsNothing]
        internal bool Match(
            SparkplugComponentTypes componentType,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
        {
            // ComponentTypes is used as a set of flags. For example, with ComponentTypes set to
            // Device and an incoming EdgeNode, the AND gives 0 and there is no match. Only a
            // selected type passes this step.
            if ((componentType & ComponentTypes) == 0)
                return false;

            // The incoming componentType must be a single type. A combined value can pass the flag
            // test above but still falls to default here and fails.
            switch (componentType)
            {
                case SparkplugComponentTypes.EdgeNode:
                    // For an edge node only the group and edge node IDs are compared, and deviceId
                    // is ignored.
                    return EdgeNodeDescriptor.Match(groupId, edgeNodeId);

                case SparkplugComponentTypes.Device:
                    // For a device, all three IDs must match the device descriptor.
                    return DeviceDescriptor.Match(groupId, edgeNodeId, deviceId);

                default:
                    // Any other component type never matches.
                    return false;
            }
        }
        
        /// <summary>
        /// Determines whether Sparkplug descriptor match.
        /// </summary>
        /// <param name="componentType">Type of Sparkplug component selector.</param>
        /// <param name="groupId">Group ID within Sparkplug descriptor.</param>
        /// <param name="edgeNodeId">Edge node ID  within Sparkplug descriptor.</param>
        /// <param name="deviceId">Device ID within Sparkplug descriptor.</param>
        /// <param name="metricName">Metric name within Sparkplug descriptor.</param>
        [ThrowsNothing]
        internal bool Match(
            SparkplugComponentTypes componentType,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)
        {
            // The IDs are checked first, and the metric name only when they match. The incoming
            // name is passed as the topic and the stored MetricName as the filter, so "#" in
            // MetricName selects every metric. Swapping the arguments would change which side may
            // hold wildcards.
            if (!Match(componentType, groupId, edgeNodeId, deviceId))
                return false;

            // Handle wildcard pattern in metric name
            return MqttUtilities.MatchTopicFilter(metricName, MetricName);
        }
    }
}
