using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// Utilities for <see cref="DateTime"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Converts Unix time in milliseconds to a UTC <see cref="DateTime"/>, limited to the range of <see cref="DateTime"/>.
        /// </summary>
        /// <param name="ms">Milliseconds since 1970-01-01T00:00:00Z (may be negative).</param>
        /// <returns>
        /// The UTC time; <see cref="DateTime.MinValue"/> or <see cref="DateTime.MaxValue"/> (with UTC kind) when
        /// <paramref name="ms"/> lies outside of the range.
        /// </returns>
        [Pure]
        [ThrowsNothing]
        public static DateTime SafeFromUnixTimeMilliseconds(long ms)
        {
            long minMilliseconds = (DateTime.MinValue.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;
            long maxMilliseconds = (DateTime.MaxValue.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;
            if (ms <= minMilliseconds)
                return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            if (ms > maxMilliseconds)
                return DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
            return new DateTime(DateTime.UnixEpoch.Ticks + ms * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }
    }
}
