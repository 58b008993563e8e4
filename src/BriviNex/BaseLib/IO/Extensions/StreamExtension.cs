using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.IO.Extensions
{
    public static class StreamExtension { public static string ReadToString(this System.IO.Stream stream) => null; }
}
