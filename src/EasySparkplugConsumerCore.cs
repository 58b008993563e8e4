using System;
using System.ComponentModel;
using System.Diagnostics;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Widgets;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
#if (!UA_AS_CLIENT || !UA_CLIENT_PSEUDO_COMPILATION) && !WORKAROUND_COMPILE_ERROR


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Core implementation of the <see cref="EasySparkplugConsumer" /> component.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ExceptionContractAnnotation(true)]
    public class EasySparkplugConsumerCore: NotifyingWidget, IEasySparkplugConsumer
    {
        #region Construction

        [ThrowsNothing]
        private void Construct()
        {
            InnerConsumer = new Implementation.BasicEasySparkplugConsumer();
            InnerConsumer.MetricNotification +=
                (sender, args) => OnMetricNotification(args);
            InnerConsumer.PayloadNotification +=
                (sender, args) => OnPayloadNotification(args);
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>EasySparkplugConsumer</b> class, with default state.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public EasySparkplugConsumerCore()
        {
            Construct();
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>EasySparkplugConsumer</b> class, initializes its properties
        /// to default values, and associates it with the specified container.
        /// </summary>
        /// <param name="container">Container to associate the new component with.</param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public EasySparkplugConsumerCore([NotNull] IContainer container)
        {
            Always.RequiresNotNull(container, nameof(container));

            Construct();

            container.Add(this);
        }

        #endregion

        #region Private fields

        [NotNull]
        private IEasySparkplugConsumer InnerConsumer { get; set; }

        [NotNull]
        private SparkplugHostDescriptor _implicitHostDescriptor = DefaultImplicitHostDescriptor;
        #endregion


        #region Properties

        //==============================================================================
        /// <summary>
        /// Default implicit host descriptor.
        /// </summary>
        //==============================================================================
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1065:Do not raise exceptions in unexpected locations", Justification = "Deferred static initialization")]
        [NotNull]
        [ThrowsNothing]
        public static SparkplugHostDescriptor DefaultImplicitHostDescriptor =>
            new SparkplugHostDescriptor
            {
                ConnectionDescriptor = SparkplugBrokerDescriptor.Local
            };


        //==============================================================================
        /// <summary>
        /// <b>ImplicitHostDescriptor</b> property.
        /// </summary>
        //==============================================================================
        #region ImplicitHostDescriptor property declaration

        [NotNull]
        public SparkplugHostDescriptor ImplicitHostDescriptor
        {
            [ThrowsNothing]
            get { return _implicitHostDescriptor; }
            [Throws(typeof(ArgumentNullException))]
            set { _implicitHostDescriptor = Always.PassThroughNonNull(value, nameof(value)); }
        }
        #endregion
        #endregion

        #region IDisposable implementation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _disposed;


        //==============================================================================
        /// <summary>
        /// Releases the unmanaged resources used by the component
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        //==============================================================================
        [ThrowsNothing]
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    InnerConsumer.Dispose();
                }

                _disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IServiceProvider implementation

        //==============================================================================
        /// <summary>
        /// Gets the implementation of the service provider specified by the service type.
        /// </summary>
        /// <param name="serviceType">
        /// An object that specifies the type of service object to get.
        /// </param>
        /// <returns>
        /// A service object of type <paramref name="serviceType" />.-or- null
        /// if there is no service object of type <paramref name="serviceType" />.
        /// </returns>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public override object GetService(Type serviceType)
        {
            Always.RequiresNotNull(serviceType, nameof(serviceType));

            if (serviceType == typeof(IEasySparkplugConsumer))
                return this;
            return InnerConsumer.GetService(serviceType);
        }
        #endregion

        #region Methods

        //==============================================================================
        /// <summary>
        /// Publishes the Sparkplug payload, as specified by the arguments.
        /// </summary>
        /// <param name="payloadPublicationArguments">
        /// Arguments of the publication.
        /// </param>
        //==============================================================================
        public void PublishPayload(SparkplugPayloadPublicationArguments payloadPublicationArguments)
        {
            Always.RequiresNotNull(payloadPublicationArguments, nameof(payloadPublicationArguments));

            // Apply the implicit host descriptor
            if (payloadPublicationArguments.HostDescriptor.IsNull)
                payloadPublicationArguments = new SparkplugPayloadPublicationArguments(payloadPublicationArguments)
                    {HostDescriptor = ImplicitHostDescriptor};

            InnerConsumer.PublishPayload(payloadPublicationArguments);
        }


        //==============================================================================
        /// <summary>
        /// Subscribes to the metric, as specified by the arguments.
        /// </summary>
        /// <param name="metricSubscriptionArguments">
        /// Arguments of the subscription.
        /// </param>
        /// <returns>
        /// Metric subscription handle.
        /// This is an identifier used to unsubscribe the subscription.
        /// Different subscriptions have different handles.
        /// </returns>
        //==============================================================================
        public int SubscribeMetric(EasySparkplugMetricSubscriptionArguments metricSubscriptionArguments)
        {
            Always.RequiresNotNull(metricSubscriptionArguments, nameof(metricSubscriptionArguments));

            // Apply the implicit host descriptor
            if (metricSubscriptionArguments.HostDescriptor.IsNull)
                metricSubscriptionArguments = new EasySparkplugMetricSubscriptionArguments(metricSubscriptionArguments)
                    {HostDescriptor = ImplicitHostDescriptor};

            return InnerConsumer.SubscribeMetric(metricSubscriptionArguments);
        }


        //==============================================================================
        /// <summary>
        /// Subscribes to the Sparkplug payload, as specified by the arguments.
        /// </summary>
        /// <param name="payloadSubscriptionArguments">
        /// Arguments of the subscription.
        /// </param>
        /// <returns>
        /// Payload subscription handle.
        /// This is an identifier used to unsubscribe the subscription.
        /// Different subscriptions have different handles.
        /// </returns>
        //==============================================================================
        public int SubscribePayload(EasySparkplugPayloadSubscriptionArguments payloadSubscriptionArguments)
        {
            Always.RequiresNotNull(payloadSubscriptionArguments, nameof(payloadSubscriptionArguments));

            // Apply the implicit host descriptor
            if (payloadSubscriptionArguments.HostDescriptor.IsNull)
                payloadSubscriptionArguments = new EasySparkplugPayloadSubscriptionArguments(payloadSubscriptionArguments)
                    {HostDescriptor = ImplicitHostDescriptor};

            return InnerConsumer.SubscribePayload(payloadSubscriptionArguments);
        }


        //==============================================================================
        /// <summary>
        /// Unsubscribes all current metric subscriptions.
        /// </summary>
        //==============================================================================
        public void UnsubscribeAllMetrics()
        {
            InnerConsumer.UnsubscribeAllMetrics();
        }


        //==============================================================================
        /// <summary>
        /// Unsubscribes all current payload subscriptions.
        /// </summary>
        //==============================================================================
        public void UnsubscribeAllPayloads()
        {
            InnerConsumer.UnsubscribeAllPayloads();
        }


        //==============================================================================
        /// <summary>
        /// Unsubscribes the specified metric subscription.
        /// </summary>
        /// <param name="metricSubscriptionHandle">
        /// Metric subscription handle.
        /// This is an identifier to which the subscription was assigned
        /// when <see cref="SubscribeMetric"/> method was called.
        /// </param>
        //==============================================================================
        public void UnsubscribeMetric(int metricSubscriptionHandle)
        {
            InnerConsumer.UnsubscribeMetric(metricSubscriptionHandle);
        }


        //==============================================================================
        /// <summary>
        /// Unsubscribes the specified payload subscription.
        /// </summary>
        /// <param name="payloadSubscriptionHandle">
        /// Payload subscription handle.
        /// This is an identifier to which the subscription was assigned
        /// when <see cref="SubscribePayload"/> method was called.
        /// </param>
        //==============================================================================
        public void UnsubscribePayload(int payloadSubscriptionHandle)
        {
            InnerConsumer.UnsubscribePayload(payloadSubscriptionHandle);
        }
        #endregion

        #region Events

        //==============================================================================
        /// <summary>
        /// The <b>MetricNotification</b> event.
        /// </summary>
        //==============================================================================
        public event EasySparkplugMetricNotificationEventHandler MetricNotification;


        //==============================================================================
        /// <summary>
        /// The <b>PayloadNotification</b> event.
        /// </summary>
        //==============================================================================
        public event EasySparkplugPayloadNotificationEventHandler PayloadNotification;


        //==============================================================================
        /// <summary>
        /// Raises the <b>MetricNotification</b> event.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        //==============================================================================
        protected virtual void OnMetricNotification([NotNull] EasySparkplugMetricNotificationEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));

            MetricNotification?.Invoke(this, e);
        }


        //==============================================================================
        /// <summary>
        /// Raises the <b>PayloadNotification</b> event.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        //==============================================================================
        protected virtual void OnPayloadNotification([NotNull] EasySparkplugPayloadNotificationEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));

            PayloadNotification?.Invoke(this, e);
        }
        #endregion
    }
#endif
}
