using System;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Specifies how to subscribe to and receive a Notification carrying a <see cref="SparkplugPayload"/>,
    /// and possibly further process the data.
    /// </summary>
    /// <exclude/>
    [PublicAPI]
    [ExceptionContractAnnotation(true)]
    public class EasySparkplugPayloadSubscriptionArguments : SparkplugPayloadSubscriptionArguments
    {
        /// <summary>
        /// constructor
        /// </summary>
        [ThrowsNothing]
        public EasySparkplugPayloadSubscriptionArguments()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        /// <param name="deviceDescriptor">Device Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([CanBeNull] EasySparkplugPayloadNotificationEventHandler callback,
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(deviceDescriptor, "deviceDescriptor"))
        {
            // Null is accepted here and means no handler is attached. The base constructor has
            // already rejected a null descriptor before this assignment runs.
            Callback = callback;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        /// <param name="edgeNodeDescriptor">Edge Node Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([CanBeNull] EasySparkplugPayloadNotificationEventHandler callback,
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : base(Always.PassThroughNonNull(edgeNodeDescriptor, "edgeNodeDescriptor"))
        {
            // Null is accepted for the callback. Only the edge node descriptor was required to be
            // non-null by the base call.
            Callback = callback;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        /// <param name="hostDescriptor">Host Descriptor.</param>
        /// <param name="deviceDescriptor">Device Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([CanBeNull] EasySparkplugPayloadNotificationEventHandler callback,
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"), Always.PassThroughNonNull(deviceDescriptor, "deviceDescriptor"))
        {
            // Both descriptors were checked in the base call, in host-then-device order, so a null
            // host is reported before a null device.
            Callback = callback;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        /// <param name="hostDescriptor">Host Descriptor.</param>
        /// <param name="edgeNodeDescriptor">Edge Node Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([CanBeNull] EasySparkplugPayloadNotificationEventHandler callback,
            [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : base(Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"), Always.PassThroughNonNull(edgeNodeDescriptor, "edgeNodeDescriptor"))
        {
            // The callback stays optional. The host and edge node descriptors were validated in
            // the base call.
            Callback = callback;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="arguments">Copy of the arguments will be used.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([NotNull] EasySparkplugPayloadSubscriptionArguments arguments)
            : base(Always.PassThroughNonNull(arguments, "arguments"))
        {
            // The callback delegate is copied by reference, so the original and the copy invoke
            // the same handler. Replacing Callback on one later does not affect the other.
            Callback = arguments.Callback;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceDescriptor">Device Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(deviceDescriptor, "deviceDescriptor"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="edgeNodeDescriptor">Edge Node Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : base(Always.PassThroughNonNull(edgeNodeDescriptor, "edgeNodeDescriptor"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostDescriptor">Host Descriptor.</param>
        /// <param name="deviceDescriptor">Device Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor)
            : base(Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"), Always.PassThroughNonNull(deviceDescriptor, "deviceDescriptor"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostDescriptor">Host Descriptor.</param>
        /// <param name="edgeNodeDescriptor">Edge Node Descriptor.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments([NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
            : base(Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"), Always.PassThroughNonNull(edgeNodeDescriptor, "edgeNodeDescriptor"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="componentTypes">Work only with specified component types.</param>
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
        /// <param name="metricName">
        /// <para>Work only with specified Sparkplug metric.</para>
        /// </param>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments(
            SparkplugComponentTypes componentTypes, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName, [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
            : base(componentTypes,
                Always.PassThroughNonNull(hostDescriptor, "hostDescriptor"),
                Always.PassThroughNonNull(groupId, "groupId"),
                Always.PassThroughNonNull(edgeNodeId, "edgeNodeId"),
                Always.PassThroughNonNull(deviceId, "deviceId"),
                Always.PassThroughNonNull(metricName, "metricName"))
        {
            // All five filter values are checked before the base constructor runs. The callback is
            // the only argument allowed to be null.
            Callback = callback;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="callback">The method or lambda (can be <c>null</c>) that will
        ///    receive the event callbacks when a payload is received.</param>
        /// <param name="payloadSubscriptionArguments">Payload Subscription Arguments.</param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugPayloadSubscriptionArguments(
            [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback, [NotNull] SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
            : base(Always.PassThroughNonNull(payloadSubscriptionArguments, "payloadSubscriptionArguments"))
        {
            // Only the filter values are taken from the given subscription arguments. Any callback
            // those arguments might carry is ignored, and the one passed here is used instead.
            Callback = callback;
        }

        /// <summary>
        /// Internal constructor not available to the user.
        /// </summary>
        [ThrowsNothing]
        internal EasySparkplugPayloadSubscriptionArguments(
            SparkplugComponentTypes componentTypes, [NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
            : this(componentTypes,
                new SparkplugHostDescriptor(Check.PassThroughNonNull(systemDescriptor, "systemDescriptor"), ""),
                Check.PassThroughNonNull(groupId, "groupId"), Check.PassThroughNonNull(edgeNodeId, "edgeNodeId"), Check.PassThroughNonNull(deviceId, "deviceId"),
                "#", callback: null)
        {
        }

        /// <summary>
        /// Method (or lambda) to be called when the payload is obtained.
        /// </summary>
        [ThrowsNothing]
        [CanBeNull]
        public EasySparkplugPayloadNotificationEventHandler Callback { get; set; }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // This returns the concrete derived type boxed as object, so callers cast back to
            // EasySparkplugPayloadSubscriptionArguments.
            return DeepClone();
        }

        /// <summary>
        /// Deep-copy cloning.
        /// </summary>
        /// <returns>A deep copy.</returns>
        [NotNull]
        [ThrowsNothing]
        private EasySparkplugPayloadSubscriptionArguments DeepClone()
        {
            // This goes through the copy constructor. The base part is copied by the base copy
            // constructor, while the callback delegate is shared by reference.
            return new EasySparkplugPayloadSubscriptionArguments(this);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is equal to given instance.
        /// </summary>
        /// <param name="other">The instance to compare with.</param>
        /// <returns>Value indicating whether the instances are equal.</returns>
        [ThrowsNothing]
        private bool Equals([NotNull] EasySparkplugPayloadSubscriptionArguments other)
        {
            // Two instances are equal only when the base filters match and the callbacks are equal
            // delegates. Delegate equality compares the target and method, so two separately
            // created lambdas with the same body may still compare unequal.
            return base.Equals(other) && Equals(Callback, other.Callback);
        }
    }
}
