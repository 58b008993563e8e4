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
	//  The SparkplugMetricWriteEventArgs class provides data for SparkplugMetricWriteEventHandler methods.
	//----------------------------------------------------------------------------
#pragma warning disable 1591
	[ExceptionContractAnnotation(true)]
	public class
	SparkplugMetricWriteEventArgs : SparkplugMetricProcessedEventArgs
	{
#pragma warning restore 1591

		/// <summary>
		/// Never null after construction; the constructor and the Data setter both reject null,
		/// which keeps the invariant checked below.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[NotNull]
		private SparkplugData _data;

		/// <summary>
		/// Constructs an instance of the <see cref="SparkplugMetricWriteEventArgs"/> class.
		/// </summary>
		/// <param name="edgeNode">The Edge of Network node that produced the metric.</param>
		/// <param name="device">The device that produced the metric.</param>
		/// <param name="metric">The metric being produced.</param>
		/// <param name="data">The new data to be written to the device.</param>
		[ThrowsNothing]
		public SparkplugMetricWriteEventArgs([NotNull] EasySparkplugEdgeNodeCore edgeNode, [CanBeNull] SparkplugDevice device, [NotNull] SparkplugMetric metric, [NotNull] SparkplugData data) :
			base(Always.PassThroughNonNull(edgeNode, nameof(edgeNode)), device, Always.PassThroughNonNull(metric, nameof(metric)))
		{
			// The base constructor checks edgeNode and metric, but data is this class's own
			// argument and is checked here.
			Always.RequiresNotNull(data, nameof(data));

			// The constructor stores data without calling ValidateData, so a derived override only
			// runs for values assigned through the setter.
			_data = data;
		}

		/// <summary>
		/// Gets or sets the new data.
		/// </summary>
		[InvalidValue(null, typeof(ArgumentNullException))]
		[NotNull]
		public SparkplugData Data
		{
			[ThrowsNothing]
			get { return _data; }
			[Throws(typeof(ArgumentNullException))]
			set
			{
				// Null is rejected here before the virtual ValidateData runs, so an override that
				// skips the base call still never sees null.
				Always.RequiresNotNull(value, nameof(value));

				// Validation comes before the assignment, so a value that throws leaves the
				// previous data in place.
				ValidateData(value);

				_data = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean value to be passed back as the result of the metric being written.
		/// </summary>
		[ThrowsNothing]
		public bool Result { get; set; }

		/// <summary>
		/// Sets the <see cref="ProcessedEventArgs.Handled"/> flag and the result of the metric being written.
		/// </summary>
		/// <param name="result">The value to be passed back as the result of the metric being written.</param>
		[ThrowsNothing]
		public void HandleAndReturn(bool result)
		{
			// Result is set before Handled, so anything that reacts to Handled already sees the
			// final result.
			Result = result;
			Handled = true;
		}

		/// <summary>
		/// Validates the new data.
		/// </summary>
		/// <param name="data">The value to be validated.</param>
		[Throws(typeof(ArgumentNullException))]
		protected virtual void ValidateData([NotNull] SparkplugData data)
		{
			// Derived classes may add checks; calling this base method keeps the null rule.
			Always.RequiresNotNull(data, nameof(data));
		}

#pragma warning disable 1591
		[ThrowsNothing]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		[UsedImplicitly]
		private void ObjectInvariant()
		{
			// States the rule that _data is never null, for code contracts tooling.
			global::System.Diagnostics.Contracts.Contract.Invariant(_data != null);
		}
#pragma warning restore 1591

	}
	#endregion
}
