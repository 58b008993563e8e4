using System;
using System.Collections;
using System.Collections.Generic;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Collections.Generic.Internal
{
    /// <summary>
    /// A one-to-one map: each first value maps to one second value, and each second value belongs to one first value.
    /// </summary>
    /// <typeparam name="TFirst">The type of the first values (the keys).</typeparam>
    /// <typeparam name="TSecond">The type of the second values (the values).</typeparam>
    /// <remarks>
    /// <see cref="Inverse"/> is a live view of the same map in the other direction. Not thread-safe.
    /// </remarks>
    public class BiDictionary<TFirst, TSecond> : IDictionary<TFirst, TSecond>
    {
        #region Fields

        /// <summary>The map from first to second values.</summary>
        private readonly Dictionary<TFirst, TSecond> _forward;

        /// <summary>The map from second to first values.</summary>
        private readonly Dictionary<TSecond, TFirst> _reverse;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new, empty instance.
        /// </summary>
        public BiDictionary()
        {
            _forward = new Dictionary<TFirst, TSecond>();
            _reverse = new Dictionary<TSecond, TFirst>();
            Inverse = new BiDictionary<TSecond, TFirst>(_reverse, _forward, this);
        }

        /// <summary>
        /// Creates the inverse view, sharing the maps of <paramref name="inverse"/> in swapped roles.
        /// </summary>
        private BiDictionary(Dictionary<TFirst, TSecond> forward, Dictionary<TSecond, TFirst> reverse,
            BiDictionary<TSecond, TFirst> inverse)
        {
            _forward = forward;
            _reverse = reverse;
            Inverse = inverse;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the inverse view: the same map, from second to first values. Changes through either are seen by both.
        /// </summary>
        public IDictionary<TSecond, TFirst> Inverse { get; }

        /// <summary>
        /// Gets or sets the second value of a first value. Setting keeps the map one-to-one: the previous pair of
        /// <paramref name="key"/>, and the pair of any other first value that had the same second value, are removed.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> or the value set is <see langword="null"/>.</exception>
        /// <exception cref="KeyNotFoundException">Getting, and <paramref name="key"/> is not in the map.</exception>
        public TSecond this[TFirst key]
        {
            get => _forward[key];
            set
            {
                Always.RequiresNotNull(key, nameof(key));
                Always.RequiresNotNull(value, nameof(value));

                Remove(key);
                if (_reverse.TryGetValue(value, out TFirst otherKey))
                    Remove(otherKey);
                _forward.Add(key, value);
                _reverse.Add(value, key);
            }
        }

        /// <summary>
        /// Gets the first values.
        /// </summary>
        public ICollection<TFirst> Keys => _forward.Keys;

        /// <summary>
        /// Gets the second values.
        /// </summary>
        public ICollection<TSecond> Values => _forward.Values;

        /// <summary>
        /// Gets the number of pairs.
        /// </summary>
        public int Count => _forward.Count;

        /// <summary>
        /// Gets <see langword="false"/>: the map can be changed.
        /// </summary>
        public bool IsReadOnly => false;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a pair. Neither value may be in the map yet.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <param name="value">The second value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> or <paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> or <paramref name="value"/> is already in the map.</exception>
        public void Add(TFirst key, TSecond value)
        {
            Always.RequiresNotNull(key, nameof(key));
            Always.RequiresNotNull(value, nameof(value));
            Always.Requires(!_forward.ContainsKey(key), nameof(key), "The first value is already in the map.");
            Always.Requires(!_reverse.ContainsKey(value), nameof(value), "The second value is already in the map.");

            _forward.Add(key, value);
            _reverse.Add(value, key);
        }

        /// <summary>
        /// Adds a pair. Neither value may be in the map yet.
        /// </summary>
        /// <param name="item">The pair.</param>
        /// <exception cref="ArgumentNullException">A value of <paramref name="item"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">A value of <paramref name="item"/> is already in the map.</exception>
        public void Add(KeyValuePair<TFirst, TSecond> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Removes all pairs, in both directions.
        /// </summary>
        public void Clear()
        {
            _forward.Clear();
            _reverse.Clear();
        }

        /// <summary>
        /// Determines whether the map contains a given pair.
        /// </summary>
        /// <param name="item">The pair.</param>
        /// <returns><see langword="true"/> when the first value of <paramref name="item"/> maps to its second value.</returns>
        public bool Contains(KeyValuePair<TFirst, TSecond> item)
        {
            return ((ICollection<KeyValuePair<TFirst, TSecond>>)_forward).Contains(item);
        }

        /// <summary>
        /// Determines whether the map contains a first value.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <returns><see langword="true"/> when <paramref name="key"/> is in the map.</returns>
        public bool ContainsKey(TFirst key)
        {
            return _forward.ContainsKey(key);
        }

        /// <summary>
        /// Copies the pairs to an array.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The index in <paramref name="array"/> at which copying starts.</param>
        public void CopyTo(KeyValuePair<TFirst, TSecond>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TFirst, TSecond>>)_forward).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator of the pairs.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator()
        {
            return _forward.GetEnumerator();
        }

        /// <summary>
        /// Removes the pair of a first value.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <returns><see langword="true"/> when a pair was removed.</returns>
        public bool Remove(TFirst key)
        {
            if (!_forward.Remove(key, out TSecond value))
                return false;
            _reverse.Remove(value);
            return true;
        }

        /// <summary>
        /// Removes a pair, when the map contains it.
        /// </summary>
        /// <param name="item">The pair.</param>
        /// <returns><see langword="true"/> when the pair was removed.</returns>
        public bool Remove(KeyValuePair<TFirst, TSecond> item)
        {
            return Contains(item) && Remove(item.Key);
        }

        /// <summary>
        /// Gets the second value of a first value.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <param name="value">The second value found, or the default value.</param>
        /// <returns><see langword="true"/> when <paramref name="key"/> is in the map.</returns>
        public bool TryGetValue(TFirst key, out TSecond value)
        {
            return _forward.TryGetValue(key, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
