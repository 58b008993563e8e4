using JetBrains.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug.Implementation
{
	/// <summary>
	/// Implementor of Sparkplug callbacks.
	/// </summary>
	internal class SparkplugApplicationMetricCallbacks : SparkplugApplicationCallbacks, ISparkplugApplicationMetricCallbacks
	{
		/// <summary>
		/// The metric subscription arguments.
		/// </summary>
		[NotNull]
		private readonly EasySparkplugMetricSubscriptionArguments _metricSubscriptionArguments;

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public SparkplugApplicationMetricCallbacks([NotNull] BasicEasySparkplugConsumer basicConsumer, [NotNull] ISparkplugApplicationProvider applicationProvider, [NotNull] EasySparkplugMetricSubscriptionArguments metricSubscriptionArguments) :
			base(Check.PassThroughNonNull(basicConsumer, nameof(basicConsumer)), Check.PassThroughNonNull(applicationProvider, nameof(applicationProvider)))
		{
			// Unlike the other two arguments, this one is stored without a null check.
			_metricSubscriptionArguments = metricSubscriptionArguments;
		}

		/// <summary>
		/// Called when a connected condition occurs.
		/// </summary>
		/// <param name="connectedCondition">The connected condition that has occurred.</param>
		public void OnConnectedConditionChanged(ConnectedCondition connectedCondition)
		{
			// Only steady states are reported; transitional states produce no notification.
			if (connectedCondition.ConnectionState.IsSteady())
			{
				// Any steady state other than Connected is reported as Disconnected.
				var notificationType = (connectedCondition.ConnectionState == ConnectionState.Connected) ? SparkplugNotificationType.Connect : SparkplugNotificationType.Disconnect;
				// Connection changes have no message source, so the identifiers and component
				// types come from the subscription arguments themselves.
				var args = new EasySparkplugMetricNotificationEventArgs(_metricSubscriptionArguments, _metricSubscriptionArguments.ComponentTypes, notificationType,
					ApplicationProvider.SystemDescriptor, _metricSubscriptionArguments.GroupId, _metricSubscriptionArguments.EdgeNodeId, _metricSubscriptionArguments.DeviceId, _metricSubscriptionArguments.MetricName,
					connectedCondition);
				BasicConsumer.RaiseMetricNotification(args);
			}
		}

		/// <summary>
		/// Called when a metric birth message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		/// <param name="metricName">The name of metric within the device.</param>
		/// <param name="metadata">The metadata about the metric. Useful for adding alarms etc.</param>
		/// <param name="metricData">The raw data.</param>
		public void OnBirth(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId, string metricName, SparkplugMetadata metadata, SparkplugMetricData metricData)
		{
			// The identifiers come from the incoming message, not from the subscription, so a
			// broad subscription reports the actual source.
			var args = new EasySparkplugMetricNotificationEventArgs(_metricSubscriptionArguments, componentType, SparkplugNotificationType.Birth,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, metricName,
				metadata, metricData);
			// Raised synchronously on the calling thread, so a slow handler delays the processing
			// of later messages.
			BasicConsumer.RaiseMetricNotification(args);
		}

		/// <summary>
		/// Called when a metric data message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		/// <param name="metricName">The name of metric within the device.</param>
		/// <param name="metadata">The metadata about the metric. Useful for adding alarms etc.</param>
		/// <param name="metricData">The raw data.</param>
		public void OnData(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId, string metricName, SparkplugMetadata metadata, SparkplugMetricData metricData)
		{
			// Same as births except for the notification type; metadata is passed so handlers see
			// data types and alarms with each value.
			var args = new EasySparkplugMetricNotificationEventArgs(_metricSubscriptionArguments, componentType, SparkplugNotificationType.Data,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, metricName,
				metadata, metricData);
			BasicConsumer.RaiseMetricNotification(args);
		}

		/// <summary>
		/// Called when a metric death message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		/// <param name="metricName">The name of metric within the device.</param>
		public void OnDeath(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId, string metricName)
		{
			// Deaths carry no metadata or metric data; only the identity of the metric that died
			// is reported.
			var args = new EasySparkplugMetricNotificationEventArgs(_metricSubscriptionArguments, componentType, SparkplugNotificationType.Death,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, metricName);
			BasicConsumer.RaiseMetricNotification(args);
		}
	}
}
