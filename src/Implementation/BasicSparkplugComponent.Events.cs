/*
 * Delivers a component's metric and payload notifications: each one goes first to the callback
 * held in its own subscription arguments, then to the component's public event, with the component
 * as sender; a missing handler is skipped.
 */
using System;
using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug.Implementation;

internal partial class BasicSparkplugComponent
{
    #region Protected Instance Methods

    protected void RaiseMetricNotification([CanBeNull] EasySparkplugMetricNotificationEventHandler? handler,
        [NotNull] EasySparkplugMetricNotificationEventArgs eventArgs)
    {
        handler?.Invoke(this, eventArgs);
    }

    protected void RaisePayloadNotification([CanBeNull] EasySparkplugPayloadNotificationEventHandler? handler,
        [NotNull] EasySparkplugPayloadNotificationEventArgs eventArgs)
    {
        handler?.Invoke(this, eventArgs);
    }
    #endregion

    #region Protected Class-Interface Event Raising Methods

    /// <summary>
    /// Virtual so that a device, after its own handlers run, can pass the same arguments on to its
    /// edge node.
    /// </summary>
    protected internal virtual void RaiseMetricNotification([NotNull] EasySparkplugMetricNotificationEventArgs eventArgs)
    {
        var arguments = eventArgs.Arguments;
        RaiseMetricNotification(arguments.Callback, eventArgs);
        RaiseMetricNotification(MetricNotification, eventArgs);
    }

    protected internal virtual void RaisePayloadNotification([NotNull] EasySparkplugPayloadNotificationEventArgs eventArgs)
    {
        var arguments = eventArgs.Arguments;
        RaisePayloadNotification(arguments.Callback, eventArgs);
        RaisePayloadNotification(PayloadNotification, eventArgs);
    }
    #endregion

    #region Event Handler Declarations

    /// <summary>
    /// The backing delegate field is marked non-serialized, so subscribers are not serialized with
    /// the component.
    /// </summary>
    [field: NonSerialized]
    public event EasySparkplugMetricNotificationEventHandler? MetricNotification;

    [field: NonSerialized]
    public event EasySparkplugPayloadNotificationEventHandler? PayloadNotification;
    #endregion
}
