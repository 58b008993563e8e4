using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.MqttNet.Utilities
{
    public static class MqttNetUtilities
    {
      public static BriviNex.BaseLib.OperationModel.Generic.ValueResult<MQTTnet.MqttClientOptions> ResolveMqttClientOptions(BriviNex.MqttNet.MqttClientConfiguration configuration, string brokerUrlString, string clientId, bool flag, object owner, BriviNex.MqttNet.MqttNetConnectionState connectionState) => null;
    }
}
