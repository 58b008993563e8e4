using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents that the elements of the collection may be <see langword="null"/>.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ElementsCanBeNullAttribute : Attribute
    {
    }
}
