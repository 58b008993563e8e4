using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
	/// <summary>
	/// The Sparkplug "Easy" component equivalent to <see cref="ISparkplugConsumer"/>.
	/// </summary>
	/// <remarks>
	/// These remarks apply to both the <see cref="IEasySparkplugConsumer"/> interface (which you can reference from
	/// .NET applications), and to the <see cref="IEasySparkplugConsumer"/> dispatch interface, which you can reference
	/// from VBScript, classic Visual Basic, and dynamic-language (like Python) applications.
	/// After creating the component object, you can set its properties and execute its methods.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	[ExceptionContractAnnotation(true)]
	public interface IEasySparkplugConsumer : global::System.IDisposable, BriviNex.EasySparkplug.IEasySparkplugNotificationEvents, global::System.IServiceProvider
	{
		/// <summary>
		/// Publishes a Sparkplug payload.
		/// </summary>
		/// <param name="payloadPublicationArguments">Specifies the payload to publish.</param>
		/// <exception cref="ArgumentNullException"><paramref name="payloadPublicationArguments"/> is null.</exception>
		/// <exception cref="SparkplugException"><paramref name="payloadPublicationArguments"/> is not valid arguments.</exception>
		[Throws(typeof(ArgumentNullException))]
		[Throws(typeof(SparkplugException))]
		void PublishPayload([NotNull] SparkplugPayloadPublicationArguments payloadPublicationArguments);

		/// <summary>
		/// Subscribes to a Sparkplug metric.
		/// </summary>
		/// <param name="metricSubscriptionArguments">Specifies what to subscribe.</param>
		/// <returns>The result will pass an integer value for notification events.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="metricSubscriptionArguments"/> is null.</exception>
		[Throws(typeof(ArgumentNullException))]
		int SubscribeMetric([NotNull] EasySparkplugMetricSubscriptionArguments metricSubscriptionArguments);

		/// <summary>
		/// Subscribes to a Sparkplug payload.
		/// </summary>
		/// <param name="payloadSubscriptionArguments">Specifies what to subscribe.</param>
		/// <returns>The result will pass an integer value for notification events.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="payloadSubscriptionArguments"/> is null.</exception>
		[Throws(typeof(ArgumentNullException))]
		int SubscribePayload([NotNull] EasySparkplugPayloadSubscriptionArguments payloadSubscriptionArguments);

		/// <summary>
		/// Removes all Sparkplug metric subscriptions for this consumer instance.
		/// </summary>
		[ThrowsNothing]
		void UnsubscribeAllMetrics();

		/// <summary>
		/// Removes all Sparkplug payload subscriptions for this consumer instance.
		/// </summary>
		[ThrowsNothing]
		void UnsubscribeAllPayloads();

		/// <summary>
		/// Removes a given Sparkplug metric subscription. It is OK to pass in a value that does not represent actually
		/// existing subscription.
		/// </summary>
		/// <param name="metricSubscriptionHandle">Handle of the subscription to unsubscribe.</param>
		void UnsubscribeMetric(int metricSubscriptionHandle);

		/// <summary>
		/// Removes a given Sparkplug payload subscription. It is OK to pass in a value that does not represent actually
		/// existing subscription.
		/// </summary>
		/// <param name="payloadSubscriptionHandle">Handle of the subscription to unsubscribe.</param>
		void UnsubscribePayload(int payloadSubscriptionHandle);
	}
}
