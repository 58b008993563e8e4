using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// This interface represents the Sparkplug device, whether it is an IoT device, or a logical group of Sparkplug metrics.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugDevice :
        IServiceProvider, ISparkplugProducer, IDisposable, ISparkplugProducerEvents, IEasySparkplugNotificationEvents, ISparkplugMetricEvents,
        BaseLib.ComponentModel.IStartableEvents, ISparkplugSystemConnectionMonitoring, BaseLib.ComponentModel.IReadOnlyStartable
    {
        /// <summary>
        /// Gets or sets the identifier of the device.
        /// </summary>
        /// <value>
        /// A Sparkplug device identifier (name).
        /// </value>
        [NotNull]
        string DeviceId { [ThrowsNothing]get; [ThrowsAttribute(typeof(ArgumentNullException))]set; }

        /// <summary>
        /// Gets the edge node, if this object is below an edge node, or null otherwise.
        /// </summary>
        /// <value>
        /// The edge node.
        /// </value>
        [CanBeNull]
        [ThrowsNothing]
        EasySparkplugEdgeNodeCore EdgeNode { get; }

        /// <summary>
        /// True while the device is considered alive in the Sparkplug system; changes raise
        /// IsAliveChanged.
        /// </summary>
        [ThrowsNothing]
        bool IsAlive { get; }

        /// <summary>
        /// True while the device is frozen; changes raise IsFrozenChanged.
        /// </summary>
        [ThrowsNothing]
        bool IsFrozen { get; }

        /// <summary>
        /// Freezes the device. Freezing never throws, even when the device is already frozen.
        /// </summary>
        [ThrowsNothing]
        void Freeze();

        /// <summary>
        /// Throws InvalidOperationException when the device cannot be thawed in its current state.
        /// </summary>
        [ThrowsAttribute(typeof(InvalidOperationException))]
        void Thaw();

        /// <summary>
        /// Raised after IsAlive changes.
        /// </summary>
        event EventHandler IsAliveChanged;

        /// <summary>
        /// Raised after IsFrozen changes.
        /// </summary>
        event EventHandler IsFrozenChanged;
    }
}
