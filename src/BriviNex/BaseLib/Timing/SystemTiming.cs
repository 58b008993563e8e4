using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Timing
{
    public sealed class SystemTiming : ITiming
    {
      public static SystemTiming Instance => null;
      public ITimerAbstraction CreateTimer(TimerCallback callback, object state, int dueTime) => null;
      public long GetTickCount64() => 0;
    }
}
