using BriviNex.BaseLib.Configuration.Abstract;

namespace BriviNex.BaseLib.Console.Interaction
{
    /// <summary>
    /// Configuration part of the console interaction plugin.
    /// </summary>
    public class ConsoleInteractionParameters : ConfigurationPart
    {
    }
}
