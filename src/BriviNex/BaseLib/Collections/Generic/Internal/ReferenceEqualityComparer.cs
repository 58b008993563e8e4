using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Collections.Generic.Internal
{
    public class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
      public static ReferenceEqualityComparer<T> Default => null;
      public bool Equals(T x, T y) => false;
      public int GetHashCode(T obj) => 0;
    }
}
