using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Threading;
using BriviNex.BaseLib.Timing;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.Services;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Communication.Internal;

namespace BriviNex.EasySparkplug.Implementation
{
    #region Class BasicSparkplugProducer

    /// <summary>
    /// Base for producers at edge node and device level: it owns the metrics, the data source
    /// connection condition, the publishing timer and payload batching, and raises the producer
    /// events.
    /// </summary>
    internal abstract class BasicSparkplugProducer : BasicSparkplugComponent, ISparkplugCallbacks, ISparkplugProducer, IDisposable,
        ISparkplugProducerEvents, IEasySparkplugNotificationEvents, ISparkplugMetricEvents,
        BriviNex.BaseLib.ComponentModel.IStartableEvents, ISparkplugSystemConnectionMonitoring,
        BriviNex.BaseLib.ComponentModel.IReadOnlyStartable, ISparkplugProducerMonitoring
    {
        #region Internal methods

        internal void WriteMetric([NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            this.TryWriteMetricData(metricName, metricData);
        }

        #endregion // Internal methods

        public SparkplugMetricCollection Metrics { get; }= new SparkplugMetricCollection();

        /// <summary>
        /// A converter object assigned to this producer.
        /// </summary>
        [CanBeNull]
        public ISparkplugEdgeNodeProvider EdgeNodeProvider { get; internal set; }

        /// <summary>
        /// Reference to a parent producer - used when the producer is used as a device level.
        /// </summary>
        [CanBeNull]
        public BasicSparkplugProducer ParentBasicProducer { get; set; }

        /// <summary>
        /// When set, the producer does not publish data messages. It still publishes Birth and Death
        /// and responds to Birth/Rebirth requests.
        /// </summary>
        [NotNull]
        private readonly object _serializePauseResumeSendingDataMessages = new object();
        private bool _sendingDataMessagesPaused;
        public virtual void PauseSendingDataMessages()
        {
            lock (_serializePauseResumeSendingDataMessages)
            {
                _sendingDataMessagesPaused = true;
            }
        }
        /// <summary>
        /// Allows the producer to send messages, if they were previously paused.
        /// </summary>
        public virtual void ResumeSendingDataMessages()
        {
            lock (_serializePauseResumeSendingDataMessages)
            {
                _sendingDataMessagesPaused = false;
            }
        }

        /// <summary>
        /// The method starts the producer.
        /// </summary>
        protected void Start()
        {
            // The write lock keeps publishing, polling and reporting, which take the read lock,
            // from running while metrics are being bound and IsStarted changes.
            StartableReaderWriterLockSlim.EnterWriteLock();
            try
            {
                OnStarting();

                // Set device, edge node, the rest
                Metrics.ForAll(metric =>
                {
                    metric.Device = Device;
                    metric.EdgeNode = EdgeNode;
                    metric.BasicProducer = this;
                    metric.Start();
                });

                IsStarted = true;

                // In WhenStarted mode the data source is connected here; the other modes connect
                // when the application, the producer or the system connection comes online.
                if (DataSourceConnectionMode == SparkplugDataSourceConnectionMode.WhenComponentStarted)
                    InternalPerformConnectDataSource();
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// The method stops the producer..
        /// </summary>
        protected void Stop()
        {
            StartableReaderWriterLockSlim.EnterWriteLock();
            try
            {
                // Stop data source
                if (DataSourceConnectionMode == SparkplugDataSourceConnectionMode.WhenComponentStarted)
                    InternalPerformDisconnectDataSource();

                IsStarted = false;

                // Stop metrics
                Metrics.ForAll(metric =>
                {
                    metric.Stop();
                    metric.Device = null;
                    metric.EdgeNode = null;
                    metric.BasicProducer = null;
                });

                OnStopped();
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitWriteLock();
            }
        }

        public void Dispose()
        {
            // Dispose does nothing on a producer that is not started, so it can be called more
            // than once.
            if (IsStarted)
                Stop();
        }

        #region Internal methods related to device level

        [CanBeNull]
        protected SparkplugDevice Device { get; set; }

        #endregion

        #region Internal methods related to edge node level

        [CanBeNull]
        protected EasySparkplugEdgeNodeCore EdgeNode { get; set; }

        #endregion

        #region Data source connection

        [NotNull]
        protected ReaderWriterLockSlim DataSourceConnectionReaderWriterLockSlim { get; }= new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Rule: Any change to data source condition must come through this property.
        /// </summary>
        [NotNull]
        private ConnectedCondition _dataSourceCondition = new ConnectedCondition();

        [NotNull]
        private readonly ConnectedConditionStateAutomaton _dataSourceConditionStateAutomaton = new ConnectedConditionStateAutomaton(SystemTiming.Instance, DefaultSystemClock.Instance);

        /// <summary>
        /// The connect and disconnect hooks run before the automaton and the event see the new
        /// condition, so publishing has started or stopped by the time listeners are told.
        /// </summary>
        private void OnDataSourceConditionChanged(ConnectedCondition oldValue)
        {
            switch (_dataSourceCondition.ConnectionState)
            {
                case ConnectionState.Connected:
                    OnDataSourceConnected();
                    break;

                case ConnectionState.Disconnected:
                case ConnectionState.Disconnecting:
                    OnDataSourceDisconnecting();
                    break;
            }

            _dataSourceConditionStateAutomaton.ConnectedCondition = _dataSourceCondition;

            var eventArgs = new ConnectedConditionChangedEventArgs(_dataSourceCondition, _dataSourceConditionStateAutomaton.Statistics);
            OnDataSourceConditionChanged(eventArgs);
        }

        private void InternalPerformConnectDataSource()
        {
            // Connecting is set first; if no ConnectDataSource handler marks the event handled,
            // the connection counts as made at once. A handler that sets Handled must later call
            // DataSourceConnectionSuccess or DataSourceConnectionFailure.
            DataSourceCondition = new ConnectedCondition(ConnectionState.Connecting);

            var eventArgs = new SparkplugProducerProcessedEventArgs(EdgeNode, Device);
            OnConnectDataSource(eventArgs);

            if (!eventArgs.Handled)
                DataSourceConnectionSuccess();
        }

        private void InternalPerformDisconnectDataSource()
        {
            // A pending reconnect is cancelled so it cannot reconnect a data source that is being
            // disconnected on purpose.
            _reconnectionTimer?.Dispose();
            _reconnectionTimer = null;
            // A data source that is disconnected or disconnecting is left as it is, so
            // DisconnectDataSource is raised once per disconnection.
            if (_dataSourceCondition.ConnectionState is ConnectionState.Disconnected or ConnectionState.Disconnecting)
                return;
            // If no DisconnectDataSource handler sets Handled, the disconnection completes at
            // once; otherwise the handler must call DataSourceDisconnectionSuccess.
            DataSourceCondition = new ConnectedCondition(ConnectionState.Disconnecting);

            var eventArgs = new SparkplugProducerProcessedEventArgs(EdgeNode, Device);
            OnDisconnectDataSource(eventArgs);

            if (!eventArgs.Handled)
                DataSourceDisconnectionSuccess();
        }

        #endregion

        #region Publishing data payloads

        public int PublishingInterval
        {
            get => _publishingInterval;
            set => _publishingInterval = value;
        }
        /// <summary>
        /// In milliseconds. Timeout.Infinite turns the publishing timer off altogether.
        /// </summary>
        public const int DefaultPublishingInterval = 1000;
        private int _publishingInterval = DefaultPublishingInterval;
        
        public bool ReportByException { get; set; }

        public bool PublishLastDataOnly { get; set; }

        public SparkplugMetricIdentificationMode MetricIdentificationMode { get; set; } = SparkplugMetricIdentificationMode.Alias;
        public const SparkplugMetricIdentificationMode DefaultMetricIdentificationMode = SparkplugMetricIdentificationMode.Alias;

        [NotNull]
        private readonly SparkplugProducerStatistics _statistics = new SparkplugProducerStatistics();

        [CanBeNull]
        private ITimerAbstraction _publishingTimer;
        [NotNull]
        private readonly ITiming _timing = SystemTiming.Instance;

        /// <summary>
        /// How many locks we have on payload publishing.
        /// </summary>
        public int PublishingLockCount { get; private set; }

        /// <summary>
        /// Collects the reported metrics while PublishingLockCount is above zero; it is null
        /// whenever the count is zero.
        /// </summary>
        [CanBeNull]
        private SparkplugPayload _lockedPayload;

        /// <summary>
        /// Guards PublishingLockCount and _lockedPayload: the publishing timer and the caller's
        /// threads lock, unlock and report at the same time.
        /// </summary>
        private readonly object _serializePublishingLock = new object();

        /// <summary>
        /// Calls may nest. Only the first lock makes a new batch payload, so inner locks add to the
        /// same batch.
        /// </summary>
        public void LockPublishing()
        {
            lock (_serializePublishingLock)
            {
                PublishingLockCount++;
                if (PublishingLockCount == 1)
                    _lockedPayload = new SparkplugPayload();
            }
        }

        /// <summary>
        /// The batch is published only when the last lock is released and the producer is still
        /// started. Each call must match one LockPublishing, otherwise the count goes below zero or
        /// the batch is never sent.
        /// </summary>
        public void UnlockPublishing()
        {
            SparkplugPayload lockedPayload;
            lock (_serializePublishingLock)
            {
                PublishingLockCount--;
                if (PublishingLockCount != 0)
                    return;
                lockedPayload = _lockedPayload;
                _lockedPayload = null;
            }
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                if (IsStarted)
                    PublishDataPayload(lockedPayload);
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        [NotNull, ItemNotNull]
        private IEnumerable<SparkplugMetric> MetricsToPoll =>
            Metrics.Where(metric => metric.IsReadable && metric.IsPollable);

        [NotNull]
        private ITimerAbstraction CreatePublishingTimer(int publishingInterval)
        {
            // A due time of 0 makes the first tick run at once rather than after one interval.
            return _timing.BuildPeriodicTimer(InnerPublishingAction, 0, publishingInterval, _statistics.PublishingStatistics);
        }

        private void InnerPublishingAction()
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                if (!IsStarted)
                    return;

                // In report-by-exception mode each tick sends the changes gathered since the last
                // tick by releasing the timer's own lock, then opens a new batch. The batch is not
                // reopened once StopPublishing has cleared the timer.
                if (ReportByException)
                {
                    UnlockPublishing();
                    if (_publishingTimer != null)
                        LockPublishing();
                }
                else
                {
                    PerformPolling();
                }
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        private void StartPublishingIfNeeded()
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                // A timer that already runs is kept, so a second connection makes no second timer
                // and takes no second publishing lock.
                if (_publishingTimer != null)
                    return;
                // With no timer, ReportByException sends each report on its own, since nothing
                // holds the publishing lock.
                if (_publishingInterval == Timeout.Infinite)
                    return;
                // Polling needs at least one readable and pollable metric; if there is none, no
                // timer is made.
                if (!ReportByException && !MetricsToPoll.Any())
                    return;

                // In report-by-exception mode the timer keeps one publishing lock while it runs,
                // so reports are batched until the next tick.
                if (ReportByException)
                    LockPublishing();
                _publishingTimer = CreatePublishingTimer(_publishingInterval);
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        private void StopPublishing()
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                if (_publishingTimer == null)
                    return;

                if (ReportByException)
                {
                    // The code waits until no tick can still be running before releasing the
                    // timer's lock. Releasing it earlier would let a late tick unlock a second
                    // time. Under Stop's write lock a tick cannot pass its read lock before
                    // IsStarted is false, so it unlocks nothing, and waiting would deadlock.
                    var timerDisposedEvent = new ManualResetEvent(false);
                    if (_publishingTimer.Dispose(timerDisposedEvent))
                    {
                        // A handle not waited on is left to the finalizer, as the timer may still
                        // signal it.
                        if (!StartableReaderWriterLockSlim.IsWriteLockHeld)
                        {
                            timerDisposedEvent.WaitOne();
                            timerDisposedEvent.Dispose();
                        }
                        UnlockPublishing();
                    }
                }
                else
                {
                    _publishingTimer.Dispose();
                }
                _publishingTimer = null;
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        protected virtual void OnApplicationOnlineChanged()
        {
            if (DataSourceConnectionMode == SparkplugDataSourceConnectionMode.WhenApplicationOnline)
            {
                if (ApplicationOnline)
                    InternalPerformConnectDataSource();
                else
                    InternalPerformDisconnectDataSource();
            }

            ApplicationOnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        [field: NonSerialized] public event EventHandler ApplicationOnlineChanged;

        /// <summary>
        /// We need to know whether the application is online to implement this mode.
        /// </summary>
        public bool ApplicationOnline
        {
            get => _applicationOnline;
            set
            {
                if (value == _applicationOnline)
                    return;
                _applicationOnline = value;
                OnApplicationOnlineChanged();
            }
        }

        private bool _applicationOnline;

        protected virtual void OnDataSourceConnected()
        {
            StartPublishingIfNeeded();
        }

        protected virtual void OnDataSourceDisconnecting()
        {
            StopPublishing();
        }

        [CanBeNull]
        private ITimerAbstraction _reconnectionTimer;

        /// <summary> Event that occurs before performing a connect. </summary>
        [field: NonSerialized] public event SparkplugProducerProcessedEventHandler ConnectDataSource;

        protected virtual void OnConnectDataSource([NotNull] SparkplugProducerProcessedEventArgs e)
        {
            ConnectDataSource?.Invoke(this, e);
        }

        public void PerformConnectDataSource()
        {
            InternalPerformConnectDataSource();
        }

        /// <summary> Event that occurs when the condition related to data source connection has changed. </summary>
        [field: NonSerialized] public event BriviNex.BaseLib.OperationModel.ConnectedConditionChangedEventHandler DataSourceConditionChanged;

        /// <summary>
        /// Raises the <see cref = "EasySparkplugProducerCore.DataSourceConditionChanged" /> event.
        /// </summary>
        /// <param Name="e">A <see cref = "ConnectedConditionChangedEventArgs" />
        /// that contains the event data.</param>
        protected virtual void OnDataSourceConditionChanged([NotNull] ConnectedConditionChangedEventArgs e)
        {
            DataSourceConditionChanged?.Invoke(this, e);
        }

        /// <summary> Event that occurs before performing a disconnect. </summary>
        [field: NonSerialized] public event SparkplugProducerProcessedEventHandler DisconnectDataSource;

        /// <summary>
        /// Raises the <see cref = "EasySparkplugProducerCore.DisconnectDataSource" /> event.
        /// </summary>
        /// <param Name="e">A <see cref = "SparkplugProducerProcessedEventArgs" />
        /// that contains the event data.</param>
        protected virtual void OnDisconnectDataSource([NotNull] SparkplugProducerProcessedEventArgs e)
        {
            DisconnectDataSource?.Invoke(this, e);
        }

        /// <summary> Event that occurs when birth or last will has been published. </summary>
        [field: NonSerialized] public event EventHandler Birth;

        protected virtual void OnBirth()
        {
            Birth?.Invoke(this, EventArgs.Empty);
        }

        public ConnectedCondition DataSourceCondition
        {
            get => _dataSourceCondition;
            private set
            {
                // Changes are compared by reference, so every new ConnectedCondition raises the
                // change, even one with the same state.
                if (value == _dataSourceCondition)
                    return;
                var oldValue = _dataSourceCondition;
                _dataSourceCondition = value;
                OnDataSourceConditionChanged(oldValue);
            }
        }

        /// <summary>
        /// Marks the data source as Disconnected with the error and schedules a reconnect. A
        /// negative interval means no reconnect is tried.
        /// </summary>
        public void DataSourceConnectionFailure(Exception exception, int reconnectIntervalMilliseconds)
        {
            DataSourceConnectionReaderWriterLockSlim.EnterWriteLock();
            try
            {
                DataSourceCondition = new ConnectedCondition(ConnectionState.Disconnected, exception, reconnectIntervalMilliseconds);
                ReconnectDataSource(reconnectIntervalMilliseconds);
            }
            finally
            {
                DataSourceConnectionReaderWriterLockSlim.ExitWriteLock();
            }
        }

        private void ReconnectDataSource(int reconnectIntervalMilliseconds)
        {
            // Any earlier reconnect timer is dropped, so only one reconnect is ever pending.
            _reconnectionTimer?.Dispose();
            _reconnectionTimer = null;
            if (reconnectIntervalMilliseconds >= 0)
            {
                // The timer fires once after the interval, and only tries again if nothing has
                // changed the condition from Disconnected in the meantime. The lock is upgradeable,
                // so a ConnectDataSource handler may report success or failure at once.
                _reconnectionTimer = _timing.CreateTimer(_ =>
                {
                    DataSourceConnectionReaderWriterLockSlim.EnterUpgradeableReadLock();
                    try
                    {
                        if (_dataSourceCondition.ConnectionState == ConnectionState.Disconnected)
                            InternalPerformConnectDataSource();
                    }
                    finally
                    {
                        DataSourceConnectionReaderWriterLockSlim.ExitUpgradeableReadLock();
                    }
                }, null, reconnectIntervalMilliseconds);
            }
        }

        public void DataSourceConnectionSuccess()
        {
            DataSourceConnectionReaderWriterLockSlim.EnterWriteLock();
            try
            {
                DataSourceCondition = new ConnectedCondition(ConnectionState.Connected);
            }
            finally
            {
                DataSourceConnectionReaderWriterLockSlim.ExitWriteLock();
            }
        }

        public void DataSourceDisconnectionSuccess()
        {
            DataSourceConnectionReaderWriterLockSlim.EnterWriteLock();
            try
            {
                DataSourceCondition = new ConnectedCondition(ConnectionState.Disconnected);
            }
            finally
            {
                DataSourceConnectionReaderWriterLockSlim.ExitWriteLock();
            }
        }

        public SparkplugDataSourceConnectionMode DataSourceConnectionMode { get; set; }

        /// <summary> Event implementation-helper. </summary>
        [field: NonSerialized] public event EventHandler Death;

        public void PerformDisconnectDataSource()
        {
            InternalPerformDisconnectDataSource();
        }

        [NotNull]
        protected ReaderWriterLockSlim StartableReaderWriterLockSlim { get; } = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        protected virtual void OnDeath()
        {
            Death?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Starting;

        protected virtual void OnStarting()
        {
            Starting?.Invoke(this, EventArgs.Empty);
        }

        protected void PublishDeviceBirthPayload([NotNull] SparkplugPayload payload, bool isRebirth)
        {
            // The birth is filtered on this thread, so the identification mode is set here as for data.
            NetSparkplug.VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = MetricIdentificationMode;
            // Device must be set, which is only the case on a started device-level producer;
            // Device.DeviceId has no null check. Birth or Rebirth is raised even when publishing
            // fails.
            var exception = EdgeNodeProvider?.PublishDeviceBirth(Device.DeviceId, payload);

            if (exception != null)
                OnPublishingError(exception);

            if (isRebirth)
                OnRebirth();
            else
                OnBirth();
        }

        protected void PublishDeviceDeath()
        {
            var exception = EdgeNodeProvider?.PublishDeviceDeath(Device.DeviceId);

            if (exception != null)
                OnPublishingError(exception);

            OnDeath();
        }

        /// <summary>
        /// Raises the <see cref = "EasySparkplugProducerCore.ProducerOnlineChanged" /> event.
        /// </summary>
        protected virtual void OnProducerOnlineChanged()
        {
            if (DataSourceConnectionMode == SparkplugDataSourceConnectionMode.WhenProducerOnline)
            {
                if (ProducerOnline)
                    InternalPerformConnectDataSource();
                else
                    InternalPerformDisconnectDataSource();
            }

            ProducerOnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Indicates that the producer's Birth stands, so it may publish data.
        /// </summary>
        protected virtual bool IsBorn => ProducerOnline;

        /// <summary>
        /// Indicates the producer is online, i.e. its Birth message has been sent.
        /// </summary>
        /// <remarks>
        /// This property is read-only to the user.
        /// </remarks>
        public bool ProducerOnline
        {
            get => _producerOnline;
            internal set
            {
                if (value == _producerOnline)
                    return;
                _producerOnline = value;
                OnProducerOnlineChanged();
            }
        }
        private bool _producerOnline;

        [field: NonSerialized] public event EventHandler ProducerOnlineChanged;

        /// <summary>
        /// This event occurs when the communication engine has detected a "Get" request from the server.
        /// </summary>
        [field: NonSerialized] public event SparkplugProducerPollEventHandler Poll;

        /// <summary>
        /// This method performs a poll.
        /// </summary>
        public void PerformPolling()
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                var eventArgs = new SparkplugProducerPollEventArgs(EdgeNode, Device);
                OnPoll(eventArgs);
                if (eventArgs.Handled)
                {
                    var payload = eventArgs.Result;
                    PublishDataPayload(payload);
                }
                else
                {
                    // Reads from every metric are gathered into one payload, which is published
                    // when the lock is released, rather than one message per metric.
                    LockPublishing();
                    try
                    {
                        MetricsToPoll.ForAll(PollMetric);
                    }
                    finally
                    {
                        UnlockPublishing();
                    }
                }
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        private void PollMetric([NotNull] SparkplugMetric metric)
        {
            if (!metric.IsReadable)
                return;
            metric.PerformRead(out SparkplugData _);
        }

        /// <summary>
        /// Raises the <see cref = "Poll" /> event.
        /// </summary>
        /// <param Name="e">A <see cref = "SparkplugProducerPollEventArgs" />
        /// that contains the event data.</param>
        protected virtual void OnPoll([NotNull] SparkplugProducerPollEventArgs e)
        {
            Poll?.Invoke(this, e);
        }

        [field: NonSerialized] public event SparkplugMetricReadEventHandler Read;

        /// <summary>
        /// Raises the <see cref = "Read" /> event.
        /// </summary>
        /// <param Name="e">A <see cref = "SparkplugMetricReadEventArgs" />
        /// that contains the event data.</param>
        protected virtual void OnRead([NotNull] SparkplugMetricReadEventArgs e)
        {
            Read?.Invoke(this, e);
        }

        public void ReportMetricData([NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                if (!IsStarted)
                {
                    return;
                }

                var sparkplugMetricElement = new SparkplugMetricElement(metricData);

                // With no publishing lock the report goes out alone at once. Otherwise it joins
                // the current batch and waits for the last unlock.
                lock (_serializePublishingLock)
                {
                    if (PublishingLockCount != 0)
                    {
                        _lockedPayload.Add(metricName, sparkplugMetricElement);
                        return;
                    }
                }
                PublishDataPayload(new SparkplugPayload(metricName, sparkplugMetricElement));
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        public void PublishDataPayload(SparkplugPayload payload)
        {
            StartableReaderWriterLockSlim.EnterReadLock();
            try
            {
                // An empty payload never produces a message, for example a report-by-exception
                // tick with no changes.
                if (payload.PayloadElementCollection.Count == 0)
                    return;
                // Sending happens inside the pause lock, so after PauseSendingDataMessages
                // returns, no data message is sent until Resume is called.
                lock (_serializePauseResumeSendingDataMessages)
                {
                    if (_sendingDataMessagesPaused)
                        return;
                    // Data is only published while the producer's Birth stands; anything sent
                    // before that or after its Death is dropped, not queued.
                    if (!IsBorn)
                        return;

                    var exception =
                        EdgeNodeProvider?.PublishData(Device?.DeviceId, payload, PublishLastDataOnly, MetricIdentificationMode);

                    if (exception != null)
                        OnPublishingError(exception);
                }
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }

        public void RaiseRead(
            [NotNull] SparkplugMetricReadEventArgs metricReadEventArgs)
        {
            OnRead(metricReadEventArgs);
        }

        public void RaiseWrite(
            [NotNull] SparkplugMetricWriteEventArgs metricWriteEventArgs)
        {
            OnWrite(metricWriteEventArgs);
        }

        protected virtual void OnSystemConnectionStateChanged([NotNull] SparkplugConnectionStateChangedEventArgs e)
        {
            if (DataSourceConnectionMode == SparkplugDataSourceConnectionMode.WhenSystemConnected)
            {
                if (e.IsConnected)
                    InternalPerformConnectDataSource();
                else
                    InternalPerformDisconnectDataSource();
            }

            SystemConnectionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// This event occurs when the system-wide connection state has changed.
        /// </summary>
        public event SparkplugConnectionStateChangedEventHandler SystemConnectionStateChanged;

        /// <summary>
        /// Raises the <see cref = "Write" /> event.
        /// </summary>
        /// <param Name="e">A <see cref = "SparkplugMetricWriteEventArgs" />
        /// that contains the event data.</param>
        protected virtual void OnWrite([NotNull] SparkplugMetricWriteEventArgs e)
        {
            Write?.Invoke(this, e);
        }

        [field: NonSerialized] public event SparkplugMetricWriteEventHandler Write;

        public event EventHandler Stopped;

        protected virtual void OnStopped()
        {
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Event that is raised right after the publication of the birth message.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler Rebirth;

        protected virtual void OnRebirth()
        {
            Rebirth?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This event occurs when there was an error is publishing.
        /// </summary>
        [field:NonSerialized]
        public event SparkplugProducerPublishingErrorEventHandler PublishingError;

        protected void OnPublishingError([NotNull] Exception exception)
        {
            var e = new SparkplugProducerPublishingErrorEventArgs(EdgeNode, Device, exception);
            OnPublishingError(e);
        }

        /// <summary>
        /// Called when there was an error publishing.
        /// </summary>
        /// <param Name="e">Event parameters.</param>
        protected virtual void OnPublishingError([NotNull] SparkplugProducerPublishingErrorEventArgs e)
        {
            PublishingError?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Indicates whether the producer has been started.
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// This method is called when an edge node attempted to establish a connection to the destination.
        /// </summary>
        /// <param Name="connectedCondition">Connected condition.</param>
        public virtual void OnConnectedConditionChanged(ConnectedCondition connectedCondition)
        {
            // Only steady states (Connected or Disconnected) are reported; transitional states
            // raise no notification.
            if (connectedCondition.ConnectionState.IsSteady())
            {
                var notificationType = (connectedCondition.ConnectionState == ConnectionState.Connected)
                    ? SparkplugNotificationType.Connect
                    : SparkplugNotificationType.Disconnect;

                var payloadNotificationEventArgs = new EasySparkplugPayloadNotificationEventArgs(
                    CommandPayloadSubscriptionArguments, CommandPayloadSubscriptionArguments.ComponentTypes,
                    notificationType,
                    CommandPayloadSubscriptionArguments.HostDescriptor,
                    CommandPayloadSubscriptionArguments.GroupId, CommandPayloadSubscriptionArguments.EdgeNodeId,
                    CommandPayloadSubscriptionArguments.DeviceId,
                    string.Empty, connectedCondition);
                RaisePayloadNotification(payloadNotificationEventArgs);

                // Fake metric for the connect or disconnect
                var metricNotificationEventArgs = new EasySparkplugMetricNotificationEventArgs(
                    CommandMetricSubscriptionArguments, CommandMetricSubscriptionArguments.ComponentTypes,
                    notificationType,
                    CommandPayloadSubscriptionArguments.HostDescriptor,
                    CommandPayloadSubscriptionArguments.GroupId, CommandPayloadSubscriptionArguments.EdgeNodeId,
                    CommandPayloadSubscriptionArguments.DeviceId,
                    string.Empty, connectedCondition);
                RaiseMetricNotification(metricNotificationEventArgs);
            }
        }

        [NotNull]
        public abstract EasySparkplugMetricSubscriptionArguments CommandMetricSubscriptionArguments { get; }

        [NotNull]
        public abstract EasySparkplugPayloadSubscriptionArguments CommandPayloadSubscriptionArguments { get; }

        #region ISparkplugServiceProvider implementation

        /// <summary>
        /// Returns an implementation of ISparkplugProducerMonitoring interface.
        /// </summary>
        public object GetService([NotNull] Type serviceType)
        {
            if (serviceType == typeof(ISparkplugProducerMonitoring))
                return this;
            // No other service type is supported; every other request gets null.
            return null;
        }
        #endregion
    }

    #endregion

}
