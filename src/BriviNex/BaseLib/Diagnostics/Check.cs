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
    public static class Check
    {
      public static T PassThroughNonNull<T>(T value, string parameterName) where T : class => value;
      public static T PassThroughNonNull<T>(T value) where T : class => value;
    }
}
