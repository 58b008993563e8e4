using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Communication.Mqtt
{
    public static class MqttUtilities
    {
      public static bool ContainsWildcards(string s) => false;
      public static bool MatchTopicFilter(string topic, string filter) => false;
      public static string GenerateClientId(string prefix) => null;
    }
}
