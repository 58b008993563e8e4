using System;

namespace BriviNex.BaseLib.Internal
{
    /// <summary>
    /// Options for formatting a collection as text.
    /// </summary>
    [Flags]
    public enum ArrayFormattingParameters
    {
        /// <summary>
        /// The first element is included.
        /// </summary>
        FirstElement = 1,
    }
}
