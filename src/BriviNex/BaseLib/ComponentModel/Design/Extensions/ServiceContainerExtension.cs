using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.ComponentModel.Design.Extensions
{
    public static class ServiceContainerExtension
    {
      public static System.ComponentModel.Design.IServiceContainer AsAutoAccumulating(this System.ComponentModel.Design.IServiceContainer serviceContainer) => null;
    }
}
