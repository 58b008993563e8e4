using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents that the member may throw an exception of the given type.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ThrowsAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThrowsAttribute"/> class.
        /// </summary>
        /// <param name="exceptionType">The type of the exception.</param>
        public ThrowsAttribute(Type exceptionType)
        {
        }
    }
}
