using System;
using System.Threading;

namespace BriviNex.BaseLib.Timing
{
    /// <summary>
    /// A timer created through <see cref="ITiming"/>. Disposing it stops further calls of its callback.
    /// </summary>
    public interface ITimerAbstraction : IDisposable
    {
        /// <summary>
        /// Disposes the timer and signals a wait handle once no callback of the timer is running any more,
        /// like <see cref="Timer.Dispose(WaitHandle)"/>.
        /// </summary>
        /// <param name="notifyObject">The wait handle to signal.</param>
        /// <returns>
        /// <c>true</c> if the timer was disposed by this call (<paramref name="notifyObject"/> will then be signaled);
        /// <c>false</c> if it had already been disposed (<paramref name="notifyObject"/> is not signaled).
        /// </returns>
        bool Dispose(WaitHandle notifyObject);
    }
}
