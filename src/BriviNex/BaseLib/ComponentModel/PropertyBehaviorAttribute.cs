using System;

namespace BriviNex.BaseLib.ComponentModel
{
    /// <summary>
    /// Documents whether the member behaves as a plain property (a value set can be read back).
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PropertyBehaviorAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBehaviorAttribute"/> class.
        /// </summary>
        /// <param name="value">Whether the member has property behaviour.</param>
        public PropertyBehaviorAttribute(bool value)
        {
        }
    }
}
