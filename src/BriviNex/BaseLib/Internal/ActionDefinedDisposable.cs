using System;
using System.Threading;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Internal
{
    /// <summary>
    /// A disposable object whose disposal runs a given action.
    /// </summary>
    public sealed class ActionDefinedDisposable : IDisposable
    {
        /// <summary>
        /// The action to run; <see langword="null"/> once it has run.
        /// </summary>
        private Action _action;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionDefinedDisposable"/> class.
        /// </summary>
        /// <param name="action">The action to run on disposal.</param>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is <see langword="null"/>.</exception>
        public ActionDefinedDisposable(Action action)
        {
            _action = Always.PassThroughNonNull(action, nameof(action));
        }

        /// <summary>
        /// Runs the action. Only the first call runs it; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Interlocked.Exchange(ref _action, null)?.Invoke();
        }
    }
}
