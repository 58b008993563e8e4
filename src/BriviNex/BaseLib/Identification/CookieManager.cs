using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Identification
{
    public class CookieManager
    {
      public static CookieManager CreateLong(long initialValue, bool flag) => null;
      public long NextLongCookieValue() => 0;
    }
}
