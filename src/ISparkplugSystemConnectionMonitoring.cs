/*
 * Declares a read-only monitoring contract that adds, to the start state inherited from
 * IReadOnlyStartable, one event reporting changes of the Sparkplug system connection state.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// ReadOnly interface of system connection monitoring.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification="Not empty, contains events.")]
    [ExceptionContractAnnotation(true)]
    public interface ISparkplugSystemConnectionMonitoring : BaseLib.ComponentModel.IReadOnlyStartable
    {
        /// <summary>
        /// Handlers are annotated to receive a non-null sender and non-null event arguments.
        /// </summary>
        event SparkplugConnectionStateChangedEventHandler SystemConnectionStateChanged;
    }
}
