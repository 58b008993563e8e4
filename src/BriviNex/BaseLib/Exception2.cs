using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib
{
    [Serializable]
    public class Exception2 : Exception
    {
      public Exception2() { }
      public Exception2(string message) : base(message) { }
      public Exception2(string message, Exception innerException) : base(message, innerException) { }
      protected Exception2(SerializationInfo info, StreamingContext context) { }
    }
}
