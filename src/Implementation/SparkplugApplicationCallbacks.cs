using JetBrains.Annotations;

namespace BriviNex.EasySparkplug.Implementation
{
	/// <summary>
	/// The base for implementors of Sparkplug application callback.
	/// </summary>
	internal abstract class SparkplugApplicationCallbacks
	{
		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		protected SparkplugApplicationCallbacks([NotNull] BasicEasySparkplugConsumer basicConsumer, [NotNull] ISparkplugApplicationProvider applicationProvider)
		{
			// No null checks here; derived classes check both arguments before calling this
			// constructor.
			BasicConsumer = basicConsumer;
			ApplicationProvider = applicationProvider;
		}

		/// <summary>
		/// Basic Easy Sparkplug consumer.
		/// </summary>
		[NotNull]
		public BasicEasySparkplugConsumer BasicConsumer { get; }

		/// <summary>
		/// Sparkplug application provider.
		/// </summary>
		[NotNull]
		public ISparkplugApplicationProvider ApplicationProvider { get; }
	}
}
