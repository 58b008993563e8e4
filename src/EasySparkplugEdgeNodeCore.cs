using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.BaseLib.Widgets;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.System;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Provides the UI-less core of the <see cref="T:BriviNex.EasySparkplug.EasySparkplugEdgeNode"/> component.
    /// </summary>
    /// <seealso cref="T:BriviNex.EasySparkplug.EasySparkplugEdgeNode"/>
    [PublicAPI]
    [ExceptionContractAnnotation(true)]
    public class EasySparkplugEdgeNodeCore : NotifyingWidget, IEasySparkplugEdgeNode, global::System.Collections.Generic.IEnumerable<SparkplugMetric>
    {
        /// <summary>
        /// The default value of the <see cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.EdgeNodeId"/> property.
        /// </summary>
        /// <seealso cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.EdgeNodeId"/>
        public const string DefaultEdgeNodeId = "";

        /// <summary>
        /// The default value of the <see cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.GroupId"/> property.
        /// </summary>
        /// <seealso cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.GroupId"/>
        public const string DefaultGroupId = "easyGroup";

        /// <summary>
        /// The default value of the <see cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PrimaryHostId"/> property.
        /// </summary>
        /// <seealso cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PrimaryHostId"/>
        public const string DefaultPrimaryHostId = "";

        /// <summary>
        /// The default value of the <see cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PublishingInterval"/> property.
        /// </summary>
        /// <seealso cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PublishingInterval"/>
        public const int DefaultPublishingInterval = 1000;

        /// <summary>
        /// Default constructor.
        /// </summary>
        [ThrowsNothing]
        public EasySparkplugEdgeNodeCore()
        {
            // The default constructor builds the inner node and wires its events, but does not
            // register with any container.
            Construct();
        }

        /// <summary>
        /// Constructor that sets the owner <paramref name="container"/> of the component.
        /// </summary>
        /// <param name="container">
        /// The owner <see cref="T:System.ComponentModel.IContainer"/> of the component.
        /// </param>
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugEdgeNodeCore([NotNull] IContainer container)
        {
            // The container is checked before Construct runs, so a null container fails without
            // building an inner node and wiring its events.
            Always.RequiresNotNull(container, nameof(container));
            Construct();
            // The component is added to the container only after Construct, so the container never
            // holds a half-built instance whose InnerEdgeNode is still null.
            container.Add(this);
        }

        /// <summary>
        /// Gets the default Sparkplug system descriptor for new instances.
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        public static SparkplugSystemDescriptor DefaultSystemDescriptor
        {
            // The default is taken from the basic edge node, so both classes always report the
            // same default descriptor.
            get { return BasicEasySparkplugEdgeNode.DefaultSystemDescriptor; }
        }

        /// <summary>
        /// Gets the <see cref="SparkplugHostDescriptor"/> specified by the <see cref="P:BriviNex.EasySparkplug.IEasySparkplugEdgeNode.SystemDescriptor"/>
        /// property.
        /// </summary>
        [ThrowsNothing]
        public SparkplugHostDescriptor HostDescriptor
        {
            // A new descriptor is built on every read from the current SystemDescriptor and an
            // empty string, so it follows later changes to SystemDescriptor; callers should not
            // expect the same instance back twice.
            get { return new SparkplugHostDescriptor(SystemDescriptor, ""); }
        }

        /// <summary>
        /// Adds a metric to the <see cref="P:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Metrics"/> collection.
        /// </summary>
        /// <param name="metric">Metric to add.</param>
        /// <exclude/>
        public void Add([NotNull] SparkplugMetric metric)
        {
            Always.RequiresNotNull(metric, nameof(metric));
            // Metrics come from the inner node, so an added metric goes straight into its
            // collection. This method is what lets collection-initializer syntax be used on the
            // component.
            Metrics.Add(metric);
        }

        /// <summary>
        /// Returns enumerator for all Sparkplug metrics.
        /// </summary>
        /// <returns>Enumerator for all Sparkplug metrics.</returns>
        /// <exclude/>
        public global::System.Collections.Generic.IEnumerator<SparkplugMetric> GetEnumerator()
        {
            // Enumeration covers the node's own Metrics collection only; metrics held by the
            // Devices collection are not included.
            return Metrics.GetEnumerator();
        }

        /// <summary>
        /// Returns enumerator for all Sparkplug metrics.
        /// </summary>
        /// <returns>Enumerator for all Sparkplug metrics.</returns>
        /// <remarks>
        /// This is a non-generic variant of <see cref="M:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.GetEnumerator"/>.
        /// </remarks>
        /// <exclude/>
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both always yield the
            // same sequence.
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the basic Sparkplug edge node subcomponent.
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        internal BasicEasySparkplugEdgeNode BasicEdgeNode
        {
            get; private set;
        }

        /// <summary>
        /// Does the construction.
        /// </summary>
        [ThrowsNothing]
        private void Construct()
        {
            // BasicEdgeNode has to be assigned before CreateInnerEdgeNode runs, because that
            // method returns BasicEdgeNode; swapping these two lines would leave InnerEdgeNode
            // null and the event wiring below would throw.
            BasicEdgeNode = new BasicEasySparkplugEdgeNode(this, EasySparkplugInfrastructure.Instance);
            // Every property, method and event of this class delegates to InnerEdgeNode, so it
            // must be set exactly once here and never left null afterwards.
            InnerEdgeNode = CreateInnerEdgeNode();
            // Each inner event is routed through the matching protected On... method rather than
            // re-raised directly. This lets overrides in derived classes see it, and host handlers
            // receive this wrapper as sender instead of the inner node.
            InnerEdgeNode.ApplicationOnlineChanged += (sender, args) => OnApplicationOnlineChanged(args);
            InnerEdgeNode.ConnectDataSource += (sender, args) => OnConnectDataSource(args);
            InnerEdgeNode.DataSourceConditionChanged += (sender, args) => OnDataSourceConditionChanged(args);
            InnerEdgeNode.DisconnectDataSource += (sender, args) => OnDisconnectDataSource(args);
            InnerEdgeNode.MetricNotification += (sender, args) => OnMetricNotification(args);
            InnerEdgeNode.ProducerOnlineChanged += (sender, args) => OnProducerOnlineChanged(args);
            InnerEdgeNode.PayloadNotification += (sender, args) => OnPayloadNotification(args);
            InnerEdgeNode.Poll += (sender, args) => OnPoll(args);
            InnerEdgeNode.PublishingError += (sender, args) => OnPublishingError(args);
            InnerEdgeNode.Read += (sender, args) => OnRead(args);
            InnerEdgeNode.Starting += (sender, args) => OnStarting(args);
            InnerEdgeNode.Stopped += (sender, args) => OnStopped(args);
            InnerEdgeNode.SystemConnectionStateChanged += (sender, args) => OnSystemConnectionStateChanged(args);
            InnerEdgeNode.Write += (sender, args) => OnWrite(args);
        }

        /// <summary>
        /// Creates the inner edge node.
        /// </summary>
        /// <returns>Inner edge node.</returns>
        [NotNull]
        private IEasySparkplugEdgeNode CreateInnerEdgeNode()
        {
            return BasicEdgeNode;
        }

        /// <summary>
        /// Returns the service with a specified type.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Instance of the service.</returns>
        [Throws(typeof(ArgumentNullException))]
        public override object GetService(Type serviceType)
        {
            // A null service type is rejected before the type comparison, so the inner node never
            // receives null.
            Always.RequiresNotNull(serviceType, nameof(serviceType));
            // A request for IEasySparkplugEdgeNode returns this wrapper, not the inner node, so
            // callers keep going through the argument and state checks made here; every other
            // service type is resolved by the inner node.
            if (serviceType == typeof(IEasySparkplugEdgeNode))
                return this;
            return InnerEdgeNode.GetService(serviceType);
        }

        /// <summary>
        /// Gets a value indicating whether the edge node has been started.
        /// </summary>
        public bool IsStarted
        {
            // The started state lives only in the inner node. Start, Stop, polling, rebirth and
            // publishing all check it through this property.
            get { return InnerEdgeNode.IsStarted; }
        }

        /// <exclude/>
        public SparkplugMetricIdentificationMode MetricIdentificationMode
        {
            get { return InnerEdgeNode.MetricIdentificationMode; }
            set { InnerEdgeNode.MetricIdentificationMode = value; }
        }

        /// <exclude/>
        public bool AutoConnectSystem
        {
            get { return InnerEdgeNode.AutoConnectSystem; }
            set { InnerEdgeNode.AutoConnectSystem = value; }
        }

        /// <exclude/>
        public ConnectedCondition DataSourceCondition
        {
            get { return InnerEdgeNode.DataSourceCondition; }
        }

        /// <exclude/>
        public SparkplugDataSourceConnectionMode DataSourceConnectionMode
        {
            get { return InnerEdgeNode.DataSourceConnectionMode; }
            set { InnerEdgeNode.DataSourceConnectionMode = value; }
        }

        /// <exclude/>
        public SparkplugMetricCollection Metrics
        {
            get { return InnerEdgeNode.Metrics; }
        }

        /// <exclude/>
        [DefaultValue(DefaultPublishingInterval)]
        public int PublishingInterval
        {
            get { return InnerEdgeNode.PublishingInterval; }
            set
            {
                // The interval is validated before it is forwarded, so an invalid value throws
                // here and the inner node keeps its previous interval.
                TimeoutUtilities.ValidateTimeout(value, "value");
                InnerEdgeNode.PublishingInterval = value;
            }
        }

        /// <exclude/>
        public int PublishingLockCount
        {
            // The count is read from the inner node; UnlockPublishing depends on it staying
            // accurate.
            get { return InnerEdgeNode.PublishingLockCount; }
        }

        /// <exclude/>
        public bool PublishLastDataOnly
        {
            get { return InnerEdgeNode.PublishLastDataOnly; }
            set { InnerEdgeNode.PublishLastDataOnly = value; }
        }

        /// <exclude/>
        public bool ReportByException
        {
            get { return InnerEdgeNode.ReportByException; }
            set { InnerEdgeNode.ReportByException = value; }
        }

        /// <exclude/>
        public event SparkplugProducerPollEventHandler Poll;

        /// <exclude/>
        public event SparkplugMetricReadEventHandler Read;

        /// <summary>
        /// Raised when the component is starting.
        /// </summary>
        [Category("State")]
        [Description("Raised when the component is starting.")]
        [DisplayName("Starting")]
        [field: NonSerialized]
        public event EventHandler Starting;

        /// <summary>
        /// Raised when the component has stopped.
        /// </summary>
        [Category("State")]
        [Description("Raised when the component has stopped.")]
        [DisplayName("Stopped")]
        [field: NonSerialized]
        public event EventHandler Stopped;

        /// <exclude/>
        public event SparkplugMetricWriteEventHandler Write;

        /// <exclude/>
        public bool ApplicationOnline
        {
            get { return InnerEdgeNode.ApplicationOnline; }
        }

        /// <exclude/>
        public SparkplugDeviceCollection Devices
        {
            get { return InnerEdgeNode.Devices; }
        }

        /// <exclude/>
        [DefaultValue(DefaultEdgeNodeId)]
        public string EdgeNodeId
        {
            get { return InnerEdgeNode.EdgeNodeId; }
            // Null is rejected for the identifier. An empty string passes, which matches
            // DefaultEdgeNodeId being empty.
            set { InnerEdgeNode.EdgeNodeId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <exclude/>
        [DefaultValue(DefaultGroupId)]
        public string GroupId
        {
            get { return InnerEdgeNode.GroupId; }
            // Null is rejected for the group identifier, but any other string, including an empty
            // one, is forwarded unchanged.
            set { InnerEdgeNode.GroupId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <exclude/>
        [DefaultValue(DefaultPrimaryHostId)]
        public string PrimaryHostId
        {
            get { return InnerEdgeNode.PrimaryHostId; }
            // Null is rejected. An empty string is accepted and matches DefaultPrimaryHostId.
            set { InnerEdgeNode.PrimaryHostId = Always.PassThroughNonNull(value, "value"); }
        }

        /// <exclude/>
        public bool ProducerOnline
        {
            get { return InnerEdgeNode.ProducerOnline; }
        }

        /// <exclude/>
        public SparkplugConnectionParameters SystemConnectionParameters
        {
            get { return InnerEdgeNode.SystemConnectionParameters; }
            // Null connection parameters are rejected; any other instance is passed through to the
            // inner node.
            set { InnerEdgeNode.SystemConnectionParameters = Always.PassThroughNonNull(value, "value"); }
        }

        /// <exclude/>
        public SparkplugSystemDescriptor SystemDescriptor
        {
            get { return InnerEdgeNode.SystemDescriptor; }
            // Null is rejected. HostDescriptor is built from this value, so it must never be null.
            set { InnerEdgeNode.SystemDescriptor = Always.PassThroughNonNull(value, "value"); }
        }

        /// <exclude/>
        public void DataSourceConnectionFailure(Exception exception, int reconnectIntervalMilliseconds)
        {
            // Both arguments are validated here, before the inner node records the failure and its
            // reconnect interval.
            Always.RequiresNotNull(exception, nameof(exception));
            // The reconnect interval must pass the same timeout validation as PublishingInterval,
            // so values rejected by TimeoutUtilities never reach the inner node.
            TimeoutUtilities.ValidateTimeout(reconnectIntervalMilliseconds, "reconnectIntervalMilliseconds");
            InnerEdgeNode.DataSourceConnectionFailure(exception, reconnectIntervalMilliseconds);
        }

        /// <exclude/>
        public void DataSourceConnectionSuccess()
        {
            InnerEdgeNode.DataSourceConnectionSuccess();
        }

        /// <exclude/>
        public void DataSourceDisconnectionSuccess()
        {
            InnerEdgeNode.DataSourceDisconnectionSuccess();
        }

        /// <exclude/>
        public void LockPublishing()
        {
            InnerEdgeNode.LockPublishing();
        }

        /// <exclude/>
        public void PerformConnectDataSource()
        {
            // Connecting the data source on demand is allowed only in manual connection mode; in
            // any other mode the call fails here and the inner node is not asked to connect.
            Always.RequiresState(DataSourceConnectionMode == SparkplugDataSourceConnectionMode.Manual, "Data source connection mode must be set to manual.");
            InnerEdgeNode.PerformConnectDataSource();
        }

        /// <exclude/>
        public void PerformConnectSystem()
        {
            // Connecting the system on demand is allowed only when automatic system connection is
            // off, so a manual call cannot compete with the automatic one.
            Always.RequiresState(AutoConnectSystem == false, "Automatic system connection must be turned off.");
            InnerEdgeNode.PerformConnectSystem();
        }

        /// <exclude/>
        public void PerformDisconnectDataSource()
        {
            // Disconnecting on demand follows the same rule as PerformConnectDataSource and needs
            // manual connection mode.
            Always.RequiresState(DataSourceConnectionMode == SparkplugDataSourceConnectionMode.Manual, "Data source connection mode must be set to manual.");
            InnerEdgeNode.PerformDisconnectDataSource();
        }

        /// <exclude/>
        public void PerformDisconnectSystem()
        {
            // Disconnecting the system on demand likewise requires automatic system connection to
            // be off.
            Always.RequiresState(AutoConnectSystem == false, "Automatic system connection must be turned off.");
            InnerEdgeNode.PerformDisconnectSystem();
        }

        /// <exclude/>
        public void PerformPolling()
        {
            // Polling is rejected unless the edge node has been started.
            Always.RequiresState(IsStarted, "Cannot perform polling on a Sparkplug edge node that is not started.");
            InnerEdgeNode.PerformPolling();
        }

        /// <exclude/>
        public void PerformRebirth()
        {
            // A rebirth is rejected unless the edge node has been started.
            Always.RequiresState(IsStarted, "Cannot perform rebirth on a Sparkplug edge node that is not started.");
            InnerEdgeNode.PerformRebirth();
        }

        /// <exclude/>
        public void PublishDataPayload(SparkplugPayload payload)
        {
            // The payload is checked for null before the started state, so a null payload reports
            // ArgumentNullException even on a stopped node.
            Always.RequiresNotNull(payload, nameof(payload));
            Always.RequiresState(IsStarted, "Cannot publish data payload on a Sparkplug edge node that is not started.");
            InnerEdgeNode.PublishDataPayload(payload);
        }

        /// <exclude/>
        public void Start()
        {
            // The disposed check comes first, so a disposed instance reports
            // ObjectDisposedException rather than an error about its started state.
            Always.RequiresState<ObjectDisposedException>(IsDisposed == false);
            // Starting twice is rejected here instead of being passed on to the inner node.
            Always.RequiresState(IsStarted == false, "Cannot start a Sparkplug edge node that is already started.");
            InnerEdgeNode.Start();
        }

        /// <exclude/>
        public void Stop()
        {
            // As in Start, disposal is checked before the started state.
            Always.RequiresState<ObjectDisposedException>(IsDisposed == false);
            Always.RequiresState(IsStarted, "Cannot stop a Sparkplug edge node that is not started.");
            InnerEdgeNode.Stop();
        }

        /// <exclude/>
        public void UnlockPublishing()
        {
            // Each UnlockPublishing must pair with an earlier LockPublishing. Calling it with a
            // lock count of zero is rejected here, so the count seen through PublishingLockCount
            // never drops below zero from this wrapper.
            Always.RequiresState(PublishingLockCount > 0);
            InnerEdgeNode.UnlockPublishing();
        }

        /// <exclude/>
        public event EventHandler ApplicationOnlineChanged;

        /// <exclude/>
        public event SparkplugProducerProcessedEventHandler ConnectDataSource;

        /// <exclude/>
        public event ConnectedConditionChangedEventHandler DataSourceConditionChanged;

        /// <exclude/>
        public event SparkplugProducerProcessedEventHandler DisconnectDataSource;

        /// <exclude/>
        public event EasySparkplugMetricNotificationEventHandler MetricNotification;

        /// <exclude/>
        public event EasySparkplugPayloadNotificationEventHandler PayloadNotification;

        /// <exclude/>
        public event EventHandler ProducerOnlineChanged;

        /// <exclude/>
        public event SparkplugProducerPublishingErrorEventHandler PublishingError;

        /// <exclude/>
        public event SparkplugConnectionStateChangedEventHandler SystemConnectionStateChanged;

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.ApplicationOnlineChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnApplicationOnlineChanged([NotNull] EventArgs e)
        {
            // Base On... methods reject null event data. The forwarding lambdas pass on what the
            // inner node raises, so the inner node must never raise an event with null args.
            Always.RequiresNotNull(e, nameof(e));
            // The handler list is copied to a local before the null test, so an unsubscribe on
            // another thread between the test and the call cannot leave a null delegate to invoke.
            EventHandler handlers = ApplicationOnlineChanged;
            if (handlers == null)
                return;
            // Each handler is run through the component callback with the event name, and
            // InvokeAll is used, so every subscriber is called in turn.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("ApplicationOnlineChanged", () => ((EventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.ConnectDataSource"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnConnectDataSource([NotNull] OperationModel.SparkplugProducerProcessedEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugProducerProcessedEventHandler handlers = ConnectDataSource;
            if (handlers == null)
                return;
            // Unlike the notification events, this one passes the event args to
            // InvokeUntilHandled, which lets the handler chain end once a handler has processed
            // the connection request.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("ConnectDataSource", () => ((SparkplugProducerProcessedEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.DataSourceConditionChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:BriviNex.BaseLib.Communication.ConnectedConditionChangedEventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnDataSourceConditionChanged([NotNull] ConnectedConditionChangedEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            ConnectedConditionChangedEventHandler handlers = DataSourceConditionChanged;
            if (handlers == null)
                return;
            // Condition changes are notifications, so every subscriber is called through
            // InvokeAll.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("DataSourceConditionChanged", () => ((ConnectedConditionChangedEventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.DisconnectDataSource"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnDisconnectDataSource([NotNull] OperationModel.SparkplugProducerProcessedEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugProducerProcessedEventHandler handlers = DisconnectDataSource;
            if (handlers == null)
                return;
            // Disconnect requests use the same until-handled dispatch as ConnectDataSource.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("DisconnectDataSource", () => ((SparkplugProducerProcessedEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.MetricNotification"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnMetricNotification([NotNull] OperationModel.EasySparkplugMetricNotificationEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EasySparkplugMetricNotificationEventHandler handlers = MetricNotification;
            if (handlers == null)
                return;
            // Metric notifications go to all subscribers.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("MetricNotification", () => ((EasySparkplugMetricNotificationEventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.ProducerOnlineChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnProducerOnlineChanged([NotNull] EventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EventHandler handlers = ProducerOnlineChanged;
            if (handlers == null)
                return;
            // Every subscriber receives the producer online change.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("ProducerOnlineChanged", () => ((EventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PayloadNotification"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnPayloadNotification([NotNull] OperationModel.EasySparkplugPayloadNotificationEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EasySparkplugPayloadNotificationEventHandler handlers = PayloadNotification;
            if (handlers == null)
                return;
            // Payload notifications go to all subscribers.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("PayloadNotification", () => ((EasySparkplugPayloadNotificationEventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Poll"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnPoll([NotNull] OperationModel.SparkplugProducerPollEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugProducerPollEventHandler handlers = Poll;
            if (handlers == null)
                return;
            // Poll is dispatched until handled, so the handlers behave as alternative providers of
            // the poll result rather than all being called.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("Poll", () => ((SparkplugProducerPollEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.PublishingError"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnPublishingError([NotNull] OperationModel.SparkplugProducerPublishingErrorEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugProducerPublishingErrorEventHandler handlers = PublishingError;
            if (handlers == null)
                return;
            // Publishing errors are dispatched until handled, in the same way as the other
            // request-style events.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("PublishingError", () => ((SparkplugProducerPublishingErrorEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Read"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnRead([NotNull] OperationModel.SparkplugMetricReadEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugMetricReadEventHandler handlers = Read;
            if (handlers == null)
                return;
            // Read requests are dispatched until handled, so one handler supplying the value can
            // end the chain.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("Read", () => ((SparkplugMetricReadEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Starting"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnStarting([NotNull] EventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EventHandler handlers = Starting;
            if (handlers == null)
                return;
            // Starting is a notification raised for every subscriber.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("Starting", () => ((EventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Stopped"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnStopped([NotNull] EventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EventHandler handlers = Stopped;
            if (handlers == null)
                return;
            // Stopped is a notification raised for every subscriber.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("Stopped", () => ((EventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.SystemConnectionStateChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:BriviNex.EasySparkplug.OperationModel.SparkplugConnectionStateChangedEventArgs"/> that contains the event data.
        /// </param>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        [ThrowsNothing]
        protected virtual void OnSystemConnectionStateChanged([NotNull] OperationModel.SparkplugConnectionStateChangedEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugConnectionStateChangedEventHandler handlers = SystemConnectionStateChanged;
            if (handlers == null)
                return;
            // Connection state changes go to all subscribers.
            DelegateExtension.InvokeAll(handlers, handler => ((IComponentCallback)this).CallbackAction("SystemConnectionStateChanged", () => ((SparkplugConnectionStateChangedEventHandler)handler)(this, e)), null);
        }

        /// <summary>
        /// Raises the <see cref="E:BriviNex.EasySparkplug.EasySparkplugEdgeNodeCore.Write"/> event.
        /// </summary>
        /// <remarks>
        /// This protected virtual method can be overridden by inheriting classes,
        /// so that they receive the event similarly to any other object listening for it,
        /// yet without having to explicitly register for it.<br/>
        /// If the overridden method does not call this (base) method, the event will not be raised for this instance.
        /// </remarks>
        protected virtual void OnWrite([NotNull] OperationModel.SparkplugMetricWriteEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            SparkplugMetricWriteEventHandler handlers = Write;
            if (handlers == null)
                return;
            // Write requests are dispatched until handled, like Read.
            DelegateExtension.InvokeUntilHandled(handlers, e, handler => ((IComponentCallback)this).CallbackAction("Write", () => ((SparkplugMetricWriteEventHandler)handler)(this, e)));
        }

        /// <summary>
        /// Gets and sets the inner edge node instance that this component is a wrapper of.
        /// </summary>
        [NotNull]
        private IEasySparkplugEdgeNode InnerEdgeNode
        {
            get; set;
        }
    }
}
