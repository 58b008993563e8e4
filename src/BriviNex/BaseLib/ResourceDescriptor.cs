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
    public class ResourceDescriptor : Info
    {
      public ResourceDescriptor() { }
      public ResourceDescriptor(string descriptorString) { }
      public ResourceDescriptor(Uri uri) { }
      public ResourceDescriptor(ResourceDescriptor resourceDescriptor) { }
      protected virtual string InitialScheme => null;
      public bool IsNull => false;
      public string UrlString { get; set; }
      public string Host { get; set; }
    }
}
