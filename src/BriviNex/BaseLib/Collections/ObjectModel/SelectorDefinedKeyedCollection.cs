using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Collections.ObjectModel
{
    /// <summary>
    /// A keyed collection whose keys are extracted from the items by a key selector given at construction.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TItem">The type of the items.</typeparam>
    public class SelectorDefinedKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, IReadOnlyKeyedCollection<TKey, TItem>
    {
        #region Fields

        /// <summary>The function that extracts the key from an item.</summary>
        private readonly Func<TItem, TKey> _keySelector;

        /// <summary>The dictionary creation threshold given at construction.</summary>
        private readonly int _dictionaryCreationThreshold;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance with a key selector and the default key comparer.
        /// </summary>
        /// <param name="keySelector">The function that extracts the key from an item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="keySelector"/> is <see langword="null"/>.</exception>
        public SelectorDefinedKeyedCollection(Func<TItem, TKey> keySelector)
        {
            _keySelector = Always.PassThroughNonNull(keySelector, nameof(keySelector));
        }

        /// <summary>
        /// Initializes a new instance with a key selector, a key comparer and a threshold for creating the lookup
        /// dictionary.
        /// </summary>
        /// <param name="keySelector">The function that extracts the key from an item.</param>
        /// <param name="comparer">The key comparer, or <see langword="null"/> for the default comparer.</param>
        /// <param name="dictionaryCreationThreshold">The number of items at which the lookup dictionary is created;
        /// 0 creates it with the first item, -1 never creates it.</param>
        /// <exception cref="ArgumentNullException"><paramref name="keySelector"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="dictionaryCreationThreshold"/> is less than -1.</exception>
        public SelectorDefinedKeyedCollection(Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer, int dictionaryCreationThreshold)
            : base(comparer, dictionaryCreationThreshold)
        {
            _keySelector = Always.PassThroughNonNull(keySelector, nameof(keySelector));
            _dictionaryCreationThreshold = dictionaryCreationThreshold;
        }

        /// <summary>
        /// Initializes a new instance based on an existing one: with the same key selector, key comparer and
        /// dictionary creation threshold, and with the same items in the same order.
        /// </summary>
        /// <param name="collection">The existing instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <see langword="null"/>.</exception>
        public SelectorDefinedKeyedCollection(SelectorDefinedKeyedCollection<TKey, TItem> collection)
            : this(Always.PassThroughNonNull(collection, nameof(collection))._keySelector, collection.Comparer,
                collection._dictionaryCreationThreshold)
        {
            foreach (TItem item in collection)
                Add(item);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Extracts the key from an item, using the key selector.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The key of the item.</returns>
        protected override TKey GetKeyForItem(TItem item)
        {
            return _keySelector(item);
        }

        #endregion
    }
}
