using System.Collections.Generic;

namespace BriviNex.BaseLib.Configuration.Abstract
{
    /// <summary>
    /// A list of configuration parts.
    /// </summary>
    public class ConfigurationPartCollection : List<ConfigurationPart>
    {
    }
}
