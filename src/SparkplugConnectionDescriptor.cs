using System;
using System.Linq;
using BriviNex.BaseLib.Annotations;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents information needed to connect to a Sparkplug broker and identify ourselves.
    /// </summary>
    [global::BriviNex.BaseLib.Annotations.ExceptionContractAnnotation(true)]
    public class SparkplugConnectionDescriptor : global::BriviNex.BaseLib.Info
    {
        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public SparkplugConnectionDescriptor()
        {
            // The field has no initializer. Assigning the Null descriptor here keeps
            // BrokerDescriptor non-null for the default instance.
            _brokerDescriptor = SparkplugBrokerDescriptor.Null;

        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="brokerDescriptor">The <see cref="SparkplugBrokerDescriptor"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="brokerDescriptor"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugConnectionDescriptor([global::JetBrains.Annotations.NotNull] SparkplugBrokerDescriptor brokerDescriptor)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(brokerDescriptor, "brokerDescriptor");

            // The reference is stored, not a copy. Later changes to the passed broker descriptor
            // show through in this object.
            _brokerDescriptor = brokerDescriptor;
        }
        #endregion

        //==================================================================================================================
        #region Public operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="SparkplugConnectionDescriptor"/> are equal.
        /// </summary>
        /// <param name="left">The left argument.</param>
        /// <param name="right">The right argument.</param>
        /// <returns><see langword="true"/> if the value of <paramref name="left"/> is the same as the value of <paramref name="right"/>;
        /// otherwise, <see langword="false"/>.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static bool operator ==([global::JetBrains.Annotations.CanBeNull] SparkplugConnectionDescriptor left,
            [global::JetBrains.Annotations.CanBeNull] SparkplugConnectionDescriptor right)
        {
            // The static object.Equals handles null on either side before calling the overridden
            // Equals(object).
            return Equals(left, right);
        }

        /// <summary>
        /// Determines whether two specified instances of <see cref="SparkplugConnectionDescriptor"/> are not equal.
        /// </summary>
        /// <param name="left">The left argument.</param>
        /// <param name="right">The right argument.</param>
        /// <returns><see langword="true"/> if the value of <paramref name="left"/> is different from the value of <paramref name="right"/>;
        /// otherwise, <see langword="false"/>.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static bool operator !=([global::JetBrains.Annotations.CanBeNull] SparkplugConnectionDescriptor left,
            [global::JetBrains.Annotations.CanBeNull] SparkplugConnectionDescriptor right)
        {
            return !Equals(left, right);
        }
        #endregion

        //------------------------------------------------------------------------------------------------------------------
        #region Public operators

        /// <summary>
        /// Creates a new instance of <see cref="SparkplugConnectionDescriptor"/> from a <see cref="SparkplugBrokerDescriptor"/>.
        /// </summary>
        /// <param name="brokerDescriptor">The <see cref="SparkplugBrokerDescriptor"/> object from which this object will be constructed.</param>
        /// <returns>New instance of <see cref="SparkplugConnectionDescriptor"/> class.</returns>
        /// <remarks>Exactly equivalent to the <see cref="FromSparkplugBrokerDescriptor"/> static method.</remarks>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static implicit operator SparkplugConnectionDescriptor([global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor brokerDescriptor)
        {
            return FromSparkplugBrokerDescriptor(brokerDescriptor);
        }
        #endregion

        //==================================================================================================================
        #region Public static (Shared in Visual Basic) methods

        /// <summary>
        /// Returns a connection descriptor constructed from a <see cref="SparkplugBrokerDescriptor"/>.
        /// </summary>
        /// <param name="brokerDescriptor">The <see cref="SparkplugBrokerDescriptor"/> object from which this object will be constructed.</param>
        /// <returns>New instance of <see cref="SparkplugConnectionDescriptor"/> class.</returns> 
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static SparkplugConnectionDescriptor FromSparkplugBrokerDescriptor([global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor brokerDescriptor)
        {
            // A null broker gives an empty connection descriptor. The one-argument constructor
            // would throw ArgumentNullException instead.
            if (brokerDescriptor != null)
            {
                return new SparkplugConnectionDescriptor(brokerDescriptor);
            }
            else
            {
                return new SparkplugConnectionDescriptor();
            }
        }
        #endregion


        //==================================================================================================================
        #region Public properties

        /// <summary>
        /// Returns a null instance.
        /// </summary>
        [global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static SparkplugConnectionDescriptor Null => new SparkplugConnectionDescriptor();

        /// <summary>
        /// Information about the broker to which to connect.
        /// </summary>
        [global::JetBrains.Annotations.NotNull]
        public SparkplugBrokerDescriptor BrokerDescriptor
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => _brokerDescriptor;
            // Null is rejected, so every member can dereference the broker descriptor without a
            // check.
            [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
            set => _brokerDescriptor = BaseLib.Diagnostics.Always.PassThroughNonNull(value, nameof(value));
        }
        // backing field
        [global::JetBrains.Annotations.NotNull]
        private SparkplugBrokerDescriptor _brokerDescriptor;

        /// <summary>
        /// Client Id to be used for the connection.
        /// </summary>
        [global::JetBrains.Annotations.NotNull]
        public string ClientId
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => _clientId;
            // Null is rejected. An empty string is still allowed, and IsNull treats it as an unset
            // ClientId.
            [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
            set => _clientId = BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(value, "value");
        }
        // backing variable
        [global::JetBrains.Annotations.NotNull]
        private string _clientId = "";

        /// <inheritdoc/>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public bool IsNull => BrokerDescriptor.IsNull && string.IsNullOrEmpty(ClientId);
        #endregion

        /// <inheritdoc/>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact runtime types must match, so a derived descriptor never equals a base one.
            if (obj.GetType() != GetType()) // ReSharper disable once RedundantIfElseBlock
            {
                return false;
            }
            else
            {
                return Equals((SparkplugConnectionDescriptor)obj);
            }
        }

        /// <inheritdoc/>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public override int GetHashCode()
        {
            // ClientId is not part of the hash. Descriptors that differ only in ClientId hash
            // alike but are not equal.
            return _brokerDescriptor.GetHashCode();
        }

        //  ----------------------------------- ---------------------------------------------------
        #region Public methods

        /// <inheritdoc/>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public override string ToString()
        {
            // Only the broker is shown. A descriptor with a null broker prints "Null" even when
            // ClientId is set.
            if (!BrokerDescriptor.IsNull)
            {
                return _brokerDescriptor.ToString();
            }

            return @"Null";
        }
        #endregion

        //==================================================================================================================
        #region Protected methods

        [global::BriviNex.BaseLib.Annotations.Throws(typeof(ArgumentNullException))]
        protected bool Equals([global::JetBrains.Annotations.NotNull] SparkplugConnectionDescriptor other)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(other, "other");

            // Three things must all match. ClientId uses string ==, which is an ordinal,
            // case-sensitive comparison.
            return base.Equals(other) && _clientId == other._clientId && _brokerDescriptor.Equals(other._brokerDescriptor);
        }
        #endregion
    }
}
