using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// Conversion, comparison and cloning of values of any type.
    /// </summary>
    /// <remarks>
    /// Conversions use the invariant culture. A value that already is of the target type is returned as it is (the same
    /// instance). Scalars convert through <see cref="Convert.ChangeType(object, Type, IFormatProvider)"/> (with range
    /// checks, and strings parsed), strings parse to <see cref="Guid"/>, <see cref="DateTime"/> (round-trip kind) and
    /// enums, and one-dimensional arrays (or other non-string sequences) convert element by element.
    /// </remarks>
    [ExceptionContractAnnotation(true)]
    public static class ObjectUtilities
    {
        #region Conversion

        /// <summary>
        /// Converts a value to the given type, or returns the value unchanged when it cannot be converted.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="type">The target type.</param>
        /// <returns>The converted value, or <paramref name="value"/> itself if the conversion failed.</returns>
        [CanBeNull]
        [Pure]
        [ThrowsNothing]
        public static object WeakChangeType([CanBeNull] object value, [CanBeNull] Type type)
        {
            return (TryChangeType(value, type, out object result) == null) ? result : value;
        }

        /// <summary>
        /// Attempts to convert a value to the given type.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="type">The target type.</param>
        /// <param name="result">Receives the converted value, or null when the conversion failed.</param>
        /// <returns>Null on success; otherwise the exception that describes the failure (it is not thrown).</returns>
        [CanBeNull]
        [ThrowsNothing]
        public static Exception TryChangeType([CanBeNull] object value, [CanBeNull] Type type, [CanBeNull] out object result)
        {
            try
            {
                result = ChangeType(value, type);
                return null;
            }
            catch (Exception exception)
            {
                result = null;
                return exception;
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Discards a value; used to state that a result is ignored on purpose.
        /// </summary>
        /// <param name="value">The value to ignore.</param>
        [ThrowsNothing]
        public static void Ignore<T>([CanBeNull] T value)
        {
        }

        /// <summary>
        /// Determines whether two values are equal, comparing arrays element by element (recursively).
        /// </summary>
        /// <param name="x">The first value.</param>
        /// <param name="y">The second value.</param>
        /// <returns>
        /// True if both are null, or both are arrays of the same type and dimensions with equal elements, or
        /// <see cref="object.Equals(object)"/> holds; otherwise, false.
        /// </returns>
        [Pure]
        [ThrowsNothing]
        public static bool ValueEquals([CanBeNull] object x, [CanBeNull] object y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            if (x is Array xArray && y is Array yArray)
            {
                if (xArray.GetType() != yArray.GetType())
                    return false;
                for (int dimension = 0; dimension < xArray.Rank; dimension++)
                    if (xArray.GetLength(dimension) != yArray.GetLength(dimension))
                        return false;

                // Arrays enumerate all their elements in the same (row-major) order.
                IEnumerator yEnumerator = yArray.GetEnumerator();
                foreach (object xElement in xArray)
                {
                    yEnumerator.MoveNext();
                    if (!ValueEquals(xElement, yEnumerator.Current))
                        return false;
                }
                return true;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Makes a copy of a value where one is needed to keep the copy independent.
        /// </summary>
        /// <param name="value">The value to clone.</param>
        /// <returns>
        /// Null for null; a copy for arrays (their reference-type elements cloned the same way) and for
        /// <see cref="ICloneable"/> objects; the value itself otherwise, and also when cloning fails.
        /// </returns>
        [CanBeNull]
        [ThrowsNothing]
        public static object WeakClone([CanBeNull] object value)
        {
            try
            {
                switch (value)
                {
                    case null:
                    case string _:
                        return value;
                    case Array array:
                        var arrayClone = (Array)array.Clone();
                        if (arrayClone.Rank == 1 && !arrayClone.GetType().GetElementType().IsValueType)
                        {
                            for (int index = arrayClone.GetLowerBound(0); index <= arrayClone.GetUpperBound(0); index++)
                                arrayClone.SetValue(WeakClone(arrayClone.GetValue(index)), index);
                        }
                        return arrayClone;
                    case ICloneable cloneable:
                        return cloneable.Clone() ?? value;
                    default:
                        return value;
                }
            }
            catch (Exception)
            {
                return value;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converts a value to the given type; throws on failure.
        /// </summary>
        [CanBeNull]
        private static object ChangeType([CanBeNull] object value, [CanBeNull] Type type)
        {
            if (type is null)
                throw new ArgumentNullException(nameof(type));

            if (value is null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) is null)
                    throw new InvalidCastException($"A null value cannot be converted to the value type {type}.");
                return null;
            }

            if (type.IsInstanceOfType(value))
                return value;

            Type underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
                return ChangeType(value, underlyingType);

            if (type.IsArray && type == type.GetElementType().MakeArrayType())
                return ChangeArrayType(value, type);

            if (type.IsEnum)
            {
                if (value is string enumString)
                    return Enum.Parse(type, enumString);
                return Enum.ToObject(type, ChangeType(value, Enum.GetUnderlyingType(type)));
            }

            if (type == typeof(Guid) && value is string guidString)
                return Guid.Parse(guidString);

            if (type == typeof(DateTime))
            {
                switch (value)
                {
                    case string dateTimeString:
                        return DateTime.Parse(dateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    case DateTimeOffset dateTimeOffset:
                        return dateTimeOffset.UtcDateTime;
                }
            }

            if (type == typeof(string))
            {
                switch (value)
                {
                    case DateTime dateTime:
                        return dateTime.ToString("o", CultureInfo.InvariantCulture);
                    case DateTimeOffset dateTimeOffset:
                        return dateTimeOffset.ToString("o", CultureInfo.InvariantCulture);
                    case Array _:
                        break;
                    case IFormattable formattable:
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    case IConvertible convertible:
                        return convertible.ToString(CultureInfo.InvariantCulture);
                    default:
                        return value.ToString();
                }
            }

            // The remaining targets that Convert handles: bool, char, the numeric types, decimal, DateTime, string.
            if (value is IConvertible && Type.GetTypeCode(type) != TypeCode.Object)
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

            throw new InvalidCastException($"A value of type {value.GetType()} cannot be converted to {type}.");
        }

        /// <summary>
        /// Converts an array or another non-string sequence to a one-dimensional array, element by element.
        /// </summary>
        [NotNull]
        private static Array ChangeArrayType([NotNull] object value, [NotNull] Type arrayType)
        {
            if (value is string || !(value is IEnumerable enumerable))
                throw new InvalidCastException($"A value of type {value.GetType()} cannot be converted to {arrayType}.");

            Type elementType = arrayType.GetElementType();
            var elements = new List<object>();
            foreach (object element in enumerable)
                elements.Add(ChangeType(element, elementType));

            Array result = Array.CreateInstance(elementType, elements.Count);
            for (int index = 0; index < elements.Count; index++)
                result.SetValue(elements[index], index);
            return result;
        }

        #endregion
    }
}
