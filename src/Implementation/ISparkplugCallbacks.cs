using JetBrains.Annotations;
using BriviNex.BaseLib.Communication;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This is the common callback interface provided by components that use the Sparkplug provider.
    /// </summary>
    internal interface ISparkplugCallbacks
    {
        /// <summary>
        /// Raised when the connection to the Sparkplug system changes; the condition passed is
        /// never null.
        /// </summary>
        void OnConnectedConditionChanged([NotNull] ConnectedCondition connectedCondition);
    }
}
