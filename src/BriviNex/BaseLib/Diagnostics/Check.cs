using System;
using System.Runtime.CompilerServices;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Argument checks used inside the implementation.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Returns the given reference, after checking that it is not <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name of the parameter the value comes from; by default the argument expression.</param>
        /// <returns>The <paramref name="value"/>, unchanged.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static T PassThroughNonNull<T>(T value, [CallerArgumentExpression(nameof(value))] string parameterName = null)
            where T : class
        {
            return Always.PassThroughNonNull(value, parameterName);
        }
    }
}
