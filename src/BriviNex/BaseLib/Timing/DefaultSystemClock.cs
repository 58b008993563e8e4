using System;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// The system clock of the computer.
    /// </summary>
    public sealed class DefaultSystemClock : ISystemClock
    {
        private DefaultSystemClock()
        {
        }

        /// <summary>
        /// Gets the single instance of the class.
        /// </summary>
        [NotNull]
        public static DefaultSystemClock Instance { get; } = new DefaultSystemClock();

        /// <summary>
        /// Gets the current date and time of the computer, in UTC.
        /// </summary>
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
