using System;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Specifies which Sparkplug component types are concerned.
    /// </summary>
    [Flags]
    public enum SparkplugComponentTypes
    {
        /// <summary>
        /// None of the component types.
        /// </summary>
        None = 0,

        /// <summary>
        /// An edge node.
        /// </summary>
        EdgeNode = 0x1,

        /// <summary>
        /// A device.
        /// </summary>
        Device = 0x2,

        /// <summary>
        /// Any of the component types.
        /// </summary>
        Any = EdgeNode | Device,
    }
}
