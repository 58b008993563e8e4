using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Collections.Generic.Utilities
{
    public static class EnumerableUtilities { public static IEnumerable<T> One<T>(T element) => null; }
}
