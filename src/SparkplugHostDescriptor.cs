using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// A structure that represents a Sparkplug Host including broker connection parameters.
    /// </summary>
    /// <ExceptionsOfProperties>
    /// <PropertyName>
    /// <see cref="ArgumentNullException" />
    /// </PropertyName>
    /// </ExceptionsOfProperties>
    [PublicAPI]
    [ExceptionContractAnnotation, ExceptionInfo]
    public class SparkplugHostDescriptor : SparkplugSystemDescriptor
    {
        /// <summary>
        /// Contains the default value of the <see cref="HostId" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Empty string means that the Edge Node is located within the same computer process as this Sparkplug Host,
        /// and is not to be contacted via the Internet.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const string DefaultHostId = "";

        /// <summary>
        /// Host identifier. Empty string means that the Edge Node is located within the same computer process
        /// as this Sparkplug Host, and is not to be contacted via the Internet.
        /// </summary>
        [NotNull]
        private string _hostId;

        /// <summary>
        /// Creates an instance with default values of all properties.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public SparkplugHostDescriptor()
        {
            // An empty host ID is the default. IsNull and ToString treat an empty host ID as no
            // host ID at all.
            _hostId = DefaultHostId;
        }

        /// <summary>
        /// Creates an instance with given connection descriptor and default values for all other properties.
        /// </summary>
        /// <param name="connectionDescriptor">The connection descriptor.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor)
            : base(Always.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)))
        {
            // The base stores the given connection descriptor by reference, so this host and the
            // caller share one object.
            _hostId = DefaultHostId;
        }

        /// <summary>
        /// Creates an instance with given property values and default values for all other properties.
        /// </summary>
        /// <param name="brokerDescriptor">The broker descriptor to start the connection descriptor with.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] SparkplugBrokerDescriptor brokerDescriptor)
            : this((SparkplugConnectionDescriptor)Always.PassThroughNonNull(brokerDescriptor, nameof(brokerDescriptor)))
        {
        }

        /// <summary>
        /// Creates an instance with given property values and default values for all other properties.
        /// </summary>
        /// <param name="brokerDescriptor">The broker descriptor to start the connection descriptor with.</param>
        /// <param name="hostId">The value of the HostId property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] SparkplugBrokerDescriptor brokerDescriptor, [NotNull] string hostId)
            : this((SparkplugConnectionDescriptor)Always.PassThroughNonNull(brokerDescriptor, nameof(brokerDescriptor)),
                Always.PassThroughNonNull(hostId, nameof(hostId)))
        {
        }

        /// <summary>
        /// Creates an instance with given property values and default values for all other properties.
        /// </summary>
        /// <param name="connectionDescriptor">The value of the HostConnectionDescriptor property.</param>
        /// <param name="hostId">The value of the HostId property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor, [NotNull] string hostId)
            : base(Always.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)))
        {
            // The base constructor has already checked the connection descriptor, so the host ID
            // is checked second.
            Always.RequiresNotNull(hostId, nameof(hostId));
            _hostId = hostId;
        }

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="systemDescriptor">The value of the SystemDescriptor property.</param>
        /// <param name="hostId">The value of the HostId property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] SparkplugSystemDescriptor systemDescriptor, [NotNull] string hostId)
            : base(Always.PassThroughNonNull(systemDescriptor, nameof(systemDescriptor)))
        {
            // The system ID, connection descriptor reference and version come from the base copy.
            // The host ID comes only from the argument, even when systemDescriptor is itself a
            // host descriptor.
            Always.RequiresNotNull(hostId, nameof(hostId));
            _hostId = hostId;
        }

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="systemId">The value of the SystemId property.</param>
        /// <param name="connectionDescriptor">The value of the ConnectionDescriptor property.</param>
        /// <param name="hostId">The value of the HostId property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugHostDescriptor([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor, [NotNull] string hostId)
            : base(Always.PassThroughNonNull(systemId, nameof(systemId)), connectionDescriptor)
        {
            // Only null is rejected. An empty host ID is accepted and means no host ID.
            Always.RequiresNotNull(hostId, nameof(hostId));
            _hostId = hostId;
        }

        /// <summary>
        /// Returns the structure that represents "null" descriptor.
        /// </summary>
        [PublicAPI, NotNull, NoExceptionFromAnyProperty]
        public new static SparkplugHostDescriptor Null
        {
            // A new instance is built on every access, with an empty host ID and a default system
            // part.
            get { return new SparkplugHostDescriptor(); }
        }

        /// <summary>
        /// Takes given <see cref="SparkplugConnectionDescriptor" />, and converts it into a <see cref="SparkplugHostDescriptor" />.
        /// </summary>
        /// <returns>
        /// The resulting <see cref="SparkplugHostDescriptor" /> object.
        /// </returns>
        /// <remarks>
        /// <para>
        /// When using implicit conversion, AP.NET (when logging, for example) might call this method
        /// unexpectedly, which might lead to bugs that are hard to find. Therefore, it is generally recommended
        /// <strong>not</strong> to use implicit conversion, but to <strong>call</strong> the
        /// static method directly, i.e.
        /// <c><see cref="FromSparkplugConnectionDescriptor">SparkplugHostDescriptor.FromSparkplugConnectionDescriptor</see>(value)</c>,
        /// as a more readable equivalent of the implicitly converted expression.
        /// This is also the reason why the method is named <see cref="FromSparkplugConnectionDescriptor" />,
        /// and not <c>Convert</c>.
        /// </para>
        /// </remarks>
        [PublicAPI, NotNull]
        [ThrowsNothing]
        public static implicit operator SparkplugHostDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor)
        {
            // This delegates to the named method so both forms give the same result: a new host
            // with an empty HostId that shares the given connection descriptor.
            return FromSparkplugConnectionDescriptor(connectionDescriptor);
        }


        #region FromSparkplugConnectionDescriptor

        /// <summary>
        /// Takes given <see cref="SparkplugConnectionDescriptor" />, and converts it into a <see cref="SparkplugHostDescriptor" />.
        /// </summary>
        /// <returns>
        /// The resulting <see cref="SparkplugHostDescriptor" /> object.
        /// </returns>
        /// <remarks>
        /// <para>
        /// You can also use an equivalent operator <c>(<see cref="SparkplugHostDescriptor" />)sparkplugConnectionDescriptor</c>
        /// (conversion), which might result in shorter form where the result value is written as a cast of the original value.
        /// On the other hand, calling this method directly is easier to find when searching through code,
        /// and also alters the reader to the fact that there is some non-trivial processing involved.
        /// </para>
        /// </remarks>
        [PublicAPI, NotNull]
        [ThrowsNothing]
        public static SparkplugHostDescriptor FromSparkplugConnectionDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor)
        {
            // The result is always a new object, never the argument itself, and its HostId is
            // empty.
            return new SparkplugHostDescriptor(connectionDescriptor);
        }

        #endregion


        /// <summary>
        /// Host identifier. Empty string means that the Edge Node is located within the same computer process
        /// as this Sparkplug Host, and is not to be contacted via the Internet.
        /// </summary>
        [PublicAPI, NotNull]
        public string HostId
        {
            [ThrowsNothing]
            get { return _hostId; }
            // Null is rejected. An empty string is allowed and means no host ID.
            [Throws(typeof(ArgumentNullException))]
            set { _hostId = Always.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>
        /// Gets a value indicating whether this descriptor is a representation of "null".
        /// </summary>
        [PublicAPI]
        [ThrowsNothing]
        public new bool IsNull
        {
            // Both the base null state and an empty host ID are required. Because this hides the
            // base property instead of overriding it, code holding the object as a
            // SparkplugSystemDescriptor gets the base result, which ignores HostId.
            get { return base.IsNull && string.IsNullOrEmpty(HostId); }
        }

        /// <summary>
        /// Returns the string representation of this object.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public override string ToString()
        {
            // With base text "X" and host "H1" the result is "X (H1)". An empty host ID leaves the
            // base text unchanged.
            if (!string.IsNullOrEmpty(HostId))
                return base.ToString() + " (" + HostId + ")";
            else
                return base.ToString();
        }
    }
}
