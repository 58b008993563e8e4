namespace BriviNex.BaseLib.Extensibility
{
    /// <summary>
    /// The service under which the plugin manager of a service container is published.
    /// </summary>
    public interface IPluginManagement
    {
    }
}
