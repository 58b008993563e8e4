using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
	/// <summary>
	/// Represents the method that will handle payload notification events of the Sparkplug "easy" component.
	/// </summary>
	[ComVisible(false)]
	public delegate void EasySparkplugPayloadNotificationEventHandler([NotNull] object sender, [NotNull] EasySparkplugPayloadNotificationEventArgs e);

	/// <summary>
	/// Represents the method that will handle metric notification events of the Sparkplug "easy" component.
	/// </summary>
	[ComVisible(false)]
	public delegate void EasySparkplugMetricNotificationEventHandler([NotNull] object sender, [NotNull] EasySparkplugMetricNotificationEventArgs e);
}
