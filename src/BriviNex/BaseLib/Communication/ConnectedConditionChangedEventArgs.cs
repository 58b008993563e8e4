using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Communication
{
    public class ConnectedConditionChangedEventArgs : EventArgs
    {
      public ConnectedConditionChangedEventArgs() { }
      public ConnectedConditionChangedEventArgs(ConnectedCondition connectedCondition, ConnectedConditionStatistics statistics) { }
      public ConnectionState ConnectionState => default;
      public bool IsConnected => false;
    }
}
