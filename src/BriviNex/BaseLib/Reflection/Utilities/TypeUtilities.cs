using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Reflection.Utilities
{
    public static class TypeUtilities { public static Exception EnrichedTryGetType(string typeName, bool throwOnError, out Type type) { type = null; return null; } }
}
