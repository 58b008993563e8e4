using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.Specialized;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;
using BriviNex.BaseLib.Utilities.Internal;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents an MQTT broker Uri.
    /// </summary>
    [global::BriviNex.BaseLib.Annotations.ExceptionContractAnnotation(true)]
    public class SparkplugBrokerDescriptor : global::BriviNex.BaseLib.ResourceDescriptor
    {
        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public SparkplugBrokerDescriptor()
        {
        }

        /// <summary>
        /// Initializing constructor. Performs no checking of validity of the parameters.
        /// </summary>
        /// <param name="descriptorString">Initializing value for the descriptor string.</param>
        /// <exception cref="ArgumentNullException"><paramref name="descriptorString"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugBrokerDescriptor([global::JetBrains.Annotations.NotNull] string descriptorString)
        : base(global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(descriptorString, "descriptorString"))
        {
        }

        /// <summary>
        /// Initializing constructor. Performs no checking of validity of the parameters.
        /// For example, the Uri may start with using an unknown scheme, or some parts of the Uri may be missing in your
        /// application, etc.
        /// </summary>
        /// <param name="uri">Initializing Uri.</param> 
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public SparkplugBrokerDescriptor([global::JetBrains.Annotations.CanBeNull] global::System.Uri uri)
        : base(uri)
        {
        }

        /// <summary>
        /// Initializing (cloning) constructor.
        /// </summary>
        /// <param name="brokerDescriptor">Input argument.</param>
        /// <exception cref="ArgumentNullException"><paramref name="brokerDescriptor"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugBrokerDescriptor([global::JetBrains.Annotations.NotNull] SparkplugBrokerDescriptor brokerDescriptor)
            : base(global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(brokerDescriptor, "brokerDescriptor"))
        {
            // The base constructor copies the resource part. Custom properties go into this
            // instance's own dictionary, with each value passed through WeakClone, so adding or
            // removing entries on the copy leaves the source unchanged.
            brokerDescriptor.CustomPropertyValueDictionary.ForAll(pair => CustomPropertyValueDictionary.Add(pair.Key, ObjectUtilities.WeakClone(pair.Value)));
        }
        #endregion

        //==================================================================================================================
        #region Properties

        /// <summary>
        /// Returns a null instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static SparkplugBrokerDescriptor Null
        {
            // A new instance is returned on every access, so callers may modify it freely. Because
            // of that, comparing a reference to Null is never true by identity; use IsNull or ==
            // instead.
            get { return new SparkplugBrokerDescriptor(); }
        }

        /// <summary>
        /// Returns a local broker instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static SparkplugBrokerDescriptor Local
        {
            // This is also a new instance on every access, and only Host is set on it.
            get { return new SparkplugBrokerDescriptor { Host = "localhost" }; }
        }

        #endregion
        //==================================================================================================================
        #region Public operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="SparkplugBrokerDescriptor"/> have the same value.
        /// </summary>
        /// <param name="left">The left argument.</param>
        /// <param name="right">The right argument.</param>
        /// <returns><see langword="true"/> if the value of <paramref name="left"/> is the same as the value of <paramref name="right"/>;
        /// otherwise, <see langword="false"/>.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static bool operator ==([global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor left, [global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor right)
        {
            // The static object.Equals returns true when both are null and false when only one is.
            // Otherwise it calls the overridden Equals(object).
            return Equals(left, right);
        }

        /// <summary>
        /// Determines whether two specified instances of <see cref="SparkplugBrokerDescriptor"/> have different values.
        /// </summary>
        /// <param name="left">The left argument.</param>
        /// <param name="right">The right argument.</param>
        /// <returns><see langword="true"/> if the value of <paramref name="left"/> is different from the value of <paramref name="right"/>;
        /// otherwise, <see langword="false"/>.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public static bool operator !=([global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor left, [global::JetBrains.Annotations.CanBeNull] SparkplugBrokerDescriptor right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Creates a new instance of <see cref="SparkplugBrokerDescriptor"/> from a string representing a descriptor string.
        /// </summary>
        /// <param name="descriptorString">The input string.</param>
        /// <returns>New instance of <see cref="SparkplugBrokerDescriptor"/>.</returns>
        /// <remarks>Exactly equivalent to the <see cref="FromString"/> static method.</remarks>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static implicit operator SparkplugBrokerDescriptor([global::JetBrains.Annotations.CanBeNull] string descriptorString)
        {
            // A null string does not throw. It becomes an empty descriptor through FromString.
            return FromString(descriptorString);
        }

        /// <summary>
        /// Creates a new instance of <see cref="SparkplugBrokerDescriptor"/> from a <see cref="global::System.Uri"/>.
        /// </summary>
        /// <param name="uri">The input URI.</param>
        /// <returns>New instance of <see cref="SparkplugBrokerDescriptor"/>.</returns>
        /// <remarks>Exactly equivalent to the <see cref="FromUri"/> static method.</remarks>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static implicit operator SparkplugBrokerDescriptor([global::JetBrains.Annotations.CanBeNull] global::System.Uri uri)
        {
            return FromUri(uri);
        }
        #endregion

        //------------------------------------------------------------------------------------------------------------------
        #region Public static (Shared in Visual Basic) methods

        /// <summary>
        /// Returns an Sparkplug broker descriptor constructed from a descriptor string.
        /// </summary>
        /// <param name="descriptorString">The string representing a descriptor string.</param> 
        /// <returns>New instance of <see cref="SparkplugBrokerDescriptor"/> class.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static SparkplugBrokerDescriptor FromString([global::JetBrains.Annotations.CanBeNull] string descriptorString)
        {
            // The string constructor rejects null, so null is mapped to an empty string here to
            // keep this method free of exceptions.
            return new SparkplugBrokerDescriptor(descriptorString ?? "");
        }

        /// <summary>
        /// Returns a Sparkplug broker descriptor constructed from a <see cref="global::System.Uri"/>.
        /// For example, the Uri may start with using an unknown scheme, or some parts of the Uri may be missing in your
        /// application, etc.
        /// </summary>
        /// <param name="uri">Initializing Uri. May be a <see langword="null"/> reference.</param>
        /// <returns>New instance of <see cref="SparkplugBrokerDescriptor"/> class.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        [global::JetBrains.Annotations.NotNull]
        public static SparkplugBrokerDescriptor FromUri([global::JetBrains.Annotations.CanBeNull] global::System.Uri uri)
        {
            // A null Uri is passed on unchanged. The Uri constructor accepts null.
            return new SparkplugBrokerDescriptor(uri);
        }
        #endregion

        //------------------------------------------------------------------------------------------------------------------
        #region Public properties

        /// <summary>
        /// Additional custom properties.
        /// </summary>
        [global::System.ComponentModel.Description("Specifies additional properties for the broker connection configuration.")]
        [global::BriviNex.BaseLib.Annotations.ElementsCanBeNull]
        [global::JetBrains.Annotations.NotNull]
        public StringObjectDictionary CustomPropertyValueDictionary
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => _customPropertyValueDictionary;
            // Null is rejected, so the dictionary is never null. Replacing it changes both IsNull
            // and equality.
            [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
            set => _customPropertyValueDictionary = global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(value, nameof(value));
        }
        // backing variable
        [global::BriviNex.BaseLib.Annotations.ElementsCanBeNull]
        [global::JetBrains.Annotations.NotNull]
        private StringObjectDictionary _customPropertyValueDictionary = new StringObjectDictionary();
        #endregion

        /// <inheritdoc/>
        public new bool IsNull => base.IsNull && CustomPropertyValueDictionary.Count == 0;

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
            // The exact runtime types must match, so a derived descriptor never equals a base one
            // even when their values agree.
            if (obj.GetType() != GetType()) // ReSharper disable once RedundantIfElseBlock
            {
                return false;
            }
            else
            {
                // The cast cannot fail, because the type check above has passed and null was
                // screened out earlier.
                return Equals((SparkplugBrokerDescriptor) obj);
            }
        }

        /// <inheritdoc/>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public override int GetHashCode()
        {
            // Custom properties are left out of the hash. This keeps it consistent with Equals,
            // because equal descriptors always have equal base parts.
            return base.GetHashCode();
        }

        /// <inheritdoc/>
        protected override string InitialScheme
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => "mqtt";
        }

        //==================================================================================================================
        #region Protected methods

        [global::BriviNex.BaseLib.Annotations.Throws(typeof(ArgumentNullException))]
        protected bool Equals([global::JetBrains.Annotations.NotNull] SparkplugBrokerDescriptor other)
        {
            // This throws for null. Equals(object) screens out null before it gets here.
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(other, nameof(other));
            // Custom properties are compared by content, not by dictionary reference. Two
            // separately built dictionaries with the same entries compare equal.
            return base.Equals(other) && CustomPropertyValueDictionary.ContentEquals(other.CustomPropertyValueDictionary);
        }
        #endregion
    }
}
