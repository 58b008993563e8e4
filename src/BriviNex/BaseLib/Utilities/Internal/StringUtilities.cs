using System;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// String utilities.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class StringUtilities
    {
        /// <summary>
        /// Formats a value of any type.
        /// </summary>
        /// <param name="formatProvider">The format provider, or null for the current culture.</param>
        /// <param name="format">The format for <see cref="IFormattable"/> values (of arrays: of each element); null or empty for the default.</param>
        /// <param name="value">The value to format.</param>
        /// <returns>
        /// An empty string for null; for arrays, the elements formatted the same way, separated by ", " and enclosed in
        /// "[" and "]"; otherwise the text of the value.
        /// </returns>
        /// <exception cref="FormatException"><paramref name="format"/> is not valid for the value.</exception>
        [NotNull]
        [Throws(typeof(FormatException))]
        public static string FormatValue([CanBeNull] IFormatProvider formatProvider, [CanBeNull] string format, [CanBeNull] object value)
        {
            if (string.IsNullOrEmpty(format))
                format = null;

            switch (value)
            {
                case null:
                    return "";
                case Array array:
                    return "[" + string.Join(", ", array.Cast<object>().Select(element => FormatValue(formatProvider, format, element))) + "]";
                case IFormattable formattable:
                    return formattable.ToString(format, formatProvider) ?? "";
                case IConvertible convertible:
                    return convertible.ToString(formatProvider) ?? "";
                default:
                    return value.ToString() ?? "";
            }
        }
    }
}
