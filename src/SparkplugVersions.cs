using System;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Specifies versions of the Sparkplug specification and/or payloads.
    /// </summary>
    [Flags]
    public enum SparkplugVersions
    {
        /// <summary>
        /// None.
        /// </summary>
        [DisplayName2("None")]
        None = 0,

        /// <summary>
        /// Specification, version 2.2.
        /// </summary>
        [DisplayName2("Specification 2.2")]
        Specification22 = 1,

        /// <summary>
        /// Specification, version 3.0.
        /// </summary>
        [DisplayName2("Specification 3.0")]
        Specification30 = 2,

        /// <summary>
        /// Payload A.
        /// </summary>
        [DisplayName2("Payload A")]
        PayloadA = 0x01000000,

        /// <summary>
        /// Payload B.
        /// </summary>
        [DisplayName2("Payload B")]
        PayloadB = 0x02000000,
    }
}
