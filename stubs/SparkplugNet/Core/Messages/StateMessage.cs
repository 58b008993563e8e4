// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SparkplugNet.Core.Messages
{
    /// <summary>
    /// The Sparkplug 3.0 STATE payload, <c>{"online":true,"timestamp":1668114759262}</c>.
    /// </summary>
    public class StateMessage
    {
        /// <summary>Whether the host application is online.</summary>
        [JsonPropertyName("online")]
        public bool Online { get; set; }

        /// <summary>The time of the state change, in Unix milliseconds.</summary>
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }

        /// <summary>
        /// Builds the STATE payload for the given specification version: ONLINE/OFFLINE for 2.2,
        /// JSON for 3.0.
        /// </summary>
        internal static byte[] CreatePayload(Enumerations.SparkplugSpecificationVersion version, bool online, long timestamp)
        {
            if (version == Enumerations.SparkplugSpecificationVersion.Version22)
            {
                return Encoding.UTF8.GetBytes(online ? "ONLINE" : "OFFLINE");
            }

            return JsonSerializer.SerializeToUtf8Bytes(new StateMessage { Online = online, Timestamp = timestamp });
        }
    }
}
