using System;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// This is the common interface for <see cref="ISparkplugProducer"/> and <see cref="ISparkplugDevice"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugProducerEvents : IEasySparkplugNotificationEvents, ISparkplugMetricEvents, IStartableEvents
    {
        /// <summary>
        /// Occurs when ApplicationOnline property has been changed.
        /// </summary>
        event EventHandler ApplicationOnlineChanged;

        /// <summary>
        /// Called at each connection attempt to the data source.
        /// </summary>
        event SparkplugProducerProcessedEventHandler ConnectDataSource;

        /// <summary>
        /// Occurs when <see cref="ISparkplugProducer.DataSourceCondition"/> changes.
        /// </summary>
        event ConnectedConditionChangedEventHandler DataSourceConditionChanged;

        /// <summary>
        /// Called at disconnection attempt.
        /// </summary>
        event SparkplugProducerProcessedEventHandler DisconnectDataSource;

        /// <summary>
        /// Polls data updates from the data source.
        /// </summary>
        event SparkplugProducerPollEventHandler Poll;

        /// <summary>
        /// Occurs when ProducerOnline property has been changed.
        /// </summary>
        event EventHandler ProducerOnlineChanged;

        /// <summary>
        /// Called when an error occurs when Data message is sent.
        /// </summary>
        event SparkplugProducerPublishingErrorEventHandler PublishingError;
    }
}
