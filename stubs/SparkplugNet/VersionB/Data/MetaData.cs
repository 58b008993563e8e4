// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// The metadata of a Sparkplug B metric.
    /// </summary>
    public class MetaData
    {
        /// <summary>Whether the metric is one part of a multi-part value.</summary>
        public bool? IsMultiPart { get; set; }

        /// <summary>The content type (MIME type).</summary>
        public string? ContentType { get; set; }

        /// <summary>The size in bytes.</summary>
        public ulong? Size { get; set; }

        /// <summary>The sequence number of a multi-part value.</summary>
        public ulong? Seq { get; set; }

        /// <summary>The file name.</summary>
        public string? FileName { get; set; }

        /// <summary>The file type.</summary>
        public string? FileType { get; set; }

        /// <summary>The MD5 sum.</summary>
        public string? Md5 { get; set; }

        /// <summary>A description.</summary>
        public string? Description { get; set; }
    }
}
