using System;
using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for collections.
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// Adds an item that must not be in the collection yet.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="item"/> is already in the collection.</exception>
        public static void AddNew<T>(this ICollection<T> collection, T item)
        {
            Always.RequiresNotNull(collection, nameof(collection));
            Always.Requires(!collection.Contains(item), nameof(item), "The item is already present in the collection.");

            collection.Add(item);
        }

        /// <summary>
        /// Adds items to a collection, in order.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> or <paramref name="items"/> is <see langword="null"/>.</exception>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            Always.RequiresNotNull(collection, nameof(collection));
            Always.RequiresNotNull(items, nameof(items));

            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Removes every item that matches a predicate.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The number of items removed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> or <paramref name="predicate"/> is <see langword="null"/>.</exception>
        public static int RemoveAll<T>(this ICollection<T> collection, Predicate<T> predicate)
        {
            Always.RequiresNotNull(collection, nameof(collection));
            Always.RequiresNotNull(predicate, nameof(predicate));

            // The items are collected first, because a collection cannot be changed while it is enumerated.
            List<T> items = collection.Where(item => predicate(item)).ToList();
            foreach (T item in items)
                collection.Remove(item);
            return items.Count;
        }

        /// <summary>
        /// Removes an item that must be in the collection.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="item"/> is not in the collection.</exception>
        public static void RemoveExisting<T>(this ICollection<T> collection, T item)
        {
            Always.RequiresNotNull(collection, nameof(collection));

            Always.Requires(collection.Remove(item), nameof(item), "The item is not present in the collection.");
        }
    }
}
