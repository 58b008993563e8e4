using JetBrains.Annotations;
using BriviNex.BaseLib.Communication;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Implementation
{
    /// <summary>
    /// This is the common interface for Sparkplug protocol providers.
    /// </summary>
    internal interface ISparkplugComponentProvider : BaseLib.ComponentModel.IReadOnlyStartable, BaseLib.ComponentModel.IStartableEvents
    {
        /// <summary>
        /// Broker connection settings. The annotations forbid null.
        /// </summary>
        [NotNull]
        SparkplugConnectionParameters ConnectionParameters
        {
            get; set;
        }

        /// <summary>
        /// Describes the Sparkplug system this provider belongs to. Null is not allowed.
        /// </summary>
        [NotNull]
        SparkplugSystemDescriptor SystemDescriptor
        {
            get; set;
        }

        /// <summary>
        /// Returns null when no steady connected condition is available.
        /// </summary>
        [CanBeNull]
        ConnectedCondition GetSteadyConnectedCondition();

        /// <summary>
        /// Redeclared with new so providers expose Start on top of the read-only startable
        /// contract.
        /// </summary>
        new void Start();

        /// <summary>
        /// Redeclared with new, in the same way as Start.
        /// </summary>
        new void Stop();
    }
}
