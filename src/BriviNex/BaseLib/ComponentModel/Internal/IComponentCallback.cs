using System;

namespace BriviNex.BaseLib.ComponentModel.Internal
{
    /// <summary>
    /// A component through which its parts raise their events.
    /// </summary>
    public interface IComponentCallback
    {
        /// <summary>
        /// Runs an action that calls one event handler, in the way the component decides.
        /// </summary>
        /// <param name="eventName">The name of the event being raised.</param>
        /// <param name="action">The action that calls the handler. Cannot be <c>null</c>.</param>
        void CallbackAction(string eventName, Action action);
    }
}
