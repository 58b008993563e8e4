using System.Collections.Generic;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Read-only dictionary of <see cref="SparkplugMetadata"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public interface IStringSparkplugMetadataReadOnlyDictionary : IReadOnlyDictionary<string, SparkplugMetadata>
    {
    }
}
