using System;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Argument checks in the form of extension methods.
    /// </summary>
    public static class CheckExtension
    {
        /// <summary>
        /// Returns the given reference, after checking that it is not <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name of the parameter the value comes from.</param>
        /// <returns>The <paramref name="value"/>, unchanged.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static T PassThroughNonNull<T>(this T value, string parameterName) where T : class
        {
            return Always.PassThroughNonNull(value, parameterName);
        }

        /// <summary>
        /// Checks that a reference is not <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name of the parameter the value comes from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static void RequiresNotNull<T>(this T value, string parameterName) where T : class
        {
            Always.RequiresNotNull(value, parameterName);
        }
    }
}
