using BriviNex.BaseLib.Security.Internal;

namespace BriviNex.MqttNet
{
    /// <summary>
    /// MQTT client settings that are not carried by the broker URL. The settable properties are the
    /// targets of the broker's custom properties (applied by name, see
    /// <c>ArgumentLinkingUtilities.TrySetElementsFromPropertyValuePairs</c>).
    /// </summary>
    public class MqttClientConfiguration
    {
        /// <summary>
        /// Gets or sets the provider that validates the broker's TLS certificate and supplies client
        /// certificates. <c>null</c> (the default) means the platform's certificate validation and no
        /// client certificate.
        /// </summary>
        public ICertificateSecurityProvider CertificateSecurityProvider { get; set; }
    }
}
