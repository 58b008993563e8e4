using System;
using System.ComponentModel;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.Implementation.NetSparkplug;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug.System
{

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Easy Sparkplug host application.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
[ExceptionContractAnnotation(true)]
public sealed class EasySparkplugHostApplication : Object2,
    ISparkplugApplicationProvider, ISparkplugComponentProvider, IReadOnlyStartable, IStartableEvents
{
    /// <summary>
    /// The default value for the <see cref="AutoStartStop"/> property.
    /// </summary>
    public const bool DefaultAutoStartStop = true;

    /// <summary>
    /// The default value for the <see cref="IsPrimary"/> property.
    /// </summary>
    public const bool DefaultIsPrimary = true;

    /// <summary>
    /// The default value for the <see cref="RequestRebirthOnDataWithoutBirth"/> property.
    /// </summary>
    public const bool DefaultRequestRebirthOnDataWithoutBirth = true;

    /// <summary>
    /// The default value for the <see cref="RebirthRequestTimeout"/> property.
    /// </summary>
    public const int DefaultRebirthRequestTimeout = 60000;

    ////////////////////////

    /// <summary>
    /// Auto start/stop state.
    /// </summary>
    [DefaultValue(DefaultAutoStartStop)]
    [ThrowsNothing]
    public bool AutoStartStop { get; set; } = DefaultAutoStartStop;

    #region Constructor

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Constructor that is internal only, so that library users cannot create an instance directly.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ThrowsNothing]
    internal EasySparkplugHostApplication([NotNull] string hostId, SparkplugVersions sparkplugVersion,
        [NotNull] IServiceProvider serviceProvider)
    {
        HostId = hostId;
        _serviceProvider = serviceProvider;
        // Must follow the _serviceProvider assignment, because CreateInnerApplicationProvider
        // reads that field and would otherwise pass null to the inner provider.
        _innerApplicationProvider = CreateInnerApplicationProvider(hostId, sparkplugVersion);
        // The inner provider's events are re-raised through OnStarting and OnStopped, so
        // subscribers see this object as the sender rather than the inner provider.
        _innerApplicationProvider.Starting += (sender, args) => OnStarting();
        _innerApplicationProvider.Stopped += (sender, args) => OnStopped();
    }

    #endregion

    #region Public Methods

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets a <see cref="string"/> that represents this object.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ThrowsNothing]
    public override string ToString()
    {
        // Example: "Host1, IsPrimary=True, AutoStartStop=True".
        return $"{HostId}, {nameof(IsPrimary)}={IsPrimary}, {nameof(AutoStartStop)}={AutoStartStop}";
    }

    #endregion

    #region Public Properties

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// <c>true</c> if the start is complete, <c>false</c> otherwise.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ThrowsNothing]
    public bool IsStarted => _innerApplicationProvider.IsStarted;

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// This event is raised just before the start has completed.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public event EventHandler Starting;

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// This event is raised right after the stop has completed.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public event EventHandler Stopped;

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Parameters required to establish the physical connection to the MQTT broker.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public SparkplugConnectionParameters ConnectionParameters
    {
        [ThrowsNothing]
        get => _innerApplicationProvider.ConnectionParameters;
        // A null value throws ArgumentNullException before anything is assigned, so the inner
        // provider keeps its previous parameters.
        [Throws(typeof(ArgumentNullException))]
        set => _innerApplicationProvider.ConnectionParameters =
            Always.PassThroughNonNull(value, nameof(value));
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// System descriptor.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public SparkplugSystemDescriptor SystemDescriptor
    {
        [ThrowsNothing]
        get => _innerApplicationProvider.SystemDescriptor;
        // As with ConnectionParameters, a null descriptor is rejected before assignment.
        [Throws(typeof(ArgumentNullException))]
        set => _innerApplicationProvider.SystemDescriptor = Check.PassThroughNonNull(value, nameof(value));
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Sparkplug Host ID.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ThrowsNothing]
    public string HostId { get; }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Determines whether this host application is the exclusive primary host application of the Sparkplug system.
    /// This means only one host application can be the primary application in the same Sparkplug system.
    /// </summary>
    /// <remarks>
    /// Different implementation engines use different ways to read and write this property
    /// as some engines do not allow changing this property after host application is created.
    /// It is recommended to use this property only for reading after the host application is created
    /// and not for changing it.
    /// </remarks>
    ////////////////////////////////////////////////////////////////////////////////
    [DefaultValue(DefaultIsPrimary)]
    [ThrowsNothing]
    public bool IsPrimary
    {
        // There is no local backing field; the value always comes from the inner provider, so it
        // reflects whatever that engine actually accepted.
        get => _innerApplicationProvider.IsPrimary;
        set => _innerApplicationProvider.IsPrimary = value;
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Timeout (in milliseconds) to wait for Birth message after sending a Rebirth request.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When a specific timeout elapses waiting for a Birth message, a rebirth request is sent automatically.
    /// See Sparkplug specification for more details.
    /// </para>
    /// <para>Non permitted values for this property are timeout values too long for the runtime environment.</para>
    /// </remarks>
    ////////////////////////////////////////////////////////////////////////////////
    public int RebirthRequestTimeout
    {
        [ThrowsNothing]
        get => _innerApplicationProvider.RebirthRequestTimeout;
        [Throws(typeof(ArgumentOutOfRangeException))]
        set
        {
            // Validated before it reaches the inner provider, so an out-of-range value throws
            // ArgumentOutOfRangeException and leaves the current timeout unchanged.
            TimeoutUtilities.ValidateTimeout(value, nameof(value));
            _innerApplicationProvider.RebirthRequestTimeout = value;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Flag to automatically request rebirth when data is received from an uninitialized node or device or when a device or node's bdSeq value is wrong.
    /// This should occur only under unusual situations as when edge nodes are not properly detecting adapter state as required and the status change.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [DefaultValue(DefaultRequestRebirthOnDataWithoutBirth)]
    [ThrowsNothing]
    public bool RequestRebirthOnDataWithoutBirth
    {
        // Forwarded straight to the inner provider, which performs the rebirth requests.
        get => _innerApplicationProvider.RequestRebirthOnDataWithoutBirth;
        set => _innerApplicationProvider.RequestRebirthOnDataWithoutBirth = value;
    }

    #endregion

    #region Private Methods

    [NotNull]
    [ThrowsNothing]
    private ISparkplugApplicationProvider CreateInnerApplicationProvider([NotNull] string hostId, SparkplugVersions sparkplugVersion)
    {
        // The inner provider is created as primary, which matches DefaultIsPrimary. Some engines
        // may not accept a later change; see the IsPrimary remarks.
        return new NetSparkplugApplicationProvider(hostId, sparkplugVersion, _serviceProvider) { IsPrimary = true };
    }

    #endregion

    #region Private Event Methods

    [ThrowsNothing]
    private void OnStarting()
    {
        // Null-conditional invoke, so raising with no subscribers does nothing.
        Starting?.Invoke(this, EventArgs.Empty);
    }

    [ThrowsNothing]
    private void OnStopped()
    {
        // Null-conditional invoke, so raising with no subscribers does nothing.
        Stopped?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Methods for Implementations (ISparkplugComponentProvider)

    [ThrowsNothing]
    ConnectedCondition ISparkplugComponentProvider.GetSteadyConnectedCondition()
    {
        // Explicit interface forwarding to the inner provider.
        return _innerApplicationProvider.GetSteadyConnectedCondition();
    }

    #endregion

    #region Methods for Implementations (ISparkplugApplicationProvider)

    [ThrowsNothing]
    bool ISparkplugApplicationProvider.LockStart()
    {
        // The inner lock is always taken first, whether or not auto start/stop is on, so each call
        // stays paired with the inner UnlockStart in UnlockStart.
        var result = _innerApplicationProvider.LockStart();
        if (AutoStartStop)
        {
            // The count changes only while AutoStartStop is true, so it tracks just the
            // lock/unlock pairs made in that mode.
            _startLockCount++;
            // Only the first lock starts the application. The IsStarted check keeps Start from
            // throwing its InvalidOperationException when the application was already started by
            // hand. Example: three subscribers lock, the count goes 1, 2, 3, and only the first
            // call starts it.
            if (_startLockCount == 1 && !IsStarted)
            {
                Start();
                // Returns true when this call performed the start, whatever the inner lock
                // returned.
                return true;
            }
        }

        return result;
    }

    [Throws(typeof(ArgumentNullException))]
    public Exception PublishPayload(SparkplugPayloadPublicationArguments payloadPublicationArguments)
    {
        // Rejects null here with ArgumentNullException. Other failures come back as the returned
        // Exception rather than being thrown.
        Always.RequiresNotNull(payloadPublicationArguments, nameof(payloadPublicationArguments));

        return _innerApplicationProvider.PublishPayload(payloadPublicationArguments);
    }

    [Throws(typeof(InvalidOperationException))]
    public void Start()
    {
        // Start and Stop require the opposite state and throw otherwise. Automatic start/stop
        // checks IsStarted before calling them.
        Always.RequiresState(!IsStarted, "Cannot start a Sparkplug host application that is already started.");

        _innerApplicationProvider.Start();
    }

    [Throws(typeof(InvalidOperationException))]
    public void Stop()
    {
        Always.RequiresState(IsStarted, "Cannot stop a Sparkplug host application that is not started.");

        _innerApplicationProvider.Stop();
    }

    [ThrowsNothing]
    void ISparkplugApplicationProvider.SubscribeMetric(ISparkplugApplicationMetricCallbacks applicationMetricCallbacks,
        SparkplugMetricSubscriptionArguments metricSubscriptionArguments)
    {
        // Subscriptions are forwarded unchanged. Subscribing does not take a start lock; starting
        // is driven only by LockStart.
        _innerApplicationProvider.SubscribeMetric(applicationMetricCallbacks, metricSubscriptionArguments);
    }

    [ThrowsNothing]
    void ISparkplugApplicationProvider.SubscribePayload(ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks,
        SparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
    {
        // Forwarded unchanged, like SubscribeMetric.
        _innerApplicationProvider.SubscribePayload(applicationPayloadCallbacks, payloadSubscriptionArguments);
    }

    [ThrowsNothing]
    bool ISparkplugApplicationProvider.UnlockStart()
    {
        var stopped = false;
        if (AutoStartStop)
        {
            // Mirrors the increment in LockStart. Once the count is back to 0, the last holder has
            // left.
            _startLockCount--;
            // The IsStarted check keeps Stop from throwing when the application was already
            // stopped by hand.
            if (_startLockCount == 0 && IsStarted)
            {
                // Stops before the inner lock is released, so the stop happens while the inner
                // provider still counts this lock.
                Stop();
                stopped = true;
            }
        }

        // The inner unlock runs even when a stop happened; it sits on the left of the || so it is
        // never short-circuited away. The result is true if either the inner provider or this call
        // stopped.
        return _innerApplicationProvider.UnlockStart() || stopped;
    }

    [ThrowsNothing]
    void ISparkplugApplicationProvider.UnsubscribeMetric(ISparkplugApplicationMetricCallbacks applicationMetricCallbacks)
    {
        // Unsubscribing does not release a start lock; stopping is driven only by UnlockStart.
        _innerApplicationProvider.UnsubscribeMetric(applicationMetricCallbacks);
    }

    [ThrowsNothing]
    void ISparkplugApplicationProvider.UnsubscribePayload(ISparkplugApplicationPayloadCallbacks applicationPayloadCallbacks)
    {
        // Forwarded unchanged, like UnsubscribeMetric.
        _innerApplicationProvider.UnsubscribePayload(applicationPayloadCallbacks);
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Every public state, property and operation is delegated to this provider. This class adds
    /// only argument checks and automatic start/stop.
    /// </summary>
    [NotNull] private readonly ISparkplugApplicationProvider _innerApplicationProvider;
    [NotNull] private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Number of outstanding LockStart calls made while AutoStartStop was true. 0 means no holders.
    /// </summary>
    private int _startLockCount;

    #endregion
}

}
