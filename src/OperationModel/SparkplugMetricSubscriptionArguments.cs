using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Represents arguments for various Sparkplug metric subscription-related operations.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugMetricSubscriptionArguments : SparkplugSubscriptionArguments
    {
        #region Public Defaults

        /// <summary>
        /// Default value for the <see cref="HistoricalFilter"/> property.
        /// </summary>
        public const BooleanFilter DefaultHistoricalFilter = default(BooleanFilter);

        /// <summary>
        /// Default value for the <see cref="TransientFilter"/> property.
        /// </summary>
        public const BooleanFilter DefaultTransientFilter = default(BooleanFilter);

        #endregion

        #region Nonpublic Runtime Data

        /// <summary>
        /// Backing field for HistoricalFilter. It starts as default(BooleanFilter), the same value
        /// as DefaultHistoricalFilter, so a new instance and the published default agree.
        /// </summary>
        private BooleanFilter _historicalFilter;

        /// <summary>
        /// Backing field for TransientFilter. It starts as default(BooleanFilter), the same value
        /// as DefaultTransientFilter.
        /// </summary>
        private BooleanFilter _transientFilter;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the structure, with default values of its properties.
        /// </summary>
        [ThrowsNothing]
        public SparkplugMetricSubscriptionArguments()
        {
        }

        /// <summary>
        /// Creates a new instance of the structure, with specified component types.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="componentTypes">Which types of Sparkplug components to support.</param>
        /// <param name="groupId">The group ID (if not applicable, use '#')</param>
        /// <param name="edgeNodeId">The edge node ID (if not applicable, use '#')</param>
        /// <param name="deviceId">The device ID (if not applicable, use '#').</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments(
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

        /// <summary>
        /// Creates a new copy of a <see cref="SparkplugMetricSubscriptionArguments"/> structure.
        /// </summary>
        /// <param name="arguments">The structure to copy values from.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments([NotNull] SparkplugMetricSubscriptionArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // The base copy constructor copies only the inherited settings, and this class adds
            // the two filters here. Any new field added to this class must also be copied here, or
            // Clone will reset it to its default.
            HistoricalFilter = arguments.HistoricalFilter;
            TransientFilter = arguments.TransientFilter;
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug device.
        /// </summary>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments(
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)

            : base(Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug edge node.
        /// </summary>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments(
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)

            : base(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug device, with a host application descriptor.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="deviceDescriptor">Description of the Sparkplug device endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the structure for a Sparkplug edge node, with a host application descriptor.
        /// </summary>
        /// <param name="hostDescriptor">Description of the Sparkplug host application endpoint.</param>
        /// <param name="edgeNodeDescriptor">Description of the Sparkplug edge node endpoint.</param>
        /// <param name="metricName">The name of the metric (use '#' to select all).</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetricSubscriptionArguments(
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName)

            : base(Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets filter to select which Sparkplug metric subscriptions by "is historical" flag to deliver.
        /// </summary>
        public BooleanFilter HistoricalFilter
        {
            // Returns the stored filter unchanged.
            [ThrowsNothing] get { return _historicalFilter; }

            [Throws(typeof(InvalidEnumArgumentException))]
            set
            {
                // Stores the value as given.
                _historicalFilter = value;
            }
        }

        /// <summary>
        /// Gets or sets filter to select which Sparkplug metric subscriptions by "is transient" flag to deliver.
        /// </summary>
        public BooleanFilter TransientFilter
        {
            // Returns the stored filter unchanged.
            [ThrowsNothing] get { return _transientFilter; }

            [Throws(typeof(InvalidEnumArgumentException))]
            set
            {
                // Stores the value as given.
                _transientFilter = value;
            }
        }


        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // Goes through this class's copy constructor, so the clone keeps this runtime type and
            // carries both filters as well as the inherited settings.
            return DeepClone();
        }

        #endregion

        /// <summary>
        /// Determines whether "is historical" and "is transient" flags match the filter settings.
        /// </summary>
        /// <param name="isHistorical">"Is historical" flag.</param>
        /// <param name="isTransient">"Is transient" flag.</param>
        [ThrowsNothing]
        internal bool Match(bool isHistorical, bool isTransient)
        {
            // "Is historical" flag
            if (!HistoricalFilter.Pass(isHistorical))
                return false;

            // "Is transient" flag
            if (!TransientFilter.Pass(isTransient))
                return false;

            // At this point, we have a match
            return true;
        }

        /// <summary>
        /// Determines whether Sparkplug descriptor match,
        /// including "is historical" and "is transient" flag checks.
        /// </summary>
        /// <param name="componentType">Type of Sparkplug component selector.</param>
        /// <param name="groupId">Group ID within Sparkplug descriptor.</param>
        /// <param name="edgeNodeId">Edge node ID within Sparkplug descriptor.</param>
        /// <param name="deviceId">Device ID within Sparkplug descriptor.</param>
        /// <param name="metricName">Metric name within Sparkplug descriptor.</param>
        /// <param name="isHistorical">"Is historical" flag.</param>
        /// <param name="isTransient">"Is transient" flag.</param>
        [ThrowsNothing]
        internal bool Match(
            SparkplugComponentTypes componentType,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
            bool isHistorical, bool isTransient)
        {
            // The two flag filters are tested first. They are plain boolean tests, so a failure
            // here skips the descriptor and topic-filter comparison. Both filters must pass for a
            // match.
            if (!Match(isHistorical, isTransient))
                return false;

            // Falls through to the inherited overload, which checks the component type, the group,
            // edge node and device IDs, and then the metric name against its wildcard pattern.
            return Match(componentType, groupId, edgeNodeId, deviceId, metricName);
        }

        /// <summary>
        /// Always returns a new instance and never null. It shares no reference with this instance
        /// beyond what the copy constructors themselves share.
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        private SparkplugMetricSubscriptionArguments DeepClone()
        {
            // Use copy constructor
            // The copy holds independent filter values, because BooleanFilter is copied by value.
            return new SparkplugMetricSubscriptionArguments(this);
        }
    }
}
