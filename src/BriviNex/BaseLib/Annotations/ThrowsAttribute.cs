using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Annotations
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public sealed class ThrowsAttribute : Attribute { public ThrowsAttribute(Type exceptionType) { } }
}
