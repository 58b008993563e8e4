using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Diagnostics
{
    public static class Always
    {
      public static T PassThroughNonNull<T>(T value, string parameterName) where T : class => value;
      public static T PassThroughAllNonNull<T>(T collection, string parameterName) where T : class, IEnumerable => collection;
      public static void RequiresNotNull<T>(T value, string parameterName) { }
      public static void RequiresAllNotNull<T>(IEnumerable<T> collection, string parameterName) { }
      public static void Requires(bool condition, string parameterName) { }
      public static void Requires(bool condition, string parameterName, string message) { }
      public static void Requires<TException>(bool condition, string parameterName) where TException : Exception { }
      public static void RequiresState(bool condition) { }
      public static void RequiresState(bool condition, string message) { }
      public static void RequiresState<TException>(bool condition) where TException : Exception { }
      public static void RequiresStateNotNull<T>(T value, string name) where T : class { }
    }
}
