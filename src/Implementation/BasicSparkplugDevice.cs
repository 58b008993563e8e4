using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug.Implementation;

/// <summary>
/// Basic component implementing the EasySparkplug device functionality.
/// </summary>
internal class BasicSparkplugDevice : BasicSparkplugProducer, ISparkplugDevice
{
    /// <summary>
    /// Default value for the <see cref="DeviceId"/> property.
    /// </summary>
    public const string DefaultDeviceId = "easyDevice";

    /// <summary>
    /// Initializes a new instance of the <see cref="BasicSparkplugDevice"/> class.
    /// </summary>
    /// <param name="device">The device this basic component belongs to.</param>
    public BasicSparkplugDevice([NotNull] SparkplugDevice device)
    {
        Device = device;
    }

    /// <summary>
    /// The parent basic edge node.
    /// </summary>
    [CanBeNull]
    public BasicEasySparkplugEdgeNode? BasicEdgeNode { get; set; }

    /// <summary>
    /// Occurs when the value of the <see cref="IsAlive" /> property changes.
    /// </summary>
    public event EventHandler? IsAliveChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="IsFrozen" /> property changes.
    /// </summary>
    public event EventHandler? IsFrozenChanged;

    /// <summary>
    /// Returns a string representation of this instance.
    /// </summary>
    public override string ToString()
    {
        // Node parts print empty while the device is detached from an edge node.
        return $"Device({EdgeNode?.GroupId}, {BasicEdgeNode?.ResolvedEdgeNodeId}, {DeviceId})";
    }

    protected override void OnDataSourceConnected()
    {
        UpdateIsAlive();
        base.OnDataSourceConnected();
    }

    protected override void OnDataSourceDisconnecting()
    {
        UpdateIsAlive();
        base.OnDataSourceDisconnecting();
    }

    /// <summary>
    /// Raises the <see cref="IsAliveChanged" /> event.
    /// </summary>
    protected virtual void OnIsAliveChanged()
    {
        IsAliveChanged?.Invoke(this, EventArgs.Empty);
        if (IsAlive)
        {
            // Becoming alive publishes a device birth and losing it a device death, so births and
            // deaths follow IsAlive changes only.
            PublishDeviceBirth(false);
        }
        else
        {
            PublishDeviceDeath();
        }
    }

    /// <summary>
    /// Raises the <see cref="IsFrozenChanged" /> event.
    /// </summary>
    protected virtual void OnIsFrozenChanged()
    {
        IsFrozenChanged?.Invoke(this, EventArgs.Empty);
        UpdateIsAlive();
    }

    /// <summary>
    /// A device's birth and death follow <see cref="IsAlive" />.
    /// </summary>
    protected override bool IsBorn => IsAlive;

    protected override void OnProducerOnlineChanged()
    {
        // The base handler runs first so ProducerOnline is current when liveness is recomputed.
        base.OnProducerOnlineChanged();
        UpdateIsAlive();
    }

    #region ISparkplugDevice interface

    /// <inheritdoc cref="ISparkplugDevice.CommandMetricSubscriptionArguments" />
    public override EasySparkplugMetricSubscriptionArguments CommandMetricSubscriptionArguments =>
        _commandMetricSubscriptionArguments;

    /// <inheritdoc cref="ISparkplugDevice.CommandPayloadSubscriptionArguments" />
    public override EasySparkplugPayloadSubscriptionArguments CommandPayloadSubscriptionArguments =>
        _commandPayloadSubscriptionArguments;

    /// <inheritdoc cref="ISparkplugDevice.DeviceId" />
    [AllowNull, DisallowNull]
    public string DeviceId
    {
        get => _deviceId;
        set => _deviceId = Check.PassThroughNonNull(value);
    }

    /// <inheritdoc cref="ISparkplugDevice.IsAlive" />
    public bool IsAlive
    {
        get => _isAlive;
        private set
        {
            if (value == _isAlive)
            {
                return;
            }

            _isAlive = value;
            OnIsAliveChanged();
        }
    }

    /// <inheritdoc cref="ISparkplugDevice.IsFrozen" />
    public bool IsFrozen
    {
        get => _isFrozen;
        private set
        {
            if (value == _isFrozen)
            {
                return;
            }

            _isFrozen = value;
            OnIsFrozenChanged();
        }
    }

    #endregion

    #region ISparkplugDevice methods

    /// <inheritdoc cref="ISparkplugDevice.EdgeNode" />
    public new EasySparkplugEdgeNodeCore? EdgeNode
    {
        get => base.EdgeNode;
        internal set => base.EdgeNode = value;
    }

    /// <inheritdoc cref="ISparkplugDevice.Freeze" />
    public void Freeze()
    {
        _freezeCount++;
        // Freezes nest: only the first Freeze sets IsFrozen, and only the matching last Thaw
        // clears it.
        if (_freezeCount == 1)
        {
            IsFrozen = true;
        }
    }

    /// <inheritdoc cref="ISparkplugDevice.Thaw" />
    public void Thaw()
    {
        // Calls must pair with Freeze; an extra Thaw makes the count negative and later freezes
        // will not reach 1.
        _freezeCount -= 1;
        if (_freezeCount == 0)
        {
            IsFrozen = false;
        }
    }

    internal bool PropagateMetricNotification => true;

    internal bool PropagatePayloadNotification => true;

    internal void PublishDeviceBirth(bool isRebirth)
    {
        var payload = new SparkplugPayload(Metrics);

        PublishDeviceBirthPayload(payload, isRebirth);
    }

    internal void RaiseSystemConnectionStateChanged([NotNull] SparkplugConnectionStateChangedEventArgs e)
    {
        OnSystemConnectionStateChanged(e);
    }

    #region IStartable methods

    internal void Start()
    {
        //. Note: No base class interface for obtaining the RW lock has been found, it is dependent on the implementation
        StartableReaderWriterLockSlim.EnterWriteLock();
        try
        {
            // Requires BasicEdgeNode to be set; the edge node assigns it before calling Start.
            _commandMetricSubscriptionArguments =
                new EasySparkplugMetricSubscriptionArguments(SparkplugComponentTypes.Device,
                    BasicEdgeNode!.SystemDescriptor, BasicEdgeNode!.GroupId, BasicEdgeNode!.ResolvedEdgeNodeId,
                    DeviceId);
            _commandPayloadSubscriptionArguments =
                new EasySparkplugPayloadSubscriptionArguments(SparkplugComponentTypes.Device,
                    BasicEdgeNode!.SystemDescriptor, BasicEdgeNode!.GroupId, BasicEdgeNode!.ResolvedEdgeNodeId,
                    DeviceId);
            // The device publishes through the edge node's provider rather than owning one.
            EdgeNodeProvider = BasicEdgeNode!.EdgeNodeProvider;

            base.Start();
        }
        finally
        {
            StartableReaderWriterLockSlim.ExitWriteLock();
        }
    }

    internal void Stop()
    {
        //. Note: No base class interface for obtaining the RW lock has been found, it is dependent on the implementation
        StartableReaderWriterLockSlim.EnterWriteLock();
        try
        {
            base.Stop();
            // A stopped device is not alive, whatever its data source connection mode.
            UpdateIsAlive();
            // The provider is dropped after the base stop so stopping can still use it.
            EdgeNodeProvider = null;
        }
        finally
        {
            StartableReaderWriterLockSlim.ExitWriteLock();
        }
    }
    #endregion
    #endregion

    #region Protected Instance Event-Raising Methods

    #region Protected Class-Interface Event Raising Methods

    protected internal override void RaiseMetricNotification(EasySparkplugMetricNotificationEventArgs eventArgs)
    {
        // Device listeners are notified first, then the same arguments go to the parent edge
        // node's listeners.
        base.RaiseMetricNotification(eventArgs);
        if (PropagateMetricNotification)
        {
            BasicEdgeNode?.RaiseMetricNotification(eventArgs);
        }
    }

    protected internal override void RaisePayloadNotification(EasySparkplugPayloadNotificationEventArgs eventArgs)
    {
        base.RaisePayloadNotification(eventArgs);
        if (PropagatePayloadNotification)
        {
            BasicEdgeNode?.RaisePayloadNotification(eventArgs);
        }
    }
    #endregion
    #endregion

    #region Private Instance Methods

    private void UpdateIsAlive()
    {
        // A device is alive only when it is started, its node is online, its data source is
        // connected and it is not frozen; any one failing produces a device death.
        IsAlive = IsStarted && ProducerOnline && DataSourceCondition.ConnectionState == ConnectionState.Connected && !IsFrozen;
    }
    #endregion

    #region Private Instance Fields

    [NotNull]
    private EasySparkplugMetricSubscriptionArguments _commandMetricSubscriptionArguments = new();

    [NotNull]
    private EasySparkplugPayloadSubscriptionArguments _commandPayloadSubscriptionArguments = new();

    [NotNull]
    private string _deviceId = DefaultDeviceId;

    private int _freezeCount;
    private bool _isAlive;
    private bool _isFrozen;
    #endregion
}
