using System;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="ICloneable"/>.
    /// </summary>
    public static class CloneableExtension
    {
        /// <summary>
        /// Creates a copy of an object, typed as the object itself.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="obj">The object to clone.</param>
        /// <returns>The result of <see cref="ICloneable.Clone"/>, cast to <typeparamref name="T"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
        public static T TypedClone<T>(this T obj) where T : ICloneable
        {
            Always.RequiresNotNull(obj, nameof(obj));
            return (T)obj.Clone();
        }
    }
}
