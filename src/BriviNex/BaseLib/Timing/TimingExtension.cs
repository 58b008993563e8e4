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
    public static class TimingExtension
    {
      public static ITimerAbstraction BuildPeriodicTimer(this ITiming timing, Action action, int dueTime, int period, PeriodicActionStatistics statistics) => null;
    }
}
