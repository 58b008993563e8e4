using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// This is the common interface for <see cref="ISparkplugProducer"/> and <see cref="ISparkplugDevice"/> .
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface IEasySparkplugNotificationEvents
    {
        /// <summary>
        /// Occurs when a metric notification is received.
        /// </summary>
        event EasySparkplugMetricNotificationEventHandler MetricNotification;

        /// <summary>
        /// Occurs when the whole payload is received.
        /// </summary>
        event EasySparkplugPayloadNotificationEventHandler PayloadNotification;
    }
}
