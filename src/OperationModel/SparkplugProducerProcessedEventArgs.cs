using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Widgets;

namespace BriviNex.EasySparkplug.OperationModel
{
	#region Designer generated code
	//----------------------------------------------------------------------------
	// Overview
	//  The SparkplugProducerProcessedEventArgs class provides data for SparkplugProducerEventHandler methods.
	//----------------------------------------------------------------------------
#pragma warning disable 1591
	[ExceptionContractAnnotation(true)]
	public class
	SparkplugProducerProcessedEventArgs : ProcessedEventArgs
	{
#pragma warning restore 1591

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		/// <param name="edgeNode">The Edge of Network node that the publisher is publishing on.</param>
		/// <param name="device">The specific device within the Edge of Network node that the publisher is publishing on.</param>
		[ThrowsNothing]
		public SparkplugProducerProcessedEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode, [CanBeNull] SparkplugDevice device)
		{
			// Edge node is required; the device may be null, meaning the event concerns the node
			// itself and not one of its devices.
			Always.RequiresNotNull(edgeNode, nameof(edgeNode));

			EdgeNode = edgeNode;
			// Both properties are get-only, so the edge node and device stay fixed for the life of
			// the arguments object.
			Device = device;
		}

		/// <summary>
		/// The device within the Edge of Network node that the producer is publishing on.
		/// </summary>
		[ThrowsNothing]
		[CanBeNull]
		public SparkplugDevice Device { get; }

		/// <summary>
		/// Edge of Network node that the producer is publishing on.
		/// </summary>
		[ThrowsNothing]
		[NotNull]
		public EasySparkplugEdgeNodeCore EdgeNode { get; }

	}
	#endregion
}
