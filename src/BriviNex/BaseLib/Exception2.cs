using System;
using System.Runtime.Serialization;

namespace BriviNex.BaseLib
{
    /// <summary>
    /// Base class of the library's own exceptions.
    /// </summary>
    [Serializable]
    public class Exception2 : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Exception2"/> class with a message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public Exception2(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Exception2"/> class with a message and an inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that caused this one, or <see langword="null"/>.</param>
        public Exception2(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Exception2"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialized object data.</param>
        /// <param name="context">The source or destination of the serialization.</param>
        protected Exception2(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
