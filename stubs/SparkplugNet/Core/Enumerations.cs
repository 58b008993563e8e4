// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.Core.Enumerations
{
    /// <summary>
    /// The Sparkplug specification version; it decides the STATE topic and payload.
    /// </summary>
    public enum SparkplugSpecificationVersion
    {
        /// <summary>Sparkplug 2.2: STATE/{hostId} with text ONLINE/OFFLINE.</summary>
        Version22,

        /// <summary>Sparkplug 3.0: spBv1.0/STATE/{hostId} with a JSON payload.</summary>
        Version30
    }

    /// <summary>
    /// The MQTT protocol version used for the broker connection.
    /// </summary>
    public enum SparkplugMqttProtocolVersion
    {
        /// <summary>MQTT 3.1.1.</summary>
        V311,

        /// <summary>MQTT 5.0.</summary>
        V500
    }

    /// <summary>
    /// The Sparkplug message types.
    /// </summary>
    public enum SparkplugMessageType
    {
        /// <summary>NBIRTH.</summary>
        NodeBirth,

        /// <summary>NDEATH.</summary>
        NodeDeath,

        /// <summary>DBIRTH.</summary>
        DeviceBirth,

        /// <summary>DDEATH.</summary>
        DeviceDeath,

        /// <summary>NDATA.</summary>
        NodeData,

        /// <summary>DDATA.</summary>
        DeviceData,

        /// <summary>NCMD.</summary>
        NodeCommand,

        /// <summary>DCMD.</summary>
        DeviceCommand
    }
}
