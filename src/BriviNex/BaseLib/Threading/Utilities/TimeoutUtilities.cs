using System;
using System.Threading;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Threading.Utilities
{
    /// <summary>
    /// Utilities for timeouts and intervals given in milliseconds.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class TimeoutUtilities
    {
        /// <summary>
        /// Validates a timeout in milliseconds: it must be <see cref="Timeout.Infinite"/> or zero or more.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds.</param>
        /// <param name="parameterName">The name of the parameter that holds the timeout.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="timeout"/> is less than <see cref="Timeout.Infinite"/>.</exception>
        [AssertionMethod]
        [Throws(typeof(ArgumentOutOfRangeException))]
        public static void ValidateTimeout(int timeout, [CanBeNull, InvokerParameterName] string parameterName)
        {
            if (timeout < Timeout.Infinite)
                throw new ArgumentOutOfRangeException(parameterName, timeout,
                    "The timeout must be Timeout.Infinite (-1), or zero or more milliseconds.");
        }
    }
}
