using System;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// Statistics about the executions of a periodic action (see <see cref="TimingExtension.BuildPeriodicTimer"/>).
    /// Thread-safe.
    /// </summary>
    public class PeriodicActionStatistics
    {
        #region Public members

        /// <summary>
        /// Returns a string that represents the statistics.
        /// </summary>
        /// <returns>The counts and durations.</returns>
        public override string ToString()
        {
            lock (_lock)
                return string.Format("Executions: {0}, failures: {1}, overruns: {2}, maximum duration: {3}, total duration: {4}",
                    _executionCount, _failureCount, _overrunCount, _maximumDuration, _totalDuration);
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Records one execution of the action.
        /// </summary>
        /// <param name="duration">How long the execution took.</param>
        /// <param name="isOverrun">Whether the execution took longer than the period.</param>
        /// <param name="exception">The exception thrown by the execution, or <c>null</c>.</param>
        internal void Record(TimeSpan duration, bool isOverrun, [CanBeNull] Exception exception)
        {
            lock (_lock)
            {
                _executionCount++;
                if (isOverrun)
                    _overrunCount++;
                if (exception != null)
                    _failureCount++;
                if (duration > _maximumDuration)
                    _maximumDuration = duration;
                _totalDuration += duration;
            }
        }

        #endregion

        #region Fields

        private readonly object _lock = new object();
        private long _executionCount;
        private long _failureCount;
        private long _overrunCount;
        private TimeSpan _maximumDuration;
        private TimeSpan _totalDuration;

        #endregion
    }
}
