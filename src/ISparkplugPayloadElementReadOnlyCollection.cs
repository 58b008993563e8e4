using System.Collections.Generic;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Read-only collection of named <see cref="SparkplugMetricElement"/> instances in a Sparkplug payload.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public interface ISparkplugPayloadElementReadOnlyCollection : IReadOnlyList<KeyValuePair<string, SparkplugMetricElement>>
    {
    }
}
