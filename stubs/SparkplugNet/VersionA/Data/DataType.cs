// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.VersionA.Data
{
    /// <summary>
    /// The Sparkplug A (Kura payload) value types, numbered as in the Kura payload.
    /// </summary>
    public enum DataType
    {
        /// <summary>64-bit floating point.</summary>
        Double = 0,
        /// <summary>32-bit floating point.</summary>
        Float = 1,
        /// <summary>Signed 64-bit integer.</summary>
        Int64 = 2,
        /// <summary>Signed 32-bit integer.</summary>
        Int32 = 3,
        /// <summary>Boolean.</summary>
        Boolean = 4,
        /// <summary>String.</summary>
        String = 5,
        /// <summary>Byte array.</summary>
        Bytes = 6
    }
}
