using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="string"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class StringExtension
    {
        /// <summary>
        /// Gets the first line of a text.
        /// </summary>
        /// <param name="s">The text.</param>
        /// <returns>The text up to (not including) the first line break ("\r" or "\n"); the whole text if it has none.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="s"/> is null.</exception>
        [NotNull]
        [Pure]
        [Throws(typeof(ArgumentNullException))]
        public static string FirstLine([NotNull] this string s)
        {
            Always.RequiresNotNull(s, nameof(s));

            int index = s.IndexOfAny(new[] { '\r', '\n' });
            return (index < 0) ? s : s.Substring(0, index);
        }
    }
}
