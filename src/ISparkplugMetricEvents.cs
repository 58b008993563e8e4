using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// This is the common interface for <see cref="ISparkplugProducer"/> and <see cref="ISparkplugDevice"/> .
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugMetricEvents : IStartableEvents
    {
        /// <summary>
        /// Occurs when an item has been read by a client (passively).
        /// </summary>
        event SparkplugMetricReadEventHandler Read;

        /// <summary>
        /// Occurs when an item has been written by a client (passively).
        /// </summary>
        event SparkplugMetricWriteEventHandler Write;
    }
}
