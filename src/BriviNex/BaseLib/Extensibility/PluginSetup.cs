using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Extensibility
{
    /// <summary>
    /// Says which plugin to activate, and whether to.
    /// </summary>
    public class PluginSetup
    {
        /// <summary>
        /// Creates an enabled setup for the plugin with the given URI.
        /// </summary>
        /// <param name="uriString">The plugin URI string.</param>
        public PluginSetup([NotNull] string uriString)
            : this(uriString, true)
        {
        }

        /// <summary>
        /// Creates a setup for the plugin with the given URI.
        /// </summary>
        /// <param name="uriString">The plugin URI string.</param>
        /// <param name="enabled">Whether the plugin is activated.</param>
        public PluginSetup([NotNull] string uriString, bool enabled)
        {
            Always.RequiresNotNull(uriString, nameof(uriString));
            UriString = uriString;
            Enabled = enabled;
        }

        /// <summary>
        /// Gets whether the plugin is activated.
        /// </summary>
        public bool Enabled { get; }

        /// <summary>
        /// Gets the plugin URI string.
        /// </summary>
        [NotNull]
        public string UriString { get; }
    }
}
