namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// Extension methods for <see cref="ConnectionState"/>.
    /// </summary>
    public static class ConnectionStateExtension
    {
        /// <summary>
        /// Determines whether a connection state is steady, i.e. <see cref="ConnectionState.Connected"/> or
        /// <see cref="ConnectionState.Disconnected"/>.
        /// </summary>
        /// <param name="state">The connection state.</param>
        /// <returns>
        /// <c>true</c> for <see cref="ConnectionState.Connected"/> (<see cref="ConnectionState.Up"/>) and
        /// <see cref="ConnectionState.Disconnected"/> (<see cref="ConnectionState.Down"/>); <c>false</c> for the transient
        /// states <see cref="ConnectionState.Connecting"/>, <see cref="ConnectionState.Disconnecting"/> and
        /// <see cref="ConnectionState.Stopped"/>.
        /// </returns>
        /// <remarks>
        /// <see cref="ConnectionState.Stopped"/> is transient because it is followed by the expected disconnection, which
        /// then reports the steady <see cref="ConnectionState.Disconnected"/> state.
        /// </remarks>
        public static bool IsSteady(this ConnectionState state)
        {
            return (state == ConnectionState.Connected) || (state == ConnectionState.Disconnected);
        }
    }
}
