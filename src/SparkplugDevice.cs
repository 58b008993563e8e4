/*
 * Wraps a Sparkplug device in a Widget component: properties, methods and enumeration forward to
 * an inner ISparkplugDevice, and each inner event subscribed in the constructor is raised again as
 * this wrapper's own event. The parameterless constructor builds a BasicSparkplugDevice around
 * this instance, uses it as the inner device, and then attaches one forwarding lambda per inner
 * event. Public methods check their arguments and state (started, frozen, lock count) before
 * forwarding, so misuse fails here rather than deeper in the inner device. Each re-raised event
 * runs its handlers one by one through the edge node's component callback, with this wrapper as
 * sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.OperationModel;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.BaseLib.Widgets;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Represents a Sparkplug device that publishes its metrics into a Sparkplug system.
/// </summary>
/// <remarks>
/// <para>
/// This component inherits from <see cref="BriviNex.BaseLib.Widgets.Widget"/>.
/// </para>
/// </remarks>

////////////////////////////////////////
[ExceptionContractAnnotation(true)]
public class SparkplugDevice : Widget, IEnumerable<SparkplugMetric>, ISparkplugDevice
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Constructs a new instance.
    /// </summary>

    ////////////////////////////////////////
    [ThrowsNothing]
    public SparkplugDevice()
    {
        // BasicDevice must be assigned before CreateInnerDevice runs, because that method returns
        // BasicDevice. In the other order InnerDevice would be null, and the first event
        // subscription below would throw a NullReferenceException.
        BasicDevice = new BasicSparkplugDevice(this);
        // InnerDevice is a get-only auto property, so this is the one place it can be set. All
        // later members read this same instance.
        InnerDevice = CreateInnerDevice();

        // Connect event bubbling
        InnerDevice.ApplicationOnlineChanged +=
            (sender, args) => OnApplicationOnlineChanged(args);
        // The args object is passed on unchanged, so the wrapper's handlers receive the same
        // instance the inner device raised the event with.
        InnerDevice.ConnectDataSource +=
            (sender, args) => OnConnectDataSource(args);
        InnerDevice.DataSourceConditionChanged +=
            (sender, args) => OnDataSourceConditionChanged(args);
        InnerDevice.DisconnectDataSource +=
            (sender, args) => OnDisconnectDataSource(args);
        // IsAliveChanged and IsFrozenChanged are declared by ISparkplugDevice itself. The other
        // events come from the narrower interfaces it extends. Each handler re-raises through an
        // On method, so subscribers see this wrapper as sender rather than the inner device.
        InnerDevice.IsAliveChanged +=
            (sender, args) => OnIsAliveChanged(args);
        InnerDevice.IsFrozenChanged +=
            (sender, args) => OnIsFrozenChanged(args);
        InnerDevice.MetricNotification +=
            (sender, args) => OnMetricNotification(args);
        InnerDevice.ProducerOnlineChanged +=
            (sender, args) => OnProducerOnlineChanged(args);
        InnerDevice.PayloadNotification +=
            (sender, args) => OnPayloadNotification(args);
        InnerDevice.Poll +=
            (sender, args) => OnPoll(args);
        InnerDevice.PublishingError +=
            (sender, args) => OnPublishingError(args);
        InnerDevice.Read +=
            (sender, args) => OnRead(args);
        InnerDevice.Starting +=
            (sender, args) => OnStarting(args);
        InnerDevice.Stopped +=
            (sender, args) => OnStopped(args);
        InnerDevice.SystemConnectionStateChanged +=
            (sender, args) => OnSystemConnectionStateChanged(args);
        InnerDevice.Write +=
            (sender, args) => OnWrite(args);
    }


    ////////////////////////////////////////
    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    ////////////////////////////////////////
    [Throws(typeof(ArgumentNullException))]
    public SparkplugDevice([NotNull] string deviceId)
        : this()
    {
        // this() has already run, so the inner device exists when the id is checked. The DeviceId
        // setter also rejects null on its own.
        Always.RequiresNotNull(deviceId, nameof(deviceId));

        // This goes through the DeviceId property setter, which stores the value on the inner
        // device rather than in a field of this class.
        DeviceId = deviceId;
    }


    ////////////////////////////////////////
    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    ////////////////////////////////////////
    [Throws(typeof(ArgumentNullException))]
    public SparkplugDevice([NotNull] string deviceId,
        [NotNull, ItemNotNull] IEnumerable<SparkplugMetric> metrics)
        : this()
    {
        // Both arguments are checked before anything is stored, so a null metrics argument throws
        // before the id is changed.
        Always.RequiresNotNull(deviceId, nameof(deviceId));
        Always.RequiresNotNull(metrics, nameof(metrics));

        DeviceId = deviceId;
        // Metrics is read from the inner device, so the added metrics are the ones that Add,
        // Metrics and GetEnumerator later reach.
        Metrics.AddRange(metrics);
    }



    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Overridden; returns this instance for the <see cref="ISparkplugDevice"/> service, and
    /// delegates other service requests to the inner device.
    /// </summary>

    ////////////////////////////////////////
    public override object GetService(Type serviceType)
    {
        // Null is rejected before the type comparison, so a null request throws
        // ArgumentNullException rather than reaching the inner device.
        Always.RequiresNotNull(serviceType, nameof(serviceType));

        // Answering with the wrapper keeps callers who ask for ISparkplugDevice on this object.
        // Events they subscribe to then report this object as sender, and their calls pass through
        // the checks in this class.
        if (serviceType == typeof(ISparkplugDevice))
            return this;

        // Every other service type is answered by the inner device, including types this wrapper
        // also implements, such as the enumerable interfaces.
        return InnerDevice.GetService(serviceType);
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Adds a Sparkplug metric to this device.
    /// </summary>
    /// <param name="metric">The Sparkplug metric to add.</param>

    ////////////////////////////////////////
    public void Add([NotNull] SparkplugMetric metric)
    {
        // A null metric throws here, so the shared metric collection is not asked to store it.
        Always.RequiresNotNull(metric, nameof(metric));

        // The metric goes into the collection exposed by Metrics, the same one GetEnumerator
        // walks.
        Metrics.Add(metric);
    }


#region 'DeviceId' property and related members

    ////////////////////////////////////////
    /// <summary>
    /// The default value of the <see cref="DeviceId"/> property.
    /// </summary>
    ////////////////////////////////////////
    public const string DefaultDeviceId = "easyDevice";

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets or sets the designated device id.
    /// </summary>
    /// <value>The designated device id.</value>

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 1, ShortName = "Device\nId")]
    [DefaultValue(DefaultDeviceId)]
    public string DeviceId
    {
        // The value is read from the inner device, and this class keeps no copy of it.
        [ThrowsNothing]
        get { return InnerDevice.DeviceId; }
        // Null is rejected before the value reaches the inner device, matching the
        // ArgumentNullException declared for the setter.
        [Throws(typeof(ArgumentNullException))]
        set { InnerDevice.DeviceId = Always.PassThroughNonNull(value, nameof(value)); }
    }

#endregion

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the underlying edge node.
    /// </summary>
    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public EasySparkplugEdgeNodeCore EdgeNode
    {
        // EdgeNode also serves as ComponentCallback, so every On method below depends on it to run
        // event handlers.
        get { return InnerDevice.EdgeNode; }
    }

    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the value of the <see cref="IsAlive"/> property has changed.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler IsAliveChanged;

    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public bool IsAlive
    {
        // The value is read from the inner device. Its changes arrive through the inner
        // IsAliveChanged event, which the constructor re-raises.
        get { return InnerDevice.IsAlive; }
    }


    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the value of the <see cref="IsFrozen"/> property has changed.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler IsFrozenChanged;

    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public bool IsFrozen
    {
        // The value is read from the inner device. Changes are reported through IsFrozenChanged,
        // which is bubbled up in the constructor.
        get { return InnerDevice.IsFrozen; }
    }

    ////////////////////////////////////////
    public void Freeze()
    {
        // Unlike Thaw, Freeze has no state check, so each call goes straight to the inner device.
        InnerDevice.Freeze();
    }

    ////////////////////////////////////////
    public void Thaw()
    {
        // Thawing a device that is not frozen is refused here with this message, before the inner
        // device is called.
        Always.RequiresState(IsFrozen, "Cannot thaw a Sparkplug device that is not frozen.");

        InnerDevice.Thaw();
    }

#region 'IsStarted' property and related members

    ////////////////////////////////////////
    /// <summary>
    /// Gets the value indicating whether the device is started.
    /// </summary>
    ////////////////////////////////////////
    [DefaultValue(false)]
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public bool IsStarted
    {
        // This is the inner device's own flag. PerformPolling and PublishDataPayload check it
        // before forwarding.
        get { return InnerDevice.IsStarted; }
    }

    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the component is starting.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler Starting;

    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the component has stopped.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler Stopped;

#endregion

#region 'ApplicationOnline' property and related members

    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the value of <see cref="ApplicationOnline"/> property has changed.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler ApplicationOnlineChanged;

    ////////////////////////////////////////
    /// <summary>
    /// The "application online" condition.
    /// </summary>
    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public bool ApplicationOnline
    {
        // The value is read from the inner device, and its changes are reported by
        // ApplicationOnlineChanged.
        get { return InnerDevice.ApplicationOnline; }
    }

    ////////////////////////////////////////
    [ThrowsNothing]
    [Display(AutoGenerateField = false)]
    public ConnectedCondition DataSourceCondition
    {
        // Changes to this condition reach subscribers through DataSourceConditionChanged,
        // re-raised from the inner device.
        get { return InnerDevice.DataSourceCondition; }
    }
#endregion

#region General properties and related members

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 11, ShortName = "Data Source\nConnection Mode")]
    public SparkplugDataSourceConnectionMode DataSourceConnectionMode
    {
        [ThrowsNothing]
        get { return InnerDevice.DataSourceConnectionMode; }
        // No enum check is made here, so validating the value is left to the inner device's
        // setter. The attribute declares InvalidEnumArgumentException for this setter.
        [Throws(typeof(InvalidEnumArgumentException))]
        set { InnerDevice.DataSourceConnectionMode = value; }
    }

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 41)]
    [ThrowsNothing]
    public SparkplugMetricCollection Metrics
    {
        // Add, the metrics constructor and GetEnumerator all go through this property, so they all
        // act on whatever collection the inner device returns.
        get { return InnerDevice.Metrics; }
    }


    ////////////////////////////////////////
    /// <summary>
    /// Occurs when the value of <see cref="ProducerOnline"/> property has changed.
    /// </summary>
    ////////////////////////////////////////
    public event EventHandler ProducerOnlineChanged;

    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public bool ProducerOnline
    {
        get { return InnerDevice.ProducerOnline; }
    }

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 21, ShortName = "Publish\nLast\nData\nOnly")]
    [DefaultValue(false)]
    public bool PublishLastDataOnly
    {
        get { return InnerDevice.PublishLastDataOnly; }
        // The flag is stored only on the inner device, and this setter applies no check.
        set { InnerDevice.PublishLastDataOnly = value; }
    }

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 51, ShortName = "Always\nInclude\nMetric\nName")]
    [ThrowsNothing]
    public SparkplugMetricIdentificationMode MetricIdentificationMode
    {
        get { return InnerDevice.MetricIdentificationMode; }
        // Any value is forwarded without a check here, although the getter and setter share the
        // ThrowsNothing attribute.
        set { InnerDevice.MetricIdentificationMode = value; }
    }

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 31, ShortName = "Report\nBy\nException")]
    [DefaultValue(false)]
    public bool ReportByException
    {
        get { return InnerDevice.ReportByException; }
        // The flag is stored only on the inner device, and this setter applies no check.
        set { InnerDevice.ReportByException = value; }
    }

    ////////////////////////////////////////
    /// <summary>
    /// The default value of the <see cref="PublishingInterval"/> property, in milliseconds.
    /// </summary>
    ////////////////////////////////////////
    public const int DefaultPublishingInterval = 1000;

    ////////////////////////////////////////
    [Display(AutoGenerateField = true, Order = 32, ShortName = "Polling\nInterval")]
    [DefaultValue(DefaultPublishingInterval)]
    [UnitOfMeasure("ms")]
    public int PublishingInterval
    {
        [ThrowsNothing]
        get { return InnerDevice.PublishingInterval; }
        [Throws(typeof(ArgumentOutOfRangeException))]
        set
        {
            // The interval, in milliseconds, is validated before it is forwarded, so a rejected
            // value leaves the inner device's interval unchanged. The default of 1000 is one
            // second.
            TimeoutUtilities.ValidateTimeout(value, nameof(value));

            InnerDevice.PublishingInterval = value;
        }
    }

    ////////////////////////////////////////
    [Display(AutoGenerateField = false)]
    [ThrowsNothing]
    public int PublishingLockCount
    {
        // UnlockPublishing is refused while this count is zero.
        get { return InnerDevice.PublishingLockCount; }
    }

#endregion

#region Data source related members

    ////////////////////////////////////////
    public event SparkplugProducerProcessedEventHandler ConnectDataSource;

    ////////////////////////////////////////
    public event ConnectedConditionChangedEventHandler DataSourceConditionChanged;

    ////////////////////////////////////////
    public event SparkplugProducerProcessedEventHandler DisconnectDataSource;

    ////////////////////////////////////////
    public void DataSourceConnectionFailure(
        Exception exception, int reconnectIntervalMilliseconds)
    {
        // Both arguments are checked before the failure is reported. An invalid reconnect interval
        // throws without the inner device being told of the failure.
        Always.RequiresNotNull(exception, nameof(exception));
        // The reconnect interval goes through the same timeout validation as the
        // PublishingInterval setter.
        TimeoutUtilities.ValidateTimeout(reconnectIntervalMilliseconds, nameof(reconnectIntervalMilliseconds));

        InnerDevice.DataSourceConnectionFailure(exception,
            reconnectIntervalMilliseconds);
    }

    ////////////////////////////////////////
    public void DataSourceConnectionSuccess()
    {
        // Success reports are forwarded with no state check.
        InnerDevice.DataSourceConnectionSuccess();
    }

    ////////////////////////////////////////
    public void DataSourceDisconnectionSuccess()
    {
        // Disconnection reports are forwarded with no state check, like the success report above.
        InnerDevice.DataSourceDisconnectionSuccess();
    }

#region 'Poll' event and related members

    ////////////////////////////////////////
    public event SparkplugProducerPollEventHandler Poll;

#endregion

#region 'PublishingError' event and related members

    ////////////////////////////////////////
    public event SparkplugProducerPublishingErrorEventHandler PublishingError;

#endregion

    ////////////////////////////////////////
    public void PerformPolling()
    {
        // Polling a device that is not started is refused before the inner device is reached.
        Always.RequiresState(IsStarted, "Cannot perform polling on a Sparkplug device that is not started.");

        InnerDevice.PerformPolling();
    }

    ////////////////////////////////////////
    public void PublishDataPayload(SparkplugPayload payload)
    {
        // The payload is checked before the started state. A null payload on a stopped device
        // therefore reports the null argument, not the state.
        Always.RequiresNotNull(payload, nameof(payload));
        Always.RequiresState(IsStarted, "Cannot publish data payload on a Sparkplug device that is not started.");

        InnerDevice.PublishDataPayload(payload);
    }

    #region SystemConnectionStateChanged

    /// <summary>
    /// Raised by OnSystemConnectionStateChanged, which runs each time the inner device raises its
    /// event of the same name.
    /// </summary>
    public event SparkplugConnectionStateChangedEventHandler SystemConnectionStateChanged;

    #endregion
#endregion

#region 'Read' event and the like

    ////////////////////////////////////////
    public event SparkplugMetricReadEventHandler Read;
#endregion

#region 'Write' event and the like

    ////////////////////////////////////////
    public event SparkplugMetricWriteEventHandler Write;
#endregion

    ////////////////////////////////////////
    public void LockPublishing()
    {
        // Lock calls are not limited here, and each one is forwarded to the inner device.
        InnerDevice.LockPublishing();
    }

    ////////////////////////////////////////
    public void UnlockPublishing()
    {
        // Refusing an unlock while the count is zero keeps this wrapper from asking the inner
        // device to unlock when it holds no lock.
        Always.RequiresState(PublishingLockCount > 0);

        InnerDevice.UnlockPublishing();
    }


#region 'MetricNotification' event and the like

    ////////////////////////////////////////
    public event EasySparkplugMetricNotificationEventHandler MetricNotification;
#endregion

#region 'PayloadNotification' event and the like

    ////////////////////////////////////////
    public event EasySparkplugPayloadNotificationEventHandler PayloadNotification;
#endregion

    ////////////////////////////////////////
    [ThrowsNothing]
    public IEnumerator<SparkplugMetric> GetEnumerator()
    {
        // Enumerating the device enumerates Metrics. Together with Add, implementing IEnumerable
        // lets a device be filled with a C# collection initializer.
        return Metrics.GetEnumerator();
    }


    ////////////////////////////////////////
    [ThrowsNothing]
    global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
    {
        // The non-generic enumerator simply reuses the generic one, so both walk the same metrics.
        return GetEnumerator();
    }


    ////////////////////////////////////////////////////////////////////////////////
    // The inner device - technical stuff.
    ////////////////////////////////////////////////////////////////////////////////

    ////////////////////////////////////////
    /// <summary>
    /// The basic Sparkplug device component; used internally.
    /// </summary>
    ////////////////////////////////////////
    [NotNull]
    [ThrowsNothing]
    internal BasicSparkplugDevice BasicDevice { get; }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="ApplicationOnlineChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    [ThrowsNothing]
    protected virtual void OnApplicationOnlineChanged([NotNull] EventArgs e)
    {
        // Each On method has this shape: check the args, then hand each subscribed handler to the
        // component callback separately, with this wrapper as sender.
        Always.RequiresNotNull(e, nameof(e));

        // InvokeAll passes each handler as a plain Delegate. The lambda casts it back to the
        // event's handler type before calling it.
        ApplicationOnlineChanged?.InvokeAll(delegate(Delegate handler)
        {
            // Because of the null-conditional call, handlers run only when EdgeNode yields a
            // callback. While it is null, this event reaches no handler.
            ComponentCallback?.CallbackAction(nameof(ApplicationOnlineChanged),
                () => ((EventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="ConnectDataSource"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnConnectDataSource([NotNull] SparkplugProducerProcessedEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // This event is dispatched with InvokeUntilHandled, which also receives e, unlike the
        // change notifications that use InvokeAll.
        ConnectDataSource?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
             ComponentCallback?.CallbackAction(nameof(ConnectDataSource),
                 () => ((SparkplugProducerProcessedEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="DataSourceConditionChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    [ThrowsNothing]
    protected virtual void OnDataSourceConditionChanged([NotNull] ConnectedConditionChangedEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // The condition change is a notification, so it uses InvokeAll like the other Changed
        // events.
        DataSourceConditionChanged?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(DataSourceConditionChanged),
                () => ((ConnectedConditionChangedEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="DisconnectDataSource"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnDisconnectDataSource([NotNull] SparkplugProducerProcessedEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Disconnect uses the same InvokeUntilHandled dispatch as ConnectDataSource and receives
        // its args type.
        DisconnectDataSource?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(DisconnectDataSource),
                () => ((SparkplugProducerProcessedEventHandler)handler)(this, e));
        });
    }



    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="IsAliveChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnIsAliveChanged([NotNull] EventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Subscribers see this wrapper as sender, not the inner device that first raised the
        // event.
        IsAliveChanged?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(IsAliveChanged),
                () => ((EventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="IsFrozenChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnIsFrozenChanged([NotNull] EventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // This is raised when the inner device reports a freeze state change, including the
        // changes that Freeze and Thaw on this wrapper cause.
        IsFrozenChanged?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(IsFrozenChanged),
                () => ((EventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="MetricNotification"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnMetricNotification([NotNull] EasySparkplugMetricNotificationEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Metric notifications go to every subscriber through InvokeAll.
        MetricNotification?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(MetricNotification),
                () => ((EasySparkplugMetricNotificationEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="ProducerOnlineChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    [ThrowsNothing]
    protected virtual void OnProducerOnlineChanged([NotNull] EventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Producer online changes use InvokeAll, so no handler's result changes which handlers
        // run.
        ProducerOnlineChanged?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(ProducerOnlineChanged),
                () => ((EventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="PayloadNotification"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnPayloadNotification([NotNull] EasySparkplugPayloadNotificationEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Payload notifications go to every subscriber through InvokeAll, each one wrapped by the
        // component callback.
        PayloadNotification?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(PayloadNotification),
                () => ((EasySparkplugPayloadNotificationEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="Poll"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnPoll([NotNull] SparkplugProducerPollEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Poll is dispatched with InvokeUntilHandled and receives e, like the other request-style
        // events Read, Write and the data source events.
        Poll?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(Poll),
                () => ((SparkplugProducerPollEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="PublishingError"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnPublishingError([NotNull] SparkplugProducerPublishingErrorEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Publishing errors use InvokeUntilHandled, so the args object is given to the dispatcher
        // as well as to each handler.
        PublishingError?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(PublishingError),
                () => ((SparkplugProducerPublishingErrorEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="Read"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnRead([NotNull] SparkplugMetricReadEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Read requests use InvokeUntilHandled, and each handler receives this wrapper and the
        // same args instance.
        Read?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(Read),
                () => ((SparkplugMetricReadEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="Starting"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnStarting([NotNull] EventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Starting uses InvokeAll, the same as Stopped below.
        Starting?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(Starting),
                () => ((EventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="Stopped"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnStopped([NotNull] EventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Stopped uses InvokeAll, so every subscriber is handed to the callback in turn.
        Stopped?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(Stopped),
                () => ((EventHandler)handler)(this, e));
        });
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="SystemConnectionStateChanged"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnSystemConnectionStateChanged([NotNull] SparkplugConnectionStateChangedEventArgs e)
    {
        // Unlike the other On methods, this one has no null check on e, so a null args object is
        // passed through to the handlers.
        SystemConnectionStateChanged?.InvokeAll(delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(SystemConnectionStateChanged),
                () => ((SparkplugConnectionStateChangedEventHandler)handler)(this, e));
        });
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the <see cref="Write"/> event.
    /// </summary>
    /// <param name="e">Event data.</param>
    ////////////////////////////////////////
    protected virtual void OnWrite([NotNull] SparkplugMetricWriteEventArgs e)
    {
        Always.RequiresNotNull(e, nameof(e));

        // Write requests use InvokeUntilHandled with the same args instance the inner device
        // raised.
        Write?.InvokeUntilHandled(e, delegate(Delegate handler)
        {
            ComponentCallback?.CallbackAction(nameof(Write),
                () => ((SparkplugMetricWriteEventHandler)handler)(this, e));
        });
    }


    ////////////////////////////////////////
    [CanBeNull]
    [ThrowsNothing]
    private IComponentCallback ComponentCallback
    {
        // EdgeNode converts implicitly to IComponentCallback, so the edge node type implements
        // that interface, and the event callbacks use the same object that EdgeNode exposes.
        get { return EdgeNode; }
    }


    ////////////////////////////////////////
    /// <summary>
    /// The inner (heart) of this composite component.
    /// </summary>
    ////////////////////////////////////////
    [NotNull]
    [ThrowsNothing]
    private ISparkplugDevice InnerDevice { get; }


    ////////////////////////////////////////
    [NotNull]
    [ThrowsNothing]
    private ISparkplugDevice CreateInnerDevice()
    {
        // This returns the already built BasicDevice rather than creating a new one, so
        // BasicDevice and InnerDevice are the same object. It must run only after BasicDevice has
        // been assigned.
        return BasicDevice;
    }
}

}
