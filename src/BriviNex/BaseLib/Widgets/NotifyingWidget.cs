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
    public class NotifyingWidget : Widget, BriviNex.BaseLib.ComponentModel.Internal.IComponentCallback
    {
      void BriviNex.BaseLib.ComponentModel.Internal.IComponentCallback.CallbackAction(string eventName, Action action) { }
    }
}
