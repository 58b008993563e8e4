using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents the method that will handle event notifications about Sparkplug metric being written.
    /// </summary>
    /// <param name="sender">
    /// The event sender.
    /// </param>
    /// <param name="e">
    /// A <see cref="SparkplugMetricWriteEventArgs"/> object that contains
    /// the event data.
    /// </param>
    /// <remarks>
    /// <para>
    /// This is a multi-cast delegate. If multiple handlers are assigned to this event handler, they will be called in
    /// unspecified order. Hence, the handlers should not assume anything about their order of invocation.
    /// </para>
    /// </remarks>
    public delegate void SparkplugMetricWriteEventHandler([NotNull] object sender, [NotNull] SparkplugMetricWriteEventArgs e);
}
