using System;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// Statistics about the executions of a periodic action (see <see cref="TimingExtension.BuildPeriodicTimer"/>).
    /// </summary>
    /// <remarks>
    /// The members are thread-safe.
    /// </remarks>
    public class PeriodicActionStatistics
    {
        #region Public members

        /// <summary>
        /// Gets how many times the action has been executed.
        /// </summary>
        public long ExecutionCount
        {
            get
            {
                lock (_lock)
                    return _executionCount;
            }
        }

        /// <summary>
        /// Gets how many executions of the action have thrown an exception.
        /// </summary>
        public long FailureCount
        {
            get
            {
                lock (_lock)
                    return _failureCount;
            }
        }

        /// <summary>
        /// Gets how many executions of the action have taken longer than the period.
        /// </summary>
        public long OverrunCount
        {
            get
            {
                lock (_lock)
                    return _overrunCount;
            }
        }

        /// <summary>
        /// Gets the longest duration of an execution.
        /// </summary>
        public TimeSpan MaximumDuration
        {
            get
            {
                lock (_lock)
                    return _maximumDuration;
            }
        }

        /// <summary>
        /// Gets the total duration of all executions.
        /// </summary>
        public TimeSpan TotalDuration
        {
            get
            {
                lock (_lock)
                    return _totalDuration;
            }
        }

        /// <summary>
        /// Gets the exception thrown by the last failed execution, or <c>null</c>.
        /// </summary>
        [CanBeNull]
        public Exception LastException
        {
            get
            {
                lock (_lock)
                    return _lastException;
            }
        }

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
                {
                    _failureCount++;
                    _lastException = exception;
                }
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

        [CanBeNull]
        private Exception _lastException;

        #endregion
    }
}
