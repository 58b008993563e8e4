using System;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Documents a value that is not valid for the member, and the exception it causes (a hint for test generation).
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InvalidValueAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidValueAttribute"/> class.
        /// </summary>
        /// <param name="value">The invalid value.</param>
        /// <param name="exceptionType">The type of the exception the value causes.</param>
        public InvalidValueAttribute(object value, Type exceptionType)
        {
        }
    }
}
