using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Widgets;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Methods that raise an event by calling each handler of a multicast delegate in turn.
    /// </summary>
    public static class DelegateExtension
    {
        /// <summary>
        /// Calls an invoker for every handler in the invocation list of a delegate, in order.
        /// </summary>
        /// <param name="d">The (multicast) delegate. Cannot be <c>null</c>.</param>
        /// <param name="invoker">Calls one handler. Cannot be <c>null</c>.</param>
        /// <param name="exceptionHandler">
        /// Receives an exception thrown by the invoker, after which the next handler is called. When <c>null</c>, an
        /// exception from the invoker propagates and the remaining handlers are not called.
        /// </param>
        public static void InvokeAll([NotNull] this Delegate d, [NotNull] Action<Delegate> invoker,
            [CanBeNull] Action<Exception> exceptionHandler = null)
        {
            Always.RequiresNotNull(d, nameof(d));
            Always.RequiresNotNull(invoker, nameof(invoker));

            foreach (Delegate handler in d.GetInvocationList())
            {
                try
                {
                    invoker(handler);
                }
                catch (Exception exception) when (exceptionHandler != null)
                {
                    exceptionHandler(exception);
                }
            }
        }

        /// <summary>
        /// Calls an invoker for the handlers in the invocation list of a delegate, in order, until the event is handled.
        /// </summary>
        /// <param name="d">The (multicast) delegate. Cannot be <c>null</c>.</param>
        /// <param name="e">The event data; no further handler is called once <see cref="ProcessedEventArgs.Handled"/> is
        /// <c>true</c> (also when it is already set on entry). Cannot be <c>null</c>.</param>
        /// <param name="invoker">Calls one handler. Cannot be <c>null</c>.</param>
        public static void InvokeUntilHandled([NotNull] this Delegate d, [NotNull] ProcessedEventArgs e,
            [NotNull] Action<Delegate> invoker)
        {
            Always.RequiresNotNull(d, nameof(d));
            Always.RequiresNotNull(e, nameof(e));
            Always.RequiresNotNull(invoker, nameof(invoker));

            foreach (Delegate handler in d.GetInvocationList())
            {
                if (e.Handled)
                    return;
                invoker(handler);
            }
        }
    }
}
