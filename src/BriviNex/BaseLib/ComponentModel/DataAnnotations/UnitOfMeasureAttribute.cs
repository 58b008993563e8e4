using System;

namespace BriviNex.BaseLib.ComponentModel.DataAnnotations
{
    /// <summary>
    /// Specifies the unit of measure of a value, e.g. "ms".
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UnitOfMeasureAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitOfMeasureAttribute"/> class.
        /// </summary>
        /// <param name="unit">The unit of measure.</param>
        public UnitOfMeasureAttribute(string unit)
        {
        }
    }
}
