using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// A structure that represents a Sparkplug system.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is to be derived from in order to construct more specialized system descriptors,
    /// such as a <see cref="SparkplugHostDescriptor" />.
    /// </para>
    /// </remarks>
    /// <ExceptionsOfProperties>
    /// <PropertyName>
    /// <see cref="ArgumentNullException" />
    /// </PropertyName>
    /// </ExceptionsOfProperties>
    [PublicAPI]
    [ExceptionContractAnnotation, ExceptionInfo]
    public class SparkplugSystemDescriptor : Info
    {
        /// <summary>
        /// Contains the default value of the <see cref="SparkplugVersion" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Currently the <see cref="SparkplugVersions.PayloadB" /> is the only option.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const SparkplugVersions DefaultSparkplugVersion = SparkplugVersions.PayloadB;

        /// <summary>
        /// Contains the default value of the <see cref="SystemId" /> property.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Empty string means that no system identifier is specified.
        /// </para>
        /// </remarks>
        [PublicAPI]
        public const string DefaultSystemId = "";

        /// <summary>
        /// Reference to the connection descriptor.
        /// </summary>
        [NotNull]
        private SparkplugConnectionDescriptor _connectionDescriptor;

        /// <summary>
        /// Reference to the system identifier.
        /// </summary>
        [NotNull]
        private string _systemId;

        /// <summary>
        /// Creates an instance with default values of all properties.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public SparkplugSystemDescriptor()
        {
            // Each default instance gets its own connection descriptor, so changing the connection
            // of one default instance does not affect another.
            _connectionDescriptor = new SparkplugConnectionDescriptor();
            _systemId = DefaultSystemId;
        }

        /// <summary>
        /// Creates an instance with given broker descriptor and default values for all other properties.
        /// </summary>
        /// <param name="brokerDescriptor">The broker descriptor to start the connection descriptor with.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] SparkplugBrokerDescriptor brokerDescriptor)
            : this((SparkplugConnectionDescriptor)Always.PassThroughNonNull(brokerDescriptor, nameof(brokerDescriptor)))
        {
        }

        /// <summary>
        /// Creates an instance with given connection descriptor and default values for all other properties.
        /// </summary>
        /// <param name="connectionDescriptor">The connection descriptor.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] SparkplugConnectionDescriptor connectionDescriptor)
        {
            // The check runs before any field is written.
            Always.RequiresNotNull(connectionDescriptor, nameof(connectionDescriptor));

            // The descriptor is stored by reference, not copied, so later changes to the passed
            // object show through this system descriptor.
            _connectionDescriptor = connectionDescriptor;
            _systemId = DefaultSystemId;
        }

        /// <summary>
        /// Creates an instance that is a copy of given system descriptor.
        /// </summary>
        /// <param name="systemDescriptor">The descriptor to copy the property values from.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] SparkplugSystemDescriptor systemDescriptor)
            : this(
                Always.PassThroughNonNull(systemDescriptor, nameof(systemDescriptor)).SystemId,
                Always.PassThroughNonNull(systemDescriptor, nameof(systemDescriptor)).ConnectionDescriptor,
                Always.PassThroughNonNull(systemDescriptor, nameof(systemDescriptor)).SparkplugVersion
            )
        {
        }

        /// <summary>
        /// Creates an instance with given system identifier and default values of all other properties.
        /// </summary>
        /// <param name="systemId">The value of the <see cref="SystemId" /> property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] string systemId)
        {
            // The check runs before any field is written.
            Always.RequiresNotNull(systemId, nameof(systemId));

            // A fresh connection descriptor is created here, so no other instance shares it.
            _connectionDescriptor = new SparkplugConnectionDescriptor();
            _systemId = systemId;
        }

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="systemId">The value of the <see cref="SystemId" /> property.</param>
        /// <param name="connectionDescriptor">The value of the <see cref="ConnectionDescriptor" /> property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor)
            : this(
                Always.PassThroughNonNull(systemId, nameof(systemId)),
                connectionDescriptor,
                SparkplugVersions.PayloadB)
        {
        }

        /// <summary>
        /// This initializer equals DefaultSparkplugVersion, so any constructor that does not set a
        /// version leaves PayloadB.
        /// </summary>
        private SparkplugVersions _sparkplugVersion = SparkplugVersions.PayloadB;

        /// <summary>
        /// Creates an instance with given property values.
        /// </summary>
        /// <param name="systemId">The value of the <see cref="SystemId" /> property.</param>
        /// <param name="connectionDescriptor">The value of the <see cref="ConnectionDescriptor" /> property.</param>
        /// <param name="sparkplugVersion">The value of the <see cref="SparkplugVersion" /> property.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugSystemDescriptor([NotNull] string systemId, [NotNull] SparkplugConnectionDescriptor connectionDescriptor, SparkplugVersions sparkplugVersion)
        {
            // The copy constructor and the two-argument constructor both end up here.
            Always.RequiresNotNull(systemId, nameof(systemId));

            _connectionDescriptor = connectionDescriptor;
            SparkplugVersion = sparkplugVersion;
            _systemId = systemId;
        }

        /// <summary>
        /// A <see cref="SparkplugSystemDescriptor" /> instance that represents "null".
        /// </summary>
        [PublicAPI, NotNull, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public static SparkplugSystemDescriptor Null
        {
            get { return new SparkplugSystemDescriptor(); }
        }


        /// <summary>
        /// Indicates whether the value of two specified <see cref="SparkplugSystemDescriptor" /> objects are equal.
        /// </summary>
        /// <param name="left">A <see cref="SparkplugSystemDescriptor" /> object to compare.</param>
        /// <param name="right">A <see cref="SparkplugSystemDescriptor" /> object to compare.</param>
        /// <returns>
        /// <strong>true</strong> if <em>left</em> and <em>right</em> are equal; otherwise, <strong>false</strong>.
        /// </returns>
        [PublicAPI]
        [ThrowsNothing]
        public static bool operator ==([CanBeNull] SparkplugSystemDescriptor left, [CanBeNull] SparkplugSystemDescriptor right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is. Otherwise it calls the virtual Equals override, so the exact-type rule below
            // applies.
            return Equals(left, right);
        }

        /// <summary>
        /// Indicates whether the value of two specified <see cref="SparkplugSystemDescriptor" /> objects are not equal.
        /// </summary>
        /// <param name="left">A <see cref="SparkplugSystemDescriptor" /> object to compare.</param>
        /// <param name="right">A <see cref="SparkplugSystemDescriptor" /> object to compare.</param>
        /// <returns>
        /// <strong>true</strong> if <em>left</em> and <em>right</em> are unequal; otherwise, <strong>false</strong>.
        /// </returns>
        [PublicAPI]
        [ThrowsNothing]
        public static bool operator !=([CanBeNull] SparkplugSystemDescriptor left, [CanBeNull] SparkplugSystemDescriptor right)
        {
            // This is always the negation of ==, with the same null handling.
            return !Equals(left, right);
        }


        /// <summary>
        /// Gets the ConnectionDescriptor property value.
        /// </summary>
        [PublicAPI, NotNull]
        public SparkplugConnectionDescriptor ConnectionDescriptor
        {
            [NotNull]
            get { return _connectionDescriptor; }
            [Throws(typeof(ArgumentNullException))]
            set
            {
                // Null is rejected. The reference is stored as given, not copied.
                _connectionDescriptor = Always.PassThroughNonNull(value, nameof(value));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this descriptor is a representation of "null".
        /// </summary>
        [PublicAPI]
        [ThrowsNothing]
        public bool IsNull
        {
            get
            {
                // All three conditions must hold: a null connection, the default version, and an
                // empty system ID. A descriptor with only a system ID set is therefore not null.
                return
                    _connectionDescriptor.IsNull &&
                    SparkplugVersion == DefaultSparkplugVersion &&
                    string.IsNullOrEmpty(_systemId);
            }
        }

        /// <summary>
        /// Gets or sets the Sparkplug version to use.
        /// </summary>
        [PublicAPI]
        [DefaultValue(DefaultSparkplugVersion)]
        public SparkplugVersions SparkplugVersion
        {
            [ThrowsNothing]
            get { return _sparkplugVersion; }
            [Throws(typeof(InvalidEnumArgumentException))]
            set { _sparkplugVersion = value; }
        }

        /// <summary>
        /// Gets or sets a string designating identification of the whole Sparkplug system.
        /// </summary>
        [PublicAPI, NotNull]
        [DefaultValue(DefaultSystemId)]
        public string SystemId
        {
            [ThrowsNothing]
            get { return _systemId; }
            // Null is rejected. An empty string is allowed and means no system identifier.
            [Throws(typeof(ArgumentNullException))]
            set { _systemId = Always.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current <see cref="Object" />.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object is equal to the current <see cref="Object" />;
        /// otherwise, <see langword="false" />.
        /// </returns>
        [PublicAPI]
        [ThrowsNothing]
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly. A SparkplugHostDescriptor therefore never
            // equals a plain SparkplugSystemDescriptor, even when all shared properties match, and
            // equality stays symmetric across the two types.
            if (obj.GetType() != GetType())
                return false;
            return Equals((SparkplugSystemDescriptor)obj);
        }

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object" />.
        /// </returns>
        [PublicAPI]
        [ThrowsNothing]
        public override int GetHashCode()
        {
            // Only the system ID is hashed. Equal descriptors always share their system ID, so
            // equal objects get equal hashes. Because SystemId is settable, changing it on an
            // instance stored in a hash set or used as a dictionary key makes that entry
            // unfindable.
            return _systemId.GetHashCode();
        }

        /// <summary>
        /// Returns the string representation of this object.
        /// </summary>
        [PublicAPI, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public override string ToString()
        {
            // System ID "S1" gives "[S1]: " followed by the connection text and " (PayloadB)". An
            // empty system ID leaves out the bracketed prefix.
            string s = string.Format("{0} ({1})", ConnectionDescriptor, SparkplugVersion);
            if (!string.IsNullOrEmpty(SystemId))
                s = "[" + SystemId + "]: " + s;
            return s;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// <see langword="true" /> if the current object is equal to the <paramref name="other" /> parameter;
        /// otherwise, <see langword="false" />.
        /// </returns>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        protected bool Equals([NotNull] SparkplugSystemDescriptor other)
        {
            Always.RequiresNotNull(other, nameof(other));

            // The version and system ID are cheap to compare, so they are tested before the
            // connection descriptors. The connection descriptors are compared through
            // object.Equals, so two null references would also count as equal.
            return base.Equals(other) &&
                SparkplugVersion == other.SparkplugVersion &&
                _systemId == other._systemId &&
                Equals(ConnectionDescriptor, other.ConnectionDescriptor);
        }
    }
}
