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
    public class OperationResult
    {
      public Exception Exception => null;
      public static OperationResult Success => null;
      public static OperationResult Failure(Exception exception) => null;
      public static OperationResult FromException(Exception exception) => null;
    }
}
