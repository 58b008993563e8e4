using System;
using System.Threading;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// The timing of the system: <see cref="System.Threading.Timer"/> timers and <see cref="Environment.TickCount64"/>.
    /// </summary>
    public sealed class SystemTiming : ITiming
    {
        private SystemTiming()
        {
        }

        /// <summary>
        /// Gets the single instance of the class.
        /// </summary>
        [NotNull]
        public static SystemTiming Instance { get; } = new SystemTiming();

        /// <inheritdoc cref="ITiming.CreateTimer" />
        [NotNull]
        public ITimerAbstraction CreateTimer([NotNull] TimerCallback callback, [CanBeNull] object state, int dueTime)
        {
            Always.RequiresNotNull(callback, nameof(callback));
            Always.Requires(dueTime >= Timeout.Infinite, nameof(dueTime));
            return new SystemTimer(new Timer(callback, state, dueTime, Timeout.Infinite));
        }

        /// <inheritdoc cref="ITiming.GetTickCount64" />
        public long GetTickCount64()
        {
            return Environment.TickCount64;
        }

        /// <summary>
        /// An <see cref="ITimerAbstraction"/> over a <see cref="Timer"/>.
        /// </summary>
        private sealed class SystemTimer : ITimerAbstraction
        {
            public SystemTimer([NotNull] Timer timer)
            {
                _timer = timer;
            }

            public void Dispose()
            {
                _timer.Dispose();
            }

            public bool Dispose(WaitHandle notifyObject)
            {
                Always.RequiresNotNull(notifyObject, nameof(notifyObject));
                return _timer.Dispose(notifyObject);
            }

            [NotNull]
            private readonly Timer _timer;
        }
    }
}
