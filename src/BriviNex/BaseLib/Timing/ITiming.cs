using System.Threading;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// An abstraction of timers and of the monotonic tick count.
    /// </summary>
    /// <remarks>
    /// Periodic timers are built on top of it by <see cref="TimingExtension.BuildPeriodicTimer"/>.
    /// </remarks>
    public interface ITiming
    {
        /// <summary>
        /// Creates a one-shot timer.
        /// </summary>
        /// <param name="callback">The method to call once the due time has elapsed.</param>
        /// <param name="state">The object passed to <paramref name="callback"/>.</param>
        /// <param name="dueTime">
        /// The delay in milliseconds before <paramref name="callback"/> is called; 0 calls it at once,
        /// <see cref="Timeout.Infinite"/> never.
        /// </param>
        /// <returns>The timer; disposing it before it fires cancels the call.</returns>
        ITimerAbstraction CreateTimer(TimerCallback callback, object state, int dueTime);

        /// <summary>
        /// Gets the number of milliseconds elapsed since an arbitrary fixed point; the value never decreases.
        /// </summary>
        /// <returns>The tick count, in milliseconds.</returns>
        long GetTickCount64();
    }
}
