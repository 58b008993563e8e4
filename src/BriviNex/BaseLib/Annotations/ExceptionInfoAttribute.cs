using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Marks a type whose exception behaviour is described by its annotations and documentation.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExceptionInfoAttribute : Attribute
    {
    }
}
