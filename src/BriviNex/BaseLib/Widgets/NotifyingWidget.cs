using System;
using System.Diagnostics;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Widgets
{
    /// <summary>
    /// A widget that raises events to its handlers, and to the handlers of the objects it owns, through
    /// <see cref="IComponentCallback.CallbackAction"/>.
    /// </summary>
    public class NotifyingWidget : Widget, IComponentCallback
    {
        /// <summary>
        /// Runs an action that calls one event handler, synchronously; an exception of the handler is traced and does
        /// not propagate, so it cannot break the component or stop the other handlers.
        /// </summary>
        /// <param name="eventName">The name of the event being raised.</param>
        /// <param name="action">The action that calls the handler.</param>
        void IComponentCallback.CallbackAction(string eventName, Action action)
        {
            Always.RequiresNotNull(action, nameof(action));
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Trace.TraceError("A handler of the {0} event of {1} threw an exception: {2}",
                    eventName, GetType().FullName, exception);
            }
        }
    }
}
