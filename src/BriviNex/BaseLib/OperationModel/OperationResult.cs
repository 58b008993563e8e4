using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// The outcome of an operation: success, or failure with an exception. Immutable.
    /// </summary>
    /// <remarks>
    /// Equality is reference equality; every instance stands for one outcome.
    /// </remarks>
    [Serializable]
    public class OperationResult
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationResult"/> class that represents a success.
        /// </summary>
        protected OperationResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationResult"/> class with an exception.
        /// </summary>
        /// <param name="exception">The exception of a failure, or <c>null</c> for a success.</param>
        protected OperationResult([CanBeNull] Exception exception)
        {
            Exception = exception;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the exception of a failed operation, or <c>null</c> if the operation succeeded.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }

        /// <summary>
        /// Gets a result that represents a success.
        /// </summary>
        [NotNull]
        public static OperationResult Success { get; } = new OperationResult();

        /// <summary>
        /// Creates a result that represents a failure.
        /// </summary>
        /// <param name="exception">The exception that describes the failure. Cannot be <c>null</c>.</param>
        /// <returns>The failed result.</returns>
        [NotNull]
        public static OperationResult Failure([NotNull] Exception exception)
        {
            Always.RequiresNotNull(exception, nameof(exception));
            return new OperationResult(exception);
        }

        /// <summary>
        /// Creates a result from an exception that may be <c>null</c>.
        /// </summary>
        /// <param name="exception">The exception of a failure, or <c>null</c>.</param>
        /// <returns><see cref="Success"/> when <paramref name="exception"/> is <c>null</c>, otherwise a failure.</returns>
        [NotNull]
        public static OperationResult FromException([CanBeNull] Exception exception)
        {
            return (exception == null) ? Success : new OperationResult(exception);
        }

        /// <summary>
        /// Returns a string that represents the result.
        /// </summary>
        /// <returns>"Success", or "Failure: " followed by the exception message.</returns>
        public override string ToString()
        {
            return (Exception == null) ? "Success" : "Failure: " + Exception.Message;
        }

        #endregion
    }
}
