using System;
using System.Globalization;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel;

namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// The exception that is thrown when a Sparkplug operation fails.
    /// The inner exception contains details about the problem.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public class SparkplugException : OperationException
    {
        /// <summary>
        /// Initializes a new instance of the class with a message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of this exception. It must not be a <see cref="SparkplugException"/>.</param>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugException([LocalizationRequired(true)] [NotNull] string message, [NotNull] Exception innerException)
            : base(Always.PassThroughNonNull(message, nameof(message)), Always.PassThroughNonNull(innerException, nameof(innerException)))
        {
            // Nesting a SparkplugException inside another is rejected, so wrapping happens only
            // once.
            Always.Requires(!(innerException is SparkplugException), nameof(innerException));
        }

        /// <summary>
        /// Creates a new <see cref="SparkplugException"/> that wraps the given inner exception.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the failure. It must not be a <see cref="SparkplugException"/>.</param>
        /// <returns>The new exception.</returns>
        [NotNull]
        [Throws(typeof(ArgumentNullException))]
        public static SparkplugException Create([NotNull] Exception innerException)
        {
            Always.RequiresNotNull(innerException, nameof(innerException));
            // Checked before building the message so a nested SparkplugException never gets
            // wrapped.
            Always.Requires(!(innerException is SparkplugException), nameof(innerException));

            string message = MakeMessage(innerException,
                "A Sparkplug operation failure with error ID '{0}' occurred, originating from '{1}' and with depth of {2}.");
            return new SparkplugException(message, innerException).SetErrorId("BriviNex.{BAD41120}");
        }

        [NotNull]
        [ThrowsNothing]
        internal static string MakeMessage([NotNull] Exception innerException, [NotNull] string introFormat)
        {
            // An inner exception without an error ID is shown as "??" in the message.
            string errorId = ExceptionExtension.GetErrorId(innerException);
            if (string.IsNullOrEmpty(errorId))
                errorId = "??";

            // The format receives the error ID, the base exception's source and the nesting depth
            // as arguments 0, 1 and 2; the intro format must use at most these three placeholders.
            string intro = string.Format(CultureInfo.CurrentCulture, introFormat,
                errorId, innerException.GetBaseException().Source, ExceptionExtension.GetDepth(innerException));
            return intro + " The inner exception contains details about the problem.";
        }
    }
}
