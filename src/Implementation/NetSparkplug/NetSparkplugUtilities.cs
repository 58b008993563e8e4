/*
 * Converts between this library's Sparkplug model (SparkplugPayload, SparkplugMetricData,
 * SparkplugMetadata) and the SDK's metric records, MetaData, PropertySet and version A and B
 * DataType enums. Inbound, a record is split into metric data plus optional metadata, and
 * PayloadFromMetricRecords gathers many records into one payload, filtered by name. Outbound,
 * MetricRecordsFromPayload walks the payload's elements, resolves template definitions, coerces
 * each value to the CLR type the SDK expects and lets a caller-supplied factory build each record.
 * The SDK carries timestamps as Unix milliseconds, while this side uses DateTime.MinValue to mean
 * "no timestamp". All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;
using SparkplugNet.VersionB.Data;
using VersionAData = SparkplugNet.VersionA.Data;

using BriviNex.EasySparkplug.Internal;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.Specialized;
using BriviNex.BaseLib.Communication.Mqtt;
using BriviNex.BaseLib.Utilities.Internal;


namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{

internal static class NetSparkplugUtilities
{

/// <summary>
/// A missing SDK timestamp maps to DateTime.MinValue, the value the rest of this class treats as
/// "no timestamp".
/// </summary>
[ThrowsNothing]
public static DateTime DateTimeFromSdkTimestamp(ulong? timestamp)
{
    if (!timestamp.HasValue)
        return DateTime.MinValue;

    return DateTimeUtilities.SafeFromUnixTimeMilliseconds((long)timestamp.Value);
}

/// <summary>
/// Every absent optional SDK field becomes false, an empty string or 0, so the result has no null
/// members. Size and Seq are capped at long.MaxValue before the cast, so an oversized unsigned
/// value does not wrap to a negative long.
/// </summary>
[NotNull]
[ThrowsNothing]
public static SparkplugMetadata MetadataFromSdkMetaDataAndMetricRecord([NotNull] MetaData sdkMetaData, [NotNull] NetSparkplugMetricRecord metricRecord,
    [NotNull] string metricName)
{
    var result = new SparkplugMetadata(
        dataType: (SparkplugDataType)metricRecord.DataType,
        isMultiPart: sdkMetaData.IsMultiPart ?? false,
        contentType: sdkMetaData.ContentType ?? "",
        size: (long)Math.Min(sdkMetaData.Size ?? 0, long.MaxValue),
        sequence: (long)Math.Min(sdkMetaData.Seq ?? 0, long.MaxValue),
        fileName: sdkMetaData.FileName ?? "",
        fileType: sdkMetaData.FileType ?? "",
        md5: sdkMetaData.Md5 ?? "",
        description: sdkMetaData.Description ?? ""
        );

    // A template definition is named after its own metric, while a template instance refers to its
    // definition through TemplateRef; a missing reference gives an empty name.
    if (metricRecord.DataType == DataType.Template) 
    {
        if (metricRecord.Value is Template template)
            result.TemplateDefinitionName =
                (template.IsDefinition ?? false) ? metricName : template.TemplateRef ?? "";
    }

    return result;
}

/// <summary>
/// The value goes through ValueFromMetricRecord, which widens SDK types that have no direct
/// counterpart here. A missing timestamp becomes DateTime.MinValue and missing flags become false.
/// </summary>
[NotNull]
[ThrowsNothing]
public static SparkplugMetricData MetricDataFromMetricRecord([NotNull] NetSparkplugMetricRecord metricRecord)
{
    return new SparkplugMetricData(
        value: ValueFromMetricRecord(metricRecord),
        timestamp: metricRecord.Timestamp?.UtcDateTime ?? DateTime.MinValue,
        isTransient: metricRecord.IsTransient ?? false,
        dataType: (SparkplugDataType)metricRecord.DataType,
        isHistorical: metricRecord.IsHistorical ?? false
        );
}

/// <summary>
/// Runs lazily as an iterator, so the payload is read only when the result is enumerated, and again
/// on each new enumeration. Elements whose data type cannot be determined, or for which the factory
/// returns null, are left out rather than reported.
/// </summary>
[NotNull]
[ThrowsNothing]
public static IEnumerable<NetSparkplugMetricRecord> MetricRecordsFromPayload(
    [NotNull] Func<string, DataType, object, NetSparkplugMetricRecord> createMetricRecordFunction,
    [NotNull] SparkplugPayload payload, bool lastDataOnly, bool includeMetadataAndDefineTemplates, bool includeProperties)
{
    foreach (var keyValuePair in payload.EnumeratePayloadElements(lastDataOnly))
    {
        var name = keyValuePair.Key;
        var metricElement = keyValuePair.Value;
        var metricData = metricElement.MetricData;
        var metadata = metricElement.Metadata;

        // An empty template name skips the dictionary lookup entirely; a name that is not in the
        // dictionary gives a null definition through FindOrDefault.
        var templateDefinitionName = SparkplugUtilities.DetermineTemplateDefinitionNameFromMetricDataAndMetadata(metricData, metadata);
        SparkplugTemplateDefinition? templateDefinition = String.IsNullOrEmpty(templateDefinitionName)
            ? default(SparkplugTemplateDefinition)
            : payload.TemplateDefinitionDictionary.FindOrDefault(templateDefinitionName);

        var metricRecord = MetricRecordFromMetricDataAndMetadata(createMetricRecordFunction,
            name, metricData, metadata, templateDefinition, includeMetadataAndDefineTemplates, includeProperties);
        if (metricRecord != null)
            yield return metricRecord;
    }
}

/// <summary>
/// The inverse of MetricRecordFromMetricDataAndMetadata. metadata comes back null only when the
/// record carries no SDK MetaData; a null record name becomes an empty string before it is used as
/// the template definition name.
/// </summary>
[ThrowsNothing]
public static void MetricElementFromMetricRecord([NotNull] NetSparkplugMetricRecord metricRecord,
    [NotNull] out SparkplugMetricData metricData, [CanBeNull] out SparkplugMetadata? metadata)
{
    var metricName = metricRecord.Name ?? "";
    var sdkMetaData = metricRecord.MetaData;
    metadata = sdkMetaData == null
        ? default(SparkplugMetadata)
        : MetadataFromSdkMetaDataAndMetricRecord(sdkMetaData, metricRecord, metricName);
    metricData = MetricDataFromMetricRecord(metricRecord);
}

/// <summary>
/// Unlike DateTimeFromSdkTimestamp, a missing timestamp stays null here instead of becoming
/// DateTime.MinValue.
/// </summary>
[ThrowsNothing]
public static DateTimeOffset? NullableDateTimeOffsetFromSdkTimestamp(ulong? timestamp)
{
    if (!timestamp.HasValue)
        return null;

    return DateTimeOffsetUtilities.SafeFromUnixTimeMilliseconds((long)timestamp.Value);
}

/// <summary>
/// Three filters apply in order: the birth/death sequence metric is always dropped, then the name
/// must match metricNameFilter under MQTT topic-filter rules, then it must be in allowedMetricNames
/// unless that collection is null. For example, filter "Motor/#" keeps "Motor/Speed" but not
/// "Pump/Speed".
/// </summary>
[NotNull]
[ThrowsNothing]
public static SparkplugPayload PayloadFromMetricRecords(DateTime timestamp,
    [NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords, [CanBeNull] ICollection<string?>? allowedMetricNames, [NotNull] string metricNameFilter)
{
    var result = new SparkplugPayload {Timestamp = timestamp};
    foreach (var metricRecord in metricRecords)
    {
        var metricRecordName = metricRecord.Name ?? "";

        if (metricRecordName == SparkplugUtilities.BirthDeathSequenceMetricName) 
            continue;
            
        if (MqttUtilities.MatchTopicFilter(metricRecordName, metricNameFilter))
        {
            if (allowedMetricNames == null || allowedMetricNames.Contains(metricRecordName))
            {
                MetricElementFromMetricRecord(metricRecord, out var metricData, out var metadata);
                result.Add(metricRecordName, metricData, metadata);
            }
        }
    }
    return result;
}

[NotNull]
[ThrowsNothing]
public static SparkplugPayload PayloadFromMetricRecords(ulong? timestamp,
    [NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords, [CanBeNull] ICollection<string?>? allowedMetricNames, [NotNull] string metricNameFilter)
{
    // Converts the SDK's millisecond timestamp first, so a null timestamp gives a payload stamped
    // DateTime.MinValue.
    return PayloadFromMetricRecords(DateTimeFromSdkTimestamp(timestamp), metricRecords, allowedMetricNames, metricNameFilter);
}

[NotNull]
[ThrowsNothing]
public static SparkplugPayload PayloadFromMetricRecords(ulong? timestamp,
    [NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords, [CanBeNull] ICollection<string?>? allowedMetricNames)
{
    // "#" is the multi-level wildcard and matches every name, so in this overload only the bdSeq
    // exclusion and allowedMetricNames filter records.
    return PayloadFromMetricRecords(timestamp, metricRecords, allowedMetricNames, "#");
}

/// <summary>
/// Any exception thrown by the SDK constructor, such as one for a value that does not fit the data
/// type, is turned into a null result for the caller to check.
/// </summary>
[CanBeNull]
[ThrowsNothing]
public static VersionAData.KuraMetric? SafeCreateKuraMetric([CanBeNull] string name, VersionAData.DataType dataType, [CanBeNull] object? value)
{
    try
    {
        return new VersionAData.KuraMetric(name, dataType, value);
    }
    catch (Exception)
    {
        return null;
    }
}

[CanBeNull]
[ThrowsNothing]
public static Metric? SafeCreateMetric([CanBeNull] string name, DataType dataType, [CanBeNull] object? value)
{
    try
    {
        // The timestamp is left empty here; MetricRecordFromMetricDataAndMetadata sets Timestamp
        // after the factory has built the record.
        return new Metric(name, dataType, value,  default(DateTimeOffset?));
    }
    catch (Exception)
    {
        return null;
    }
}

/// <summary>
/// Null passes through as null; otherwise the offset is reduced to Unix milliseconds, the SDK's
/// timestamp unit.
/// </summary>
[ThrowsNothing]
public static ulong? SdkTimestampFromNullableDateTimeOffset(DateTimeOffset? dateTimeOffset)
{
    if (dateTimeOffset == null)
        return null;

    return (ulong)dateTimeOffset.Value.ToUnixTimeMilliseconds();
}

/// <summary>
/// Exactly the seven B types that SdkADataTypeFromSdkBDataType maps to a matching A type; for every
/// other B type that mapping falls back to Bytes.
/// </summary>
[ThrowsNothing]
public static bool IsSdkBDataTypeSupportedInA(DataType sdkBDataType)
{
    return sdkBDataType == DataType.Int32 || sdkBDataType == DataType.Int64 ||
        sdkBDataType == DataType.Float || sdkBDataType == DataType.Double ||
        sdkBDataType == DataType.Boolean || sdkBDataType == DataType.String ||
        sdkBDataType == DataType.Bytes;
}

[ThrowsNothing]
public static VersionAData.DataType SdkADataTypeFromSdkBDataType(DataType sdkBDataType)
{
    switch (sdkBDataType)
    {
        case DataType.Boolean: return VersionAData.DataType.Boolean;
        case DataType.Double: return VersionAData.DataType.Double;
        case DataType.Int64: return VersionAData.DataType.Int64;
        case DataType.Int32: return VersionAData.DataType.Int32;
        case DataType.Bytes: return VersionAData.DataType.Bytes;
        case DataType.String: return VersionAData.DataType.String;
        case DataType.Float: return VersionAData.DataType.Float;
        // B types without an A counterpart fall back to Bytes. Check IsSdkBDataTypeSupportedInA
        // first if that is not wanted.
        default: return VersionAData.DataType.Bytes;
    }
}

/// <summary>
/// A types without a B case map to DataType.Unknown rather than to a guessed type.
/// </summary>
[ThrowsNothing]
public static DataType SdkBDataTypeFromSdkADataType(VersionAData.DataType sdkADataType)
{
    switch (sdkADataType)
    {
        case VersionAData.DataType.Int32: return DataType.Int32;
        case VersionAData.DataType.Int64: return DataType.Int64;
        case VersionAData.DataType.Double: return DataType.Double;
        case VersionAData.DataType.Boolean: return DataType.Boolean;
        case VersionAData.DataType.String: return DataType.String;
        case VersionAData.DataType.Bytes: return DataType.Bytes;
        case VersionAData.DataType.Float: return DataType.Float;
        default: return DataType.Unknown;
    }
}

/// <summary>
/// Returns null, so the caller skips the metric, when the data type resolves to Unknown or when the
/// factory returns null. The cast from SparkplugDataType to the SDK DataType relies on the two
/// enums sharing numeric values. Metadata is attached only when includeMetadataAndDefineTemplates
/// is set, and properties only when includeProperties is set and at least one property exists. The
/// flags, metadata, properties and timestamp are assigned after the factory runs, so the factory
/// only has to handle name, type and value.
/// </summary>
[CanBeNull]
[ThrowsNothing]
private static NetSparkplugMetricRecord? MetricRecordFromMetricDataAndMetadata([NotNull] Func<string, DataType, object, NetSparkplugMetricRecord> createMetricRecordFunction,
    [NotNull] string name, [NotNull] SparkplugMetricData metricData, [CanBeNull] SparkplugMetadata? metadata,
    [CanBeNull] SparkplugTemplateDefinition? templateDefinition,
    bool includeMetadataAndDefineTemplates, bool includeProperties)
{
    var dataType = SparkplugUtilities.DetermineDataTypeFromMetricDataAndMetadata(metricData, metadata);
    if (dataType == SparkplugDataType.Unknown)
        return null;

    var sdkDataType = (DataType)dataType;
    var sdkValue = SdkValueFromValue(metricData.Value, dataType);
    var sdkTimestamp = NullableDateTimeOffsetFromDateTime(metricData.Timestamp);
    var sdkMetaData = (includeMetadataAndDefineTemplates && metadata != null)
        ? SdkMetaDataFromMetadata(metadata)
        : null;
    // The null-forgiving operator below holds because propertyCount is greater than zero only when
    // metadata is not null.
    var propertyCount = metadata?.PropertyValueDictionary.Count ?? 0;
    var sdkPropertySet = (includeProperties && propertyCount > 0)
        ? SdkPropertySetFromPropertyValueDictionary(metadata!.PropertyValueDictionary)
        : null;

    var result = createMetricRecordFunction(name, sdkDataType, sdkValue);
    if (result == null)
        return null;

    result.IsHistorical = metricData.IsHistorical;
    result.IsTransient = metricData.IsTransient;
    result.MetaData = sdkMetaData;
    result.Properties = sdkPropertySet;
    result.Timestamp = sdkTimestamp;

    return result;
}

/// <summary>
/// The kind is forced to UTC without shifting the clock value, so a Local 10:00 becomes
/// 10:00+00:00. DateTime.MinValue means "no timestamp" and becomes null.
/// </summary>
[ThrowsNothing]
private static DateTimeOffset? NullableDateTimeOffsetFromDateTime(DateTime dateTime)
{
    if (dateTime == DateTime.MinValue)
        return null;

    return new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), TimeSpan.Zero);
}

/// <summary>
/// Copies the file-related fields back into SDK form; the template definition name has no field in
/// MetaData and is not carried over.
/// </summary>
[NotNull]
private static MetaData SdkMetaDataFromMetadata([NotNull] SparkplugMetadata metadata)
{
    return new MetaData
    {
        ContentType = metadata.ContentType,
        Description = metadata.Description,
        FileName = metadata.FileName,
        FileType = metadata.FileType,
        IsMultiPart = metadata.IsMultiPart,
        Md5 = metadata.Md5,
        Seq = (ulong)metadata.Sequence,
        Size = (ulong)metadata.Size
        
    };
}

/// <summary>
/// Keys and Values are parallel lists, so the property at index i in Keys pairs with the value at
/// index i in Values. Each value is wrapped with DataType.Unknown, leaving the typing to
/// PropertyValue.
/// </summary>
[NotNull]
[ThrowsNothing]
private static PropertySet SdkPropertySetFromPropertyValueDictionary([NotNull] StringObjectDictionary propertyValueDictionary)
{
    var result = new PropertySet();
    foreach (var keyValuePair in propertyValueDictionary)
    {
        var propertyName = keyValuePair.Key;
        var propertyValue = keyValuePair.Value;

        var propertyDataValue = new PropertyValue(DataType.Unknown, propertyValue);
        result.Keys.Add(propertyName);
        result.Values.Add(propertyDataValue);
    }
    return result;
}

/// <summary>
/// Coerces a loosely typed value into the CLR type the SDK uses for the given Sparkplug type
/// through WeakChangeType, so an int value can be stored as an Int64 metric, for instance. Unknown
/// and unlisted types pass the value through unchanged.
/// </summary>
[CanBeNull]
private static object? SdkValueFromValue([CanBeNull] object? value, SparkplugDataType dataType)
{
    if (value == null)
        return null;

    object? result;
    switch (dataType)
    {
        case SparkplugDataType.Int8: result = ObjectUtilities.WeakChangeType(value, typeof(sbyte)); break;
        case SparkplugDataType.Int16: result = ObjectUtilities.WeakChangeType(value, typeof(short)); break;
        case SparkplugDataType.Int32: result = ObjectUtilities.WeakChangeType(value, typeof(int)); break;
        case SparkplugDataType.Int64: result = ObjectUtilities.WeakChangeType(value, typeof(long)); break;
        case SparkplugDataType.UInt8: result = ObjectUtilities.WeakChangeType(value, typeof(byte)); break;
        case SparkplugDataType.UInt16: result = ObjectUtilities.WeakChangeType(value, typeof(ushort)); break;
        case SparkplugDataType.UInt32: result = ObjectUtilities.WeakChangeType(value, typeof(uint)); break;
        case SparkplugDataType.UInt64: result = ObjectUtilities.WeakChangeType(value, typeof(ulong)); break;
        case SparkplugDataType.Float: result = ObjectUtilities.WeakChangeType(value, typeof(float)); break;
        case SparkplugDataType.Double: result = ObjectUtilities.WeakChangeType(value, typeof(double)); break;
        case SparkplugDataType.Boolean: result = ObjectUtilities.WeakChangeType(value, typeof(bool)); break;
        case SparkplugDataType.String: result = ObjectUtilities.WeakChangeType(value, typeof(string)); break;
        case SparkplugDataType.DateTime:
            result = ObjectUtilities.WeakChangeType(value, typeof(DateTime));
            // DateTime values are normalized to UTC only when the conversion actually produced a
            // DateTime.
            if (result is DateTime dateTimeValue)
                result = dateTimeValue.ToUniversalTime();
            break;
        case SparkplugDataType.Text: result = ObjectUtilities.WeakChangeType(value, typeof(string)); break;
        case SparkplugDataType.Uuid: result = ObjectUtilities.WeakChangeType(value, typeof(Guid)); break;
        case SparkplugDataType.Bytes: result = ObjectUtilities.WeakChangeType(value, typeof(byte[])); break;
        case SparkplugDataType.Int8Array: result = ObjectUtilities.WeakChangeType(value, typeof(sbyte[])); break;
        case SparkplugDataType.Int16Array: result = ObjectUtilities.WeakChangeType(value, typeof(short[])); break;
        case SparkplugDataType.Int32Array: result = ObjectUtilities.WeakChangeType(value, typeof(int[])); break;
        case SparkplugDataType.Int64Array: result = ObjectUtilities.WeakChangeType(value, typeof(long[])); break;
        case SparkplugDataType.UInt8Array: result = ObjectUtilities.WeakChangeType(value, typeof(byte[])); break;
        case SparkplugDataType.UInt16Array: result = ObjectUtilities.WeakChangeType(value, typeof(ushort[])); break;
        case SparkplugDataType.UInt32Array: result = ObjectUtilities.WeakChangeType(value, typeof(uint[])); break;
        case SparkplugDataType.UInt64Array: result = ObjectUtilities.WeakChangeType(value, typeof(ulong[])); break;
        case SparkplugDataType.FloatArray: result = ObjectUtilities.WeakChangeType(value, typeof(float[])); break;
        case SparkplugDataType.DoubleArray: result = ObjectUtilities.WeakChangeType(value, typeof(double[])); break;
        case SparkplugDataType.BooleanArray: result = ObjectUtilities.WeakChangeType(value, typeof(bool[])); break;
        case SparkplugDataType.StringArray: result = ObjectUtilities.WeakChangeType(value, typeof(string[])); break;
        case SparkplugDataType.DateTimeArray:
            {
                result = ObjectUtilities.WeakChangeType(value, typeof(DateTime[]));
                // Each element of the array returned by the conversion is replaced by its UTC
                // equivalent.
                if (result is DateTime[] dateTimeArrayValue)
                {
                    for (var index = 0; index < dateTimeArrayValue.Length; index++) 
                        dateTimeArrayValue[index] = dateTimeArrayValue[index].ToUniversalTime();
                }
                break;
            }
        case SparkplugDataType.Unknown: result = value; break;
        default: result = value; break;
    }

    return result;
}

[CanBeNull]
[ThrowsNothing]
private static object? ValueFromMetricRecord([NotNull] NetSparkplugMetricRecord metricRecord)
{
    if (metricRecord.IsNull)
        return null;

    object? result;
    var sdkValue = metricRecord.Value;
    // The special cases widen unsigned and 8-bit SDK values into types this side uses: sbyte to
    // short, ushort to int, uint to long and ulong to decimal, so for instance ulong.MaxValue
    // arrives as the decimal 18446744073709551615. DateTime and Uuid values are normalized from
    // whichever SDK form they arrive in. Other types pass through unchanged.
    switch (metricRecord.DataType)
    {
        // Problematic types
        case DataType.Int8: result = ValueFromSdkInt8Value(sdkValue); break;
        case DataType.DateTime: result = ValueFromSdkDateTimeValue(sdkValue); break;
        case DataType.UInt16: result = ValueFromSdkUInt16Value(sdkValue); break;
        case DataType.UInt32: result = ValueFromSdkUInt32Value(sdkValue); break;
        case DataType.UInt64: result = ValueFromSdkUInt64Value(sdkValue); break;
        case DataType.Uuid: result = ValueFromSdkUuidValue(sdkValue); break;
        // Array values are enumerated without a generic type, so the results are object[] of boxed
        // converted elements, not typed arrays.
        case DataType.Int8Array: result = ((global::System.Collections.IEnumerable)sdkValue).Cast<object>().Select(ValueFromSdkInt8Value).ToArray(); break;
        case DataType.UInt16Array: result = ((global::System.Collections.IEnumerable)sdkValue).Cast<object>().Select(ValueFromSdkUInt16Value).ToArray(); break;
        case DataType.UInt32Array: result = ((global::System.Collections.IEnumerable)sdkValue).Cast<object>().Select(ValueFromSdkUInt32Value).ToArray(); break;
        case DataType.UInt64Array: result = ((global::System.Collections.IEnumerable)sdkValue).Cast<object>().Select(ValueFromSdkUInt64Value).ToArray(); break;
        case DataType.DateTimeArray: result = ((global::System.Collections.IEnumerable)sdkValue).Cast<object>().Select(ValueFromSdkDateTimeValue).ToArray(); break;
        default: result = sdkValue; break;
    }
    return result;
}

/// <summary>
/// Accepts either a DateTimeOffset or a Unix-millisecond ulong; any other form yields
/// DateTime.MinValue, meaning "no timestamp".
/// </summary>
private static DateTime ValueFromSdkDateTimeValue([NotNull] object sdkValue)
{
    if (sdkValue is DateTimeOffset dateTimeOffsetValue)
        return dateTimeOffsetValue.UtcDateTime;
    
    if (sdkValue is ulong sdkTimestamp)
        return DateTimeFromSdkTimestamp(sdkTimestamp);

    return DateTime.MinValue;
}

/// <summary>
/// Unboxing needs the boxed value to be exactly sbyte, or an InvalidCastException is thrown; the
/// result is widened to short. The three helpers below follow the same pattern for ushort, uint and
/// ulong.
/// </summary>
private static short ValueFromSdkInt8Value([NotNull] object sdkValue)
{
    return (sbyte)sdkValue;
}

private static int ValueFromSdkUInt16Value([NotNull] object sdkValue)
{
    return (ushort)sdkValue;
}

private static long ValueFromSdkUInt32Value([NotNull] object sdkValue)
{
    return (uint)sdkValue;
}

/// <summary>
/// decimal holds the whole ulong range exactly, which long cannot.
/// </summary>
private static decimal ValueFromSdkUInt64Value([NotNull] object sdkValue)
{
    return (ulong)sdkValue;
}

/// <summary>
/// A Guid is returned as is, and a string is parsed; a parse failure or any other value type gives
/// Guid.Empty instead of an exception.
/// </summary>
private static Guid ValueFromSdkUuidValue([NotNull] object sdkValue)
{
    if (sdkValue is Guid sdkGuid)
        return sdkGuid;
    
    if (sdkValue is string sdkString)
    {
        if (!GuidUtilities.TryParseEmptyToEmpty(sdkString, out var result))
            return Guid.Empty;
            
        return result;
    }

    return Guid.Empty;
}

}

}
