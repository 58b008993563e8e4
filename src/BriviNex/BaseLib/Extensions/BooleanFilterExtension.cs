using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Extensions
{
    public static class BooleanFilterExtension { public static bool Pass(this BriviNex.BaseLib.BooleanFilter filter, bool value) => false; }
}
