using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Communication.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Timing;
using BriviNex.EasySparkplug.OperationModel;
using BriviNex.EasySparkplug.System;

namespace BriviNex.EasySparkplug.Implementation;

/// <summary>
/// Basic component implementing the EasySparkplug edge node functionality based on NetSparkplug.
/// </summary>
internal class BasicEasySparkplugEdgeNode : BasicSparkplugProducer, IEasySparkplugEdgeNode, ISparkplugEdgeNodeCallbacks
{
    /// <summary>
    /// Default value for the <see cref="AutoConnectSystem"/> property.
    /// </summary>
    public const bool DefaultAutoConnectSystem = true;

    /// <summary>
    /// Default value for the <see cref="EdgeNodeId"/> property.
    /// </summary>
    public const string DefaultEdgeNodeId = "";

    /// <summary>
    /// Default value for the <see cref="GroupId"/> property.
    /// </summary>
    public const string DefaultGroupId = "easyGroup";

    /// <summary>
    /// Default value for the <see cref="PrimaryHostId"/> property.
    /// </summary>
    public const string DefaultPrimaryHostId = "";

    /// <summary>
    /// Initializes a new instance of the <see cref="BasicEasySparkplugEdgeNode"/> class.
    /// </summary>
    /// <param name="edgeNode">The edge node this basic component belongs to.</param>
    /// <param name="serviceProvider">The service provider passed to the edge node provider.</param>
    public BasicEasySparkplugEdgeNode([NotNull] EasySparkplugEdgeNodeCore edgeNode,
        [NotNull] IServiceProvider serviceProvider)
    {
        EdgeNode = edgeNode;
        _serviceProvider = serviceProvider;

        // The rebirth metric lives in the node's own Metrics, so every node birth payload carries
        // it; writes reach the handler through the command path.
        var rebirthMetric = new SparkplugMetric(SparkplugUtilities.NodeControlRebirthMetricName)
            .WriteValueAction<bool>(NodeControlRebirthMetric_WriteValue);
        // Starts as false so the birth payload reports a defined value before any rebirth command
        // arrives.
        rebirthMetric.UpdateReadData(false);
        // A write only triggers the rebirth handler; the written true is not echoed back into the
        // metric's read data.
        rebirthMetric.WriteLoopback = false;
        Metrics.Add(rebirthMetric);
    }

    /// <summary>
    /// indicates whether the system should also be automatically controlled when the component is started/stopped.
    /// </summary>
    public bool AutoConnectSystem { get; set; } = DefaultAutoConnectSystem;

    /// <inheritdoc cref="IEasySparkplugEdgeNode.Devices" />
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Desired behavior")]
    public SparkplugDeviceCollection Devices { get; } = [];

    /// <summary>
    /// Default value for the <see cref="SystemDescriptor"/> property.
    /// </summary>
    [NotNull]
    public static SparkplugSystemDescriptor DefaultSystemDescriptor =>
        new SparkplugSystemDescriptor
        {
            ConnectionDescriptor = SparkplugBrokerDescriptor.Local,
        };

    [NotNull]
    private EasySparkplugMetricSubscriptionArguments _commandMetricSubscriptionArguments = new();

    [NotNull]
    private EasySparkplugPayloadSubscriptionArguments _commandPayloadSubscriptionArguments = new();

    /// <inheritdoc cref="BasicSparkplugProducer.CommandMetricSubscriptionArguments" />
    public override EasySparkplugMetricSubscriptionArguments CommandMetricSubscriptionArguments =>
        _commandMetricSubscriptionArguments;

    /// <inheritdoc cref="BasicSparkplugProducer.CommandPayloadSubscriptionArguments" />
    public override EasySparkplugPayloadSubscriptionArguments CommandPayloadSubscriptionArguments =>
        _commandPayloadSubscriptionArguments;

    /// <inheritdoc cref="BasicSparkplugComponent.PauseSendingDataMessages" />
    public override void PauseSendingDataMessages()
    {
        // The node pauses before its devices and resumes after them, so devices never send data
        // while the node itself is paused.
        base.PauseSendingDataMessages();

        Devices.ForAll(device => device.BasicDevice.PauseSendingDataMessages());
    }

    /// <inheritdoc cref="BasicSparkplugComponent.ResumeSendingDataMessages" />
    public override void ResumeSendingDataMessages()
    {
        // Devices resume before the node, mirroring the pause order in reverse.
        Devices.ForAll(device => device.BasicDevice.ResumeSendingDataMessages());

        base.ResumeSendingDataMessages();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return $"EdgeNode({GroupId}, {ResolvedEdgeNodeId})";
    }

    #region IEasySparkplugEdgeNode interface

    /// <inheritdoc cref="IEasySparkplugEdgeNode.EdgeNodeId" />
    [AllowNull, DisallowNull]
    public string EdgeNodeId
    {
        get => _edgeNodeId;
        set => _edgeNodeId = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.GroupId" />
    [AllowNull, DisallowNull]
    public string GroupId
    {
        get => _groupId;
        set => _groupId = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.PrimaryHostId" />
    [AllowNull, DisallowNull]
    public string PrimaryHostId
    {
        get => _primaryHostId;
        set => _primaryHostId = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.SystemConnectionParameters" />
    [AllowNull, DisallowNull]
    public SparkplugConnectionParameters SystemConnectionParameters
    {
        get => _systemConnectionParameters;
        set => _systemConnectionParameters = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.SystemDescriptor" />
    [AllowNull, DisallowNull]
    public SparkplugSystemDescriptor SystemDescriptor
    {
        get => _systemDescriptor;
        set => _systemDescriptor = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.PerformConnectSystem" />
    public void PerformConnectSystem()
    {
        InternalPerformConnectSystem();
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.PerformDisconnectSystem" />
    public void PerformDisconnectSystem()
    {
        InternalPerformDisconnectSystem();
    }
    #endregion

    #region IReadOnlyStartable interface

    /// <inheritdoc cref="IReadOnlyStartable.Start" />
    public void Start()
    {
        //. Note: No base class interface for obtaining the RW lock has been found, it is dependent on the implementation
        StartableReaderWriterLockSlim.EnterWriteLock();
        try
        {
            base.Start();
            if (AutoConnectSystem)
            {
                // The system is requested before the subscription arguments are built, because
                // ResolvedEdgeNodeId can depend on the system obtained here when EdgeNodeId is
                // empty.
                RequestSystemAndEdgeNodeProvider();
            }

            // Rebuilt on every start so they pick up the current descriptor, group and resolved
            // id; an empty device id marks the node itself.
            _commandMetricSubscriptionArguments =
                new EasySparkplugMetricSubscriptionArguments(SparkplugComponentTypes.EdgeNode,
                    SystemDescriptor, GroupId, ResolvedEdgeNodeId, string.Empty);
            _commandPayloadSubscriptionArguments =
                new EasySparkplugPayloadSubscriptionArguments(SparkplugComponentTypes.EdgeNode,
                    SystemDescriptor, GroupId, ResolvedEdgeNodeId, string.Empty);

            Devices.ForAll(device =>
            {
                var basicDevice = device.BasicDevice;
                // Devices are wired to this node before their own Start, which reads BasicEdgeNode
                // and copies its provider.
                basicDevice.BasicEdgeNode = this;
                basicDevice.EdgeNode = EdgeNode;
                basicDevice.ParentBasicProducer = this;
                basicDevice.Start();
            });

            // The provider is started last: its connection callbacks come on another thread and
            // need the subscription arguments and the started devices.
            if (AutoConnectSystem)
            {
                EdgeNodeProvider!.Start();
            }
        }
        finally
        {
            StartableReaderWriterLockSlim.ExitWriteLock();
        }
    }

    /// <inheritdoc cref="IReadOnlyStartable.Stop" />
    public void Stop()
    {
        //. Note: No base class interface for obtaining the RW lock has been found, it is dependent on the implementation
        StartableReaderWriterLockSlim.EnterWriteLock();
        try
        {
            // Devices are stopped first, while the provider still exists, and the system is
            // released afterwards; devices are detached only once the system is released, because
            // its disconnection still reaches their data sources. A manually connected system that
            // is still there detaches them when PerformDisconnectSystem releases it.
            Devices.ForAll(device => device.BasicDevice.Stop());

            if (AutoConnectSystem)
            {
                InternalPerformDisconnectSystem();
            }

            if (EdgeNodeProvider is null)
            {
                DetachDevices();
            }

            base.Stop();
        }
        finally
        {
            StartableReaderWriterLockSlim.ExitWriteLock();
        }
    }

    #endregion

    /// <summary>
    /// A timestamp older than the last one seen is ignored as stale; a DateTime.MinValue timestamp
    /// always applies. The last timestamp is recorded with each payload that applies, so a MinValue
    /// payload resets the ordering, and a stale one does not lower it.
    /// </summary>
    public void OnApplicationStatePayload(bool online, DateTime timestamp)
    {
        if ((timestamp == DateTime.MinValue) || (timestamp >= _lastApplicationStateTimestamp))
        {
            ApplicationOnline = online;
            _lastApplicationStateTimestamp = timestamp;
        }
    }

    public void OnCommandMetric(SparkplugComponentTypes componentType, string deviceId, string metricName,
        SparkplugMetricData metricData)
    {
        // Commands for an unknown device id or component type are dropped without notification or
        // write.
        var producer = FindBasicProducer(componentType, deviceId);
        if (producer is null)
        {
            return;
        }

        // Notification is raised before the value is written, so listeners see the command before
        // the metric's write action runs. Like payload commands, it carries the target producer's
        // own subscription arguments.
        var eventArgs = new EasySparkplugMetricNotificationEventArgs(producer.CommandMetricSubscriptionArguments, componentType,
            SparkplugNotificationType.Command, SystemDescriptor, GroupId, ResolvedEdgeNodeId, deviceId, metricName,
            null, metricData);
        producer.RaiseMetricNotification(eventArgs);

        producer.WriteMetric(metricName, metricData);
    }

    public void OnCommandPayload(SparkplugComponentTypes componentType, string deviceId, SparkplugPayload payload)
    {
        var producer = FindBasicProducer(componentType, deviceId);
        if (producer is null)
        {
            return;
        }

        // Uses the target producer's own subscription arguments, so a device command reaches that
        // device's callback; "#" stands in as the metric name for a whole-payload command.
        var eventArgs = new EasySparkplugPayloadNotificationEventArgs(producer.CommandPayloadSubscriptionArguments,
            componentType, SparkplugNotificationType.Command, SystemDescriptor, GroupId, ResolvedEdgeNodeId, deviceId,
            "#", payload);
        producer.RaisePayloadNotification(eventArgs);
    }

    /// <inheritdoc cref="ISparkplugCallbacks.OnConnectedConditionChanged" />
    public override void OnConnectedConditionChanged(ConnectedCondition connectedCondition)
    {
        // The automaton is updated first so the event arguments carry statistics that include this
        // change.
        _connectedConditionStateAutomaton.ConnectedCondition = connectedCondition;

        var eventArgs = new SparkplugConnectionStateChangedEventArgs(connectedCondition,
            _connectedConditionStateAutomaton.Statistics, (_lastSystem?.ConnectionDescriptor ?? _systemDescriptor.ConnectionDescriptor).BrokerDescriptor);
        OnSystemConnectionStateChanged(eventArgs);

        base.OnConnectedConditionChanged(connectedCondition);

        Devices.ForAll(device => device.BasicDevice.OnConnectedConditionChanged(connectedCondition));
    }

    /// <inheritdoc cref="IEasySparkplugEdgeNode.PerformRebirth" />
    public void PerformRebirth()
    {
        // Serializes rebirths so two concurrent requests cannot interleave node and device births.
        lock (_serializePerformRebirth)
        {
            PauseSendingDataMessages();
            try
            {
                // The node birth goes out before device births, since device births belong to an
                // already born node.
                PublishNodeBirth(true);

                Devices.ForAll(device => device.BasicDevice.PublishDeviceBirth(true));
            }
            finally
            {
                ResumeSendingDataMessages();
            }
        }
    }

    protected override void OnApplicationOnlineChanged()
    {
        base.OnApplicationOnlineChanged();

        // With a primary host configured, the node is online only while that host is; without one,
        // online follows the broker connection instead.
        if (!string.IsNullOrEmpty(PrimaryHostId))
        {
            ProducerOnline = ApplicationOnline;
        }
    }

    protected override void OnProducerOnlineChanged()
    {
        if (ProducerOnline)
        {
            // The node birth is published before the base handler and before devices go online, so
            // device births follow it.
            PublishNodeBirth(false);
        }

        if (!ProducerOnline)
        {
            // Devices go offline before the node's death handling.
            Devices.ForAll(device => device.BasicDevice.ProducerOnline = false);

            if (string.IsNullOrEmpty(PrimaryHostId))
            {
                OnDeath();
            }
        }

        base.OnProducerOnlineChanged();

        if (ProducerOnline)
        {
            Devices.ForAll(device => device.BasicDevice.ProducerOnline = true);
        }

        // With a primary host, going offline restarts the provider so the node reconnects and is
        // reborn once the host returns. No restart runs while another thread stops the node.
        if (!string.IsNullOrEmpty(PrimaryHostId) && !ProducerOnline && StartableReaderWriterLockSlim.TryEnterReadLock(0))
        {
            try
            {
                EdgeNodeProvider?.Stop();
                OnDeath();
                EdgeNodeProvider?.Start();
                OnBirth();
            }
            finally
            {
                StartableReaderWriterLockSlim.ExitReadLock();
            }
        }
    }


    /// <inheritdoc cref="BasicSparkplugComponent.OnSystemConnectionStateChanged" />.
    protected override void OnSystemConnectionStateChanged(SparkplugConnectionStateChangedEventArgs e)
    {
        base.OnSystemConnectionStateChanged(e);

        Devices.ForAll(device => device.BasicDevice.RaiseSystemConnectionStateChanged(e));
        if (string.IsNullOrEmpty(PrimaryHostId))
        {
            // Without a primary host, being connected to the broker is the only condition for
            // being online.
            ProducerOnline = e.ConnectionState == ConnectionState.Connected;
        }
    }

    #region Private instance methods

    [NotNull]
    internal string ResolvedEdgeNodeId => !string.IsNullOrEmpty(EdgeNodeId) ? EdgeNodeId : AutoGeneratedEdgeNodeId;

    [NotNull]
    private string AutoGeneratedEdgeNodeId => _system?.AutoGeneratedEdgeNodeId ?? "";

    [CanBeNull]
    private BasicSparkplugProducer? FindBasicProducer(SparkplugComponentTypes componentType, [NotNull] string deviceId)
    {
        switch (componentType)
        {
            case SparkplugComponentTypes.EdgeNode:
                return this;
            case SparkplugComponentTypes.Device:
                // Device commands are routed by device id; an unknown id yields null.
                if (!Devices.TryGetValue(deviceId, out var device))
                {
                    return null;
                }

                return device.BasicDevice;
            default:
                return null;
        }
    }

    private void InternalPerformConnectSystem()
    {
        RequestSystemAndEdgeNodeProvider();
        // The devices publish through the node's provider, and already copied the earlier one
        // when they started.
        Devices.ForAll(device => device.BasicDevice.EdgeNodeProvider = EdgeNodeProvider);
        // A failed system lookup still leaves a provider set, so the non-null assertion holds
        // after the request.
        EdgeNodeProvider!.Start();
    }

    private void InternalPerformDisconnectSystem()
    {
        EdgeNodeProvider!.Stop();
        ReleaseSystemAndEdgeNodeProvider();
        Devices.ForAll(device => device.BasicDevice.EdgeNodeProvider = null);
        if (!IsStarted)
        {
            DetachDevices();
        }
    }

    private void DetachDevices()
    {
        Devices.ForAll(device =>
        {
            var basicDevice = device.BasicDevice;
            basicDevice.BasicEdgeNode = null;
            basicDevice.EdgeNode = null;
            basicDevice.ParentBasicProducer = null;
        });
    }

    private void NodeControlRebirthMetric_WriteValue(bool value)
    {
        // Writing false is a no-op; only true requests a rebirth.
        if (!value)
        {
            return;
        }

        PerformRebirth();
        //. PerformRebirth() also publishes the node birth, we don't need another one
    }

    private void PublishNodeBirth(bool isRebirth)
    {
        var payload = new SparkplugPayload(Metrics);
        PublishNodeBirthPayload(payload, isRebirth);
    }

    private void PublishNodeBirthPayload([NotNull] SparkplugPayload payload, bool isRebirth)
    {
        // The birth is filtered on this thread, so the identification mode is set here as for data.
        NetSparkplug.VersionBDynamicKnownMetricStorage.ThreadMetricIdentificationMode = MetricIdentificationMode;
        // A publish failure is reported but does not prevent the birth or rebirth notification.
        var exception = EdgeNodeProvider?.PublishNodeBirth(payload);
        if (exception != null)
        {
            OnPublishingError(exception);
        }

        if (isRebirth)
        {
            OnRebirth();
        }
        else
        {
            OnBirth();
        }
    }

    private void ReleaseSystemAndEdgeNodeProvider()
    {
        EdgeNodeProvider = null;
        _system = null;
    }

    private void RequestSystemAndEdgeNodeProvider()
    {
        EasySparkplugSystem system;
        try
        {
            system = Infrastructure.FindOrCreateSystem(_systemDescriptor);
        }
        catch (SparkplugException exception)
        {
            // A failing provider replaces the real one so Start, Stop and publishing keep working
            // and report the original inner exception.
            EdgeNodeProvider =
                new FailingSparkplugEdgeNodeProvider(GroupId, ResolvedEdgeNodeId, exception.InnerException!, this);
            return;
        }

        _system = system;
        // Kept beyond ReleaseSystemAndEdgeNodeProvider so connection-state events after disconnect
        // can still name the broker.
        _lastSystem = _system;
        EdgeNodeProvider =
            new Implementation.NetSparkplug.NetSparkplugEdgeNodeProvider(GroupId, ResolvedEdgeNodeId,
                system.SparkplugVersion, _serviceProvider, this)
            {
                ConnectionParameters = SystemConnectionParameters,
                SystemDescriptor = system.ToSystemDescriptor(),
                PrimaryHostId = PrimaryHostId
            };
    }

    #endregion

    #region Fields

    [CanBeNull]
    private EasySparkplugSystem? _lastSystem;

    [NotNull]
    private readonly IServiceProvider _serviceProvider;

    [NotNull]
    private readonly ConnectedConditionStateAutomaton _connectedConditionStateAutomaton =
        new(SystemTiming.Instance, DefaultSystemClock.Instance);

    [CanBeNull]
    private EasySparkplugSystem? _system;

    [NotNull]
    private string _edgeNodeId = DefaultEdgeNodeId;

    [NotNull]
    private string _groupId = DefaultGroupId;

    /// <summary>
    /// MinValue means no application state payload has been seen yet.
    /// </summary>
    private DateTime _lastApplicationStateTimestamp = DateTime.MinValue;

    [NotNull]
    private readonly object _serializePerformRebirth = new();

    [NotNull]
    private string _primaryHostId = DefaultPrimaryHostId;

    [NotNull]
    private SparkplugConnectionParameters _systemConnectionParameters = new();

    [NotNull]
    private SparkplugSystemDescriptor _systemDescriptor = DefaultSystemDescriptor;

    #endregion
}
