using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Documents that the member throws no exception.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ThrowsNothingAttribute : Attribute
    {
    }
}
