using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    public static class CollectionExtension
    {
      public static void AddNew<T>(this ICollection<T> collection, T item) { }
      public static void RemoveExisting<T>(this ICollection<T> collection, T item) { }
      public static int RemoveAll<T>(this ICollection<T> collection, Predicate<T> predicate) => 0;
      public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) { }
    }
}
