namespace BriviNex.BaseLib.ComponentModel
{
    /// <summary>
    /// An object whose started state can be read.
    /// </summary>
    public interface IReadOnlyStartable
    {
        /// <summary>
        /// Gets a value indicating whether the object is started.
        /// </summary>
        bool IsStarted { get; }
    }
}
