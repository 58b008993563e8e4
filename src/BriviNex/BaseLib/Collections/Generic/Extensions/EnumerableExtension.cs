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
    public static class EnumerableExtension
    {
      public static void ForAll<T>(this IEnumerable<T> source, Action<T> action) { }
      public static IEnumerable<T> AppendOne<T>(this IEnumerable<T> source, T element) => null;
      public static string ToStringWithCount<T>(this IEnumerable<T> source, IFormatProvider formatProvider, BriviNex.BaseLib.Internal.ArrayFormattingParameters p) => null;
      public static int FindIndexOrCount<T>(this IList<T> list, Predicate<T> predicate) => 0;
    }
}
