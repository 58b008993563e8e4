using System;

namespace BriviNex.BaseLib.Portable
{
    /// <summary>
    /// A general-purpose exception that carries only a message (usually given an error id with
    /// <c>SetErrorId</c>).
    /// </summary>
    [Serializable]
    public class CustomException : Exception2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomException"/> class with a message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CustomException(string message) : base(message)
        {
        }
    }
}
