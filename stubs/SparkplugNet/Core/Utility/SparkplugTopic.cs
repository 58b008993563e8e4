// Stand-in replacement for SparkplugNet (written for this project).

using System;
using SparkplugNet.Core.Enumerations;

namespace SparkplugNet.Core.Utility
{
    /// <summary>
    /// Builds and parses Sparkplug topics: {namespace}/{group}/{TYPE}/{node}[/{device}] and the
    /// STATE topics.
    /// </summary>
    internal static class SparkplugTopic
    {
        /// <summary>The topic tokens, in the order of <see cref="SparkplugMessageType"/>.</summary>
        private static readonly string[] Tokens = { "NBIRTH", "NDEATH", "DBIRTH", "DDEATH", "NDATA", "DDATA", "NCMD", "DCMD" };

        /// <summary>Builds a node topic, or a device topic for the device message types (D...).</summary>
        public static string Build(string topicNamespace, string groupIdentifier, SparkplugMessageType messageType,
            string edgeNodeIdentifier, string? deviceIdentifier)
        {
            ValidateIdentifier(groupIdentifier, nameof(groupIdentifier));
            ValidateIdentifier(edgeNodeIdentifier, nameof(edgeNodeIdentifier));
            var token = Tokens[(int)messageType];
            var topic = $"{topicNamespace}/{groupIdentifier}/{token}/{edgeNodeIdentifier}";
            if (IsDeviceToken(token))
            {
                ValidateIdentifier(deviceIdentifier ?? throw new ArgumentNullException(nameof(deviceIdentifier)),
                    nameof(deviceIdentifier));
                topic += "/" + deviceIdentifier;
            }
            return topic;
        }

        /// <summary>
        /// The STATE topic of a host: STATE/{hostId} for 2.2, spBv1.0/STATE/{hostId} for 3.0.
        /// </summary>
        public static string BuildState(SparkplugSpecificationVersion version, string hostIdentifier)
        {
            ValidateIdentifier(hostIdentifier, nameof(hostIdentifier));
            return version == SparkplugSpecificationVersion.Version22 ? $"STATE/{hostIdentifier}" : $"spBv1.0/STATE/{hostIdentifier}";
        }

        /// <summary>
        /// Parses a node or device topic of the given namespace; returns false for anything else
        /// (including STATE topics).
        /// </summary>
        public static bool TryParse(string topic, string topicNamespace, out SparkplugMessageType messageType,
            out string groupIdentifier, out string edgeNodeIdentifier, out string? deviceIdentifier)
        {
            messageType = default;
            groupIdentifier = edgeNodeIdentifier = "";
            deviceIdentifier = null;
            var parts = topic.Split('/');
            var index = parts.Length is 4 or 5 && parts[0] == topicNamespace ? Array.IndexOf(Tokens, parts[2]) : -1;
            if (index < 0 || IsDeviceToken(parts[2]) != (parts.Length == 5))
            {
                return false;
            }

            messageType = (SparkplugMessageType)index;
            groupIdentifier = parts[1];
            edgeNodeIdentifier = parts[3];
            deviceIdentifier = parts.Length == 5 ? parts[4] : null;
            return true;
        }

        private static bool IsDeviceToken(string token)
        {
            return token[0] == 'D';
        }

        private static void ValidateIdentifier(string identifier, string parameterName)
        {
            if (string.IsNullOrEmpty(identifier) || identifier.IndexOfAny(new[] { '/', '+', '#' }) >= 0)
            {
                throw new ArgumentException($"'{identifier}' is not a valid Sparkplug identifier.", parameterName);
            }
        }
    }
}
