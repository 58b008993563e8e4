namespace BriviNex.BaseLib
{
    /// <summary>
    /// A plain base class for objects of the library that are neither components nor value-like information objects.
    /// </summary>
    public class Object2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Object2"/> class.
        /// </summary>
        public Object2()
        {
        }
    }
}
