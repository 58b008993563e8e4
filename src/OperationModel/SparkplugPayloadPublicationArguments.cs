using System;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Represents arguments for various Sparkplug payload publication-related operations.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugPayloadPublicationArguments : SparkplugPublicationArguments
    {
        #region Nonpublic Data

        /// <summary>
        /// Invariant: never null. Every constructor assigns a non-null payload, and the setter
        /// rejects null.
        /// </summary>
        [NotNull] private SparkplugPayload _payload;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the structure, with default values of its properties.
        /// </summary>
        [ThrowsNothing]
        public SparkplugPayloadPublicationArguments()
        {
            // The default constructor creates an empty payload, so Payload is non-null even
            // without arguments.
            _payload = new SparkplugPayload();
        }

        /// <summary>
        /// Creates a new instance of the structure from device descriptor and a payload.
        /// </summary>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments([NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] SparkplugPayload payload)
            : this(SparkplugComponentTypes.Device,
                SparkplugHostDescriptor.Null,
                deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId,
                Always.PassThroughNonNull(payload, nameof(payload)))
        {
        }

        /// <summary>
        /// Creates a new instance of the structure from edge node descriptor and a payload.
        /// </summary>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments(
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] SparkplugPayload payload)

            : this(SparkplugComponentTypes.EdgeNode,
                SparkplugHostDescriptor.Null,
                edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty,
                Always.PassThroughNonNull(payload, nameof(payload)))
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, from host application descriptor,
        /// device descriptor, and a payload.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] SparkplugPayload payload)

            : this(SparkplugComponentTypes.Device,
                hostDescriptor,
                deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId,
                Always.PassThroughNonNull(payload, nameof(payload)))
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, from host application descriptor,
        /// edge node descriptor, and a payload.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] SparkplugPayload payload)

            : this(SparkplugComponentTypes.EdgeNode,
                hostDescriptor,
                edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty,
                Always.PassThroughNonNull(payload, nameof(payload)))
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified component type.
        /// </summary>
        /// <param name="componentType">Sparkplug component type.</param>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="groupId">The group ID. If not applicable set to string.Empty. Absolutely not to use '#'.</param>
        /// <param name="edgeNodeId">
        /// The edge node ID.
        /// If not applicable set to string.Empty. Absolutely not to use '#'.
        /// </param>
        /// <param name="deviceId">The device ID (if not applicable, use '#').</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments(
            SparkplugComponentTypes componentType,
            [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
            [NotNull] SparkplugPayload payload)

            : base(componentType, Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(groupId, nameof(groupId)),
                Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Always.PassThroughNonNull(deviceId, nameof(deviceId)),
                "#")
        {
            // The metric name passed to the base is fixed to "#", because a payload publication
            // covers the whole payload rather than one metric. The base arguments are checked
            // before this line, so a null ID is reported before a null payload.
            Always.RequiresNotNull(payload, nameof(payload));
            // The caller's payload object is stored by reference. Later changes the caller makes
            // to it are visible through these arguments.
            _payload = payload;
        }

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugPayloadPublicationArguments"/> structure,
        /// from <see cref="SparkplugMetricPublicationArguments"/>.
        /// </summary>
        /// <param name="metricPublicationArguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments([NotNull] SparkplugMetricPublicationArguments metricPublicationArguments)

            : this(
                Always.PassThroughNonNull(metricPublicationArguments, nameof(metricPublicationArguments)),
                new SparkplugPayload(metricPublicationArguments.MetricName, metricPublicationArguments.MetricData))
        {
        }

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugPayloadPublicationArguments"/> structure.
        /// </summary>
        /// <param name="arguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments([NotNull] SparkplugPayloadPublicationArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // Unlike the other constructors, this one builds a new payload from the source's
            // payload, so the copy does not store the same payload reference as the original.
            _payload = new SparkplugPayload(arguments.Payload);
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified values of its properties.
        /// </summary>
        /// <param name="publicationArguments">Common Sparkplug publication arguments.</param>
        /// <param name="payload">The payload.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadPublicationArguments(
            [NotNull] SparkplugPublicationArguments publicationArguments, [NotNull] SparkplugPayload payload)

            : base(Always.PassThroughNonNull(publicationArguments, nameof(publicationArguments)))
        {
            // The common arguments are copied by the base first, and then the payload is checked.
            Always.RequiresNotNull(payload, nameof(payload));
            // The payload is stored by reference, not copied, so it is shared with the caller.
            _payload = payload;
        }

        #endregion


        /// <summary>
        /// Gets or sets the payload to publish.
        /// </summary>
        [NotNull]
        public SparkplugPayload Payload
        {
            // Never returns null, by the invariant on _payload.
            [ThrowsNothing] get { return _payload; }

            // Rejects null so the field invariant holds after any assignment.
            [Throws(typeof(ArgumentNullException))]
            set { _payload = Always.PassThroughNonNull(value, nameof(value)); }
        }
    }
}
