namespace BriviNex.BaseLib.Configuration.Abstract
{
    /// <summary>
    /// Holds the configuration parts handed to plugins.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// Gets or sets the configuration parts.
        /// </summary>
        ConfigurationPartCollection ConfigurationParts { get; set; }
    }
}
