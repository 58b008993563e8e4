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
    public static class GuidUtilities { public static bool TryParseEmptyToEmpty(string s, out Guid result) { result = default; return false; } }
}
