using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents the method that will handle producer publishing error event.
    /// </summary>
    /// <param name="sender">
    /// The event sender.
    /// </param>
    /// <param name="e">
    /// A <see cref="SparkplugProducerPublishingErrorEventArgs"/> object that contains
    /// the event data.
    /// </param>
    /// <remarks>
    /// <para>
    /// This is a multi-cast delegate. If multiple handlers are assigned to this event handler, they will be called in
    /// an unspecified order. Hence, the handlers should not assume anything about their order of invocation.
    /// There should be typically only one handler for each component, so these issues should not arise.
    /// </para>
    /// </remarks>
    public delegate void SparkplugProducerPublishingErrorEventHandler([NotNull] object sender, [NotNull] SparkplugProducerPublishingErrorEventArgs e);
}
