using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.Communication;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// This interface type represents a producer of Sparkplug metrics (edge node or edge device that connects the Sparkplug system with a data source).
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugProducer :
        IDisposable, ISparkplugProducerEvents, IEasySparkplugNotificationEvents, ISparkplugMetricEvents,
        BaseLib.ComponentModel.IStartableEvents, ISparkplugSystemConnectionMonitoring, BaseLib.ComponentModel.IReadOnlyStartable
    {
        /// <summary>
        /// Gets a value indicating whether the application state is online.
        /// </summary>
        [ThrowsNothing]
        bool ApplicationOnline { get; }

        /// <summary>
        /// When true, values are published only when they change, not at every publishing interval.
        /// </summary>
        [ThrowsNothing]
        bool ReportByException { get; set; }

        /// <summary>
        /// Gets the condition derived from the data source connection of this component.
        /// </summary>
        /// <value>
        /// A <see cref="ConnectedCondition"/>.
        /// </value>
        [ThrowsNothing]
        [NotNull]
        ConnectedCondition DataSourceCondition { get; }

        /// <summary>
        /// Controls when the ConnectDataSource event is raised. An undefined enum value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        SparkplugDataSourceConnectionMode DataSourceConnectionMode { [ThrowsNothing]get; [ThrowsAttribute(typeof(InvalidEnumArgumentException))]set; }

        /// <summary>
        /// Gets or sets how the published metrics are identified.
        /// </summary>
        SparkplugMetricIdentificationMode MetricIdentificationMode { [ThrowsNothing]get; [ThrowsAttribute(typeof(InvalidEnumArgumentException))]set; }

        /// <summary>
        /// Gets the collection of metrics that are registered with this producer.
        /// </summary>
        /// <value>
        /// A <see cref="SparkplugMetricCollection"/> .
        /// </value>
        [ThrowsNothing]
        [NotNull, ItemNotNull]
        SparkplugMetricCollection Metrics { get; }

        /// <summary>
        /// True while this producer is online in the Sparkplug system; changes raise
        /// ProducerOnlineChanged.
        /// </summary>
        [ThrowsNothing]
        bool ProducerOnline { get; }

        /// <summary>
        /// Period between publications in milliseconds. An out-of-range value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [UnitOfMeasure("ms")]
        int PublishingInterval { [ThrowsNothing]get; [ThrowsAttribute(typeof(ArgumentOutOfRangeException))]set; }

        /// <summary>
        /// Number of LockPublishing calls that are not yet matched by UnlockPublishing; publishing
        /// is held back while it is above zero.
        /// </summary>
        [ThrowsNothing]
        int PublishingLockCount { get; }

        /// <summary>
        /// Gets or sets a value indicating whether data changes which happened between the published data should be published or not.
        /// </summary>
        /// <note type="caller">The caller can change this value at any time.</note>
        [ThrowsNothing]
        bool PublishLastDataOnly { get; set; }

        ///<summary>
        /// This method is to be called from a data source connection task to fail the connection.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To avoid deadlock, if the data source connection task needs to wait for completion or BeginPerformConnection call, it has to
        /// do so indirectly, e.g. by waiting for another object or an OS signal, but NOT by waiting for this method to return.
        /// </para>
        /// <para>
        /// It is correct to call this method multiple times, if more data source connection or disconnection attempts
        /// do occur in a short succession (that can happen at least with user-supplied data source connection tasks) for
        /// any reason.
        /// </para>
        /// </remarks>
        /// <param name="exception">The exception causing the failure.</param>
        /// <param name="reconnectIntervalMilliseconds">Reconnect interval to use. Zero means no change - the originally
        /// specified reconnect interval should be used.</param>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        [ThrowsAttribute(typeof(ArgumentNullException))]
        void DataSourceConnectionFailure([NotNull] Exception exception, int reconnectIntervalMilliseconds);

        /// <summary>
        /// This method is to be called from a data source connection task to mark a successful completion of connection to the data source.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To avoid deadlock, if the data source connection task needs to wait for completion or BeginPerformConnection call, it has to
        /// do so indirectly, e.g. by waiting for another object or an OS signal, but NOT by waiting for this method to return.
        /// </para>
        /// </remarks>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void DataSourceConnectionSuccess();

        /// <summary>
        /// This method is to be called from a data source connection task to mark a successful completion of disconnection from the data source.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To avoid deadlock, if the data source connection task needs to wait for completion or BeginPerformConnection call, it has to
        /// do so indirectly, e.g. by waiting for another object or an OS signal, but NOT by waiting for this method to return.
        /// </para>
        /// </remarks>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void DataSourceDisconnectionSuccess();

        /// <summary>
        /// Raises the Poll event on demand. Throws InvalidOperationException when the producer is
        /// not in a state to poll.
        /// </summary>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void PerformPolling();
        /// <summary>
        /// Publishes a Sparkplug data payload.
        /// </summary>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void PublishDataPayload([NotNull] SparkplugPayload payload);

        /// <summary>
        /// Calls nest. Each call must be paired with one UnlockPublishing call.
        /// </summary>
        [ThrowsNothing]
        void LockPublishing();

        /// <summary>
        /// Throws InvalidOperationException when there is no outstanding lock to release.
        /// </summary>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void UnlockPublishing();
        
    }
}
