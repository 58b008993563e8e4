using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// A structure that represents a Sparkplug device identification by Group ID, Edge Node Id, and Device ID.
    /// </summary>
    /// <ExceptionsOfProperties>
    /// <PropertyName>
    /// <see cref="ArgumentNullException" />
    /// </PropertyName>
    /// </ExceptionsOfProperties>
    /// <remarks>
    /// <para>
    /// This class derives from <see cref="SparkplugEdgeNodeDescriptor" />, and therefore also contains 
    /// the <see cref="SparkplugEdgeNodeDescriptor.GroupId" /> and <see cref="SparkplugEdgeNodeDescriptor.EdgeNodeId" />
    /// properties.
    /// </para>
    /// </remarks>
    [PublicAPI]
    [ExceptionContractAnnotation, ExceptionInfo]
    public class SparkplugDeviceDescriptor : SparkplugEdgeNodeDescriptor
    {
        /// <summary>
        /// Contains the default value of the <see cref="DeviceId" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this value, the <c>"#"</c> single-character string designates a wildcard value usable as a filter.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const string DefaultDeviceId = "#";

        /// <summary>
        /// Creates an instance with default values of all properties.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public SparkplugDeviceDescriptor()
            : this(DefaultDeviceId)
        {

        }

        /// <summary>
        /// The Device ID value.
        /// </summary>
        [NotNull]
        private string _deviceId = DefaultDeviceId;

        /// <summary>
        /// Creates an instance that is a copy of given existing descriptor instance.
        /// </summary>
        /// <param name="deviceDescriptor">The existing descriptor instance.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceDescriptor([NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)))
        {
            // The base constructor copies the Group ID and Edge Node ID, so only the Device ID is
            // added here. Strings are immutable, so later changes to the source descriptor do not
            // reach this copy.
            _deviceId = deviceDescriptor.DeviceId;
        }

        /// <summary>
        /// Creates an instance that is a copy of given Edge Node descriptor, with a default Device ID.
        /// </summary>
        /// <param name="edgeNodeDescriptor">The existing descriptor to take the Group ID and Edge Node ID from.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceDescriptor([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : base(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)))
        {
        }

        /// <summary>
        /// Creates an instance with given Device Group ID and default values for all other properties.
        /// </summary>
        /// <param name="groupId">The value of the <see cref="SparkplugEdgeNodeDescriptor.GroupId" />
        /// property.</param>
        [PublicAPI, NoExceptionFromAnyProperty]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceDescriptor([NotNull] string groupId)
            : this(Always.PassThroughNonNull(groupId, nameof(groupId)), DefaultEdgeNodeId)
        {
        }

        /// <summary>
        /// Creates an instance with given Group ID and Edge Node ID, and a default Device ID.
        /// </summary>
        /// <param name="groupId">The value of the <see cref="SparkplugEdgeNodeDescriptor.GroupId" />
        /// property.</param>
        /// <param name="edgeNodeId">The value of the <see cref="SparkplugEdgeNodeDescriptor.EdgeNodeId" />
        /// property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceDescriptor([NotNull] string groupId, [NotNull] string edgeNodeId)
            : base(Always.PassThroughNonNull(groupId, nameof(groupId)), Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)))
        {
        }

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="groupId">The value of the <see cref="SparkplugEdgeNodeDescriptor.GroupId" />
        /// property.</param>
        /// <param name="edgeNodeId">The value of the <see cref="SparkplugEdgeNodeDescriptor.EdgeNodeId" />
        /// property.</param>
        /// <param name="deviceId">The value of the <see cref="DeviceId" /> property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceDescriptor([NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
            : base(Always.PassThroughNonNull(groupId, nameof(groupId)), Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)))
        {
            // By this point the base constructor has already checked and stored the group and edge
            // node IDs, so a null device ID throws only after both of those have passed.
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            _deviceId = deviceId;
        }

        /// <summary>
        /// A SparkplugDeviceDescriptor instance that represents "null".
        /// </summary>
        [PublicAPI, NotNull, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public new static SparkplugDeviceDescriptor Null => new SparkplugDeviceDescriptor();

        /// <summary>
        /// The Device ID.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In the filters, the <c>"#"</c> single-character string designates a wildcard value.
        /// </para>
        /// </remarks>
        [PublicAPI, NotNull]
        [DefaultValue(DefaultDeviceId)]
        public string DeviceId
        {
            // Never returns null. A default instance holds "#", the wildcard.
            [ThrowsNothing]
            get { return _deviceId; }
            // Null is rejected. Any other string, including empty, is stored unchanged.
            [Throws(typeof(ArgumentNullException))]
            set { _deviceId = Always.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>
        /// Determines whether the filter matches given topic components.
        /// </summary>
        /// <param name="groupId">The Group ID to match.</param>
        /// <param name="edgeNodeId">The Edge Node ID to match.</param>
        /// <param name="deviceId">The Device ID to match.</param>
        /// <remarks>
        /// <para>
        /// The method does single-level wildcard comparison, i.e. <c>"#"</c> designates a wildcard value.
        /// </para>
        /// </remarks>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public bool Match([NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
        {
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));

            // Group and Edge Node are tested first and short-circuit, so the device filter is
            // evaluated only when both of them match. DeviceId is the filter and the argument is
            // the value under test; a DeviceId of "#" accepts any device.
            return Match(groupId, edgeNodeId)
                && MqttUtilities.MatchTopicFilter(deviceId, DeviceId);
        }

        /// <summary>
        /// Returns the string representation of this object.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public override string ToString()
        {
            // Extends the base text. Group "G1", node "N1" and device "D1" give "G1, N1, D1", and
            // a default instance gives "#, #, #".
            return base.ToString() + ", " + DeviceId;
        }
    }
}
