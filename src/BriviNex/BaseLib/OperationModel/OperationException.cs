using System;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// The exception thrown when an operation fails; the inner exception describes the cause.
    /// </summary>
    [Serializable]
    public class OperationException : Exception2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperationException"/> class with a message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the failure.</param>
        /// <param name="innerException">The exception that caused the failure.</param>
        public OperationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
