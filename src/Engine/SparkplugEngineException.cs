using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.EasySparkplug.Engine
{
	/// <summary>
	/// The exception that is thrown when a Sparkplug engine error occurs.
	/// </summary>
	[ExceptionContractAnnotation(true)]
	public class SparkplugEngineException : Exception2, IErrorIdProvider
	{
		/// <summary>
		/// Zero is the code used by the parameterless constructor, and ErrorCode reports it as its
		/// default value.
		/// </summary>
		public const int DefaultErrorCode = 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _errorCode;

		/// <summary>
		/// Initializes a new instance of the SparkplugEngineException class with the default error code,
		/// default message, no inner exception, and no other properties.
		/// </summary>
		[ThrowsNothing]
		public SparkplugEngineException() : this(DefaultErrorCode, "Sparkplug engine exception was thrown.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the SparkplugEngineException class with the specified message, no inner
		/// exception, and no other properties.
		/// </summary>
		/// <param name="errorCode">The error code.</param>
		/// <param name="message">The error message.</param>
		[Throws(typeof(ArgumentNullException))]
		public SparkplugEngineException(int errorCode, [NotNull] string message)
			: this(errorCode, message, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SparkplugEngineException"/> class with the specified error
		/// message, the specified inner exception, and no other properties.
		/// </summary>
		[Throws(typeof(ArgumentNullException))]
		public SparkplugEngineException(int errorCode, [NotNull] string message,
			[CanBeNull] Exception innerException)
			: base(message, innerException)
		{
			// The setter is private, so the code can only be set when the exception is built.
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SparkplugEngineException"/> class with the specified serialization
		/// and context information. This method is necessary because the type implements the
		/// <see cref="ISerializable"/> interface.
		/// </summary>
		protected SparkplugEngineException([NotNull] SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Gets the error code that is associated with this exception.
		/// </summary>
		[DefaultValue(DefaultErrorCode)]
		[Description("Gets the error code that is associated with this exception.")]
		[DisplayName(@"Error Code")]
		[ThrowsNothing]
		public int ErrorCode
		{
			// The serialization constructor does not restore this field, so after deserialization
			// the code is 0.
			get { return _errorCode; }
			private set { _errorCode = value; }
		}

		/// <summary>
		/// Gets the error Id. Empty string when no error.
		/// </summary>
		[DefaultValue("")]
		[Description("The error Id. Empty string when no error.")]
		[DisplayName(@"Error Id")]
		[ThrowsNothing]
		public string ErrorId
		{
			// The id is built from the code with the invariant culture, for example code 3002
			// gives "BriviNex.SparkplugEngine=3002". It is never empty, even when the code is 0.
			get { return FormattableString.Invariant($"BriviNex.SparkplugEngine={_errorCode}"); }
		}
	}
}
