using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents whether the exception annotations of the type's members form its exception contract.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExceptionContractAnnotationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionContractAnnotationAttribute"/> class.
        /// </summary>
        /// <param name="isContract">Whether the annotations form a contract.</param>
        public ExceptionContractAnnotationAttribute(bool isContract = true)
        {
        }
    }
}
