using System;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Documents whether the value of the member follows evidently from the object's other members (a hint for test generation).
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class IsValueEvidentAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsValueEvidentAttribute"/> class.
        /// </summary>
        /// <param name="value">Whether the value is evident.</param>
        public IsValueEvidentAttribute(bool value)
        {
        }
    }
}
