using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Extensibility
{
    public class PluginManager : IPluginManagement
    {
      public PluginManager(BriviNex.BaseLib.Extensibility.Internal.IPluginResolveService pluginResolveService) { }
      public PluginSetupCollection PluginSetups { get; set; }
      public BriviNex.BaseLib.Configuration.Abstract.IConfigurationService ConfigurationService { get; }
      public void ActivatePlugins(IServiceProvider serviceProvider, System.ComponentModel.Design.IServiceContainer serviceContainer) { }
    }
}
