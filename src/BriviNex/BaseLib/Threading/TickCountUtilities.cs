using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Threading
{
    public static class TickCountUtilities { public static bool IsIntervalOver(long startTickCount, int interval, long nowTickCount) => false; }
}
