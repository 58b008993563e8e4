using System;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.IO.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Stream"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class StreamExtension
    {
        /// <summary>
        /// Reads the rest of a stream as text.
        /// </summary>
        /// <param name="stream">The stream; it is read to its end and left open.</param>
        /// <returns>The text, decoded as UTF-8 unless a byte order mark tells another encoding.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
        /// <exception cref="IOException">An I/O error occurred.</exception>
        [NotNull]
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(IOException))]
        public static string ReadToString([NotNull] this Stream stream)
        {
            Always.RequiresNotNull(stream, nameof(stream));

            using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true,
                       bufferSize: -1, leaveOpen: true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
