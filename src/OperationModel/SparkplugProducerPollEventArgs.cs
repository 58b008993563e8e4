using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Testing;

namespace BriviNex.EasySparkplug.OperationModel
{
	#region Designer generated code
	//----------------------------------------------------------------------------
	// Overview
	//  The SparkplugProducerPollEventArgs class provides data for
	//	SparkplugProducerPollEventHandler methods.
	//----------------------------------------------------------------------------
#pragma warning disable 1591
	[ExceptionContractAnnotation(true)]
	public class
	SparkplugProducerPollEventArgs : SparkplugProducerProcessedEventArgs
	{
#pragma warning restore 1591

		/// <summary>
		/// Starts as an empty payload, so a poll nobody handles still returns a non-null result.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[NotNull]
		private SparkplugPayload _result = new SparkplugPayload();

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		/// <param name="edgeNode">The Edge of Network device on which the poll is initiated.</param>
		/// <param name="device">The device within the the Edge of Network node on which the poll is initiated.</param>
		[ThrowsNothing]
		public SparkplugProducerPollEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode, [CanBeNull] SparkplugDevice device) :
			base(Always.PassThroughNonNull(edgeNode, nameof(edgeNode)), device)
		{
		}

		/// <summary>
		/// Payload to be returned as the result of the poll.
		/// </summary>
		/// <remarks>
		/// By default, an empty payload is returned.
		/// </remarks>
		[InvalidValue(null, typeof(ArgumentNullException))]
		[NotNull]
		public SparkplugPayload Result
		{
			[ThrowsNothing]
			get { return _result; }
			// Null is rejected, so the Result getter never returns null and callers need no null
			// check.
			[Throws(typeof(ArgumentNullException))]
			set { _result = Always.PassThroughNonNull(value, nameof(value)); }
		}

		/// <summary>
		/// Sets the <see cref="ProcessedEventArgs.Handled"/> flag and the payload to be returned as the result of the poll.
		/// </summary>
		/// <param name="payload">The payload to be returned as the result of the poll.</param>
		[ThrowsNothing]
		public void HandleAndReturn([NotNull] SparkplugPayload payload)
		{
			// Checked here so a null payload fails on this method's own parameter name, not
			// through the Result setter's value.
			Always.RequiresNotNull(payload, nameof(payload));

			// The payload is assigned before Handled is set, so a handled poll never exposes the
			// default empty payload.
			Result = payload;
			Handled = true;
		}

	}
	#endregion
}
