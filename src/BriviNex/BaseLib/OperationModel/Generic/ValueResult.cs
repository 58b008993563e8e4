using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.OperationModel.Generic
{
    public class ValueResult<T>
    {
      public bool Succeeded => false;
      public Exception Exception => null;
      public T Value => default;
    }
}
