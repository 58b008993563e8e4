using System;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// A snapshot of statistics about the successive conditions of a connection. Immutable.
    /// </summary>
    /// <remarks>
    /// Snapshots are made by <see cref="T:BriviNex.BaseLib.Communication.Internal.ConnectedConditionStateAutomaton"/>.
    /// </remarks>
    public class ConnectedConditionStatistics
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedConditionStatistics"/> class with no recorded condition.
        /// </summary>
        public ConnectedConditionStatistics()
            : this(0, 0, 0, null, DateTime.MinValue, TimeSpan.Zero)
        {
        }

        internal ConnectedConditionStatistics(long connectionCount, long disconnectionCount, long failureCount,
            [CanBeNull] Exception lastException, DateTime lastChangeTime, TimeSpan connectedTime)
        {
            ConnectionCount = connectionCount;
            DisconnectionCount = disconnectionCount;
            FailureCount = failureCount;
            LastException = lastException;
            LastChangeTime = lastChangeTime;
            ConnectedTime = connectedTime;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets how many times the connection has entered the <see cref="ConnectionState.Connected"/> state.
        /// </summary>
        public long ConnectionCount { get; }

        /// <summary>
        /// Gets how many times the connection has left the <see cref="ConnectionState.Connected"/> state.
        /// </summary>
        public long DisconnectionCount { get; }

        /// <summary>
        /// Gets how many conditions have carried an exception.
        /// </summary>
        public long FailureCount { get; }

        /// <summary>
        /// Gets the exception of the last condition that carried one, or <c>null</c>.
        /// </summary>
        [CanBeNull]
        public Exception LastException { get; }

        /// <summary>
        /// Gets the time (UTC) of the last condition change; <see cref="DateTime.MinValue"/> when there was none.
        /// </summary>
        public DateTime LastChangeTime { get; }

        /// <summary>
        /// Gets the total time spent in the <see cref="ConnectionState.Connected"/> state, up to when the snapshot was made.
        /// </summary>
        public TimeSpan ConnectedTime { get; }

        #endregion
    }
}
