using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Identification
{
    public class HandleManager<T> where T : class
    {
      public HandleManager(int handleOffset) { }
      public int AllocateHandle(T obj) => 0;
      public void FreeAllHandles() { }
      public void FreeExistingHandle(int handle) { }
      public T GetObject(int handle) => null;
      public IDictionary<int, T> GetObjectDictionary() => null;
    }
}
