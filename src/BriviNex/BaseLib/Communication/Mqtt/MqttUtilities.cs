using System;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Communication.Mqtt
{
    /// <summary>
    /// MQTT helpers: topic filter matching and client identifiers.
    /// </summary>
    public static class MqttUtilities
    {
        #region Public methods

        /// <summary>
        /// Determines whether a string contains an MQTT wildcard character ('+' or '#').
        /// </summary>
        /// <param name="s">The string, may be <c>null</c>.</param>
        /// <returns><c>true</c> when the string contains a wildcard; <c>false</c> otherwise, and for <c>null</c>.</returns>
        [ThrowsNothing]
        public static bool ContainsWildcards([CanBeNull] string s)
        {
            return s != null && s.IndexOfAny(WildcardCharacters) >= 0;
        }

        /// <summary>
        /// Determines whether a topic (or any '/'-separated name) matches an MQTT topic filter.
        /// A '+' level in the filter matches exactly one level, a '#' level matches the remaining levels
        /// (including none, so "a/#" matches "a"); other levels must be equal (ordinal comparison).
        /// </summary>
        /// <param name="topic">The topic or name under test.</param>
        /// <param name="filter">The topic filter.</param>
        /// <returns><c>true</c> when the topic matches; <c>false</c> otherwise, and when either is <c>null</c>.</returns>
        [ThrowsNothing]
        public static bool MatchTopicFilter([CanBeNull] string topic, [CanBeNull] string filter)
        {
            if (topic == null || filter == null)
                return false;

            string[] topicLevels = topic.Split(LevelSeparator);
            string[] filterLevels = filter.Split(LevelSeparator);
            for (int i = 0; i < filterLevels.Length; i++)
            {
                string filterLevel = filterLevels[i];
                if (filterLevel == MultiLevelWildcard)
                    return true;
                if (i >= topicLevels.Length)
                    return false;
                if (filterLevel != SingleLevelWildcard && !string.Equals(filterLevel, topicLevels[i], StringComparison.Ordinal))
                    return false;
            }
            return topicLevels.Length == filterLevels.Length;
        }

        /// <summary>
        /// Generates a new, unique MQTT client identifier that starts with the letters and digits of the given
        /// prefix. The result has at most 23 characters from [0-9a-zA-Z], which every MQTT 3.1.1 broker accepts.
        /// </summary>
        /// <param name="prefix">The prefix (for example an edge node or host ID); may be <c>null</c>.</param>
        /// <returns>The client identifier.</returns>
        [NotNull]
        [ThrowsNothing]
        public static string GenerateClientId([CanBeNull] string prefix)
        {
            var stringBuilder = new StringBuilder(MaximumClientIdLength);
            if (prefix != null)
            {
                foreach (char c in prefix)
                {
                    if (stringBuilder.Length >= MaximumClientIdLength - UniqueSuffixLength)
                        break;
                    if (c < 128 && char.IsLetterOrDigit(c))
                        stringBuilder.Append(c);
                }
            }
            // The suffix makes the identifier unique: 8 hex digits from a cryptographic random source.
            stringBuilder.Append(Convert.ToHexString(RandomNumberGenerator.GetBytes(UniqueSuffixLength / 2)).ToLowerInvariant());
            return stringBuilder.ToString();
        }

        #endregion

        #region Private fields

        [NotNull] private static readonly char[] WildcardCharacters = { '+', '#' };
        private const char LevelSeparator = '/';
        [NotNull] private const string SingleLevelWildcard = "+";
        [NotNull] private const string MultiLevelWildcard = "#";
        private const int MaximumClientIdLength = 23;
        private const int UniqueSuffixLength = 8;

        #endregion
    }
}
