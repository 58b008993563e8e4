using System;
using System.ComponentModel.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Configuration.Abstract;

namespace BriviNex.BaseLib.Extensibility
{
    /// <summary>
    /// A plugin: a component that, when activated, publishes its services for the rest of the process.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Activates the plugin.
        /// </summary>
        /// <param name="serviceProvider">Provides the services the plugin may use.</param>
        /// <param name="serviceContainer">Receives the services the plugin publishes.</param>
        /// <param name="configurationService">Holds the configuration parts; the plugin takes its own from there.</param>
        void Activate([NotNull] IServiceProvider serviceProvider, [NotNull] IServiceContainer serviceContainer,
            [NotNull] IConfigurationService configurationService);
    }
}
