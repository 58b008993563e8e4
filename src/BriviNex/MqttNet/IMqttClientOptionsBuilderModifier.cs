using JetBrains.Annotations;
using MQTTnet;

namespace BriviNex.MqttNet
{
    /// <summary>
    /// Implemented by an owner of an MQTT connection that adjusts the client options (for example the
    /// keep-alive period) before they are built.
    /// </summary>
    public interface IMqttClientOptionsBuilderModifier
    {
        /// <summary>
        /// Applies the owner's settings to the given builder and returns the builder to continue with.
        /// </summary>
        /// <param name="mqttClientOptionsBuilder">The builder holding the options resolved so far.</param>
        /// <returns>The builder to build the options from.</returns>
        [NotNull]
        MqttClientOptionsBuilder ModifyMqttClientOptionsBuilder([NotNull] MqttClientOptionsBuilder mqttClientOptionsBuilder);
    }
}
