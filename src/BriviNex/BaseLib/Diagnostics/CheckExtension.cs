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
    public static class CheckExtension
    {
      public static T PassThroughNonNull<T>(this T value, string parameterName) where T : class => value;
      public static void RequiresNotNull<T>(this T value, string parameterName) where T : class { }
    }
}
