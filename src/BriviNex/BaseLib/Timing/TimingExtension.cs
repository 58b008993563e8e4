using System;
using System.Threading;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// Extension methods for <see cref="ITiming"/>.
    /// </summary>
    public static class TimingExtension
    {
        /// <summary>
        /// Builds a timer that executes an action periodically; executions never overlap.
        /// </summary>
        /// <param name="timing">The timing whose one-shot timers schedule the executions. Cannot be <c>null</c>.</param>
        /// <param name="action">The action to execute. Cannot be <c>null</c>.</param>
        /// <param name="dueTime">The delay in milliseconds before the first execution; 0 executes it at once.</param>
        /// <param name="period">The period in milliseconds between the starts of executions. Must be positive.</param>
        /// <param name="statistics">Receives a record of each execution, or <c>null</c>.</param>
        /// <returns>The timer; disposing it stops further executions.</returns>
        /// <remarks>
        /// Each execution is scheduled <paramref name="period"/> after the start of the previous one, but not before it
        /// has finished (an overrun; missed periods are not made up). An exception of the action does not stop the timer.
        /// </remarks>
        [NotNull]
        public static ITimerAbstraction BuildPeriodicTimer([NotNull] this ITiming timing, [NotNull] Action action,
            int dueTime, int period, [CanBeNull] PeriodicActionStatistics statistics)
        {
            Always.RequiresNotNull(timing, nameof(timing));
            Always.RequiresNotNull(action, nameof(action));
            Always.Requires(dueTime >= 0, nameof(dueTime));
            Always.Requires(period > 0, nameof(period));

            return new PeriodicTimer(timing, action, dueTime, period, statistics);
        }

        /// <summary>
        /// A periodic timer made of successive one-shot timers, so that its executions never overlap.
        /// </summary>
        private sealed class PeriodicTimer : ITimerAbstraction
        {
            public PeriodicTimer([NotNull] ITiming timing, [NotNull] Action action, int dueTime, int period,
                [CanBeNull] PeriodicActionStatistics statistics)
            {
                _timing = timing;
                _action = action;
                _period = period;
                _statistics = statistics;

                // The lock keeps a first tick with due time 0 from running before the timer is stored.
                lock (_lock)
                    _timer = timing.CreateTimer(Tick, null, dueTime);
            }

            public void Dispose()
            {
                lock (_lock)
                    InternalDispose();
            }

            public bool Dispose(WaitHandle notifyObject)
            {
                Always.RequiresNotNull(notifyObject, nameof(notifyObject));
                Always.Requires(notifyObject is EventWaitHandle, nameof(notifyObject),
                    "The wait handle must be an event wait handle.");

                lock (_lock)
                {
                    if (_isDisposed)
                        return false;
                    InternalDispose();
                    if (_isExecuting)
                    {
                        // Signaled by Tick once the running execution has finished.
                        _notifyObject = (EventWaitHandle)notifyObject;
                        return true;
                    }
                }

                ((EventWaitHandle)notifyObject).Set();
                return true;
            }

            /// <summary>
            /// Disposes the pending one-shot timer. Called under the lock.
            /// </summary>
            private void InternalDispose()
            {
                _isDisposed = true;
                _timer?.Dispose();
                _timer = null;
            }

            private void Tick(object state)
            {
                lock (_lock)
                {
                    if (_isDisposed)
                        return;
                    _isExecuting = true;
                    // This one-shot timer has fired; the next one is created after the execution.
                    _timer?.Dispose();
                    _timer = null;
                }

                long startTickCount = _timing.GetTickCount64();
                Exception exception = null;
                try
                {
                    _action();
                }
                catch (Exception e)
                {
                    exception = e;
                }
                long duration = _timing.GetTickCount64() - startTickCount;
                _statistics?.Record(TimeSpan.FromMilliseconds(duration), duration > _period, exception);

                EventWaitHandle notifyObject;
                lock (_lock)
                {
                    _isExecuting = false;
                    if (!_isDisposed)
                    {
                        _timer = _timing.CreateTimer(Tick, null, (int)Math.Max(0, _period - duration));
                        return;
                    }
                    notifyObject = _notifyObject;
                    _notifyObject = null;
                }

                notifyObject?.Set();
            }

            private readonly object _lock = new object();

            [NotNull]
            private readonly ITiming _timing;

            [NotNull]
            private readonly Action _action;

            private readonly int _period;

            [CanBeNull]
            private readonly PeriodicActionStatistics _statistics;

            [CanBeNull]
            private ITimerAbstraction _timer;

            private bool _isDisposed;
            private bool _isExecuting;

            [CanBeNull]
            private EventWaitHandle _notifyObject;
        }
    }
}
