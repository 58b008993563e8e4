using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Collections.Specialized
{
    [Serializable]
    public class StringObjectDictionary : Dictionary<string, object>
    {
      public StringObjectDictionary() { }
      public StringObjectDictionary(IDictionary<string, object> dictionary) : base(dictionary) { }
    }
}
