using System;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Provides extension methods for the IEasySparkplugConsumer interface.
    /// </summary>
    [ComVisible(false)]
    [ExceptionContractAnnotation(true)]
    [ExceptionContractVerification(true)]
    public static class IEasySparkplugConsumerExtension
    {
        /// <summary>
        /// Gets a Sparkplug metric data representing the "Node Control/Rebirth" command.
        /// </summary>
        [NotNull]
        public static SparkplugMetricData NodeControlRebirthCommandMetricData { get; } = SparkplugUtilities.NodeControlRebirthCommandMetricData;

        /// <summary>
        /// Unsubscribes all notifications, both metrics and payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        public static void UnsubscribeAll([NotNull] this IEasySparkplugConsumer consumer)
        {
            // A null consumer fails here, before any unsubscribe call, so no subscription is
            // removed.
            Always.RequiresNotNull(consumer, nameof(consumer));

            // Metric subscriptions are dropped before payload subscriptions. If
            // UnsubscribeAllMetrics throws, UnsubscribeAllPayloads is not reached and the payload
            // subscriptions stay active.
            consumer.UnsubscribeAllMetrics();
            consumer.UnsubscribeAllPayloads();
        }

        /// <summary>
        /// Every EdgeNodeRebirth overload sends this name paired with
        /// NodeControlRebirthCommandMetricData. Changing the string changes the metric name that
        /// goes out in every rebirth command, so the two must be kept in step.
        /// </summary>
        public const string NodeControlRebirthMetricName = "Node Control/Rebirth";

        /// <summary>
        /// Sends the "Node Control/Rebirth" command to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void EdgeNodeRebirth([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
        {
            // The arguments are checked in parameter order. When several are null, the exception
            // names the first one.
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // Every rebirth overload ends up in PublishEdgeNodeMetric, so the payload carries a
            // single metric built from the shared constant name and shared metric data.
            consumer.PublishEdgeNodeMetric(edgeNodeDescriptor, NodeControlRebirthMetricName, NodeControlRebirthCommandMetricData);
        }

        /// <summary>
        /// Sends the "Node Control/Rebirth" command to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void EdgeNodeRebirth([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // The host descriptor is passed through as given, and this call has the same shape as
            // the host-less overload apart from it.
            consumer.PublishEdgeNodeMetric(hostDescriptor, edgeNodeDescriptor, NodeControlRebirthMetricName, NodeControlRebirthCommandMetricData);
        }

        /// <summary>
        /// Sends the "Node Control/Rebirth" command to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void EdgeNodeRebirth([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            // Only null is rejected. An empty group ID or edge node ID passes this check
            // unchanged.
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // The group and edge node IDs are passed on as strings. The edge node descriptor is
            // built further down the PublishEdgeNodeMetric chain, which checks these arguments
            // again.
            consumer.PublishEdgeNodeMetric(hostDescriptor, groupId, edgeNodeId, NodeControlRebirthMetricName, NodeControlRebirthCommandMetricData);
        }


        /// <summary>
        /// Sends the "Node Control/Rebirth" command to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void EdgeNodeRebirth([NotNull] this IEasySparkplugConsumer consumer, [NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // This has no host descriptor, so it goes through the host-less PublishEdgeNodeMetric
            // overload rather than any host-based path.
            consumer.PublishEdgeNodeMetric(groupId, edgeNodeId, NodeControlRebirthMetricName, NodeControlRebirthCommandMetricData);
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            // metricData is checked before metricName, which is the reverse of the parameter
            // order. When both are null, the exception names metricData. Keep this order if
            // callers depend on which name is reported.
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // Each call wraps the one metric in a new SparkplugPayload, so every publish sends a
            // payload holding exactly one metric.
            consumer.PublishDevicePayload(deviceDescriptor, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            // As in the other metric overloads, metricData is checked ahead of metricName.
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The host descriptor and device descriptor go on to PublishDevicePayload unchanged,
            // and that method checks them again.
            consumer.PublishDevicePayload(hostDescriptor, deviceDescriptor, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            // metricData is checked before metricName, so the exception order differs from the
            // parameter order.
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The IDs are not turned into a descriptor here. That happens in the string-ID
            // PublishDevicePayload overload, which this call reaches.
            consumer.PublishDevicePayload(hostDescriptor, groupId, edgeNodeId, deviceId, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDeviceMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This has no host descriptor, so it goes to the host-less string-ID
            // PublishDevicePayload overload, which builds the device descriptor.
            consumer.PublishDevicePayload(groupId, edgeNodeId, deviceId, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            Always.RequiresNotNull(payload, nameof(payload));

            // All device payload publishing without a host ends here. The descriptor and payload
            // are wrapped into one publication-arguments object and handed to the consumer.
            consumer.PublishPayload(new SparkplugPayloadPublicationArguments(deviceDescriptor, payload));
        }

        /// <summary>
        /// Publishes (sends) a payload to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] SparkplugDeviceDescriptor deviceDescriptor, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            Always.RequiresNotNull(payload, nameof(payload));

            // This is the host-based endpoint for device payloads. The host descriptor is the
            // first argument of the publication arguments.
            consumer.PublishPayload(new SparkplugPayloadPublicationArguments(hostDescriptor, deviceDescriptor, payload));
        }

        /// <summary>
        /// Publishes (sends) a payload to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            // Empty strings are not rejected here. Only null inputs throw, so an empty group, edge
            // node or device ID reaches the descriptor constructor.
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(payload, nameof(payload));

            // The three IDs are combined into a device descriptor, and the descriptor-based
            // overload checks everything again before publishing.
            consumer.PublishDevicePayload(hostDescriptor, new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), payload);
        }

        /// <summary>
        /// Publishes (sends) a payload to a device.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishDevicePayload([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(payload, nameof(payload));

            // The device descriptor is built from the IDs in the order group, edge node, device.
            // Swapping arguments here would address a different device without any error.
            consumer.PublishDevicePayload(new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), payload);
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            // metricData is checked before metricName, so a call with both null reports
            // metricData.
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The single metric is wrapped in a new payload and sent through the descriptor-based
            // edge node payload path.
            consumer.PublishEdgeNodePayload(edgeNodeDescriptor, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The host descriptor is passed on unchanged to the host-based PublishEdgeNodePayload
            // overload.
            consumer.PublishEdgeNodePayload(hostDescriptor, edgeNodeDescriptor, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The IDs reach the string-ID PublishEdgeNodePayload overload, which builds the edge
            // node descriptor after checking them again.
            consumer.PublishEdgeNodePayload(hostDescriptor, groupId, edgeNodeId, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name.</param>
        /// <param name="metricData">Metric data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricData"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] string groupId, [NotNull] string edgeNodeId,
            [NotNull] string metricName, [NotNull] SparkplugMetricData metricData)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricData, nameof(metricData));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This has no host descriptor, so the payload travels the host-less path that ends in
            // PublishPayload.
            consumer.PublishEdgeNodePayload(groupId, edgeNodeId, new SparkplugPayload(metricName, metricData));
        }

        /// <summary>
        /// Publishes (sends) a payload to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(payload, nameof(payload));

            // All host-less edge node payload publishing ends here, as a single
            // publication-arguments object built from the descriptor and payload.
            consumer.PublishPayload(new SparkplugPayloadPublicationArguments(edgeNodeDescriptor, payload));
        }

        /// <summary>
        /// Publishes (sends) a payload to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(payload, nameof(payload));

            // This is the host-based endpoint for edge node payloads.
            consumer.PublishPayload(new SparkplugPayloadPublicationArguments(hostDescriptor, edgeNodeDescriptor, payload));
        }

        /// <summary>
        /// Publishes (sends) a payload to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(payload, nameof(payload));

            // The edge node descriptor is built from group ID then edge node ID, and the result is
            // checked again by the descriptor overload.
            consumer.PublishEdgeNodePayload(hostDescriptor, new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), payload);
        }

        /// <summary>
        /// Publishes (sends) a payload to an edge node.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="payload">Payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] SparkplugPayload payload)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(payload, nameof(payload));

            // This is the host-less counterpart of the overload above. Only the descriptor
            // construction differs from the descriptor-based call.
            consumer.PublishEdgeNodePayload(new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), payload);
        }

        /// <summary>
        /// Publishes (sends) a payload containing a metric.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="metricPublicationArguments">The SparkplugMetricPublicationArguments object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricPublicationArguments"/> is <b>null</b>.</exception>
        /// <exception cref="SparkplugException">Sparkplug object allocation error.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(SparkplugException))]
        public static void PublishMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] SparkplugMetricPublicationArguments metricPublicationArguments)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(metricPublicationArguments, nameof(metricPublicationArguments));

            // The metric publication arguments are converted into payload publication arguments,
            // so metric publishing uses the same PublishPayload entry point as payload publishing.
            consumer.PublishPayload(new SparkplugPayloadPublicationArguments(metricPublicationArguments));
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            // Only null is rejected. An empty metric name is accepted and, per this method's
            // contract, selects all metrics of the payload.
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The callback is not checked and may be null. The subscription arguments take it as
            // their first parameter, and per this method's contract a null callback means
            // notifications are queued.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(callback, deviceDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This matches the host-less overload above, with the host descriptor inserted after
            // the callback.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(callback, hostDescriptor, deviceDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The device descriptor is built here from the IDs, and the callback, possibly null,
            // is forwarded unchanged.
            return consumer.SubscribeDeviceMetric(hostDescriptor, new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), metricName, callback);
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This has no host descriptor, so it uses the host-less descriptor overload, which
            // checks the arguments again.
            return consumer.SubscribeDeviceMetric(new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), metricName, callback);
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // No callback is supplied, so this uses the subscription-arguments constructor without
            // a callback. The resulting ID comes straight from SubscribeMetric.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(deviceDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This is the callback-free, host-based form. It returns the consumer's subscription
            // ID unchanged.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(hostDescriptor, deviceDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The IDs are combined into a device descriptor, and the callback-free host overload
            // is reached.
            return consumer.SubscribeDeviceMetric(hostDescriptor, new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), metricName);
        }

        /// <summary>
        /// Configures subscription to device metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDeviceMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The IDs are combined into a device descriptor for the callback-free, host-less
            // overload.
            return consumer.SubscribeDeviceMetric(new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), metricName);
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));

            // The callback may be null and is passed first to the payload subscription arguments.
            // Per this method's contract, a null callback means notifications are queued.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(callback, deviceDescriptor));
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor,
            [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));

            // The callback comes first, then the host descriptor, then the device descriptor,
            // mirroring the metric subscription constructors.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(callback, hostDescriptor, deviceDescriptor));
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));

            // The descriptor is built from the IDs, and the callback, possibly null, is forwarded
            // to the host descriptor overload.
            return consumer.SubscribeDevicePayload(hostDescriptor, new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), callback);
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId, [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));

            // This has no host, so the host-less descriptor overload re-checks the arguments and
            // creates the subscription.
            return consumer.SubscribeDevicePayload(new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId), callback);
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugDeviceDescriptor deviceDescriptor)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));

            // No callback is supplied, so this uses the callback-free payload subscription
            // arguments.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(deviceDescriptor));
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="deviceDescriptor">SparkplugDeviceDescriptor.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugDeviceDescriptor deviceDescriptor)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(deviceDescriptor, nameof(deviceDescriptor));

            // This is the callback-free, host-based payload subscription.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(hostDescriptor, deviceDescriptor));
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));

            // The device descriptor is built from the IDs for the callback-free host overload.
            return consumer.SubscribeDevicePayload(hostDescriptor, new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId));
        }

        /// <summary>
        /// Configures subscription to device payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="deviceId">Sparkplug device ID.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="deviceId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeDevicePayload([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string deviceId)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(deviceId, nameof(deviceId));

            // The device descriptor is built from the IDs for the callback-free, host-less
            // overload.
            return consumer.SubscribeDevicePayload(new SparkplugDeviceDescriptor(groupId, edgeNodeId, deviceId));
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The callback may be null and is forwarded unchecked. An empty metric name is
            // allowed, since only null is rejected above.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(callback, edgeNodeDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The host descriptor sits between the callback and the edge node descriptor in the
            // subscription arguments.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(callback, hostDescriptor, edgeNodeDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The edge node descriptor is built from group ID then edge node ID, and the callback
            // is forwarded as given.
            return consumer.SubscribeEdgeNodeMetric(hostDescriptor, new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), metricName, callback);
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string metricName, [CanBeNull] EasySparkplugMetricNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This has no host, so the host-less descriptor overload is used.
            return consumer.SubscribeEdgeNodeMetric(new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), metricName, callback);
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // No callback is supplied, so this uses the callback-free metric subscription
            // arguments for the edge node.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(edgeNodeDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // This is the callback-free, host-based edge node metric subscription.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(hostDescriptor, edgeNodeDescriptor, metricName));
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The edge node descriptor is built from the IDs for the callback-free host overload.
            return consumer.SubscribeEdgeNodeMetric(hostDescriptor, new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), metricName);
        }

        /// <summary>
        /// Configures subscription to edge node metrics.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="metricName">Metric name. An empty string means all metrics of the payload.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodeMetric([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [NotNull] string metricName)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));
            Always.RequiresNotNull(metricName, nameof(metricName));

            // The edge node descriptor is built from the IDs for the callback-free, host-less
            // overload.
            return consumer.SubscribeEdgeNodeMetric(new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), metricName);
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // The callback may be null and is forwarded unchecked. Per this method's contract, a
            // null callback means notifications are queued.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(callback, edgeNodeDescriptor));
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor,
            [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // The argument order is callback, host descriptor, then edge node descriptor.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(callback, hostDescriptor, edgeNodeDescriptor));
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // The edge node descriptor is built from the IDs, and the callback is forwarded
            // unchanged.
            return consumer.SubscribeEdgeNodePayload(hostDescriptor, new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), callback);
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <param name="callback">Callback to invoke on notification. If <b>null</b>, the notification will be queued.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId, [CanBeNull] EasySparkplugPayloadNotificationEventHandler callback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // This has no host, so the host-less descriptor overload is used.
            return consumer.SubscribeEdgeNodePayload(new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId), callback);
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // This is the callback-free edge node payload subscription.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(edgeNodeDescriptor));
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="edgeNodeDescriptor">SparkplugEdgeNodeDescriptor.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeDescriptor"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor, [NotNull] SparkplugEdgeNodeDescriptor edgeNodeDescriptor)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(edgeNodeDescriptor, nameof(edgeNodeDescriptor));

            // This is the callback-free, host-based edge node payload subscription.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(hostDescriptor, edgeNodeDescriptor));
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="hostDescriptor">SparkplugHostDescriptor.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="hostDescriptor"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugHostDescriptor hostDescriptor,
            [NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(hostDescriptor, nameof(hostDescriptor));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // The descriptor is built from the IDs for the callback-free host overload.
            return consumer.SubscribeEdgeNodePayload(hostDescriptor, new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId));
        }

        /// <summary>
        /// Configures subscription to edge node payloads.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="groupId">Sparkplug group ID.</param>
        /// <param name="edgeNodeId">Sparkplug edge node ID.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="edgeNodeId"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeEdgeNodePayload([NotNull] this IEasySparkplugConsumer consumer,
            [NotNull] string groupId, [NotNull] string edgeNodeId)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(groupId, nameof(groupId));
            Always.RequiresNotNull(edgeNodeId, nameof(edgeNodeId));

            // The descriptor is built from the IDs for the callback-free, host-less overload.
            return consumer.SubscribeEdgeNodePayload(new SparkplugEdgeNodeDescriptor(groupId, edgeNodeId));
        }

        /// <summary>
        /// Configures subscription to a metric using SubscribeMetricsArguments argument.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="metricSubscriptionArguments">The SparkplugMetricSubscriptionArguments object.</param>
        /// <param name="metricNotificationCallback">The metric notification callback delegate.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricSubscriptionArguments"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="metricNotificationCallback"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribeMetric([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugMetricSubscriptionArguments metricSubscriptionArguments,
            [NotNull] EasySparkplugMetricNotificationEventHandler metricNotificationCallback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(metricSubscriptionArguments, nameof(metricSubscriptionArguments));
            // Unlike the descriptor-based subscribe overloads, this one rejects a null callback,
            // so the queued-notification mode cannot be chosen through it.
            Always.RequiresNotNull(metricNotificationCallback, nameof(metricNotificationCallback));

            // The callback is combined with the existing subscription arguments into one object.
            // The callback comes first, matching the other constructors.
            return consumer.SubscribeMetric(new EasySparkplugMetricSubscriptionArguments(metricNotificationCallback, metricSubscriptionArguments));
        }

        /// <summary>
        /// Configures subscription to a payload using SubscribePayloadArguments argument.
        /// </summary>
        /// <param name="consumer">Reference to the IEasySparkplugConsumer object.</param>
        /// <param name="payloadSubscriptionArguments">The SparkplugPayloadSubscriptionArguments object.</param>
        /// <param name="payloadNotificationCallback">The payload notification callback delegate.</param>
        /// <returns>Subscription ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consumer"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payloadSubscriptionArguments"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="payloadNotificationCallback"/> is <b>null</b>.</exception>
        [Throws(typeof(ArgumentNullException))]
        public static int SubscribePayload([NotNull] this IEasySparkplugConsumer consumer, [NotNull] SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments,
            [NotNull] EasySparkplugPayloadNotificationEventHandler payloadNotificationCallback)
        {
            Always.RequiresNotNull(consumer, nameof(consumer));
            Always.RequiresNotNull(payloadSubscriptionArguments, nameof(payloadSubscriptionArguments));
            // A null callback is rejected here as well, unlike the descriptor-based payload
            // overloads, which allow it.
            Always.RequiresNotNull(payloadNotificationCallback, nameof(payloadNotificationCallback));

            // The callback and the existing payload subscription arguments are combined before
            // subscribing, and the consumer's subscription ID is returned unchanged.
            return consumer.SubscribePayload(new EasySparkplugPayloadSubscriptionArguments(payloadNotificationCallback, payloadSubscriptionArguments));
        }
    }
}
