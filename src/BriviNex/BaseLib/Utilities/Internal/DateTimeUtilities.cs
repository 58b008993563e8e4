using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Utilities.Internal
{
    public static class DateTimeUtilities { public static DateTime SafeFromUnixTimeMilliseconds(long ms) => default; }
}
