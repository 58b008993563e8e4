using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using JetBrains.Annotations;
using BriviNex.BaseLib.Configuration.Abstract;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensibility.Internal;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel.Generic;
using BriviNex.BaseLib.Portable;

namespace BriviNex.BaseLib.Extensibility
{
    /// <summary>
    /// Activates the plugins named by the plugin setups, resolving them through an
    /// <see cref="IPluginResolveService"/>.
    /// </summary>
    public class PluginManager : IPluginManagement
    {
        #region Construction

        /// <summary>
        /// Creates a plugin manager that resolves plugins through the given service.
        /// </summary>
        /// <param name="pluginResolveService">Turns plugin URIs into plugins.</param>
        public PluginManager([NotNull] IPluginResolveService pluginResolveService)
        {
            Always.RequiresNotNull(pluginResolveService, nameof(pluginResolveService));
            _pluginResolveService = pluginResolveService;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the service holding the configuration parts handed to the plugins.
        /// </summary>
        [NotNull]
        public IConfigurationService ConfigurationService { get; } = new PluginConfigurationService();

        /// <summary>
        /// Gets or sets the setups of the plugins to activate, in activation order.
        /// </summary>
        [CanBeNull]
        public PluginSetupCollection PluginSetups { get; set; } = new PluginSetupCollection();

        #endregion

        #region Public methods

        /// <summary>
        /// Activates the enabled plugins of <see cref="PluginSetups"/>, in order. A plugin that cannot be
        /// resolved or activated does not stop the others: the failure is written to the trace
        /// (<see cref="Trace"/>) and not thrown.
        /// </summary>
        /// <param name="serviceProvider">Provides the services the plugins may use.</param>
        /// <param name="serviceContainer">Receives the services the plugins publish.</param>
        public void ActivatePlugins([NotNull] IServiceProvider serviceProvider, [NotNull] IServiceContainer serviceContainer)
        {
            Always.RequiresNotNull(serviceProvider, nameof(serviceProvider));
            Always.RequiresNotNull(serviceContainer, nameof(serviceContainer));

            PluginSetupCollection pluginSetups = PluginSetups;
            if (pluginSetups == null)
                return;

            // A copy, so a plugin that changes the setups during activation does not break the loop.
            foreach (PluginSetup pluginSetup in pluginSetups.ToArray())
            {
                if (pluginSetup == null || !pluginSetup.Enabled)
                    continue;

                Exception exception = ActivatePlugin(pluginSetup.UriString, serviceProvider, serviceContainer);
                if (exception != null)
                    Trace.TraceInformation("Plugin \"{0}\" was not activated: {1}", pluginSetup.UriString, exception.Message);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Resolves and activates one plugin; returns <c>null</c> on success, or the failure.
        /// </summary>
        [CanBeNull]
        private Exception ActivatePlugin([NotNull] string uriString, [NotNull] IServiceProvider serviceProvider,
            [NotNull] IServiceContainer serviceContainer)
        {
            try
            {
                ValueResult<IPlugin> resolveResult = _pluginResolveService.ResolvePlugin(uriString);
                if (resolveResult == null)
                    return new CustomException($"No plugin is known under the URI \"{uriString}\".")
                        .SetErrorId("BriviNex.{7F1B3E08}");
                if (!resolveResult.Succeeded)
                    return resolveResult.Exception;

                IPlugin plugin = resolveResult.Value;
                if (plugin == null)
                    return new CustomException($"The plugin with URI \"{uriString}\" resolved to null.")
                        .SetErrorId("BriviNex.{C52A90D4}");
                plugin.Activate(serviceProvider, serviceContainer, ConfigurationService);
                return null;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }

        #endregion

        #region Private fields

        [NotNull] private readonly IPluginResolveService _pluginResolveService;

        #endregion

        #region Nested classes

        /// <summary>
        /// The configuration service of a plugin manager: a holder of configuration parts.
        /// </summary>
        private sealed class PluginConfigurationService : IConfigurationService
        {
            public ConfigurationPartCollection ConfigurationParts { get; set; } = new ConfigurationPartCollection();
        }

        #endregion
    }
}
