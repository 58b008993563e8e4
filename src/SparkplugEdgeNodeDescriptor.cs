using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// A structure that represents a Sparkplug Edge Node identification by Group ID and Edge Node ID.
    /// </summary>
    /// <ExceptionsOfProperties>
    /// <PropertyName>
    /// <see cref="ArgumentNullException" />
    /// </PropertyName>
    /// </ExceptionsOfProperties>
    [PublicAPI]
    [ExceptionContractAnnotation, ExceptionInfo]
    public class SparkplugEdgeNodeDescriptor : Info
    {
        /// <summary>
        /// Contains the default value of the <see cref="EdgeNodeId" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this value, the <c>"#"</c> single-character string designates a wildcard value usable as a filter.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const string DefaultEdgeNodeId = "#";

        /// <summary>
        /// Contains the default value of the <see cref="GroupId" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this value, the <c>"#"</c> single-character string designates a wildcard value usable as a filter.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const string DefaultGroupId = "#";

        /// <summary>
        /// The Edge Node ID value.
        /// </summary>
        [NotNull]
        private string _edgeNodeId = DefaultEdgeNodeId;

        /// <summary>
        /// The Group ID value.
        /// </summary>
        [NotNull]
        private string _groupId = DefaultGroupId;

        /// <summary>
        /// Creates an instance with default values of all properties.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public SparkplugEdgeNodeDescriptor()
        {
        }

        /// <summary>
        /// Creates an instance that is a copy of given Edge Node descriptor.
        /// </summary>
        /// <param name="edgeNodeDescriptor">The descriptor to take the Group ID and Edge Node ID properties from.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugEdgeNodeDescriptor([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : this(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)).GroupId,
                Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)).EdgeNodeId)
        {
        }

        /// <summary>
        /// Creates an instance with given Device Group ID and default values for all other properties.
        /// </summary>
        /// <param name="groupId">The value of the <see cref="GroupId" /> property.</param>
        [PublicAPI, NoExceptionFromAnyProperty]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugEdgeNodeDescriptor([NotNull] string groupId)
        {
            // Only the group is assigned here. The Edge Node ID keeps its field initializer, the
            // "#" wildcard.
            Always.RequiresNotNull(groupId, nameof(groupId));

            _groupId = groupId;
        }

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="groupId">The value of the <see cref="GroupId" /> property.</param>
        /// <param name="edgeNodeId">The value of the <see cref="EdgeNodeId" /> property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugEdgeNodeDescriptor([NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            // Both arguments are checked before either field is written, so a null argument never
            // leaves a partly set instance.
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            _edgeNodeId = edgeNodeId;
            _groupId = groupId;
        }

        /// <summary>
        /// A SparkplugEdgeNodeDescriptor instance that represents "null".
        /// </summary>
        [PublicAPI, NotNull, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public static SparkplugEdgeNodeDescriptor Null
        {
            // A new instance is built on every access, so a caller that changes the returned
            // object does not affect later callers. Both of its IDs are "#", so it matches any
            // group and edge node.
            get { return new SparkplugEdgeNodeDescriptor(); }
        }

        /// <summary>
        /// The Edge Node ID.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In the filters, the <c>"#"</c> single-character string designates a wildcard value.
        /// </para>
        /// </remarks>
        [PublicAPI, NotNull]
        [DefaultValue(DefaultEdgeNodeId)]
        public string EdgeNodeId
        {
            [ThrowsNothing]
            get { return _edgeNodeId; }
            // Null is rejected. Empty and "#" are stored as given.
            [Throws(typeof(ArgumentNullException))]
            set { _edgeNodeId = Always.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>
        /// The Group ID.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In the filters, the <c>"#"</c> single-character string designates a wildcard value.
        /// </para>
        /// </remarks>
        [PublicAPI, NotNull]
        [DefaultValue(DefaultGroupId)]
        public string GroupId
        {
            [ThrowsNothing]
            get { return _groupId; }
            // Null is rejected. Empty and "#" are stored as given.
            [Throws(typeof(ArgumentNullException))]
            set { _groupId = Always.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>
        /// Determines whether the filter matches given topic components.
        /// </summary>
        /// <param name="groupId">The Group ID to match.</param>
        /// <param name="edgeNodeId">The Edge Node ID to match.</param>
        /// <remarks>
        /// <para>
        /// The method does single-level wildcard comparison, i.e. <c>"#"</c> designates a wildcard value.
        /// </para>
        /// </remarks>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public bool Match([NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // Both components must match, and the group is tested first. The descriptor's own IDs
            // act as the filters and the arguments are the values under test, so "#" in either ID
            // accepts any value for that component.
            return MqttUtilities.MatchTopicFilter(groupId, GroupId) &&
                MqttUtilities.MatchTopicFilter(edgeNodeId, EdgeNodeId);
        }

        /// <summary>
        /// Returns the string representation of this object.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public override string ToString()
        {
            // Group "G1" and node "N1" give "G1, N1". The device descriptor uses this text as its
            // prefix.
            return GroupId + ", " + EdgeNodeId;
        }
    }
}
