// Stand-in replacement for SparkplugNet (written for this project).

using System.Collections.Generic;

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// A Sparkplug B template value (a definition or an instance).
    /// </summary>
    public class Template
    {
        /// <summary>Whether this is a template definition.</summary>
        public bool? IsDefinition { get; internal set; }

        /// <summary>For an instance, the name of the template definition it refers to.</summary>
        public string? TemplateRef { get; internal set; }

        internal string? Version { get; set; }

        internal List<Metric> Metrics { get; set; } = new List<Metric>();

        /// <summary>The template parameters, kept in their wire form.</summary>
        internal List<Protobuf.ProtoParameter> Parameters { get; set; } = new List<Protobuf.ProtoParameter>();
    }
}
