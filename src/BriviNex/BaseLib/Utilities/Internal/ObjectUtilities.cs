using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Utilities.Internal
{
    public static class ObjectUtilities
    {
      public static void Ignore<T>(T value) { }
      public static object WeakChangeType(object value, Type type) => null;
      public static Exception TryChangeType(object value, Type type, out object result) { result = null; return null; }
      public static bool ValueEquals(object x, object y) => false;
      public static object WeakClone(object value) => value;
    }
}
