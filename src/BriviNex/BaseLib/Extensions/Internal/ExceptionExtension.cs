using System;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="Exception"/>: error identifiers and nesting depth.
    /// </summary>
    public static class ExceptionExtension
    {
        /// <summary>
        /// The key under which <see cref="SetErrorId{TException}"/> stores the error id in <see cref="Exception.Data"/>.
        /// </summary>
        private const string ErrorIdDataKey = "BriviNex.BaseLib.ErrorId";

        /// <summary>
        /// Gets the number of exceptions nested below the given one through <see cref="Exception.InnerException"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>The nesting depth; 0 when there is no inner exception.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="exception"/> is <see langword="null"/>.</exception>
        public static int GetDepth(this Exception exception)
        {
            Always.RequiresNotNull(exception, nameof(exception));

            int depth = 0;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                depth++;
            return depth;
        }

        /// <summary>
        /// Gets the error id of an exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>The id given by <see cref="SetErrorId{TException}"/>; else, when the exception is an
        /// <see cref="IErrorIdProvider"/>, its <see cref="IErrorIdProvider.ErrorId"/>; otherwise an empty string.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="exception"/> is <see langword="null"/>.</exception>
        public static string GetErrorId(this Exception exception)
        {
            Always.RequiresNotNull(exception, nameof(exception));

            if (exception.Data[ErrorIdDataKey] is string errorId)
                return errorId;
            return (exception as IErrorIdProvider)?.ErrorId ?? "";
        }

        /// <summary>
        /// Sets the error id of an exception.
        /// </summary>
        /// <typeparam name="TException">The type of the exception.</typeparam>
        /// <param name="exception">The exception.</param>
        /// <param name="errorId">The error id, e.g. <c>"BriviNex.{BAD41120}"</c>.</param>
        /// <returns>The same <paramref name="exception"/>, so the call can be chained to its creation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="exception"/> or <paramref name="errorId"/> is
        /// <see langword="null"/>.</exception>
        public static TException SetErrorId<TException>(this TException exception, string errorId) where TException : Exception
        {
            Always.RequiresNotNull(exception, nameof(exception));
            Always.RequiresNotNull(errorId, nameof(errorId));

            exception.Data[ErrorIdDataKey] = errorId;
            return exception;
        }
    }
}
