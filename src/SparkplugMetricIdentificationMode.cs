using System.ComponentModel;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Specifies how a metric (<see cref="SparkplugMetricIdentification"/> ) is identified.
    /// </summary>
    [DisplayName2("Sparkplug Metric Identification Mode")]
    public enum SparkplugMetricIdentificationMode
    {
        /// <summary>
        /// Use the metric name only for identification.
        /// </summary>
        [DisplayName2("Name")]
        [Description("Use the metric name only for identification.")]
        Name = 1,

        /// <summary>
        /// Use the metric alias only for identification.
        /// </summary>
        [DisplayName2("Alias")]
        [Description("Use the metric alias only for identification.")]
        Alias = 2,

        /// <summary>
        /// Use both the metric name and alias for identification.
        /// </summary>
        [DisplayName2("Name and Alias")]
        [Description("Use both the metric name and alias for identification.")]
        NameAndAlias = Name | Alias,
    }
}
