namespace BriviNex.MqttNet
{
    /// <summary>
    /// Context of one connection, handed to <see cref="Utilities.MqttNetUtilities.ResolveMqttClientOptions"/>
    /// together with the configuration. A new instance is made for each connection; the callers read
    /// nothing back from it.
    /// </summary>
    public class MqttNetConnectionState
    {
    }
}
