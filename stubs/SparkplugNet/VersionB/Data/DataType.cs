// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// The Sparkplug B data types, numbered as in the Sparkplug B specification.
    /// </summary>
    public enum DataType
    {
        /// <summary>Unknown or not set.</summary>
        Unknown = 0,
        /// <summary>Signed 8-bit integer.</summary>
        Int8 = 1,
        /// <summary>Signed 16-bit integer.</summary>
        Int16 = 2,
        /// <summary>Signed 32-bit integer.</summary>
        Int32 = 3,
        /// <summary>Signed 64-bit integer.</summary>
        Int64 = 4,
        /// <summary>Unsigned 8-bit integer.</summary>
        UInt8 = 5,
        /// <summary>Unsigned 16-bit integer.</summary>
        UInt16 = 6,
        /// <summary>Unsigned 32-bit integer.</summary>
        UInt32 = 7,
        /// <summary>Unsigned 64-bit integer.</summary>
        UInt64 = 8,
        /// <summary>32-bit floating point.</summary>
        Float = 9,
        /// <summary>64-bit floating point.</summary>
        Double = 10,
        /// <summary>Boolean.</summary>
        Boolean = 11,
        /// <summary>String.</summary>
        String = 12,
        /// <summary>Date and time (Unix milliseconds, UTC).</summary>
        DateTime = 13,
        /// <summary>Text.</summary>
        Text = 14,
        /// <summary>UUID.</summary>
        Uuid = 15,
        /// <summary>Data set.</summary>
        DataSet = 16,
        /// <summary>Byte array.</summary>
        Bytes = 17,
        /// <summary>File.</summary>
        File = 18,
        /// <summary>Template.</summary>
        Template = 19,
        /// <summary>Property set (property values only).</summary>
        PropertySet = 20,
        /// <summary>Property set list (property values only).</summary>
        PropertySetList = 21,
        /// <summary>Array of signed 8-bit integers.</summary>
        Int8Array = 22,
        /// <summary>Array of signed 16-bit integers.</summary>
        Int16Array = 23,
        /// <summary>Array of signed 32-bit integers.</summary>
        Int32Array = 24,
        /// <summary>Array of signed 64-bit integers.</summary>
        Int64Array = 25,
        /// <summary>Array of unsigned 8-bit integers.</summary>
        UInt8Array = 26,
        /// <summary>Array of unsigned 16-bit integers.</summary>
        UInt16Array = 27,
        /// <summary>Array of unsigned 32-bit integers.</summary>
        UInt32Array = 28,
        /// <summary>Array of unsigned 64-bit integers.</summary>
        UInt64Array = 29,
        /// <summary>Array of 32-bit floating point numbers.</summary>
        FloatArray = 30,
        /// <summary>Array of 64-bit floating point numbers.</summary>
        DoubleArray = 31,
        /// <summary>Array of Booleans.</summary>
        BooleanArray = 32,
        /// <summary>Array of strings.</summary>
        StringArray = 33,
        /// <summary>Array of date and time values.</summary>
        DateTimeArray = 34
    }
}
