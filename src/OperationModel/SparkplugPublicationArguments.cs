using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Represents arguments for various Sparkplug publication-related operations.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugPublicationArguments : SparkplugArguments
    {
        #region Public Defaults

        /// <summary>
        /// Default value for the <see cref="ComponentType"/> property.
        /// </summary>
        public const SparkplugComponentTypes DefaultComponentType = SparkplugComponentTypes.EdgeNode;

        /// <summary>
        /// Default value for the <see cref="MetricIdentificationMode"/> property.
        /// </summary>
        public const SparkplugMetricIdentificationMode DefaultMetricIdentificationMode =
            SparkplugMetricIdentificationMode.Alias;

        /// <summary>
        /// Default value for the <see cref="PublishLastDataOnly"/> property.
        /// </summary>
        public const bool DefaultPublishLastDataOnly = false;

        #endregion

        #region Backup Data

        /// <summary>
        /// Starts as EdgeNode, matching DefaultComponentType. Publication targets one component
        /// type, whereas subscription arguments default to Any.
        /// </summary>
        private SparkplugComponentTypes _componentType = SparkplugComponentTypes.EdgeNode;

        #endregion


        /// <summary>
        /// Gets or sets the metric identification mode to use.
        /// </summary>
        [DefaultValue(SparkplugMetricIdentificationMode.Alias)]
        [ThrowsNothing]
        public SparkplugMetricIdentificationMode MetricIdentificationMode { get; set; } =
            SparkplugMetricIdentificationMode.Alias;

        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the structure, with default values of its properties.
        /// </summary>
        [ThrowsNothing]
        public SparkplugPublicationArguments()
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified component type.
        /// </summary>
        /// <param name="componentType">Sparkplug component type.</param>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="groupId">The group ID. If not applicable set to string.Empty. Absolutely not to use '#'.</param>
        /// <param name="edgeNodeId">The edge node ID.
        /// If not applicable set to string.Empty. Absolutely not to use '#'.</param>
        /// <param name="deviceId">The device ID (if not applicable, use '#').</param>
        /// <param name="metricName">The name of the metric (if not applicable, use '#').</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPublicationArguments(
            SparkplugComponentTypes componentType,
            [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(groupId, nameof(groupId)),
                Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Always.PassThroughNonNull(deviceId, nameof(deviceId)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            // Assigned through the property after the base constructor has stored the descriptor
            // fields.
            ComponentType = componentType;
        }

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugPublicationArguments"/> structure.
        /// </summary>
        /// <param name="arguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPublicationArguments([NotNull] SparkplugPublicationArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // The base copies the descriptor fields, and these three lines copy this class's own
            // settings. A new setting must be added here, or Clone will drop it.
            MetricIdentificationMode = arguments.MetricIdentificationMode;
            ComponentType = arguments.ComponentType;
            PublishLastDataOnly = arguments.PublishLastDataOnly;
        }

        #endregion


        /// <summary>
        /// Gets or sets the type of Sparkplug component to publish.
        /// </summary>
        [DefaultValue(SparkplugComponentTypes.EdgeNode)]
        public SparkplugComponentTypes ComponentType
        {
            // Returns the stored component type.
            [ThrowsNothing] get { return _componentType; }

            [Throws(typeof(InvalidEnumArgumentException))]
            set
            {
                // Only a single component type, Edge Node or Device, can be published to.
                Always.Requires<InvalidEnumArgumentException>(
                    value is SparkplugComponentTypes.EdgeNode or SparkplugComponentTypes.Device, nameof(value));
                _componentType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to publish only data that has been changed since previous publication.
        /// </summary>
        [DefaultValue(false)]
        [ThrowsNothing]
        public bool PublishLastDataOnly { get; set; }


        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // Uses this class's copy constructor. A derived class with its own fields must
            // override Clone, as the metric subscription arguments do, or its clone would be
            // created as this base type.
            return DeepClone();
        }

        #endregion

        /// <summary>
        /// Always returns a new instance and never null.
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        private SparkplugPublicationArguments DeepClone()
        {
            // Use copy constructor
            // The result is a new object whose settings match this instance at the time of the
            // call.
            return new SparkplugPublicationArguments(this);
        }
    }
}
