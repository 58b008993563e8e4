using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// Utilities for <see cref="Guid"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class GuidUtilities
    {
        /// <summary>
        /// Parses a GUID, reading a null or empty string as <see cref="Guid.Empty"/>.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="result">Receives the GUID, or <see cref="Guid.Empty"/> when parsing fails.</param>
        /// <returns>True if <paramref name="s"/> is null, empty or a valid GUID; otherwise, false.</returns>
        [ThrowsNothing]
        public static bool TryParseEmptyToEmpty([CanBeNull] string s, out Guid result)
        {
            if (string.IsNullOrEmpty(s))
            {
                result = Guid.Empty;
                return true;
            }
            return Guid.TryParse(s, out result);
        }
    }
}
