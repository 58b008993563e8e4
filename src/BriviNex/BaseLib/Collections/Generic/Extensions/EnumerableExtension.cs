using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for enumerables and lists.
    /// </summary>
    public static class EnumerableExtension
    {
        /// <summary>
        /// Returns a sequence made of the source elements followed by one more element. The sequence is lazy.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="source">The source sequence.</param>
        /// <param name="element">The element to append.</param>
        /// <returns>The sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
        public static IEnumerable<T> AppendOne<T>(this IEnumerable<T> source, T element)
        {
            Always.RequiresNotNull(source, nameof(source));
            return source.Append(element);
        }

        /// <summary>
        /// Returns the index of the first element that matches a predicate, or the number of elements when none does.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="list">The list to search.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The index of the first matching element; <c>list.Count</c> when there is none.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="list"/> or <paramref name="predicate"/> is <see langword="null"/>.</exception>
        public static int FindIndexOrCount<T>(this IList<T> list, Predicate<T> predicate)
        {
            Always.RequiresNotNull(list, nameof(list));
            Always.RequiresNotNull(predicate, nameof(predicate));

            int count = list.Count;
            for (int index = 0; index < count; index++)
            {
                if (predicate(list[index]))
                    return index;
            }
            return count;
        }

        /// <summary>
        /// Performs an action on each element of a sequence, in order.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="source">The sequence.</param>
        /// <param name="action">The action.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> or <paramref name="action"/> is <see langword="null"/>.</exception>
        public static void ForAll<T>(this IEnumerable<T> source, Action<T> action)
        {
            Always.RequiresNotNull(source, nameof(source));
            Always.RequiresNotNull(action, nameof(action));

            foreach (T element in source)
                action(element);
        }

        /// <summary>
        /// Formats a sequence as its number of elements, optionally followed by its first element, e.g.
        /// <c>"3 elements: [first], ..."</c>.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="source">The sequence.</param>
        /// <param name="formatProvider">The format provider for the number and for an <see cref="IFormattable"/>
        /// element; <see langword="null"/> for the current culture.</param>
        /// <param name="parameters">The formatting options.</param>
        /// <returns>The text.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
        public static string ToStringWithCount<T>(this IEnumerable<T> source, IFormatProvider formatProvider, ArrayFormattingParameters parameters)
        {
            Always.RequiresNotNull(source, nameof(source));

            formatProvider = formatProvider ?? CultureInfo.CurrentCulture;
            int count = 0;
            string firstText = null;
            foreach (T element in source)
            {
                if (count == 0 && (parameters & ArrayFormattingParameters.FirstElement) != 0)
                    firstText = FormatElement(element, formatProvider);
                count++;
            }

            string result = count.ToString(formatProvider) + (count == 1 ? " element" : " elements");
            if (firstText != null)
                result += ": " + firstText + (count > 1 ? ", ..." : "");
            return result;
        }

        /// <summary>
        /// Formats one element.
        /// </summary>
        private static string FormatElement<T>(T element, IFormatProvider formatProvider)
        {
            if (element == null)
                return "null";
            if (element is IFormattable formattable)
                return formattable.ToString(null, formatProvider);
            return element.ToString() ?? "";
        }
    }
}
