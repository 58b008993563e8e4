using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Communication
{
    public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, Down = Disconnected, Up = Connected, Stopped = 4 }
}
