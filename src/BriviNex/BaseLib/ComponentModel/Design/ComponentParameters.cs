using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.ComponentModel.Design
{
    public class ComponentParameters
    {
      public BriviNex.BaseLib.Configuration.Abstract.ConfigurationPartCollection PluginConfigurations { get; set; }
      public BriviNex.BaseLib.Extensibility.PluginSetupCollection PluginSetups { get; set; }
    }
}
