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
        /// <summary>The namespace of the Sparkplug 3.0 STATE topic.</summary>
        private const string StateNamespace30 = "spBv1.0";

        public static string Build(string topicNamespace, string groupIdentifier, SparkplugMessageType messageType,
            string edgeNodeIdentifier, string? deviceIdentifier)
        {
            ValidateIdentifier(groupIdentifier, nameof(groupIdentifier));
            ValidateIdentifier(edgeNodeIdentifier, nameof(edgeNodeIdentifier));
            var topic = $"{topicNamespace}/{groupIdentifier}/{GetToken(messageType)}/{edgeNodeIdentifier}";
            if (deviceIdentifier is not null)
            {
                ValidateIdentifier(deviceIdentifier, nameof(deviceIdentifier));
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
            return version == SparkplugSpecificationVersion.Version22
                ? $"STATE/{hostIdentifier}"
                : $"{StateNamespace30}/STATE/{hostIdentifier}";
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
            if (parts.Length < 4 || parts.Length > 5 || parts[0] != topicNamespace)
            {
                return false;
            }

            SparkplugMessageType? type = parts[2] switch
            {
                "NBIRTH" => SparkplugMessageType.NodeBirth,
                "NDEATH" => SparkplugMessageType.NodeDeath,
                "NDATA" => SparkplugMessageType.NodeData,
                "NCMD" => SparkplugMessageType.NodeCommand,
                "DBIRTH" => SparkplugMessageType.DeviceBirth,
                "DDEATH" => SparkplugMessageType.DeviceDeath,
                "DDATA" => SparkplugMessageType.DeviceData,
                "DCMD" => SparkplugMessageType.DeviceCommand,
                _ => null
            };
            if (type is null || IsDeviceMessage(type.Value) != (parts.Length == 5))
            {
                return false;
            }

            messageType = type.Value;
            groupIdentifier = parts[1];
            edgeNodeIdentifier = parts[3];
            deviceIdentifier = parts.Length == 5 ? parts[4] : null;
            return true;
        }

        private static bool IsDeviceMessage(SparkplugMessageType messageType)
        {
            return messageType is SparkplugMessageType.DeviceBirth or SparkplugMessageType.DeviceDeath
                or SparkplugMessageType.DeviceData or SparkplugMessageType.DeviceCommand;
        }

        private static string GetToken(SparkplugMessageType messageType)
        {
            return messageType switch
            {
                SparkplugMessageType.NodeBirth => "NBIRTH",
                SparkplugMessageType.NodeDeath => "NDEATH",
                SparkplugMessageType.NodeData => "NDATA",
                SparkplugMessageType.NodeCommand => "NCMD",
                SparkplugMessageType.DeviceBirth => "DBIRTH",
                SparkplugMessageType.DeviceDeath => "DDEATH",
                SparkplugMessageType.DeviceData => "DDATA",
                SparkplugMessageType.DeviceCommand => "DCMD",
                _ => throw new ArgumentOutOfRangeException(nameof(messageType))
            };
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
