using System.Collections.Generic;

namespace BriviNex.BaseLib.Extensibility
{
    /// <summary>
    /// A list of plugin setups, activated in order.
    /// </summary>
    public class PluginSetupCollection : List<PluginSetup>
    {
    }
}
