using JetBrains.Annotations;
using BriviNex.BaseLib.Configuration.Abstract;
using BriviNex.BaseLib.Extensibility;

namespace BriviNex.BaseLib.ComponentModel.Design
{
    /// <summary>
    /// Parameters used to initialize components: the plugins to activate and their configuration.
    /// </summary>
    public class ComponentParameters
    {
        /// <summary>
        /// Gets or sets the configuration parts of the plugins.
        /// </summary>
        [CanBeNull]
        public ConfigurationPartCollection PluginConfigurations { get; set; } = new ConfigurationPartCollection();

        /// <summary>
        /// Gets or sets the plugin setups.
        /// </summary>
        [CanBeNull]
        public PluginSetupCollection PluginSetups { get; set; } = new PluginSetupCollection();
    }
}
