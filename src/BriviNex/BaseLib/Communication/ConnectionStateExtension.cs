namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// Extension methods for <see cref="ConnectionState"/>.
    /// </summary>
    public static class ConnectionStateExtension
    {
        /// <summary>
        /// Determines whether a connection state is steady: <see cref="ConnectionState.Connected"/> or
        /// <see cref="ConnectionState.Disconnected"/> (<see cref="ConnectionState.Stopped"/> is followed by a disconnection).
        /// </summary>
        /// <param name="state">The connection state.</param>
        /// <returns><c>true</c> for a steady state.</returns>
        public static bool IsSteady(this ConnectionState state)
        {
            return (state == ConnectionState.Connected) || (state == ConnectionState.Disconnected);
        }
    }
}
