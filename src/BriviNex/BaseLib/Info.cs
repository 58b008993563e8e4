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
    public class Info : ICloneable
    {
      public Info() { }
      public Info(Info info) { }
      public virtual object Clone() => null;
    }
}
