using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Widgets
{
    public class Widget : Component, IServiceProvider
    {
      public Widget() { }
      public Widget(Widget widget) { }
      public new virtual object GetService(Type serviceType) => null;
      public bool IsDisposed => false;
    }
}
