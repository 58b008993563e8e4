using System;

namespace BriviNex.BaseLib.Widgets
{
    /// <summary>
    /// Event data for an event whose handlers can take over its processing.
    /// </summary>
    /// <remarks>
    /// A handler that processes the event sets <see cref="Handled"/>; the remaining handlers are then skipped
    /// (see <see cref="M:BriviNex.BaseLib.Extensions.Internal.DelegateExtension.InvokeUntilHandled"/>), and the raiser
    /// does not apply its default processing.
    /// </remarks>
    public class ProcessedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the event has been processed by a handler.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Returns a string that represents the event data.
        /// </summary>
        /// <returns>A string stating whether the event has been handled.</returns>
        public override string ToString()
        {
            return Handled ? "Handled" : "Not handled";
        }
    }
}
