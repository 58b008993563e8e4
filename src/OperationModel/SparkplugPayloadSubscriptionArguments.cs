using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Represents arguments for various Sparkplug payload subscription-related operations.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugPayloadSubscriptionArguments : SparkplugSubscriptionArguments
    {
        #region Public Defaults

        /// <summary>
        /// Default value for the <see cref="DeliverCompleteDataset"/> property.
        /// </summary>
        public const bool DefaultDeliverCompleteDataset = true;

        #endregion


        /// <summary>
        /// Gets or sets a value indicating whether the subscription allows delivering complete Sparkplug metric datasets that comprise of multiple metric subscription datasets.
        /// </summary>
        [DefaultValue(true)]
        [ThrowsNothing]
        public bool DeliverCompleteDataset { get; set; } = true;

        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the structure, with default values of its properties.
        /// </summary>
        [ThrowsNothing]
        public SparkplugPayloadSubscriptionArguments()
        {
        }

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugPayloadSubscriptionArguments"/> structure.
        /// </summary>
        /// <param name="arguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments([NotNull] SparkplugPayloadSubscriptionArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // The base copy constructor copies the inherited settings, and this class's own flag
            // is added here. A new field in this class needs a matching line here.
            DeliverCompleteDataset = arguments.DeliverCompleteDataset;
        }

        /// <summary>
        /// Initializes a new instance of the structure for all metrics of a Sparkplug device.
        /// </summary>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments([NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)), "#")
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for all metrics of a Sparkplug edge node.
        /// </summary>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)

            : base(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                "#")
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for all metrics of a Sparkplug device, with a host application descriptor.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)), "#")
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for all metrics of a Sparkplug edge node, with a host application descriptor.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                "#")
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified component types.
        /// </summary>
        /// <param name="componentTypes">Which types of Sparkplug components to support.</param>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="groupId">The group ID (if not applicable, use '#')</param>
        /// <param name="edgeNodeId">The edge node ID (if not applicable, use '#')</param>
        /// <param name="deviceId">The device ID (if not applicable, use '#').</param>
        /// <param name="metricName">The name of the metric. Use '#' to select all.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadSubscriptionArguments(
            SparkplugComponentTypes componentTypes,
            [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
            [NotNull] string metricName)

            : base(componentTypes, Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(groupId, nameof(groupId)),
                Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Always.PassThroughNonNull(deviceId, nameof(deviceId)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        #endregion
    }
}
