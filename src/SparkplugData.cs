using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Testing;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Formatting;
using BriviNex.EasySparkplug.Implementation;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents a Sparkplug data/value with timestamp and an indication of transience.
    /// </summary>
    /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
    [ExceptionContractAnnotation(true)]
    public class SparkplugData : Info, IFormattable
    {
        /// <summary>
        /// A formatter to refresh the <see cref="Info.DisplayString"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [NotNull]
        private static readonly SparkplugDataFormatter Formatter = new SparkplugDataFormatter();

        /// <summary>
        /// Starts as null, which is accepted without ValidateValue ever being called for it;
        /// ValueType is then null and ValueTypeName empty.
        /// </summary>
        [CanBeNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _value;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [ThrowsNothing]
        public SparkplugData()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="Value"/> (data) to assign.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(ArgumentException))]
        public SparkplugData([CanBeNull] object value)
        {
            // ValidateValue is virtual, so a derived override runs here before the derived
            // constructor body has run, and it must not depend on state that body sets. The Value
            // setter validates again, so each construction calls it twice.
            ValidateValue(value);

            // Assigned through the property rather than the field, so construction and later
            // updates share one validation path.
            Value = value;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="Timestamp"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(ArgumentException))]
        public SparkplugData([CanBeNull] object value, DateTime timestamp)
        {
            ValidateValue(value);

            // Stored unchanged, because neither the constructor nor the setter converts it. The
            // caller supplies UTC, or DateTime.MinValue for no timestamp.
            Timestamp = timestamp;
            Value = value;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="Timestamp"/>.</param>
        /// <param name="isTransient">The <see cref="IsTransient"/> indicator.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(ArgumentException))]
        public SparkplugData([CanBeNull] object value, DateTime timestamp, bool isTransient)
        {
            ValidateValue(value);

            IsTransient = isTransient;
            Timestamp = timestamp;
            // Validation above has already run before any property is written, so a rejected value
            // throws before IsTransient or Timestamp change.
            Value = value;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="data">The data to copy from.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="data"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugData([NotNull] SparkplugData data) :
            this(ObjectUtilities.WeakClone(Always.PassThroughNonNull(data, nameof(data)).Value), data.Timestamp,
                data.IsTransient)
        {
        }

        /// <summary>
        /// Returns whether the specified <see cref="SparkplugData"/> instances are equal.
        /// </summary>
        /// <returns>True if they are equal.</returns>
        [ThrowsNothing]
        public static bool operator ==([CanBeNull] SparkplugData left, [CanBeNull] SparkplugData right)
        {
            // object.Equals(left, right) is true for the same reference or two nulls and false
            // when exactly one is null. Otherwise it calls the virtual Equals(object), so == never
            // throws on null operands.
            return Equals(left, right);
        }

        /// <summary>
        /// Returns whether the specified <see cref="SparkplugData"/> instances are not equal.
        /// </summary>
        /// <returns>True if they are not equal.</returns>
        [ThrowsNothing]
        public static bool operator !=([CanBeNull] SparkplugData left, [CanBeNull] SparkplugData right)
        {
            // Defined as the exact negation of ==, so the two operators never both return true.
            return !Equals(left, right);
        }

        #region Public properties

        /// <summary>
        /// Returns an indication that the property <see cref="Timestamp"/> has been defined (non-zero).
        /// </summary>
        [ColumnDisplay(RefinementRank = 2)]
        [DefaultValue(false)]
        [Display(ShortName = "Has\nTimestamp")]
        [ThrowsNothing]
        public bool HasTimestamp => Timestamp != DateTime.MinValue;

        /// <summary>
        /// Gets or sets the <see cref="IsTransient"/> indicator.
        /// </summary>
        [DefaultValue(false)]
        [Display(AutoGenerateField = true, Order = 7, ShortName = "Is\nTransient")]
        [ThrowsNothing]
        public bool IsTransient { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue, the no-timestamp marker tested by HasTimestamp, so a new
        /// instance reports no timestamp until one is set.
        /// </summary>
        private DateTime _timestamp;

        /// <summary>
        /// Gets or sets the time stamp (in UTC), <see cref="DateTime.MinValue"/> if not needed.
        /// </summary>
        [ColumnDisplay(RefinementRank = 2)]
        public DateTime Timestamp
        {
            [ThrowsNothing]
            get => _timestamp;
            [Throws(typeof(ArgumentException))]
            set => _timestamp = value;
        }

        /// <summary>
        /// Gets or sets the time stamp in local time, <see cref="DateTime.MinValue"/> if not needed.
        /// </summary>
        /// <remarks>
        /// Use of <see cref="Timestamp"/> is recommended, because it is the primary storage for the value.
        /// </remarks>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): <paramref name="value"/> is set to a value that has <see cref="DateTime.Kind"/> neither <see cref="DateTimeKind.Local"/> nor <see cref="DateTimeKind.Unspecified"/>.</exception>
        [Display(AutoGenerateField = true, Order = 4, ShortName = "Timestamp\nLocal")]
        public DateTime TimestampLocal
        {
            // Computed from the UTC field on every read; no local value is stored.
            [ThrowsNothing]
            get => Timestamp.ToLocalTimePreservingLimits();
            [Throws(typeof(ArgumentException))]
            set
            {
                // Checked before conversion, so a rejected value leaves Timestamp unchanged.
                SparkplugUtilities.ValidateTimeLocal(value, nameof(value));
                // Written through Timestamp so the UTC field stays the only storage. In a zone two
                // hours ahead of UTC, setting 12:00 local stores 10:00, and reading TimestampLocal
                // gives 12:00 back.
                Timestamp = value.ToUniversalTimePreservingLimits();
            }
        }

        /// <summary>
        /// Gets or sets the value of the data.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        [Description("The value of the data.")]
        [Display(AutoGenerateField = true, Order = 13, ShortName = "Value")]
        [DisplayName("Value")]
        [PropertyBehavior(true)]
        [TypeConverter(typeof(ExpandableObjectConverterWpf))]
        [ValidValue(null)]
        [ValidValues("BriviNex.BaseLibFactory.ObjectInstances, BriviNex.BaseLibFactory, Version=5.83.0.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
        public object Value
        {
            [ThrowsNothing]
            get => _value;
            [Throws(typeof(ArgumentException))]
            set
            {
                // Validation comes first, so a rejected value throws and the previous value stays
                // in place.
                ValidateValue(value);
                _value = value;
            }
        }

        /// <summary>
        /// Gets the type of the <see cref="Value"/>.
        /// </summary>
        [ColumnDisplay(Categorized = true, RefinementRank = 2)]
        [DefaultValue(null)]
        [Description("Returns the type of the Value, or null if there is no value.")]
        [DisplayName("Value Type")]
        [ThrowsNothing]
        public Type ValueType => Value?.GetType();

        /// <summary>
        /// Gets the type name of the <see cref="Value"/>.
        /// </summary>
        /// <value><see cref="Type.Name"/> of the value if non-null, otherwise <see cref="String.Empty"/>.</value>
        /// <returns>
        /// <see cref="Type.Name"/> of the value if non-null, otherwise <see cref="String.Empty"/>.
        /// </returns>
        [ColumnDisplay(Categorized = true, RefinementRank = 2)]
        [DefaultValue("")]
        [Description("Returns the type name of the Value, or an empty string if there is no value.")]
        [Display(AutoGenerateField = false, Order = 12, ShortName = "Value\nType\nName")]
        [DisplayName("Value Type Name")]
        [IsValueEvident(true)]
        [ThrowsNothing]
        public string ValueTypeName => ValueType?.Name ?? "";

        #endregion

        #region Public methods

        /// <summary>
        /// Tests whether this instance is equal to another object.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>
        /// A <see cref="bool"/> value indicating whether this instance is equal to <paramref name="obj"/>.
        /// </returns>
        [ThrowsNothing]
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type match is required, not assignability. This keeps the comparison
            // symmetric, and a derived instance never equals a base instance holding the same
            // data.
            if (obj.GetType() != GetType())
                return false;
            // The cast cannot fail, because obj is non-null and its runtime type was just shown to
            // be identical.
            return Equals((SparkplugData)obj);
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>
        /// An <see cref="int"/> value that is the hash code for this instance.
        /// </returns>
        [ThrowsNothing]
        public override int GetHashCode()
        {
            unchecked
            {
                // Only Value feeds the hash. Instances that differ only in Timestamp or
                // IsTransient share a hash, which is permitted. Changing Value changes the hash,
                // so an instance must not be mutated while it sits in a hashed collection.
                return Value?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// Provides a string representation of the current <see cref="SparkplugData"/> object.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> value representing the current <see cref="SparkplugData"/> object.
        /// </returns>
        [ThrowsNothing]
        public override string ToString()
        {
            // Both shorter overloads end in the IFormattable overload with null arguments, so all
            // formatting goes through the one formatter.
            return ToString(null);
        }

        /// <summary>
        /// Provides a string representation of the current <see cref="SparkplugData"/> object.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <returns>
        /// A <see cref="string"/> value representing the current <see cref="SparkplugData"/> object.
        /// </returns>
        [ThrowsNothing]
        public string ToString(string format)
        {
            return ToString(format, null);
        }

        /// <summary>
        /// Creates and returns a copy of this instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        [ThrowsNothing]
        public override object Clone()
        {
            // The copy is built by the copy constructor, which passes Value through
            // ObjectUtilities.WeakClone and keeps Timestamp and IsTransient.
            return DeepClone();
        }

        /// <summary>
        /// Provides a formatted string representation of the current <see cref="SparkplugData"/> object.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>
        /// A <see cref="string"/> value representing the current <see cref="SparkplugData"/> object.
        /// </returns>
        [ThrowsNothing]
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The formatter is one static instance shared by all objects. Format and
            // formatProvider are passed on unchanged, including null.
            return Formatter.Format(format, this, formatProvider);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Tests for equality with another <see cref="SparkplugData"/>.
        /// </summary>
        /// <param name="other">The object to test.</param>
        /// <returns>
        /// True if objects are equal.
        /// </returns>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="other"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [Throws(typeof(ArgumentNullException))]
        protected bool Equals([NotNull] SparkplugData other)
        {
            // Equals(object) has already filtered out null, so this check only matters for calls
            // from derived classes.
            Always.RequiresNotNull(other, nameof(other));

            // Timestamp uses DateTime.Equals, which compares ticks and ignores Kind, so 10:00 Utc
            // equals 10:00 Unspecified. Every field compared here other than Value is left out of
            // GetHashCode.
            return base.Equals(other) &&
                   IsTransient == other.IsTransient &&
                   Timestamp.Equals(other.Timestamp) &&
                   ObjectUtilities.ValueEquals(Value, other.Value);
        }

        /// <summary>
        /// Validates the value against the specific types.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <remarks>
        /// Derived classes may override this method to provide value validation.
        /// </remarks>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(ArgumentException))]
        protected virtual void ValidateValue([CanBeNull] object value)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clones <b>this</b> instance.
        /// </summary>
        /// <returns>A copy of <b>this</b> instance.</returns>
        [NotNull]
        [ThrowsNothing]
        private SparkplugData DeepClone()
        {
            return new SparkplugData(this);
        }

        #endregion
    }
}
