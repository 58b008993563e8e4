using System;
using System.ComponentModel;
using DateTime = System.DateTime;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Operation arguments for <c>EasySparkplug.Read()</c> and similar operations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Derive custom arguments from this class in case you want the platform's APIs to handle
    /// them generically (or other methods that work with operation arguments).
    /// </para>
    /// </remarks>
    [PublicAPI]
    [ExceptionContractAnnotation(true)]
    public class SparkplugArguments : OperationArguments
    {
        /// <summary>
        /// Default value for the <see cref="DeviceId"/> property of the <see cref="SparkplugArguments"/> class.
        /// </summary>
        public const string DefaultDeviceId = "#";

        /// <summary>
        /// Default value for the <see cref="EdgeNodeId"/> property of the <see cref="SparkplugArguments"/> class.
        /// </summary>
        public const string DefaultEdgeNodeId = "#";

        /// <summary>
        /// Default value for the <see cref="GroupId"/> property of the <see cref="SparkplugArguments"/> class.
        /// </summary>
        public const string DefaultGroupId = "#";

        /// <summary>
        /// Default value for the <see cref="MetricName"/> property of the <see cref="SparkplugArguments"/> class.
        /// </summary>
        public const string DefaultMetricName = "#";

        /// <summary>
        /// This field must never be null. The constructors and the setter enforce this, so the
        /// getter can return it without a check.
        /// </summary>
        [NotNull]
        private string _deviceId;

        /// <summary>
        /// This field is non-null by the same rule as the other path fields. It is assigned in
        /// every constructor and guarded in the setter.
        /// </summary>
        [NotNull]
        private string _edgeNodeId;

        /// <summary>
        /// This field is non-null and defaults to DefaultGroupId when the parameterless constructor
        /// is used.
        /// </summary>
        [NotNull]
        private string _groupId;

        /// <summary>
        /// This field is non-null. SparkplugHostDescriptor.Null, rather than a null reference, is
        /// what the constructor documentation describes for no host filtering.
        /// </summary>
        [NotNull]
        private SparkplugHostDescriptor _hostDescriptor;

        /// <summary>
        /// This field is non-null. Derived publication arguments fix it to "#".
        /// </summary>
        [NotNull]
        private string _metricName;

        /// <summary>
        /// Constructor.
        /// </summary>
        [ThrowsNothing]
        public SparkplugArguments()
            : this(SparkplugHostDescriptor.Null, DefaultGroupId, DefaultEdgeNodeId, DefaultDeviceId, DefaultMetricName)
        {
            // These assignments run after the chained constructor has already set every field.
            // They overwrite the values that were set there.
            _edgeNodeId = DefaultEdgeNodeId;
            _deviceId = DefaultDeviceId;
            _groupId = DefaultGroupId;
            _metricName = DefaultMetricName;
            // After this line the host descriptor is a newly constructed SparkplugHostDescriptor,
            // not the SparkplugHostDescriptor.Null instance that the chained call passed in.
            _hostDescriptor = new SparkplugHostDescriptor();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="arguments">Copy of the arguments will be used.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugArguments([NotNull] SparkplugArguments arguments)
            : this(Always.PassThroughNonNull(arguments, "arguments").HostDescriptor,
                Always.PassThroughNonNull(arguments, "arguments").GroupId,
                Always.PassThroughNonNull(arguments, "arguments").EdgeNodeId,
                Always.PassThroughNonNull(arguments, "arguments").DeviceId,
                Always.PassThroughNonNull(arguments, "arguments").MetricName)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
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
        [Throws(typeof(ArgumentNullException))]
        public SparkplugArguments([NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)
        {
            // All five arguments are checked before any field is written. A null argument
            // therefore leaves no partially initialized instance behind.
            Always.RequiresNotNull(hostDescriptor, "hostDescriptor");
            Always.RequiresNotNull(groupId, "groupId");
            Always.RequiresNotNull(edgeNodeId, "edgeNodeId");
            Always.RequiresNotNull(deviceId, "deviceId");
            Always.RequiresNotNull(metricName, "metricName");

            // The strings are stored as given. Strings are immutable, so sharing them with the
            // caller is harmless.
            _edgeNodeId = edgeNodeId;
            _deviceId = deviceId;
            _groupId = groupId;
            _metricName = metricName;
            // The host descriptor instance is stored by reference, not copied. This means the copy
            // constructor shares it between the original and the copy.
            _hostDescriptor = hostDescriptor;
        }

        /// <summary>
        /// The <c>Device Id</c> part of the path.
        /// </summary>
        [DefaultValue(DefaultDeviceId)]
        [NotNull]
        public string DeviceId
        {
            // The getter has no checks. It relies on the non-null invariant that the constructors
            // and setter maintain.
            [ThrowsNothing]
            get { return _deviceId; }

            // A null value throws ArgumentNullException and leaves the previous value unchanged.
            // An empty string is accepted.
            [Throws(typeof(ArgumentNullException))]
            set { _deviceId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// The <c>Edge Node Id</c> part of the path.
        /// </summary>
        [DefaultValue(DefaultEdgeNodeId)]
        [NotNull]
        public string EdgeNodeId
        {
            // The getter returns the stored value directly, with no check.
            [ThrowsNothing]
            get { return _edgeNodeId; }

            // A null value throws and leaves the field unchanged. An empty string passes the
            // check.
            [Throws(typeof(ArgumentNullException))]
            set { _edgeNodeId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// The <c>Group Id</c> part of the path.
        /// </summary>
        [DefaultValue(DefaultGroupId)]
        [NotNull]
        public string GroupId
        {
            // The getter returns the stored value directly, with no check.
            [ThrowsNothing]
            get { return _groupId; }

            // A null value throws ArgumentNullException. Any non-null string, including "#", is
            // stored as given.
            [Throws(typeof(ArgumentNullException))]
            set { _groupId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// The <c>Host </c> part of the path.
        /// </summary>
        [NotNull]
        public SparkplugHostDescriptor HostDescriptor
        {
            // The getter returns the same descriptor instance that was stored, not a copy.
            [ThrowsNothing]
            get { return _hostDescriptor; }

            // A null reference is rejected. Use SparkplugHostDescriptor.Null to mean no host
            // filtering.
            [Throws(typeof(ArgumentNullException))]
            set { _hostDescriptor = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// The <c>Metric Name</c> part of the path.
        /// </summary>
        [NotNull]
        public string MetricName
        {
            // The getter returns the stored metric name directly, with no check.
            [ThrowsNothing]
            get { return _metricName; }

            // A null value throws ArgumentNullException. Any non-null string is stored as given.
            [Throws(typeof(ArgumentNullException))]
            set { _metricName = Always.PassThroughNonNull(value, "value"); }
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        [ThrowsNothing]
        public override string ToString()
        {
            // This produces a comma-separated string in path order. For example, with the defaults
            // the output is the host text followed by ", #, #, #, #".
            return $"{HostDescriptor}, {GroupId}, {EdgeNodeId}, {DeviceId}, {MetricName}";
        }

        /// <summary>
        /// Device Descriptor expressed by the core attributes (Group Id, Edge Node Id).<br/>
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        internal SparkplugDeviceDescriptor DeviceDescriptor
        {
            // A new descriptor is built on every read, so comparing two reads by reference always
            // gives unequal results.
            get { return new SparkplugDeviceDescriptor(GroupId, EdgeNodeId, DeviceId); }
        }

        /// <summary>
        /// Edge Node Descriptor expressed by the core attributes (Group Id, Edge Node Id).<br/>
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        internal SparkplugEdgeNodeDescriptor EdgeNodeDescriptor
        {
            // A new descriptor is built on every read. DeviceId is not part of this descriptor.
            get { return new SparkplugEdgeNodeDescriptor(GroupId, EdgeNodeId); }
        }
    }
}
