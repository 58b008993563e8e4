using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Text.Json
{
    public static class JsonSerializerUtilities { public static Exception TryDeserialize<T>(string json, out T value) { value = default; return null; } }
}
