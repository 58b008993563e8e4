using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Threading.Tasks.Extensions.Internal
{
    public static class TaskExtension2 { public static void SafeWait(this Task task) { } }
}
