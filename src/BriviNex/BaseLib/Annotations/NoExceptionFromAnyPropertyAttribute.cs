using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents that no property of the resulting object throws an exception.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoExceptionFromAnyPropertyAttribute : Attribute
    {
    }
}
