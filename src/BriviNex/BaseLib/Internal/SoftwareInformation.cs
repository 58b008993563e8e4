using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Internal
{
    public class SoftwareInformation
    {
      public SoftwareInformation(Assembly assembly) { }
      public Assembly Assembly => null;
      public virtual IEnumerable<string> GetNotices(ISet<object> artifactsScanned) => null;
      protected virtual IEnumerable<string> GetReferencedAssemblyNames() => null;
    }
}
