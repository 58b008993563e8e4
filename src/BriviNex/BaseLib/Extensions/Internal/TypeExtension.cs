using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="Type"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class TypeExtension
    {
        /// <summary>
        /// Formats the name of a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="format">
        /// "N" for the name (<see cref="System.Reflection.MemberInfo.Name"/>, e.g. "Int32"); null, empty or "F" for the
        /// full name (<see cref="Type.FullName"/>, e.g. "System.Int32").
        /// </param>
        /// <returns>The formatted name.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="type"/> is null.</exception>
        /// <exception cref="FormatException"><paramref name="format"/> is not one of the above.</exception>
        [NotNull]
        [Pure]
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(FormatException))]
        public static string Format([NotNull] this Type type, [CanBeNull] string format)
        {
            Always.RequiresNotNull(type, nameof(type));

            return format switch
            {
                null or "" or "F" => type.FullName ?? type.Name,
                "N" => type.Name,
                _ => throw new FormatException($"The type format \"{format}\" is not supported."),
            };
        }
    }
}
