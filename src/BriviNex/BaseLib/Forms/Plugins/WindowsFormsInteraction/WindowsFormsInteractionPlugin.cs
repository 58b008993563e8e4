// Stand-in: only the name and parameters of the Windows Forms interaction plugin, which is loaded by name at run time
// and is absent on Linux (written for this project).

using System;
using System.ComponentModel.Design;
using BriviNex.BaseLib.Configuration.Abstract;
using BriviNex.BaseLib.Extensibility;

namespace BriviNex.BaseLib.Forms.Plugins.WindowsFormsInteraction
{
    /// <summary>
    /// The Windows Forms interaction plugin. Its implementation lives in a separate assembly that is loaded
    /// by name at run time when present; this declaration carries its URI.
    /// </summary>
    public abstract class WindowsFormsInteractionPlugin : IPlugin
    {
        /// <summary>
        /// The URI string identifying the plugin.
        /// </summary>
        public const string UriString = "http://brivinex.com/Plugins/BaseLib/WindowsFormsInteraction";

        /// <inheritdoc/>
        public abstract void Activate(IServiceProvider serviceProvider, IServiceContainer serviceContainer,
            IConfigurationService configurationService);
    }
}
