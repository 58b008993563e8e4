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
    public static class DictionaryExtension
    {
      public static void AddNew<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) { }
      public static void RemoveExisting<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) { }
      public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate) => 0;
      public static TValue FindOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key) => default;
      public static bool ContentEquals<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other) => false;
    }
}
