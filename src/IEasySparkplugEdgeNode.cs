using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.EasySparkplug
{
	/// <summary>
	/// The Sparkplug "Easy" component equivalent to <see cref="ISparkplugEdgeNode"/>.
	/// </summary>
	/// <remarks>
	/// These remarks apply to both the <see cref="IEasySparkplugEdgeNode"/> interface (which you can reference from
	/// .NET applications), and to the <see cref="IEasySparkplugEdgeNode"/> dispatch interface, which you can reference
	/// from VBScript, classic Visual Basic, and dynamic-language (like Python) applications.
	/// After creating the component object, you can set its properties and execute its methods.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	[ExceptionContractAnnotation(true)]
	public interface IEasySparkplugEdgeNode : BriviNex.EasySparkplug.ISparkplugProducer, global::System.IDisposable, global::System.IServiceProvider
	{
		/// <summary>
		/// Gets or sets value indicating whether to automatically connect the Sparkplug system
		/// when starting the component. The default is <b>false</b>.
		/// </summary>
		[ThrowsNothing]
		bool AutoConnectSystem { get; set; }

		/// <summary>
		/// Gets a collection of Sparkplug devices.
		/// </summary>
		[NotNull]
		[ItemNotNull]
		[ThrowsNothing]
		SparkplugDeviceCollection Devices { get; }

		/// <summary>
		/// Gets or sets the Edge node id. This must be identical for all Sparkplug edge nodes that are part of the
		/// Sparkplug system.
		/// Setting this property may throw an exception if the property is already set by connecting the Sparkplug system.
		/// </summary>
		/// <exception cref="ArgumentNullException">Tried to set this property to null.</exception>
		[NotNull]
		string EdgeNodeId { [ThrowsNothing] get; [Throws(typeof(ArgumentNullException))] set; }

		/// <summary>
		/// Gets or sets the Group id. This must be identical for all Sparkplug edge nodes that are part of the
		/// Sparkplug system.
		/// Setting this property may throw an exception if the property is already set by connecting the Sparkplug system.
		/// </summary>
		/// <exception cref="ArgumentNullException">Tried to set this property to null.</exception>
		[NotNull]
		string GroupId { [ThrowsNothing] get; [Throws(typeof(ArgumentNullException))] set; }

		/// <summary>
		/// Gets or sets the Primary Host id. This must be identical for all Sparkplug edge nodes that are part of the
		/// Sparkplug system.
		/// Setting this property may throw an exception if the property is already set by the Sparkplug system.
		/// </summary>
		/// <exception cref="ArgumentNullException">Tried to set this property to null.</exception>
		[NotNull]
		string PrimaryHostId { [ThrowsNothing] get; [Throws(typeof(ArgumentNullException))] set; }

		/// <summary>
		/// Gets or sets Sparkplug infrastructure connection information and service parameters. Setting this property
		/// when the system is running has no immediate effect.
		/// </summary>
		/// <exception cref="ArgumentNullException">Tried to set this property to null.</exception>
		[NotNull]
		SparkplugConnectionParameters SystemConnectionParameters { [ThrowsNothing] get; [Throws(typeof(ArgumentNullException))] set; }

		/// <summary>
		/// Gets or sets the Sparkplug system to which this edge node is connected. Setting this property
		/// when the system is running has no immediate effect.
		/// </summary>
		/// <exception cref="ArgumentNullException">Tried to set this property to null.</exception>
		[NotNull]
		SparkplugSystemDescriptor SystemDescriptor { [ThrowsNothing] get; [Throws(typeof(ArgumentNullException))] set; }

		/// <summary>
		/// Performs the "connect data source" procedure. See remarks to <see cref="ISparkplugProducer"/> for
		/// clarification of the semantics.
		/// </summary>
		void PerformConnectDataSource();

		/// <summary>
		/// Performs the "connect Sparkplug infrastructure" procedure.
		/// </summary>
		void PerformConnectSystem();

		/// <summary>
		/// Performs the "disconnect data source" procedure. See remarks to <see cref="ISparkplugProducer"/> for
		/// clarification of the semantics.
		/// </summary>
		void PerformDisconnectDataSource();

		/// <summary>
		/// Performs the "disconnect Sparkplug infrastructure" procedure.
		/// </summary>
		void PerformDisconnectSystem();

		/// <summary>
		/// Performs the action of sending Sparkplug rebirth messages to peers.
		/// </summary>
		[Throws(typeof(InvalidOperationException))]
		void PerformRebirth();

		/// <summary>
		/// Starts the Sparkplug edge node component.
		/// </summary>
		[Throws(typeof(InvalidOperationException))]
		void Start();

		/// <summary>
		/// Stops the Sparkplug edge node component.
		/// The depth of <see cref="Start()"/> and Stop() method invocations is 1 (the Stop() method stops the component
		/// regardless how many times the <see cref="Start()"/> method was called).
		/// However, invoking Stop() methods for component implementations when it is already stopped
		/// succeeds (but has no effect).
		/// </summary>
		[Throws(typeof(InvalidOperationException))]
		void Stop();
	}
}
