using System;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Documents a value that is valid for the member (a hint for test generation).
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ValidValueAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidValueAttribute"/> class.
        /// </summary>
        /// <param name="value">The valid value.</param>
        public ValidValueAttribute(object value)
        {
        }
    }
}
