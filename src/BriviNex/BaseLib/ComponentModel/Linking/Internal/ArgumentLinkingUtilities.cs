using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.ComponentModel.Linking.Internal
{
    public static class ArgumentLinkingUtilities
    {
      public static Exception TrySetElementsFromPropertyValuePairs(object target, IDictionary<string, object> propertyValueDictionary, string prefix) => null;
    }
}
