using System.Collections.Generic;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Read-only dictionary of <see cref="SparkplugMetricData"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public interface IStringSparkplugMetricDataReadOnlyDictionary : IReadOnlyDictionary<string, SparkplugMetricData>
    {
    }
}
