/*
 * Holds the arguments of a Sparkplug metric subscription together with an optional callback
 * delegate; the only thing it adds to the base arguments type is the Callback property. Each
 * public constructor that takes arguments checks its non-callback reference arguments with
 * Always.PassThroughNonNull inside the base-constructor call, so a null throws
 * ArgumentNullException before the base constructor runs. The callback alone may be null, and
 * overloads without a callback parameter leave Callback null. Clone goes through DeepClone to the
 * copy constructor, which copies the base state and then the Callback reference. Equality combines
 * the base comparison with a comparison of the two callbacks.
 */
using System;

using JetBrains.Annotations;

using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel;

namespace BriviNex.EasySparkplug.OperationModel
{
    // Repeated from the base type.
    #pragma warning disable 1591

    /// <summary>
    /// A container of Sparkplug subscription arguments.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class EasySparkplugMetricSubscriptionArguments : SparkplugMetricSubscriptionArguments
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [ThrowsNothing]
        public EasySparkplugMetricSubscriptionArguments()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class, with possibility to specify all the properties.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments(SparkplugComponentTypes componentTypes, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName,
            [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
            : base(componentTypes,
                Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(groupId, nameof(groupId)),
                Always.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Always.PassThroughNonNull(deviceId, nameof(deviceId)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            // The callback is stored after the base constructor has run, and it is not checked: a
            // null callback leaves the subscription with no handler.
            this.Callback = callback;
        }

        /// <summary>
        /// Takes the callback first and then the device descriptor and metric name, which the base
        /// constructor takes as the device-level target.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([CanBeNull] EasySparkplugMetricNotificationEventHandler callback,
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)
            : base(Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)), Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            // Stored unchecked, as in the other callback overloads.
            this.Callback = callback;
        }

        /// <summary>
        /// Same shape as the device overload, but the target is an edge node descriptor.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([CanBeNull] EasySparkplugMetricNotificationEventHandler callback,
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)
            : base(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)), Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            this.Callback = callback;
        }

        /// <summary>
        /// Arguments are evaluated left to right, so the first null among host, device and metric
        /// name is the one named in the exception. For example, a null host with a null metric name
        /// reports hostDescriptor.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([CanBeNull] EasySparkplugMetricNotificationEventHandler callback,
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)
            : base(
                Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            this.Callback = callback;
        }

        /// <summary>
        /// Copy constructor used by DeepClone; the base part is copied by the base copy
        /// constructor.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([NotNull] EasySparkplugMetricSubscriptionArguments arguments)
            : base(Always.PassThroughNonNull(arguments, nameof(arguments)))
        {
            // The null check in the initializer has already thrown for a null argument, so
            // arguments is non-null here. The delegate reference is shared, so the copy invokes
            // the same handler.
            this.Callback = arguments.Callback;
        }

        /// <summary>
        /// Overloads without a callback leave Callback at its default of null; a handler can be
        /// assigned later through the property.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)
            : base(Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)), Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)
            : base(Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)), Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Host-qualified device target with no callback; the null checks run in parameter order.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] string metricName)
            : base(
                Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(deviceDescriptor, nameof(deviceDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Host-qualified edge node target with no callback; the null checks run in parameter
        /// order.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)
            : base(
                Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
        }

        /// <summary>
        /// Host-qualified edge node target with a callback; as at the other overloads, the first
        /// null in parameter order is the one reported.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([CanBeNull] EasySparkplugMetricNotificationEventHandler callback,
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] string metricName)
            : base(
                Always.PassThroughNonNull(hostDescriptor, nameof(hostDescriptor)),
                Always.PassThroughNonNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor)),
                Always.PassThroughNonNull(metricName, nameof(metricName)))
        {
            this.Callback = callback;
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugMetricSubscriptionArguments([CanBeNull] EasySparkplugMetricNotificationEventHandler callback,
            [NotNull] SparkplugMetricSubscriptionArguments metricSubscriptionArguments)
            : base(Always.PassThroughNonNull(metricSubscriptionArguments, nameof(metricSubscriptionArguments)))
        {
            // Only the base part of metricSubscriptionArguments is copied. If that object is
            // itself an EasySparkplugMetricSubscriptionArguments, its own Callback is ignored and
            // replaced by the callback parameter.
            this.Callback = callback;
        }

        #pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [ThrowsNothing]
        internal EasySparkplugMetricSubscriptionArguments(SparkplugComponentTypes componentTypes,
            [NotNull] SparkplugSystemDescriptor systemDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
            : this(componentTypes,
                new SparkplugHostDescriptor(Always.PassThroughNonNull(systemDescriptor, nameof(systemDescriptor)), ""),
                Check.PassThroughNonNull(groupId, nameof(groupId)),
                Check.PassThroughNonNull(edgeNodeId, nameof(edgeNodeId)),
                Check.PassThroughNonNull(deviceId, nameof(deviceId)), "#", null)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the callback method.
        /// </summary>
        [CanBeNull]
        [ThrowsNothing]
        public EasySparkplugMetricNotificationEventHandler Callback { get; set; }

        /// <summary>
        /// Creates and returns equivalent copy of this object.
        /// </summary>
        /// <returns>An object that is a copy of this instance.
        /// </returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // Returns the typed copy as object, to match the base signature.
            return (this.DeepClone());
        }

        /// <summary>
        /// Builds the copy through the copy constructor, so any state added later must also be
        /// copied there to survive Clone.
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        // ReSharper disable once UseObjectOrCollectionInitializer
        private EasySparkplugMetricSubscriptionArguments DeepClone()
        {
            // Cannot throw in practice, because this is never null.
            return (new EasySparkplugMetricSubscriptionArguments(this));
        }

        #region Private Methods

        /// <summary>
        /// Instances count as equal only when the base comparison succeeds and both callbacks are
        /// equal.
        /// </summary>
        [ThrowsNothing]
        private bool Equals([NotNull] EasySparkplugMetricSubscriptionArguments other)
        {
            // The two-argument Equals is the static object.Equals: two null callbacks compare
            // equal, and one null against a non-null callback does not. Non-null delegates compare
            // equal when they have the same target and method, or the same invocation list for
            // multicast delegates.
            return (base.Equals(other) &&
                Equals(this.Callback, other.Callback));
        }

        #endregion
    }
}
