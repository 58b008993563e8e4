using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;

namespace BriviNex.BaseLib.ComponentModel.Linking.Internal
{
    /// <summary>
    /// Applies values given by name (for example custom properties of a descriptor) onto the properties
    /// of an object.
    /// </summary>
    public static class ArgumentLinkingUtilities
    {
        #region Public methods

        /// <summary>
        /// Sets properties of <paramref name="target"/> from the entries whose key starts with <paramref name="prefix"/>;
        /// the rest of the key names the property (case-insensitive, dots navigate into property values). Values are
        /// converted to the property type (invariant culture).
        /// </summary>
        /// <param name="target">The object whose properties are set.</param>
        /// <param name="propertyValueDictionary">The keys and values.</param>
        /// <param name="prefix">The key prefix selecting the entries; <c>null</c> selects all.</param>
        /// <returns>
        /// <c>null</c> when all selected entries were applied, otherwise the exception of the first entry that
        /// could not be applied (the entries before it stay applied).
        /// </returns>
        [CanBeNull]
        public static Exception TrySetElementsFromPropertyValuePairs(
            [NotNull] object target,
            [NotNull] IDictionary<string, object> propertyValueDictionary,
            [CanBeNull] string prefix)
        {
            Always.RequiresNotNull(target, nameof(target));
            Always.RequiresNotNull(propertyValueDictionary, nameof(propertyValueDictionary));

            prefix ??= "";
            foreach (KeyValuePair<string, object> pair in propertyValueDictionary)
            {
                string key = pair.Key;
                if (key == null || !key.StartsWith(prefix, StringComparison.Ordinal))
                    continue;

                try
                {
                    SetElement(target, key.Substring(prefix.Length), pair.Value);
                }
                catch (Exception exception)
                {
                    // Reflection wraps exceptions thrown by the setter itself.
                    Exception innerException = exception is TargetInvocationException { InnerException: { } thrown } ? thrown : exception;
                    return new ArgumentException($"The value of \"{key}\" could not be applied to {target.GetType().FullName}: {innerException.Message}",
                            nameof(propertyValueDictionary), innerException)
                        .SetErrorId("BriviNex.{4D7A1C93}");
                }
            }
            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the property at the (dotted) path on the target; throws on failure.
        /// </summary>
        private static void SetElement([NotNull] object target, [NotNull] string path, [CanBeNull] object value)
        {
            string[] names = path.Split('.');
            object current = target;
            for (int i = 0; i < names.Length - 1; i++)
            {
                current = GetProperty(current.GetType(), names[i]).GetValue(current)
                    ?? throw new InvalidOperationException($"The property \"{names[i]}\" is null.");
            }

            PropertyInfo property = GetProperty(current.GetType(), names[names.Length - 1]);
            if (!property.CanWrite || property.SetMethod?.IsPublic != true)
                throw new InvalidOperationException($"The property \"{property.Name}\" cannot be set.");
            property.SetValue(current, ConvertValue(value, property.PropertyType));
        }

        /// <summary>
        /// Finds the public instance property of the given name (case-insensitive); throws when there is none.
        /// </summary>
        [NotNull]
        private static PropertyInfo GetProperty([NotNull] Type type, [NotNull] string name)
        {
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null || property.GetIndexParameters().Length != 0)
                throw new MissingMemberException(type.FullName, name);
            return property;
        }

        /// <summary>
        /// Converts the value to the type; throws when it cannot be converted.
        /// </summary>
        [CanBeNull]
        private static object ConvertValue([CanBeNull] object value, [NotNull] Type type)
        {
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    throw new InvalidCastException($"Null cannot be assigned to {type.FullName}.");
                return null;
            }

            Type valueType = Nullable.GetUnderlyingType(type) ?? type;
            if (valueType.IsInstanceOfType(value))
                return value;

            TypeConverter converter = TypeDescriptor.GetConverter(valueType);
            if (value is string s && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromInvariantString(s);
            if (valueType.IsEnum && value is IConvertible)
                return Enum.ToObject(valueType, Convert.ChangeType(value, Enum.GetUnderlyingType(valueType), CultureInfo.InvariantCulture));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(valueType))
                return Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            TypeConverter valueConverter = TypeDescriptor.GetConverter(value.GetType());
            if (valueConverter.CanConvertTo(valueType))
                return valueConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, valueType);
            throw new InvalidCastException($"A value of type {value.GetType().FullName} cannot be converted to {type.FullName}.");
        }

        #endregion
    }
}
