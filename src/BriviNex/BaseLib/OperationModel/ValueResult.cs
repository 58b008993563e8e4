using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel.Generic;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// Creates <see cref="ValueResult{T}"/> instances.
    /// </summary>
    public static class ValueResult
    {
        /// <summary>
        /// Creates a succeeded result that holds a value.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>The succeeded result.</returns>
        [NotNull]
        public static ValueResult<T> Success<T>(T value)
        {
            return new ValueResult<T>(value, null);
        }

        /// <summary>
        /// Creates a failed result that holds an exception.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="exception">The exception that describes the failure. Cannot be <c>null</c>.</param>
        /// <returns>The failed result.</returns>
        [NotNull]
        public static ValueResult<T> Failure<T>([NotNull] Exception exception)
        {
            Always.RequiresNotNull(exception, nameof(exception));
            return new ValueResult<T>(default, exception);
        }
    }
}
