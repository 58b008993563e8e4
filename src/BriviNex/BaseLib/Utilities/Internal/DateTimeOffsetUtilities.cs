using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// Utilities for <see cref="DateTimeOffset"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class DateTimeOffsetUtilities
    {
        /// <summary>
        /// Converts Unix time in milliseconds to a <see cref="DateTimeOffset"/> (offset zero), limited to the range of
        /// <see cref="DateTimeOffset"/>.
        /// </summary>
        /// <param name="ms">Milliseconds since 1970-01-01T00:00:00Z (may be negative).</param>
        /// <returns>
        /// The time; <see cref="DateTimeOffset.MinValue"/> or <see cref="DateTimeOffset.MaxValue"/> when
        /// <paramref name="ms"/> lies outside of the range.
        /// </returns>
        [Pure]
        [ThrowsNothing]
        public static DateTimeOffset SafeFromUnixTimeMilliseconds(long ms)
        {
            DateTime dateTime = DateTimeUtilities.SafeFromUnixTimeMilliseconds(ms);
            return new DateTimeOffset(dateTime.Ticks, TimeSpan.Zero);
        }
    }
}
