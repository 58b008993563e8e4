using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug.OperationModel
{
	/// <summary>
	/// Provides data for SparkplugProducerPublishingErrorEvent.
	/// </summary>
	[ExceptionContractAnnotation(true)]
	public class SparkplugProducerPublishingErrorEventArgs : SparkplugProducerProcessedEventArgs
	{
		/// <summary>
		/// Never null; both the constructor and the setter reject null, and ToString relies on this
		/// when it reads the message.
		/// </summary>
		[NotNull]
		private Exception _exception;

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		/// <param name="edgeNode">The Edge of Network node that the publisher is publishing on.</param>
		/// <param name="device">The specific device within the Edge of Network node that the publisher is publishing on.</param>
		/// <param name="exception">Exception object.</param>
		[ThrowsNothing]
		public SparkplugProducerPublishingErrorEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode, [CanBeNull] SparkplugDevice device, [NotNull] Exception exception) :
			base(Always.PassThroughNonNull(edgeNode, nameof(edgeNode)), device)
		{
			// The base constructor checks edgeNode; the exception is this class's own argument and
			// is checked here.
			Always.RequiresNotNull(exception, nameof(exception));

			_exception = exception;
		}

		/// <summary>
		/// The Exception object describing the error.
		/// </summary>
		[NotNull]
		public Exception Exception
		{
			[ThrowsNothing]
			get { return _exception; }
			// The exception can be replaced by a handler, but never with null.
			[Throws(typeof(ArgumentNullException))]
			set { _exception = Always.PassThroughNonNull(value, nameof(value)); }
		}

		/// <summary>
		/// Returns a <see cref="string"/> representing the current object.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> containing the information about the publishing error.
		/// </returns>
		public override string ToString()
		{
			// Adds the exception message to the base text, separated by "; ", so logs show the
			// cause of the publishing error.
			return base.ToString() + "; " + _exception.Message;
		}
	}
}
