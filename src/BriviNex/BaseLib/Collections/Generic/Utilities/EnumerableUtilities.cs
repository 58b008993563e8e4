using System.Collections.Generic;

namespace BriviNex.BaseLib.Collections.Generic.Utilities
{
    /// <summary>
    /// Static methods that create enumerables.
    /// </summary>
    public static class EnumerableUtilities
    {
        /// <summary>
        /// Returns a sequence that contains exactly one element.
        /// </summary>
        /// <typeparam name="T">The type of the element.</typeparam>
        /// <param name="element">The element (may be <see langword="null"/>).</param>
        /// <returns>The one-element sequence.</returns>
        public static IEnumerable<T> One<T>(T element)
        {
            return new[] { element };
        }
    }
}
