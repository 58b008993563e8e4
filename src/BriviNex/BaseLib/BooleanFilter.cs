namespace BriviNex.BaseLib
{
    /// <summary>
    /// Specifies which values of a <see cref="bool"/> flag pass a filter.
    /// </summary>
    public enum BooleanFilter
    {
        /// <summary>
        /// Both <see langword="true"/> and <see langword="false"/> pass (the default).
        /// </summary>
        Any = 0,

        /// <summary>
        /// Only <see langword="true"/> passes.
        /// </summary>
        True = 1,

        /// <summary>
        /// Only <see langword="false"/> passes.
        /// </summary>
        False = 2,
    }
}
