using System;
using System.Collections.Generic;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Collections.Generic.Internal
{
    /// <summary>
    /// A one-to-one map: each first value maps to one second value, and each second value belongs to one first value.
    /// Not thread-safe.
    /// </summary>
    /// <typeparam name="TFirst">The type of the first values (the keys).</typeparam>
    /// <typeparam name="TSecond">The type of the second values (the values).</typeparam>
    public class BiDictionary<TFirst, TSecond>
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

        #region Members

        /// <summary>
        /// Gets the inverse view: the same map, from second to first values. Changes through either are seen by both.
        /// </summary>
        public BiDictionary<TSecond, TFirst> Inverse { get; }

        /// <summary>
        /// Sets the second value of a first value. The map stays one-to-one: the previous pair of <paramref name="key"/>,
        /// and the pair of any other first value that had the same second value, are removed.
        /// </summary>
        /// <param name="key">The first value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> or the value set is <see langword="null"/>.</exception>
        public TSecond this[TFirst key]
        {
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
        /// Removes all pairs, in both directions.
        /// </summary>
        public void Clear()
        {
            _forward.Clear();
            _reverse.Clear();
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

        /// <summary>
        /// Removes the pair of a first value, if any.
        /// </summary>
        private void Remove(TFirst key)
        {
            if (_forward.Remove(key, out TSecond value))
                _reverse.Remove(value);
        }

        #endregion
    }
}
