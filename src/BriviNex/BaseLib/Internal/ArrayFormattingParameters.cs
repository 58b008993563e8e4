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
        /// Only the number of elements is given.
        /// </summary>
        None = 0,

        /// <summary>
        /// The first element is included.
        /// </summary>
        FirstElement = 1,
    }
}
