using System.Threading;

namespace BriviNex.BaseLib.Identification
{
    /// <summary>
    /// Hands out "cookies": sequential numbers that are never handed out twice by the same manager.
    /// </summary>
    /// <remarks>Thread-safe.</remarks>
    public class CookieManager
    {
        /// <summary>
        /// The last value handed out (before the first one: the value preceding it).
        /// </summary>
        private long _lastValue;

        /// <summary>
        /// Initializes a new instance; use <see cref="CreateLong"/>.
        /// </summary>
        private CookieManager(long lastValue)
        {
            _lastValue = lastValue;
        }

        /// <summary>
        /// Creates a cookie manager that hands out <see cref="long"/> values counting up from an initial value.
        /// </summary>
        /// <param name="initialValue">The value the sequence starts from.</param>
        /// <param name="includeInitialValue">Whether the first value handed out is <paramref name="initialValue"/> itself
        /// (<see langword="true"/>) or the value following it (<see langword="false"/>).</param>
        /// <returns>The new cookie manager.</returns>
        public static CookieManager CreateLong(long initialValue, bool includeInitialValue)
        {
            return new CookieManager(includeInitialValue ? initialValue - 1 : initialValue);
        }

        /// <summary>
        /// Hands out the next value: one more than the value handed out before.
        /// </summary>
        /// <returns>The value.</returns>
        public long NextLongCookieValue()
        {
            return Interlocked.Increment(ref _lastValue);
        }
    }
}
