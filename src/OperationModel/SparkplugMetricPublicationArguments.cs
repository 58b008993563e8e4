using System;
using System.ComponentModel;
using DateTime = System.DateTime;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Specifies how to publish a Metric.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    [PublicAPI]
    public class SparkplugMetricPublicationArguments : SparkplugPublicationArguments
    {
        /// <summary>
        /// This field is non-null. It is set in every constructor and guarded by the MetricData
        /// setter.
        /// </summary>
        [NotNull]
        private SparkplugMetricData _metricData;

        /// <summary>
        /// Constructor.
        /// </summary>
        [ThrowsNothing]
        public SparkplugMetricPublicationArguments()
        {
            // The parameterless constructor supplies empty metric data, so MetricData is never
            // null even on a default instance.
            _metricData = new SparkplugMetricData();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceDescriptor">
        /// <para>Work only with messages to this device.</para>
        /// </param>
        /// <param name="metricData">
        /// <para>The Sparkplug metric data to publish.</para>
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] SparkplugMetricData metricData)
            : this(SparkplugComponentTypes.Device, SparkplugHostDescriptor.Null, deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId, Always.PassThroughNonNull(metricData, "metricData"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="edgeNodeDescriptor">
        /// <para>Work only with messages to this edge node.</para>
        /// </param>
        /// <param name="metricData">
        /// <para>The Sparkplug metric data to publish.</para>
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] SparkplugMetricData metricData)
            : this(SparkplugComponentTypes.EdgeNode, SparkplugHostDescriptor.Null, edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty, Always.PassThroughNonNull(metricData, "metricData"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostDescriptor">
        /// <para>Work only with messages from this Host.</para>
        /// <para>The null value of the type <see cref="SparkplugHostDescriptor"/> can be used for no filtering.</para>
        /// </param>
        /// <param name="deviceDescriptor">
        /// <para>Work only with messages to this device.</para>
        /// </param>
        /// <param name="metricData">
        /// <para>The Sparkplug metric data to publish.</para>
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] SparkplugMetricData metricData)
            : this(SparkplugComponentTypes.Device, hostDescriptor, deviceDescriptor.GroupId, deviceDescriptor.EdgeNodeId, deviceDescriptor.DeviceId, Always.PassThroughNonNull(metricData, "metricData"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostDescriptor">
        /// <para>Work only with messages from this Host.</para>
        /// <para>The null value of the type <see cref="SparkplugHostDescriptor"/> can be used for no filtering.</para>
        /// </param>
        /// <param name="edgeNodeDescriptor">
        /// <para>Work only with messages to this edge node.</para>
        /// </param>
        /// <param name="metricData">
        /// <para>The Sparkplug metric data to publish.</para>
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] SparkplugMetricData metricData)
            : this(SparkplugComponentTypes.EdgeNode, hostDescriptor, edgeNodeDescriptor.GroupId, edgeNodeDescriptor.EdgeNodeId, string.Empty, Always.PassThroughNonNull(metricData, "metricData"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="componentType">
        /// <para>Work only with specified Component Type.</para>
        /// </param>
        /// <param name="hostDescriptor">
        /// <para>Work only with messages from this Host.</para>
        /// <para>The null value of the type <see cref="SparkplugHostDescriptor"/> can be used for no filtering.</para>
        /// </param>
        /// <param name="groupId">
        /// <para>Work only with messages from this Sparkplug Group ID.</para>
        /// </param>
        /// <param name="edgeNodeId">
        /// <para>Work only with messages from this Sparkplug Edge Node ID.</para>
        /// </param>
        /// <param name="deviceId">
        /// <para>Work only with messages from this Sparkplug Device ID.</para>
        /// </param>
        /// <param name="metricData">
        /// <para>The Sparkplug metric data to publish.</para>
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments(
            SparkplugComponentTypes componentType, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId,
            [NotNull] SparkplugMetricData metricData)
            : base(componentType,
                Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"),
                Always.PassThroughNonNull(groupId, "groupId"),
                Always.PassThroughNonNull(edgeNodeId, "edgeNodeId"),
                Always.PassThroughNonNull(deviceId, "deviceId"),
                "#")
        {
            // This check is repeated because the constructor chain above runs it only through the
            // chained calls. When called directly, metricData is otherwise only checked here.
            Always.RequiresNotNull(metricData, "metricData");

            // The caller's metric data instance is stored, not copied. Later changes to it through
            // the caller's reference are visible in this instance.
            _metricData = metricData;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="arguments">Copy of the arguments will be used.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugMetricPublicationArguments arguments)
            : base(Always.PassThroughNonNull(arguments, "arguments"))
        {
            // Unlike the other constructors, this one copies the metric data. The clone therefore
            // does not share metric data with its source.
            _metricData = new SparkplugMetricData(arguments.MetricData);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="publicationArguments">Publication arguments.</param>
        /// <param name="metricData">The Sparkplug metric data to publish.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricPublicationArguments([NotNull] SparkplugPublicationArguments publicationArguments, [NotNull] SparkplugMetricData metricData)
            : base(Always.PassThroughNonNull(publicationArguments, "publicationArguments"))
        {
            // The publication arguments were checked in the base call, and the metric data is
            // checked here. A null metricData throws ArgumentNullException before the field is
            // assigned.
            Always.RequiresNotNull(metricData, "metricData");

            // The instance is stored by reference, as in the other constructors except the copy
            // constructor.
            _metricData = metricData;
        }

        /// <summary>
        /// The Sparkplug metric data.
        /// </summary>
        [NotNull]
        public SparkplugMetricData MetricData
        {
            // The getter returns the stored instance itself, so the caller can modify it in place.
            [ThrowsNothing]
            get { return _metricData; }

            // A null value throws ArgumentNullException and keeps the previous metric data.
            [Throws(typeof(ArgumentNullException))]
            set { _metricData = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // This returns a SparkplugMetricPublicationArguments boxed as object, built with an
            // independent copy of the metric data.
            return DeepClone();
        }

        /// <summary>
        /// Deep-copy cloning.
        /// </summary>
        /// <returns>A deep copy.</returns>
        [NotNull]
        [ThrowsNothing]
        private SparkplugMetricPublicationArguments DeepClone()
        {
            // The copy constructor copies the base path through the base copy constructor and
            // copies the metric data into a new instance.
            return new SparkplugMetricPublicationArguments(this);
        }
    }
}
