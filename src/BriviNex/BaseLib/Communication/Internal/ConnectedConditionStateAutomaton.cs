using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Communication.Internal
{
    public class ConnectedConditionStateAutomaton
    {
      public ConnectedConditionStateAutomaton(BriviNex.BaseLib.Timing.ITiming timing, BriviNex.BaseLib.Timing.ISystemClock systemClock) { }
      public BriviNex.BaseLib.Communication.ConnectedCondition ConnectedCondition { get; set; }
      public BriviNex.BaseLib.Communication.ConnectedConditionStatistics Statistics { get; }
    }
}
