using System;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.OperationModel.Generic
{
    /// <summary>
    /// The outcome of an operation that produces a value: the value on success, the exception on failure. Immutable.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <remarks>
    /// Instances are created by <see cref="M:BriviNex.BaseLib.OperationModel.ValueResult.Success``1(``0)"/> and
    /// <see cref="M:BriviNex.BaseLib.OperationModel.ValueResult.Failure``1(System.Exception)"/>.
    /// </remarks>
    public class ValueResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueResult{T}"/> class.
        /// </summary>
        /// <param name="value">The value (ignored on failure).</param>
        /// <param name="exception">The exception of a failure, or <c>null</c> for a success.</param>
        internal ValueResult(T value, [CanBeNull] Exception exception)
        {
            Value = (exception == null) ? value : default;
            Exception = exception;
        }

        /// <summary>
        /// Gets a value indicating whether the operation succeeded.
        /// </summary>
        public bool Succeeded => Exception == null;

        /// <summary>
        /// Gets the exception of a failed operation, or <c>null</c> if the operation succeeded.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }

        /// <summary>
        /// Gets the value of a succeeded operation; the default value of <typeparamref name="T"/> on failure.
        /// </summary>
        public T Value { get; }
    }
}
