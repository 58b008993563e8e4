using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Timing;

namespace BriviNex.BaseLib.Communication.Internal
{
    /// <summary>
    /// Follows the successive conditions of a connection and accumulates statistics about them.
    /// </summary>
    /// <remarks>
    /// Each condition assigned to <see cref="ConnectedCondition"/> is recorded as one change. The members are thread-safe.
    /// </remarks>
    public class ConnectedConditionStateAutomaton
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedConditionStateAutomaton"/> class, starting in the
        /// <see cref="ConnectionState.Disconnected"/> condition.
        /// </summary>
        /// <param name="timing">Measures the time spent connected. Cannot be <c>null</c>.</param>
        /// <param name="systemClock">Provides the time of each change. Cannot be <c>null</c>.</param>
        public ConnectedConditionStateAutomaton([NotNull] ITiming timing, [NotNull] ISystemClock systemClock)
        {
            Always.RequiresNotNull(timing, nameof(timing));
            Always.RequiresNotNull(systemClock, nameof(systemClock));
            _timing = timing;
            _systemClock = systemClock;
            _lastChangeTickCount = timing.GetTickCount64();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Sets the current condition, recording it as a change in the <see cref="Statistics"/>.
        /// </summary>
        [NotNull]
        public ConnectedCondition ConnectedCondition
        {
            set
            {
                Always.RequiresNotNull(value, nameof(value));
                lock (_lock)
                    Record(value);
            }
        }

        /// <summary>
        /// Gets a snapshot of the statistics, including all conditions set so far.
        /// </summary>
        [NotNull]
        public ConnectedConditionStatistics Statistics
        {
            get
            {
                lock (_lock)
                {
                    TimeSpan connectedTime = _connectedTime;
                    if (_connectedCondition.ConnectionState == ConnectionState.Connected)
                        connectedTime += TimeSpan.FromMilliseconds(_timing.GetTickCount64() - _lastChangeTickCount);
                    return new ConnectedConditionStatistics(_connectionCount, _disconnectionCount, _failureCount,
                        _lastException, _lastChangeTime, connectedTime);
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Records a change to a new condition. Called under the lock.
        /// </summary>
        private void Record([NotNull] ConnectedCondition connectedCondition)
        {
            long tickCount = _timing.GetTickCount64();
            bool wasConnected = _connectedCondition.ConnectionState == ConnectionState.Connected;
            bool isConnected = connectedCondition.ConnectionState == ConnectionState.Connected;

            if (wasConnected)
                _connectedTime += TimeSpan.FromMilliseconds(tickCount - _lastChangeTickCount);
            if (isConnected && !wasConnected)
                _connectionCount++;
            if (wasConnected && !isConnected)
                _disconnectionCount++;
            if (connectedCondition.Exception != null)
            {
                _failureCount++;
                _lastException = connectedCondition.Exception;
            }

            _lastChangeTickCount = tickCount;
            _lastChangeTime = _systemClock.UtcNow;
            _connectedCondition = connectedCondition;
        }

        #endregion

        #region Fields

        private readonly object _lock = new object();

        [NotNull]
        private readonly ITiming _timing;

        [NotNull]
        private readonly ISystemClock _systemClock;

        [NotNull]
        private ConnectedCondition _connectedCondition = new ConnectedCondition();

        private long _connectionCount;
        private long _disconnectionCount;
        private long _failureCount;

        [CanBeNull]
        private Exception _lastException;

        private DateTime _lastChangeTime = DateTime.MinValue;
        private long _lastChangeTickCount;
        private TimeSpan _connectedTime;

        #endregion
    }
}
