using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Utilities.Internal
{
    public static class StringUtilities { public static string FormatValue(IFormatProvider formatProvider, string format, object value) => null; }
}
