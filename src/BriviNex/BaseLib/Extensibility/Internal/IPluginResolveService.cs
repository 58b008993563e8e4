using JetBrains.Annotations;
using BriviNex.BaseLib.OperationModel.Generic;

namespace BriviNex.BaseLib.Extensibility.Internal
{
    /// <summary>
    /// Turns plugin URIs into plugin instances.
    /// </summary>
    public interface IPluginResolveService
    {
        /// <summary>
        /// Resolves the plugin identified by a URI string.
        /// </summary>
        /// <param name="uriString">The plugin URI string.</param>
        /// <returns>
        /// <c>null</c> when the URI is not one this service resolves; otherwise a successful result with the
        /// plugin, or a failed result when the plugin is known but could not be created.
        /// </returns>
        [CanBeNull]
        ValueResult<IPlugin> ResolvePlugin([NotNull] string uriString);
    }
}
