// Stand-in replacement for SparkplugNet (written for this project).

using ProtoBuf;

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// The metadata of a Sparkplug B metric; it is also its wire form.
    /// </summary>
    [ProtoContract]
    public class MetaData
    {
        /// <summary>Whether the metric is one part of a multi-part value.</summary>
        [ProtoMember(1)] public bool? IsMultiPart { get; set; }

        /// <summary>The content type (MIME type).</summary>
        [ProtoMember(2)] public string? ContentType { get; set; }

        /// <summary>The size in bytes.</summary>
        [ProtoMember(3)] public ulong? Size { get; set; }

        /// <summary>The sequence number of a multi-part value.</summary>
        [ProtoMember(4)] public ulong? Seq { get; set; }

        /// <summary>The file name.</summary>
        [ProtoMember(5)] public string? FileName { get; set; }

        /// <summary>The file type.</summary>
        [ProtoMember(6)] public string? FileType { get; set; }

        /// <summary>The MD5 sum.</summary>
        [ProtoMember(7)] public string? Md5 { get; set; }

        /// <summary>A description.</summary>
        [ProtoMember(8)] public string? Description { get; set; }
    }
}
