using BriviNex.BaseLib.Timing;

namespace BriviNex.EasySparkplug.Implementation
{
	/// <summary>
	/// Producer statistics.
	/// </summary>
	internal class SparkplugProducerStatistics
	{
		/// <summary>
		/// Publishing statistics.
		/// </summary>
		public PeriodicActionStatistics PublishingStatistics { get; } = new PeriodicActionStatistics();
	}
}
