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
	internal class SparkplugApplicationPayloadCallbacks : SparkplugApplicationCallbacks, ISparkplugApplicationPayloadCallbacks
	{
		/// <summary>
		/// The payload subscription arguments.
		/// </summary>
		[NotNull]
		private readonly EasySparkplugPayloadSubscriptionArguments _payloadSubscriptionArguments;

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public SparkplugApplicationPayloadCallbacks([NotNull] BasicEasySparkplugConsumer basicConsumer, [NotNull] ISparkplugApplicationProvider applicationProvider, [NotNull] EasySparkplugPayloadSubscriptionArguments payloadSubscriptionArguments) :
			base(Check.PassThroughNonNull(basicConsumer, nameof(basicConsumer)), Check.PassThroughNonNull(applicationProvider, nameof(applicationProvider)))
		{
			_payloadSubscriptionArguments = payloadSubscriptionArguments;
		}

		/// <summary>
		/// Called when a connected condition occurs.
		/// </summary>
		/// <param name="connectedCondition">The connected condition that has occurred.</param>
		public void OnConnectedConditionChanged(ConnectedCondition connectedCondition)
		{
			// Only steady states are reported; Connected maps to Connected and any other steady
			// state to Disconnected.
			if (connectedCondition.ConnectionState.IsSteady())
			{
				var notificationType = (connectedCondition.ConnectionState == ConnectionState.Connected) ? SparkplugNotificationType.Connect : SparkplugNotificationType.Disconnect;
				// Connection notifications use the subscription's own identifiers because no
				// message identifies a source.
				var args = new EasySparkplugPayloadNotificationEventArgs(_payloadSubscriptionArguments, _payloadSubscriptionArguments.ComponentTypes, notificationType,
					ApplicationProvider.SystemDescriptor, _payloadSubscriptionArguments.GroupId, _payloadSubscriptionArguments.EdgeNodeId, _payloadSubscriptionArguments.DeviceId, _payloadSubscriptionArguments.MetricName,
					connectedCondition);
				BasicConsumer.RaisePayloadNotification(args);
			}
		}

		/// <summary>
		/// Called when a payload birth message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		/// <param name="payload">The received payload.</param>
		public void OnBirth(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId, SparkplugPayload payload)
		{
			// A payload with neither metadata nor metric data raises no birth notification.
			if (payload.MetadataDictionary.Count == 0 && payload.MetricDataDictionary.Count == 0)
			{
				// Do not notify about payloads that have no metric metadata and no metric data.
				return;
			}

			// The metric name comes from the subscription, since a payload can hold many metrics.
			var args = new EasySparkplugPayloadNotificationEventArgs(_payloadSubscriptionArguments, componentType, SparkplugNotificationType.Birth,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, _payloadSubscriptionArguments.MetricName,
				payload);
			BasicConsumer.RaisePayloadNotification(args);
		}

		/// <summary>
		/// Called when a payload data message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		/// <param name="payload">The received payload.</param>
		public void OnData(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId, SparkplugPayload payload)
		{
			// The same empty-payload rule as for births, so an empty data message is dropped
			// silently.
			if (payload.MetadataDictionary.Count == 0 && payload.MetricDataDictionary.Count == 0)
			{
				// Do not notify about payloads that have no metric metadata and no metric data.
				return;
			}

			// Identifiers other than the metric name come from the incoming message.
			var args = new EasySparkplugPayloadNotificationEventArgs(_payloadSubscriptionArguments, componentType, SparkplugNotificationType.Data,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, _payloadSubscriptionArguments.MetricName,
				payload);
			BasicConsumer.RaisePayloadNotification(args);
		}

		/// <summary>
		/// Called when a payload death message arrives.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="groupId">The group ID.</param>
		/// <param name="edgeNodeId">The Edge of Network node id.</param>
		/// <param name="deviceId">The device id, or null for a node component.</param>
		public void OnDeath(SparkplugComponentTypes componentType, string groupId, string edgeNodeId, string deviceId)
		{
			// Deaths raise a notification even with no payload, so handlers can mark the
			// component's metrics as gone.
			var args = new EasySparkplugPayloadNotificationEventArgs(_payloadSubscriptionArguments, componentType, SparkplugNotificationType.Death,
				ApplicationProvider.SystemDescriptor, groupId, edgeNodeId, deviceId, _payloadSubscriptionArguments.MetricName);
			BasicConsumer.RaisePayloadNotification(args);
		}
	}
}
