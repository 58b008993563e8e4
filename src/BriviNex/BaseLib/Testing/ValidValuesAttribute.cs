using System;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Names a type that provides valid values for the member (a hint for test generation).
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ValidValuesAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidValuesAttribute"/> class.
        /// </summary>
        /// <param name="typeName">The assembly-qualified name of the type providing the values.</param>
        public ValidValuesAttribute(string typeName)
        {
        }
    }
}
