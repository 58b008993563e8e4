using System;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// A source of the current wall-clock time.
    /// </summary>
    public interface ISystemClock
    {
        /// <summary>
        /// Gets the current date and time, in UTC.
        /// </summary>
        DateTime UtcNow { get; }
    }
}
