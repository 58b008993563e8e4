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
    [Serializable]
    public class ConnectedCondition : BriviNex.BaseLib.OperationModel.OperationResult
    {
      public ConnectedCondition() { }
      public ConnectedCondition(ConnectionState connectionState) { }
      public ConnectedCondition(ConnectionState connectionState, Exception exception) { }
      public ConnectedCondition(ConnectionState connectionState, Exception exception, int reconnectDelay) { }
      public ConnectedCondition(BriviNex.BaseLib.OperationModel.OperationResult operationResult) { }
      public ConnectionState ConnectionState { get; }
    }
}
