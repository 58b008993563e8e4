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
    public static class DateTimeExtension
    {
      public static DateTime ToLocalTimePreservingLimits(this DateTime dateTime) => dateTime;
      public static DateTime ToUniversalTimePreservingLimits(this DateTime dateTime) => dateTime;
      public static string ToString2(this DateTime dateTime, string format, IFormatProvider formatProvider) => null;
    }
}
