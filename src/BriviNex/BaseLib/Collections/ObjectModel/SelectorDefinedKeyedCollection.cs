using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Collections.ObjectModel
{
    public class SelectorDefinedKeyedCollection<TKey, TItem> : System.Collections.ObjectModel.KeyedCollection<TKey, TItem>, BriviNex.BaseLib.Collections.Generic.IReadOnlyKeyedCollection<TKey, TItem>
    {
      public SelectorDefinedKeyedCollection(Func<TItem, TKey> keySelector) { }
      public SelectorDefinedKeyedCollection(Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer, int dictionaryCreationThreshold) { }
      public SelectorDefinedKeyedCollection(SelectorDefinedKeyedCollection<TKey, TItem> collection) { }
      protected override TKey GetKeyForItem(TItem item) => default;
    }
}
