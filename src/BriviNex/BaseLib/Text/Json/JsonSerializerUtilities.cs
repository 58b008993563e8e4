using System;
using System.Text.Json;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Text.Json
{
    /// <summary>
    /// Utilities for System.Text.Json serialization.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class JsonSerializerUtilities
    {
        /// <summary>
        /// Attempts to deserialize a JSON text (with the default <see cref="JsonSerializer"/> options).
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="json">The JSON text.</param>
        /// <param name="value">Receives the deserialized value (null for the JSON literal null); default on failure.</param>
        /// <returns>Null on success; otherwise the exception that describes the failure (it is not thrown).</returns>
        [CanBeNull]
        [ThrowsNothing]
        public static Exception TryDeserialize<T>([CanBeNull] string json, [CanBeNull] out T value)
        {
            try
            {
                if (json is null)
                    throw new ArgumentNullException(nameof(json));
                value = JsonSerializer.Deserialize<T>(json);
                return null;
            }
            catch (Exception exception)
            {
                value = default;
                return exception;
            }
        }
    }
}
