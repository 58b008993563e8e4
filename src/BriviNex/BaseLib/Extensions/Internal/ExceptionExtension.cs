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
    public static class ExceptionExtension
    {
      public static TException SetErrorId<TException>(this TException exception, string errorId) where TException : Exception => exception;
      public static string GetErrorId(this Exception exception) => null;
      public static int GetDepth(this Exception exception) => 0;
    }
}
