using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.OperationModel
{
    public class OperationEventArgs : EventArgs
    {
      protected OperationEventArgs(OperationEventArgs eventArgs) { }
      protected OperationEventArgs(OperationResult operationResult) { }
      public bool Succeeded => false;
    }
}
