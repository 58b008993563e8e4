namespace BriviNex.BaseLib.Configuration.Abstract
{
    /// <summary>
    /// Base of the configuration parts; each plugin takes the part of its own type.
    /// </summary>
    public abstract class ConfigurationPart
    {
    }
}
