using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

// ReSharper disable once CheckNamespace
namespace BriviNex.EasySparkplug.Services
{
    /// <summary>
    /// Provides events for monitoring of a Sparkplug producer.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugProducerMonitoring : BaseLib.ComponentModel.IReadOnlyStartable
    {
        /// <summary>
        /// Raised when the producer publishes its birth.
        /// </summary>
        event EventHandler Birth;

        /// <summary>
        /// Raised when the producer dies.
        /// </summary>
        event EventHandler Death;

        /// <summary>
        /// Raised when the producer rebirths, for example when a rebirth is requested.
        /// </summary>
        event EventHandler Rebirth;
    }
}
