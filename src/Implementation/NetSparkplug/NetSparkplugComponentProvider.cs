/*
 * Shared base for Sparkplug components built on the SparkplugNet SDK. It holds the connection
 * parameters, the system descriptor and the MQTT client configuration, and tracks connection state
 * in ConnectedCondition. SDK callbacks update that condition through the Process methods, and
 * derived classes observe each change by overriding OnConnectedConditionChanged. Start applies
 * custom broker properties, creates the record through the abstract CreateComponentRecord, hooks
 * its events, raises Starting and starts the SDK without waiting. Stop waits for that start, stops
 * the SDK only if it started, then unhooks and raises Stopped. The SDK wrappers call
 * ModifyMqttClientOptionsBuilder to set the keep-alive.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using MQTTnet;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.ComponentModel.Linking.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Security.Internal;
using BriviNex.BaseLib.Threading.Tasks.Extensions;
using BriviNex.BaseLib.Threading.Tasks.Extensions.Internal;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.MqttNet;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug;

internal abstract class NetSparkplugComponentProvider :
    ISparkplugComponentProvider
{
    #region Construction

    /// <summary>
    /// The component starts in the Down state, carrying the engine's not-connected exception, so a
    /// component that was never started reports that error. GetService returns null for a service
    /// that is not registered, so the certificate provider may end up null.
    /// </summary>
    protected NetSparkplugComponentProvider(SparkplugVersions sparkplugVersion,
        [NotNull] IServiceProvider serviceProvider)
    {
        Always.RequiresNotNull(serviceProvider, nameof(serviceProvider));

        ServiceProvider = serviceProvider;
        SparkplugVersion = sparkplugVersion;

        _connectedCondition = new ConnectedCondition(ConnectionState.Down,
            SparkplugEngine.CreateComponentNotConnectedException());

        MqttClientConfiguration.CertificateSecurityProvider =
            ServiceProvider.GetService<ICertificateSecurityProvider>();
    }

    #endregion


    #region Public Properties

    [NotNull]
    public SparkplugConnectionParameters ConnectionParameters
    {
        get { return _connectionParameters; }
        set { _connectionParameters = Check.PassThroughNonNull(value, nameof(value)); }
    }

    [NotNull]
    public SparkplugSystemDescriptor SystemDescriptor
    {
        get { return _systemDescriptor; }
        set { _systemDescriptor = Check.PassThroughNonNull(value, nameof(value)); }
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Returns the current condition only when IsSteady reports its state as steady. While a
    /// transition is in progress the caller gets null.
    /// </summary>
    public ConnectedCondition GetSteadyConnectedCondition()
    {
        ConnectedCondition connectedCondition = ConnectedCondition;
        if (!connectedCondition.ConnectionState.IsSteady())
        {
            return null;
        }

        return connectedCondition;
    }

    public MqttClientOptionsBuilder ModifyMqttClientOptionsBuilder([NotNull] MqttClientOptionsBuilder mqttClientOptionsBuilder)
    {
        // The setting is in milliseconds, and the debug variant is chosen whenever a debugger is
        // attached to the process.
        int keepAliveIntervalMilliseconds = Debugger.IsAttached
            ? ConnectionParameters.MqttKeepAliveIntervalDebug
            : ConnectionParameters.MqttKeepAliveInterval;
        // A value of -1 gives a zero period, which in MQTT turns keep-alive off, and 0 gives one
        // second. Any other value is rounded up to whole seconds by integer division: 1500 gives
        // (1500 + 999) / 1000 = 2 s, and 1000 gives 1999 / 1000 = 1 s.
        TimeSpan keepAlivePeriod = keepAliveIntervalMilliseconds switch
        {
            -1 => TimeSpan.Zero,
            0 => TimeSpan.FromSeconds(1),
            _ => TimeSpan.FromSeconds((keepAliveIntervalMilliseconds + 999) / 1000)
        };
        return mqttClientOptionsBuilder.WithKeepAlivePeriod(keepAlivePeriod);
    }

    #endregion


    #region ISparkplugComponentProvider Members

    public void Start()
    {
        // IsStarted is set before anything can fail. Even a start that ends in a Down condition
        // counts as started until Stop clears it.
        IsStarted = true;

        SparkplugBrokerDescriptor brokerDescriptor = SystemDescriptor.ConnectionDescriptor.BrokerDescriptor;
        // Custom broker properties are copied onto MqttClientConfiguration before any record
        // exists. A non-null result means failure. The class's full name followed by a dot is
        // passed as the prefix argument.
        Exception startException = ArgumentLinkingUtilities.TrySetElementsFromPropertyValuePairs(MqttClientConfiguration,
            brokerDescriptor.CustomPropertyValueDictionary,
            $"{typeof(NetSparkplugComponentProvider).FullName}.");

        if (startException != null)
        {
            // No record is created on this path, so a later Stop only resets IsStarted.
            ConnectedCondition = new ConnectedCondition(ConnectionState.Down, startException, -1);
            return;
        }

        // The record is stored in the property before its events are hooked and before Starting is
        // raised, so Starting handlers already see it.
        NetSparkplugComponentRecord netSparkplugComponentRecord = CreateComponentRecord();
        NetSparkplugComponentRecord = netSparkplugComponentRecord;
        NetSparkplugComponentRecord.HookEvents();
        OnStarting();
        // Start returns without waiting. The continuation turns a fault into a Down condition and
        // rethrows, which leaves _startTask faulted so that Stop can tell the SDK start did not
        // succeed.
        _startTask = netSparkplugComponentRecord.StartAsync().ContinueWith(task =>
        {
            Exception exception = task.Exception?.InnerException;
            if (exception != null)
            {
                ConnectedCondition = new ConnectedCondition(ConnectionState.Down, exception, -1);
                throw exception;
            }
        });
    }

    public void Stop()
    {
        NetSparkplugComponentRecord netSparkplugComponentRecord = NetSparkplugComponentRecord;
        // There is no record if Start was never called, if it failed before creating one, or if
        // Stop already ran. Nothing else needs stopping in those cases.
        if (netSparkplugComponentRecord == null)
        {
            IsStarted = false;
            return;
        }

        // The SDK stop runs only when the start task finished without fault; the condition is set
        // to stopped first so the disconnection that follows is not reported as an error, and
        // while the component still counts as started, so the deaths it brings about (devices
        // going offline) are published before the SDK stop.
        bool sdkStarted = _startTask.TryWait() == null;
        if (sdkStarted)
        {
            ConnectedCondition = new ConnectedCondition(ConnectionState.Stopped, ConnectedCondition.Exception);
        }

        IsStarted = false;
        if (sdkStarted)
        {
            netSparkplugComponentRecord.StopAsync().SafeWait();
        }

        // Unhooking and the Stopped event run whether or not the SDK stop ran. Clearing the task
        // and the record lets Start run again.
        InternalStop(netSparkplugComponentRecord);
        _startTask = null;
        NetSparkplugComponentRecord = null;
    }

    public bool IsStarted { get; private set; }

    public event EventHandler Starting;

    public event EventHandler Stopped;

    #endregion


    #region Private and Protected Properties

    [NotNull]
    protected ConnectedCondition ConnectedCondition
    {
        get { return _connectedCondition; }
        private set
        {
            // The comparison uses ==, so assigning the same condition raises no notification. The
            // new value is stored before the override runs, so overrides read it from the property
            // and get the old one as the argument.
            if (value == _connectedCondition)
                return;
            ConnectedCondition oldValue = _connectedCondition;
            _connectedCondition = value;
            OnConnectedConditionChanged(oldValue);
        }
    }

    [CanBeNull]
    protected NetSparkplugComponentRecord NetSparkplugComponentRecord { get; private set; }

    /// <summary>
    /// Specification22 without Specification30 gives 22, and Specification30 gives 30 even when 22
    /// is also set. With neither flag, PayloadA without PayloadB gives 22, and every other
    /// combination, such as PayloadB alone, gives 30.
    /// </summary>
    protected SparkplugNet.Core.Enumerations.SparkplugSpecificationVersion SdkSparkplugSpecificationVersion
    {
        get
        {
            return
                SparkplugVersion.HasFlag(SparkplugVersions.Specification22) && !SparkplugVersion.HasFlag(SparkplugVersions.Specification30)
                    ? SparkplugNet.Core.Enumerations.SparkplugSpecificationVersion.Version22
                    : SparkplugVersion.HasFlag(SparkplugVersions.Specification30)
                        ? SparkplugNet.Core.Enumerations.SparkplugSpecificationVersion.Version30 
                        : SparkplugVersion.HasFlag(SparkplugVersions.PayloadA) && !SparkplugVersion.HasFlag(SparkplugVersions.PayloadB)
                            ? SparkplugNet.Core.Enumerations.SparkplugSpecificationVersion.Version22
                            : SparkplugNet.Core.Enumerations.SparkplugSpecificationVersion.Version30;
        }
    }

    [NotNull]
    [ThrowsNothing]
    protected IServiceProvider ServiceProvider { get; }

    protected SparkplugVersions SparkplugVersion { get; }

    #endregion


    #region Protected Methods

    /// <summary>
    /// Runs synchronously from the setter after each actual change, including changes made in the
    /// start continuation and in SDK callbacks.
    /// </summary>
    protected virtual void OnConnectedConditionChanged([NotNull] ConnectedCondition oldValue)
    {
        // None.
    }

    #endregion


    #region Internal Methods

    internal void ProcessConnectedCallback()
    {
        ConnectedCondition = new ConnectedCondition(ConnectionState.Up);
    }

    internal void ProcessConnectingCallback()
    {
        ConnectedCondition = new ConnectedCondition(ConnectionState.Connecting);
    }

    internal void ProcessDisconnectionCallback([NotNull] Exception connectionException)
    {
        // After Stop has set the condition to Stopped, a disconnection is reported as Down with no
        // exception and a zero reconnect interval. Otherwise it keeps the SDK exception and the
        // configured ReconnectInterval.
        bool isStopped = ConnectedCondition.ConnectionState == ConnectionState.Stopped;
        int reconnectInterval = isStopped ? 0 : ConnectionParameters.ReconnectInterval;
        Exception exception = isStopped ? null : connectionException;
        ConnectedCondition = new ConnectedCondition(ConnectionState.Down, exception, reconnectInterval);
    }

    #endregion


    #region Private Methods

    private void InternalStop([NotNull] NetSparkplugComponentRecord netSparkplugComponentRecord)
    {
        netSparkplugComponentRecord.UnhookEvents();
        OnStopped();
    }

    private void OnStarting()
    {
        Starting?.Invoke(this, EventArgs.Empty);
    }

    private void OnStopped()
    {
        Stopped?.Invoke(this, EventArgs.Empty);
    }

    #endregion


    #region Private and Protected Fields

    [NotNull]
    private ConnectedCondition _connectedCondition;

    /// <summary>
    /// These defaults keep the [NotNull] fields filled before the properties are set, and the
    /// setters reject null.
    /// </summary>
    [NotNull]
    private SparkplugConnectionParameters _connectionParameters = SparkplugConnectionParameters.Default;

    [NotNull]
    private SparkplugSystemDescriptor _systemDescriptor = SparkplugSystemDescriptor.Null;

    /// <summary>
    /// Assigned in the same Start call as the record and cleared together with it in Stop. It stays
    /// null when Start fails on the custom properties.
    /// </summary>
    [CanBeNull]
    private Task _startTask;
    #endregion


    #region Private and Protected Methods

    /// <summary>
    /// Called only when Start gets past the custom properties. Start stores the result and hooks
    /// its events.
    /// </summary>
    [NotNull]
    protected abstract NetSparkplugComponentRecord CreateComponentRecord();

    #endregion


    #region Public Properties

    /// <summary>
    /// The initializer runs before the constructor body, so the constructor can already set the
    /// certificate provider on this instance.
    /// </summary>
    [NotNull]
    public MqttClientConfiguration MqttClientConfiguration { get; } = new ();

    #endregion

}
