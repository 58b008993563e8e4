using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents whether the exception contract of the type is to be verified.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExceptionContractVerificationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionContractVerificationAttribute"/> class.
        /// </summary>
        /// <param name="verify">Whether to verify the contract.</param>
        public ExceptionContractVerificationAttribute(bool verify)
        {
        }
    }
}
