using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Communication
{
    /// <summary>
    /// Event data for a change of a connected condition.
    /// </summary>
    public class ConnectedConditionChangedEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedConditionChangedEventArgs"/> class with a
        /// <see cref="Communication.ConnectionState.Disconnected"/> condition and empty statistics.
        /// </summary>
        public ConnectedConditionChangedEventArgs()
            : this(new ConnectedCondition(), new ConnectedConditionStatistics())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedConditionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="connectedCondition">The condition after the change. Cannot be <c>null</c>.</param>
        /// <param name="statistics">The statistics, including this change. Cannot be <c>null</c>.</param>
        public ConnectedConditionChangedEventArgs([NotNull] ConnectedCondition connectedCondition,
            [NotNull] ConnectedConditionStatistics statistics)
        {
            Always.RequiresNotNull(connectedCondition, nameof(connectedCondition));
            Always.RequiresNotNull(statistics, nameof(statistics));
            ConnectedCondition = connectedCondition;
            Statistics = statistics;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the condition after the change.
        /// </summary>
        [NotNull]
        public ConnectedCondition ConnectedCondition { get; }

        /// <summary>
        /// Gets the connection state after the change.
        /// </summary>
        public ConnectionState ConnectionState => ConnectedCondition.ConnectionState;

        /// <summary>
        /// Gets a value indicating whether the connection state after the change is
        /// <see cref="Communication.ConnectionState.Connected"/>.
        /// </summary>
        public bool IsConnected => ConnectedCondition.ConnectionState == ConnectionState.Connected;

        /// <summary>
        /// Gets the statistics of the connected condition, including this change.
        /// </summary>
        [NotNull]
        public ConnectedConditionStatistics Statistics { get; }

        /// <summary>
        /// Returns a string that represents the event data.
        /// </summary>
        /// <returns>The text of the condition after the change.</returns>
        public override string ToString()
        {
            return ConnectedCondition.ToString();
        }

        #endregion
    }
}
