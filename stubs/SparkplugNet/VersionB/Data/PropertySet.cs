// Stand-in replacement for SparkplugNet (written for this project).

using System.Collections.Generic;

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// A set of metric properties: keys and values at the same positions.
    /// </summary>
    public class PropertySet
    {
        /// <summary>The property names.</summary>
        public List<string> Keys { get; set; } = new List<string>();

        /// <summary>The property values.</summary>
        public List<PropertyValue> Values { get; set; } = new List<PropertyValue>();
    }
}
