using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Extensions.Internal
{
    public static class DelegateExtension
    {
      public static void InvokeAll(this Delegate d, Action<Delegate> invoker, Action<Exception> exceptionHandler = null) { }
      public static void InvokeUntilHandled(this Delegate d, BriviNex.BaseLib.Widgets.ProcessedEventArgs e, Action<Delegate> invoker) { }
    }
}
