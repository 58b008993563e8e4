using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents the lowest and highest valid value of the parameter or member.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ValueLimitsAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueLimitsAttribute"/> class.
        /// </summary>
        /// <param name="min">The lowest valid value.</param>
        /// <param name="max">The highest valid value.</param>
        public ValueLimitsAttribute(object min, object max)
        {
        }
    }
}
