using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BriviNex.BaseLib.Collections.Generic.Internal
{
    /// <summary>
    /// An equality comparer that compares references (object identity), whatever <see cref="object.Equals(object)"/>
    /// of <typeparamref name="T"/> does.
    /// </summary>
    /// <typeparam name="T">The type of the objects compared.</typeparam>
    public sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        /// <summary>
        /// Only <see cref="Default"/> is needed.
        /// </summary>
        private ReferenceEqualityComparer()
        {
        }

        /// <summary>
        /// Gets the shared instance of the comparer.
        /// </summary>
        public static ReferenceEqualityComparer<T> Default { get; } = new ReferenceEqualityComparer<T>();

        /// <summary>
        /// Determines whether two references point to the same object.
        /// </summary>
        /// <param name="x">The first object.</param>
        /// <param name="y">The second object.</param>
        /// <returns><see langword="true"/> when <paramref name="x"/> and <paramref name="y"/> are the same object (or
        /// both <see langword="null"/>).</returns>
        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        /// <summary>
        /// Returns the identity-based hash code of an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The hash code; 0 for <see langword="null"/>.</returns>
        public int GetHashCode(T obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
