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
    public class BiDictionary<TFirst, TSecond> : IDictionary<TFirst, TSecond>
    {
      public IDictionary<TSecond, TFirst> Inverse => null;
      public TSecond this[TFirst key] { get => default; set { } }
      public ICollection<TFirst> Keys => null;
      public ICollection<TSecond> Values => null;
      public int Count => 0;
      public bool IsReadOnly => false;
      public void Add(TFirst key, TSecond value) { }
      public void Add(KeyValuePair<TFirst, TSecond> item) { }
      public void Clear() { }
      public bool Contains(KeyValuePair<TFirst, TSecond> item) => false;
      public bool ContainsKey(TFirst key) => false;
      public void CopyTo(KeyValuePair<TFirst, TSecond>[] array, int arrayIndex) { }
      public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator() => null;
      public bool Remove(TFirst key) => false;
      public bool Remove(KeyValuePair<TFirst, TSecond> item) => false;
      public bool TryGetValue(TFirst key, out TSecond value) { value = default; return false; }
      IEnumerator IEnumerable.GetEnumerator() => null;
    }
}
