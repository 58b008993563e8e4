using System;

namespace BriviNex.BaseLib.ComponentModel
{
    /// <summary>
    /// The events of an object that can be started and stopped.
    /// </summary>
    public interface IStartableEvents
    {
        /// <summary>
        /// Occurs when the object is starting.
        /// </summary>
        event EventHandler Starting;

        /// <summary>
        /// Occurs when the object has stopped.
        /// </summary>
        event EventHandler Stopped;
    }
}
