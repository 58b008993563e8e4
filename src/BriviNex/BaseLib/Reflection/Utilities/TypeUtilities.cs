using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Reflection.Utilities
{
    /// <summary>
    /// Type helpers.
    /// </summary>
    public static class TypeUtilities
    {
        /// <summary>
        /// Gets a type by its (assembly-qualified) name. A type or assembly that is not found is not an error
        /// unless <paramref name="throwOnError"/> is <c>true</c>; a problem loading what was found is returned
        /// as an exception whose message names the type.
        /// </summary>
        /// <param name="typeName">The type name, as for <see cref="Type.GetType(string, bool)"/>.</param>
        /// <param name="throwOnError">
        /// <c>true</c> to throw instead of returning the exception, and to treat a missing type as an error.
        /// </param>
        /// <param name="type">Receives the type, or <c>null</c>.</param>
        /// <returns><c>null</c> on success or when the type was not found; otherwise the exception.</returns>
        [CanBeNull]
        public static Exception EnrichedTryGetType([NotNull] string typeName, bool throwOnError, [CanBeNull] out Type type)
        {
            Always.RequiresNotNull(typeName, nameof(typeName));

            try
            {
                type = Type.GetType(typeName, throwOnError);
                return null;
            }
            catch (Exception exception)
            {
                type = null;
                var enrichedException = new TypeLoadException($"The type \"{typeName}\" could not be loaded: {exception.Message}", exception);
                if (throwOnError)
                    throw enrichedException;
                return enrichedException;
            }
        }
    }
}
