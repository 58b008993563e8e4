using System;
using System.Text;
using System.Threading;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel;

namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// The condition of a connection: its state, the exception of a failure, and the delay before a reconnection attempt.
    /// Immutable.
    /// </summary>
    /// <remarks>
    /// Equality is reference equality (inherited from <see cref="OperationResult"/>), so every new instance counts as a
    /// change, even one with the same content.
    /// </remarks>
    [Serializable]
    public class ConnectedCondition : OperationResult
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedCondition"/> class in the
        /// <see cref="Communication.ConnectionState.Disconnected"/> state, with no exception.
        /// </summary>
        public ConnectedCondition()
            : this(ConnectionState.Disconnected)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedCondition"/> class with a connection state and no exception.
        /// </summary>
        /// <param name="connectionState">The connection state.</param>
        public ConnectedCondition(ConnectionState connectionState)
            : this(connectionState, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedCondition"/> class with a connection state and an exception.
        /// </summary>
        /// <param name="connectionState">The connection state.</param>
        /// <param name="exception">The exception of a failure, or <c>null</c>.</param>
        public ConnectedCondition(ConnectionState connectionState, [CanBeNull] Exception exception)
            : this(connectionState, exception, Timeout.Infinite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedCondition"/> class with a connection state, an exception
        /// and a reconnection delay.
        /// </summary>
        /// <param name="connectionState">The connection state.</param>
        /// <param name="exception">The exception of a failure, or <c>null</c>.</param>
        /// <param name="reconnectDelay">
        /// The delay in milliseconds before the next connection attempt; negative when no reconnection will be attempted.
        /// </param>
        public ConnectedCondition(ConnectionState connectionState, [CanBeNull] Exception exception, int reconnectDelay)
            : base(exception)
        {
            ConnectionState = connectionState;
            _reconnectDelay = reconnectDelay;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedCondition"/> class from an operation result: a success
        /// gives <see cref="Communication.ConnectionState.Connected"/>, a failure gives
        /// <see cref="Communication.ConnectionState.Disconnected"/> with the exception of the result.
        /// </summary>
        /// <param name="operationResult">The operation result. Cannot be <c>null</c>.</param>
        public ConnectedCondition([NotNull] OperationResult operationResult)
            : this(ConnectionStateFromResult(operationResult), operationResult.Exception)
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        public ConnectionState ConnectionState { get; }

        /// <summary>
        /// Returns a string that represents the condition.
        /// </summary>
        /// <returns>The state, followed by the reconnection delay and the exception message when present.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder(StateName(ConnectionState));
            if (_reconnectDelay >= 0)
                stringBuilder.AppendFormat(" (reconnect in {0} ms)", _reconnectDelay);
            if (Exception != null)
                stringBuilder.Append(": ").Append(Exception.Message);
            return stringBuilder.ToString();
        }

        #endregion

        #region Private members

        private static ConnectionState ConnectionStateFromResult([NotNull] OperationResult operationResult)
        {
            Always.RequiresNotNull(operationResult, nameof(operationResult));
            return (operationResult.Exception == null) ? ConnectionState.Connected : ConnectionState.Disconnected;
        }

        /// <summary>
        /// The name of a state; the enum has aliases, so <see cref="Enum.ToString()"/> would not be deterministic.
        /// </summary>
        [NotNull]
        private static string StateName(ConnectionState connectionState) => connectionState switch
        {
            ConnectionState.Disconnected => "Disconnected",
            ConnectionState.Connecting => "Connecting",
            ConnectionState.Connected => "Connected",
            ConnectionState.Disconnecting => "Disconnecting",
            ConnectionState.Stopped => "Stopped",
            _ => ((int)connectionState).ToString(),
        };

        private readonly int _reconnectDelay;

        #endregion
    }
}
