using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;

namespace BriviNex.EasySparkplug.Generic;

/// <summary>
/// Represents Sparkplug data, i.e. value of a Sparkplug data item.
/// </summary>
/// <typeparam name="TValue">The type of the <see cref="SparkplugData.Value"/> of
/// this <see cref="SparkplugData"/>.</typeparam>
/// <seealso cref="SparkplugData"/>
[ExceptionContractAnnotation(true)]
public sealed class SparkplugData<TValue> : SparkplugData
{
	// == PUBLIC INTERFACE

	/// <summary>
	/// Creates a <see cref="SparkplugData{TValue}"/> instance with value of <c>null</c>,
	/// timestamp of default value (which is <see cref="SparkplugTimestampClasses.NoTimestamp"/>), and quality of
	/// <see cref="SparkplugDataQuality.Good"/>.
	/// </summary>
	/// <seealso cref="SparkplugData()"/>
	/// <seealso cref="SparkplugData(object)"/>
	[ThrowsNothing]
	public SparkplugData()
	{
	}

	/// <summary>
	/// Creates a <see cref="SparkplugData{TValue}"/> instance as a copy of another
	/// <see cref="SparkplugData{TValue}"/> instance.
	/// </summary>
	/// <param name="data">The instance to copy from.</param>
	/// <exception cref="ArgumentNullException"><paramref name="data"/> is null.</exception>
	/// <exception cref="ArgumentException"><paramref name="data"/> is not valid Sparkplug data value.</exception>
	/// <seealso cref="SparkplugData(object)"/>
	/// <seealso cref="SparkplugData(object, SparkplugData)"/>
	/// <remarks>
	/// This constructor is especially useful as a convenience that returns a
	/// <see cref="SparkplugData{TValue}"/> instance from an instance of the (less derived) <see cref="SparkplugData"/>
	/// type.
	/// </remarks>
	[Throws(typeof(ArgumentException))]
	[Throws(typeof(ArgumentNullException))]
	public SparkplugData([NotNull] SparkplugData data)
		: base(Always.PassThroughNonNull(data, nameof(data)).Value, data.Timestamp, data.IsTransient)
	{
		// A null value is allowed; any other value must be a TValue, otherwise TypedValue would
		// fail on its cast.
		Always.Requires(data.Value is null || data.Value is TValue, "data.Value");
	}

	/// <summary>
	/// Creates a <see cref="SparkplugData{TValue}"/> instance with the specified value.
	/// </summary>
	/// <param name="value">The data value.</param>
	/// <exception cref="ArgumentException"><paramref name="value"/> is not valid Sparkplug value.</exception>
	/// <seealso cref="SparkplugData()"/>
	/// <seealso cref="SparkplugData(SparkplugData)"/>
	/// <seealso cref="SparkplugData(object, SparkplugData)"/>
	[Throws(typeof(ArgumentException))]
	public SparkplugData([CanBeNull] TValue value)
		: base(value)
	{
	}

	/// <summary>
	/// Gets or sets the value of this data item at the level above <see cref="Value"/>, i.e. takes the type
	/// information into account.
	/// </summary>
	/// <remarks>
	/// This property is provided mainly for convenience.
	/// </remarks>
	/// <seealso cref="Value"/>
	[ThrowsNothing]
	public TValue TypedValue
	{
		// A null Value gives default(TValue), for example 0 for int, instead of throwing on the
		// unboxing cast.
		get => Value is not null ? (TValue)Value : default;
		// The set goes through Value, so ValidateValue checks the type.
		set => Value = value;
	}

	[Throws(typeof(ArgumentException))]
	protected override void ValidateValue(object value)
	{
		// The base checks run first, and this override only adds the check that the value fits the
		// type argument.
		base.ValidateValue(value);
		// The is test also accepts derived and boxed values, so a SparkplugData<object> takes any
		// non-null value.
		if (value is not null && !(value is TValue))
		{
			throw new ArgumentException("The value is of incompatible type for this "
					+ nameof(SparkplugData) + "<> object. The data value is not null and cannot be cast to the specified type.",
				nameof(value)).SetErrorId("BriviNex.{8D59BDDB}");
		}
	}
}
