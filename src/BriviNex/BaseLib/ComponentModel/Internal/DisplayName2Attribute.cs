using System;

namespace BriviNex.BaseLib.ComponentModel.Internal
{
    /// <summary>
    /// Specifies the display name of an enumeration or enumeration member.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisplayName2Attribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayName2Attribute"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        public DisplayName2Attribute(string displayName)
        {
        }
    }
}
