using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents that the elements of the collection are never <see langword="null"/>.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ElementsNotNullAttribute : Attribute
    {
    }
}
