using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="DateTime"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class DateTimeExtension
    {
        /// <summary>
        /// Converts a time to local time, leaving <see cref="DateTime.MinValue"/> and <see cref="DateTime.MaxValue"/> unchanged.
        /// </summary>
        /// <param name="dateTime">The time to convert.</param>
        /// <returns>The local time, or <paramref name="dateTime"/> itself if it is one of the limits.</returns>
        [Pure]
        [ThrowsNothing]
        public static DateTime ToLocalTimePreservingLimits(this DateTime dateTime)
        {
            return IsLimit(dateTime) ? dateTime : dateTime.ToLocalTime();
        }

        /// <summary>
        /// Converts a time to UTC, leaving <see cref="DateTime.MinValue"/> and <see cref="DateTime.MaxValue"/> unchanged.
        /// </summary>
        /// <param name="dateTime">The time to convert.</param>
        /// <returns>The UTC time, or <paramref name="dateTime"/> itself if it is one of the limits.</returns>
        [Pure]
        [ThrowsNothing]
        public static DateTime ToUniversalTimePreservingLimits(this DateTime dateTime)
        {
            return IsLimit(dateTime) ? dateTime : dateTime.ToUniversalTime();
        }

        /// <summary>
        /// Formats a time.
        /// </summary>
        /// <param name="dateTime">The time to format.</param>
        /// <param name="format">
        /// A format that starts with '!' takes the rest as a .NET custom date and time format, even when it is a single
        /// character (e.g. "!yyyy'-'MM'-'dd", "!d" for the day of the month). Any other format, including null or empty,
        /// is given to <see cref="DateTime.ToString(string, IFormatProvider)"/> as it is.
        /// </param>
        /// <param name="formatProvider">The format provider, or null for the current culture.</param>
        /// <returns>The formatted time.</returns>
        /// <exception cref="FormatException"><paramref name="format"/> is not valid.</exception>
        [NotNull]
        [Pure]
        [Throws(typeof(FormatException))]
        public static string ToString2(this DateTime dateTime, [CanBeNull] string format, [CanBeNull] IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format) || format[0] != '!')
                return dateTime.ToString(format, formatProvider);

            string customFormat = format.Substring(1);
            switch (customFormat.Length)
            {
                case 0:
                    return "";
                case 1:
                    // A single character would be read as a standard format; '%' marks it as custom.
                    return dateTime.ToString("%" + customFormat, formatProvider);
                default:
                    return dateTime.ToString(customFormat, formatProvider);
            }
        }

        private static bool IsLimit(DateTime dateTime)
        {
            return dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue;
        }
    }
}
