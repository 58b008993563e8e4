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
    public static class ValueResult
    {
      public static BriviNex.BaseLib.OperationModel.Generic.ValueResult<T> Success<T>(T value) => null;
      public static BriviNex.BaseLib.OperationModel.Generic.ValueResult<T> Failure<T>(Exception exception) => null;
    }
}
