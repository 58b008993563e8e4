using System;
using System.ComponentModel.Design;
using BriviNex.BaseLib.Configuration.Abstract;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensibility;

namespace BriviNex.BaseLib.Plugins.ConsoleInteraction
{
    /// <summary>
    /// The console interaction plugin (configured by <see cref="Console.Interaction.ConsoleInteractionParameters"/>).
    /// When activated it publishes itself under its own type, so that its presence can be found through
    /// the service provider.
    /// </summary>
    public class ConsoleInteractionPlugin : IPlugin
    {
        /// <summary>
        /// The URI string identifying the plugin.
        /// </summary>
        public const string UriString = "http://brivinex.com/Plugins/BaseLib/ConsoleInteraction";

        /// <inheritdoc/>
        public void Activate(IServiceProvider serviceProvider, IServiceContainer serviceContainer,
            IConfigurationService configurationService)
        {
            Always.RequiresNotNull(serviceProvider, nameof(serviceProvider));
            Always.RequiresNotNull(serviceContainer, nameof(serviceContainer));
            Always.RequiresNotNull(configurationService, nameof(configurationService));

            serviceContainer.AddService(typeof(ConsoleInteractionPlugin), this);
        }
    }
}
