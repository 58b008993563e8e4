using System.ComponentModel;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Specifies how is the data source connection established (and closed).
    /// </summary>
    public enum SparkplugDataSourceConnectionMode
    {
        /// <summary>
        /// Connect when component is started.
        /// </summary>
        [DisplayName2("When Component Started")]
        WhenComponentStarted,

        /// <summary>
        /// Connect when the component is connected to the Sparkplug system.
        /// </summary>
        [DisplayName2("When System Connected")]
        WhenSystemConnected,

        /// <summary>
        /// Connect when the application is online.
        /// </summary>
        [DisplayName2("When Application Online")]
        WhenApplicationOnline,

        /// <summary>
        /// Connect when the producer is online.
        /// </summary>
        [DisplayName2("When Producer Online")]
        WhenProducerOnline,

        /// <summary>
        /// Connect manually by calling <see cref="ISparkplugProducer.DataSourceConnectionSuccess"/> .
        /// </summary>
        [DisplayName2("Manual")]
        Manual,
    }
}
