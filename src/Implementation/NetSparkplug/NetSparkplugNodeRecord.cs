/*
 * Base for node-level records. It turns the edge node provider's connection data and ids into SDK
 * node options, and declares the publish operations for node and device birth, data and death.
 * CreateSdkSparkplugNodeOptions is the shared setup step, and the abstract publish methods return
 * tasks for callers to await.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using SparkplugNet.Core.Node;
using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal abstract class NetSparkplugNodeRecord : NetSparkplugComponentRecord
{
	protected NetSparkplugNodeRecord([NotNull] SparkplugConnectionDescriptor connectionDescriptor,
		[NotNull] SparkplugConnectionParameters connectionParameters,
		[NotNull] NetSparkplugEdgeNodeProvider netSparkplugEdgeNodeProvider)
		: base(
			Check.PassThroughNonNull(connectionDescriptor, nameof(connectionDescriptor)),
			Check.PassThroughNonNull(connectionParameters, nameof(connectionParameters)),
			Check.PassThroughNonNull(netSparkplugEdgeNodeProvider, nameof(netSparkplugEdgeNodeProvider)))
	{
		// The provider is stored here as well as passed to the base, so derived records can read
		// the ids it carries.
		this.NetSparkplugEdgeNodeProvider = netSparkplugEdgeNodeProvider;
	}

	[NotNull]
	protected NetSparkplugEdgeNodeProvider NetSparkplugEdgeNodeProvider { get; }

	/// <summary>
	/// Failure is returned as an exception rather than thrown. Null means success with the options
	/// set; a non-null result leaves the options null.
	/// </summary>
	[CanBeNull]
	protected Exception CreateSdkSparkplugNodeOptions([CanBeNull] out SparkplugNodeOptions sdkSparkplugNodeOptions)
	{
		// Cleared first so the early error return leaves the out value null.
		sdkSparkplugNodeOptions = null;

		// Get the connection parameters
		Exception e = GetSdkSparkplugOptionsData(this.NetSparkplugEdgeNodeProvider.EdgeNodeId,
			out var brokerAddress,
			out var port,
			out var clientId,
			out var userName,
			out var password,
			out var reconnectInterval,
			out var mqttProtocolVersion,
			out var tlsOptions,
			out var webSocketOptions);
		if (e is not null)
		{
			return e;
		}

		// The ids are read from the provider at call time, so values set on it before this call
		// are picked up.
		string hostId = this.NetSparkplugEdgeNodeProvider.PrimaryHostId;
		string groupId = this.NetSparkplugEdgeNodeProvider.GroupId;
		string edgeNodeId = this.NetSparkplugEdgeNodeProvider.EdgeNodeId;
		// Rebirth on reconnect is turned off for both the node birth and known device metrics, and
		// the options take the token from CancellationTokenSource.
		sdkSparkplugNodeOptions = new SparkplugNodeOptions(
			brokerAddress, port, clientId, userName, password,
			hostId, reconnectInterval, mqttProtocolVersion,
			tlsOptions, webSocketOptions,
			groupId, edgeNodeId,
			cancellationToken: CancellationTokenSource.Token)
		{
			PublishNodeBirthOnReconnect = false,
			PublishKnownDeviceMetricsOnReconnect = false,
		};

		return null;
	}

	[CanBeNull]
	public abstract NetSparkplugMetricRecord CreateMetricRecord([CanBeNull] string name,
		DataType dataType, [CanBeNull] object value);

	[NotNull]
	public abstract Task PublishDeviceBirth([NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords,
		[NotNull] string deviceId);

	[NotNull]
	public abstract Task PublishDeviceData([NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords,
		[NotNull] string deviceId, SparkplugMetricIdentificationMode metricIdentificationMode);

	[NotNull]
	public abstract Task PublishDeviceDeath([NotNull] string deviceId);

	[NotNull]
	public abstract Task PublishNodeBirth([NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords);

	[NotNull]
	public abstract Task PublishNodeData([NotNull] IEnumerable<NetSparkplugMetricRecord> metricRecords,
		SparkplugMetricIdentificationMode metricIdentificationMode);
}
