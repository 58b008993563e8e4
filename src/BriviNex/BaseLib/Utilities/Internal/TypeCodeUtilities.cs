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
    public static class TypeCodeUtilities
    {
      public static TypeCode FromType(Type type) => default;
      public static Type GetTypeNotNull(TypeCode typeCode) => null;
    }
}
