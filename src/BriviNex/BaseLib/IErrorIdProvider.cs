namespace BriviNex.BaseLib
{
    /// <summary>
    /// Implemented by objects (typically exceptions) that provide an error identifier.
    /// </summary>
    public interface IErrorIdProvider
    {
        /// <summary>
        /// Gets the error identifier, e.g. <c>"BriviNex.SparkplugEngine=3002"</c>; empty when there is none.
        /// </summary>
        string ErrorId { get; }
    }
}
