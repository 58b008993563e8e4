namespace BriviNex.BaseLib
{
    /// <summary>
    /// A plain base class for objects of the library that are neither components nor value-like information objects.
    /// </summary>
    public class Object2
    {
    }
}
