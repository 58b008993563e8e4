using System;
using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for dictionaries.
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// Adds an entry whose key must not be in the dictionary yet.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> or <paramref name="key"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is already in the dictionary.</exception>
        public static void AddNew<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            Always.RequiresNotNull(dictionary, nameof(dictionary));
            Always.RequiresNotNull(key, nameof(key));
            Always.Requires(!dictionary.ContainsKey(key), nameof(key), "The key is already present in the dictionary.");

            dictionary.Add(key, value);
        }

        /// <summary>
        /// Determines whether two dictionaries have the same content: the same number of entries, and for each key of
        /// the first an equal value under the same key in the second.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The first dictionary.</param>
        /// <param name="other">The second dictionary.</param>
        /// <returns><see langword="true"/> when the contents are equal (values compared with
        /// <see cref="EqualityComparer{T}.Default"/>).</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> or <paramref name="other"/> is <see langword="null"/>.</exception>
        public static bool ContentEquals<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other)
        {
            Always.RequiresNotNull(dictionary, nameof(dictionary));
            Always.RequiresNotNull(other, nameof(other));

            if (ReferenceEquals(dictionary, other))
                return true;
            if (dictionary.Count != other.Count)
                return false;

            EqualityComparer<TValue> valueComparer = EqualityComparer<TValue>.Default;
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                if (!other.TryGetValue(pair.Key, out TValue otherValue) || !valueComparer.Equals(pair.Value, otherValue))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the value stored under a key, or the default value of <typeparamref name="TValue"/> when the key is
        /// not in the dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <returns>The value found, or <c>default(TValue)</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> or <paramref name="key"/> is <see langword="null"/>.</exception>
        public static TValue FindOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
        {
            Always.RequiresNotNull(dictionary, nameof(dictionary));
            Always.RequiresNotNull(key, nameof(key));

            return dictionary.TryGetValue(key, out TValue value) ? value : default;
        }

        /// <summary>
        /// Removes every entry that matches a predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="predicate">The predicate, applied to each entry.</param>
        /// <returns>The number of entries removed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> or <paramref name="predicate"/> is <see langword="null"/>.</exception>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            Always.RequiresNotNull(dictionary, nameof(dictionary));
            Always.RequiresNotNull(predicate, nameof(predicate));

            // The keys are collected first, because a dictionary cannot be changed while it is enumerated.
            List<TKey> keysToRemove = dictionary.Where(predicate).Select(pair => pair.Key).ToList();
            foreach (TKey key in keysToRemove)
                dictionary.Remove(key);
            return keysToRemove.Count;
        }

        /// <summary>
        /// Removes an entry whose key must be in the dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> or <paramref name="key"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="key"/> is not in the dictionary.</exception>
        public static void RemoveExisting<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            Always.RequiresNotNull(dictionary, nameof(dictionary));
            Always.RequiresNotNull(key, nameof(key));

            Always.Requires(dictionary.Remove(key), nameof(key), "The key is not present in the dictionary.");
        }
    }
}
