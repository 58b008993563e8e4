// ReSharper disable InconsistentNaming
// ReSharper disable IdentifierTypo

using System.ComponentModel;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Specifies an item data type.
    /// </summary>
    /// <remarks>
    /// This enumeration corresponds to <see cref="BaseLib.InfrastructureModel.DataType"/> .
    /// </remarks>
    public enum SparkplugDataType
    {
        /// <summary>
        /// Unknown placeholder for future expansion.
        /// </summary>
        [DisplayName2("Unknown")]
        [Description("Unknown placeholder for future expansion.")]
        Unknown,

        /// <summary>
        /// Signed 8-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Int8")]
        [Description("Signed 8-bit integer. A basic type.")]
        Int8,

        /// <summary>
        /// Signed 16-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Int16")]
        [Description("Signed 16-bit integer. A basic type.")]
        Int16,

        /// <summary>
        /// Signed 32-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Int32")]
        [Description("Signed 32-bit integer. A basic type.")]
        Int32,

        /// <summary>
        /// Signed 64-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Int64")]
        [Description("Signed 64-bit integer. A basic type.")]
        Int64,

        /// <summary>
        /// Unsigned 8-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("UInt8")]
        [Description("Unsigned 8-bit integer. A basic type.")]
        UInt8,

        /// <summary>
        /// Unsigned 16-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("UInt16")]
        [Description("Unsigned 16-bit integer. A basic type.")]
        UInt16,

        /// <summary>
        /// Unsigned 32-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("UInt32")]
        [Description("Unsigned 32-bit integer. A basic type.")]
        UInt32,

        /// <summary>
        /// Unsigned 64-bit integer. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("UInt64")]
        [Description("Unsigned 64-bit integer. A basic type.")]
        UInt64,

        /// <summary>
        /// 32-bit floating point number. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Float")]
        [Description("32-bit floating point number. A basic type.")]
        Float,

        /// <summary>
        /// 64-bit floating point number. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Double")]
        [Description("64-bit floating point number. A basic type.")]
        Double,

        /// <summary>
        /// Boolean value. A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Boolean")]
        [Description("Boolean value. A basic type.")]
        Boolean,

        /// <summary>
        /// String value (UTF-8). A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("String")]
        [Description("String value (UTF-8). A basic type.")]
        String,

        /// <summary>
        /// Date time value as uint64 value representing milliseconds since epoch (Jan 1, 1970). A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Date/Time")]
        [Description("Date time value as uint64 value representing milliseconds since epoch (Jan 1, 1970). A basic type.")]
        DateTime,

        /// <summary>
        /// String value (UTF-8). A basic type.
        /// </summary>
        [Category("Basic Types")]
        [DisplayName2("Text")]
        [Description("String value (UTF-8). A basic type.")]
        Text,

        /// <summary>
        /// UUID value as a UTF-8 string. An additional metric type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("UUID")]
        [Description("UUID value as a UTF-8 string. An additional metric type.")]
        Uuid,

        /// <summary>
        /// A DataSet object used to encode matrices of data. An additional metric type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("Data Set")]
        [Description("A DataSet object used to encode matrices of data. An additional metric type.")]
        DataSet,

        /// <summary>
        /// Array of bytes. An additional metric type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("Bytes")]
        [Description("Array of bytes. An additional metric type.")]
        Bytes,

        /// <summary>
        /// Array of bytes representing a file. An additional metric type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("File")]
        [Description("Array of bytes representing a file. An additional metric type.")]
        File,

        /// <summary>
        /// A Template, used for encoding complex datatypes in a payload. An additional metric type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("Template")]
        [Description("A Template, used for encoding complex datatypes in a payload. An additional metric type.")]
        Template,

        /// <summary>
        /// PropertySet object used with a metric to add custom properties to the object. This is an additional PropertyValue type.
        /// </summary>
        [Category("Additional PropertyValue Types")]
        [DisplayName2("Property Set")]
        [Description("PropertySet object used with a metric to add custom properties to the object. This is an additional PropertyValue type.")]
        PropertySet,

        /// <summary>
        /// PropertyValue object used to encode the value and datatype of the value of a property in a PropertySet. This is an additional PropertyValue type.
        /// </summary>
        [Category("Additional Metric Types")]
        [DisplayName2("Property Set List")]
        [Description("PropertyValue object used to encode the value and datatype of the value of a property in a PropertySet. This is an additional PropertyValue type.")]
        PropertySetList,

        /// <summary>
        /// Int8Array as an array of packed little endian int8 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Int8 Array")]
        [Description("Int8Array as an array of packed little endian int8 bytes. An array type.")]
        Int8Array,

        /// <summary>
        /// Int16Array as an array of packed little endian int16 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Int16 Array")]
        [Description("Int16Array as an array of packed little endian int16 bytes. An array type.")]
        Int16Array,

        /// <summary>
        /// Int32Array as an array of packed little endian int32 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Int32 Array")]
        [Description("Int32Array as an array of packed little endian int32 bytes. An array type.")]
        Int32Array,

        /// <summary>
        /// Int64Array as an array of packed little endian int64 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Int64 Array")]
        [Description("Int64Array as an array of packed little endian int64 bytes. An array type.")]
        Int64Array,

        /// <summary>
        /// UInt8Array as an array of packed little endian uint8 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("UInt8 Array")]
        [Description("UInt8Array as an array of packed little endian uint8 bytes. An array type.")]
        UInt8Array,

        /// <summary>
        /// UInt16Array as an array of packed little endian uint16 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("UInt16 Array")]
        [Description("UInt16Array as an array of packed little endian uint16 bytes. An array type.")]
        UInt16Array,

        /// <summary>
        /// UInt32Array as an array of packed little endian uint32 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("UInt32 Array")]
        [Description("UInt32Array as an array of packed little endian uint32 bytes. An array type.")]
        UInt32Array,

        /// <summary>
        /// UInt64Array as an array of packed little endian uint64 bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("UInt64 Array")]
        [Description("UInt64Array as an array of packed little endian uint64 bytes. An array type.")]
        UInt64Array,

        /// <summary>
        /// FloatArray as an array of packed little endian 32-bit float bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Float Array")]
        [Description("FloatArray as an array of packed little endian 32-bit float bytes. An array type.")]
        FloatArray,

        /// <summary>
        /// DoubleArray as an array of packed little endian 64-bit float bytes. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Double Array")]
        [Description("DoubleArray as an array of packed little endian 64-bit float bytes. An array type.")]
        DoubleArray,

        /// <summary>
        /// BooleanArray as an array of bit-packed bytes preceded by a 4-byte integer that represents the total number of boolean values. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("Boolean Array")]
        [Description("BooleanArray as an array of bit-packed bytes preceded by a 4-byte integer that represents the total number of boolean values. An array type.")]
        BooleanArray,

        /// <summary>
        /// StringArray as an array of null terminated strings. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("String Array")]
        [Description("StringArray as an array of null terminated strings. An array type.")]
        StringArray,

        /// <summary>
        /// DateTimeArray as an array of packed little endian bytes where each Datetime value is an 8-byte value representing the
        /// number of milliseconds since epoch in UTC. An array type.
        /// </summary>
        [Category("Array Types")]
        [DisplayName2("DateTime Array")]
        [Description("DateTimeArray as an array of packed little endian bytes where each Datetime value is an 8-byte value representing the number of milliseconds since epoch in UTC. An array type.")]
        DateTimeArray,
    }
}
