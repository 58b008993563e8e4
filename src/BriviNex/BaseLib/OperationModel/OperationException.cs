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
    [Serializable]
    public class OperationException : BriviNex.BaseLib.Exception2
    {
      public OperationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
