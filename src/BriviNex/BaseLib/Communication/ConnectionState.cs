namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// The state of a connection.
    /// </summary>
    /// <remarks>
    /// <see cref="Up"/> and <see cref="Down"/> are other names of <see cref="Connected"/> and <see cref="Disconnected"/>;
    /// a test for one name is also true for the other.
    /// </remarks>
    public enum ConnectionState
    {
        /// <summary>Not connected (steady).</summary>
        Disconnected = 0,

        /// <summary>A connection is being made (transient).</summary>
        Connecting = 1,

        /// <summary>Connected (steady).</summary>
        Connected = 2,

        /// <summary>The connection is being closed (transient).</summary>
        Disconnecting = 3,

        /// <summary>Same as <see cref="Disconnected"/>.</summary>
        Down = Disconnected,

        /// <summary>Same as <see cref="Connected"/>.</summary>
        Up = Connected,

        /// <summary>
        /// The connecting party has been stopped; the disconnection that follows is expected (transient).
        /// </summary>
        Stopped = 4,
    }
}
