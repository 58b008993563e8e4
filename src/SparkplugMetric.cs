using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Testing;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.BaseLib.Widgets;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Provides a Sparkplug metric.
    /// </summary>
    [ExceptionContractAnnotation(isContract: true)]
    public class SparkplugMetric : Widget, IReadOnlyStartable, ISparkplugMetricEvents, IStartableEvents
    {
        /// <summary>
        /// Constructs a new instance of <see cref="SparkplugMetric"/>.
        /// </summary>
        [ThrowsNothing]
        public SparkplugMetric()
            : this(DefaultName)
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="SparkplugMetric"/> as a copy of another metric.
        /// </summary>
        /// <param name="metric">Specifies the metric to copy.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="metric"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetric([NotNull] SparkplugMetric metric)
            : base(Always.PassThroughNonNull(metric, nameof(metric)))
        {
            // The copy takes only configuration and data. Device, EdgeNode, BasicProducer,
            // IsStarted and event subscriptions are not carried over, so a copy starts stopped and
            // detached until it is attached again.
            DataType = metric.DataType;
            IsReadable = metric.IsReadable;
            IsWritable = metric.IsWritable;
            // The field is assigned directly because the source Name already meets the non-null
            // rule.
            _name = metric.Name;
            PropagateRead = metric.PropagateRead;
            PropagateWrite = metric.PropagateWrite;
            // The fields are assigned directly, not through the ReadData and WriteData setters, so
            // building a copy never raises OnReadDataChanged and never reports data to a producer.
            // The clones keep the copy from holding the same data instances as the source.
            _readData = metric.ReadData.TypedClone();
            WritableTimestamp = metric.WritableTimestamp;
            _writeData = metric.WriteData.TypedClone();
            WriteLoopback = metric.WriteLoopback;
        }

        /// <summary>
        /// Constructs a new instance of <see cref="SparkplugMetric"/> with a given name.
        /// </summary>
        /// <param name="name">Specifies the name of the metric.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="name"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetric([NotNull] string name)
        {
            // Checked before assignment so that _name is never null; the Name getter depends on
            // this.
            Always.RequiresNotNull(name, nameof(name));
            _name = name;
        }

        // `IsReadable` ------------------------------

        /// <summary>Default value of the <see cref="IsReadable"/> property.</summary>
        public const bool DefaultIsReadable = true;

        /// <summary>
        /// Determines whether the metric data is readable.
        /// </summary>
        /// <value>Default value: <see cref="DefaultIsReadable"/>.</value>
        [Category("Access")]
        [DefaultValue(DefaultIsReadable)]
        [Description("Determines whether the metric data is readable.")]
        [Display(AutoGenerateField = true, Order = 12, ShortName = "Is\nReadable")]
        [DisplayName("Is Readable")]
        [PropertyBehavior(true)]
        [RefreshProperties(RefreshProperties.All)]
        [ThrowsNothing]
        public bool IsReadable { get; set; } = DefaultIsReadable;

        // `IsWritable` ------------------------------

        /// <summary>Default value of the <see cref="IsWritable"/> property.</summary>
        public const bool DefaultIsWritable = true;

        /// <summary>
        /// Determines whether the metric data is writable.
        /// </summary>
        /// <value>Default value: <see cref="DefaultIsWritable"/>.</value>
        [Category("Access")]
        [DefaultValue(DefaultIsWritable)]
        [Description("Determines whether the metric data is writable.")]
        [Display(AutoGenerateField = true, Order = 13, ShortName = "Is\nWritable")]
        [DisplayName("Is Writable")]
        [PropertyBehavior(true)]
        [RefreshProperties(RefreshProperties.All)]
        [ThrowsNothing]
        public bool IsWritable { get; set; } = DefaultIsWritable;

        // DataType ----------------------------------

        private SparkplugDataType _dataType = DefaultDataType;

        /// <summary>
        /// Specifies the Sparkplug data type of the metric value.
        /// </summary>
        /// <exception cref="InvalidEnumArgumentException">
        /// The value being set is not a valid value in its enumeration.
        /// </exception>
        /// <value>Default value: <see cref="DefaultDataType"/>.</value>
        /// <remarks>
        /// Note that you cannot publish individual metric data with <see cref="SparkplugDataType.Unknown"/>,
        /// or combine this with a <see cref="SparkplugMetricData.CollectionValue"/>.
        /// But, you can combine this with a <c>null</c> metric value, which will be published
        /// as a <c>null</c> metric pointer/alias.
        /// </remarks>
        [Category("Data Type")]
        [Description("Specifies the Sparkplug data type of the metric value.")]
        [DefaultValue(DefaultDataType)]
        [Display(AutoGenerateField = true, Order = 11, ShortName = "Data\nType")]
        [DisplayName("Data Type")]
        [PropertyBehavior(true)]
        public SparkplugDataType DataType
        {
            // The getter returns the stored value as is.
            [ThrowsNothing]
            get { return _dataType; }
            [Throws(typeof(InvalidEnumArgumentException))]
            set { _dataType = value; }
        }

        // DeclarationString -------------------------

        /// <summary>
        /// A concise textual representation of the metric.
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        [Display(AutoGenerateField = false)]
        [DisplayName("Declaration String")]
        public virtual string DeclarationString
        {
            [Pure, ThrowsNothing]
            get
            {
                // Example: a new metric with all defaults gives "easyMetric: Unknown (rw)".
                return $"{Name}: {DataType} ({AccessToString(IsReadable, IsWritable)})";
            }
        }

        // Device ------------------------------------

        /// <summary>
        /// The parent device, or <c>null</c> if this is an edge node metric.
        /// </summary>
        [CanBeNull]
        [Display(AutoGenerateField = false)]
        [ThrowsNothing]
        public SparkplugDevice Device { get; internal set; }

        // EdgeNode ----------------------------------

        /// <summary>
        /// The parent edge node.
        /// </summary>
        [CanBeNull]
        [Display(AutoGenerateField = false)]
        [ThrowsNothing]
        public EasySparkplugEdgeNodeCore EdgeNode { get; internal set; }

        // IsValid -----------------------------------

        /// <summary>
        /// Tells whether metric configuration is valid.
        /// </summary>
        [DefaultValue(false)]
        [Description("!!")]
        [Display(AutoGenerateField = true, Order = 14, ShortName = "Is\nValid")]
        [DisplayName("Is Valid")]
        [PropertyBehavior(true)]
        [ThrowsNothing]
        public bool IsValid
        {
            // Unknown is the default data type, so a newly built metric is invalid until DataType
            // is set.
            get { return DataType != SparkplugDataType.Unknown; }
        }

        // Name --------------------------------------

        [NotNull]
        private string _name;

        /// <summary>
        /// The name of this metric.
        /// </summary>
        /// <value>Default value: <see cref="DefaultName"/>.</value>
        [Category("\tGeneral")]
        [DefaultValue(DefaultName)]
        [Description("The name of this metric.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Display(AutoGenerateField = true, Order = 1)]
        [DisplayName("Name")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [PropertyBehavior(true)]
        [NotNull]
        public string Name
        {
            [ThrowsNothing]
            get { return _name; }
            [Throws(typeof(ArgumentNullException))]
            set { _name = Always.PassThroughNonNull(value, nameof(value)); }
        }

        // PropagateEvents ---------------------------

        /// <summary>Default value of the <see cref="PropagateRead"/> property.</summary>
        public const bool DefaultPropagateRead = true;

        /// <summary>
        /// Determines whether <see cref="Read">Read</see> events propagate to the parent node.
        /// </summary>
        /// <value>Default value: <see cref="DefaultPropagateRead"/>.</value>
        [Category("Behavior")]
        [DefaultValue(DefaultPropagateRead)]
        [Description("Determines whether Read events propagate to the parent node (defaults to True).")]
        [Display(AutoGenerateField = true, Order = 21, ShortName = "Propagate\nRead")]
        [DisplayName("Propagate Read")]
        [PropertyBehavior(true)]
        [ThrowsNothing]
        public bool PropagateRead { get; set; } = DefaultPropagateRead;

        /// <summary>Default value of the <see cref="PropagateWrite"/> property.</summary>
        public const bool DefaultPropagateWrite = true;

        /// <summary>
        /// Determines whether <see cref="Write">Write</see> events propagate to the parent node.
        /// </summary>
        /// <value>Default value: <see cref="DefaultPropagateWrite"/>.</value>
        [Category("Behavior")]
        [DefaultValue(DefaultPropagateWrite)]
        [Description("Determines whether Write events propagate to the parent node (defaults to True).")]
        [Display(AutoGenerateField = true, Order = 22, ShortName = "Propagate\nWrite")]
        [DisplayName("Propagate Write")]
        [PropertyBehavior(true)]
        [ThrowsNothing]
        public bool PropagateWrite { get; set; } = DefaultPropagateWrite;

        // ReadData ----------------------------------

        [NotNull]
        private SparkplugData _readData = new SparkplugData();

        /// <summary>
        /// The metric data (value, timestamp) used for publishing.
        /// </summary>
        [Category("Runtime")]
        [Description("The metric data (value, timestamp) used for publishing.")]
        [Display(AutoGenerateField = true, Order = 31)]
        [DisplayName("Read Data")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [NotNull]
        [PropertyBehavior(true)]
        public SparkplugData ReadData
        {
            [ThrowsNothing]
            get { return _readData; }
            [Throws(typeof(ArgumentException))]
            [Throws(typeof(ArgumentNullException))]
            set
            {
                Always.RequiresNotNull(value, nameof(value));
                // This is a reference comparison. Assigning the same instance again does nothing,
                // even if its contents were changed in place, so such a change is never reported.
                // Assign a new instance to get a report.
                if (value == _readData)
                    return;

                // The previous instance is passed to the callback so it can compare old and new
                // values.
                SparkplugData old = _readData;
                _readData = value;
                OnReadDataChanged(old);
            }
        }

        // WritableTimestamp -------------------------

        /// <summary>Default value of the <see cref="WritableTimestamp"/> property.</summary>
        public const bool DefaultWritableTimestamp = false;

        /// <summary>
        /// Determines whether the timestamp of the metric is writable.
        /// </summary>
        /// <value>Default value: <see cref="DefaultWritableTimestamp"/>.</value>
        [Category("Access")]
        [DefaultValue(DefaultWritableTimestamp)]
        [Description("Determines whether the timestamp of the metric is writable.")]
        [Display(AutoGenerateField = true, Order = 13, ShortName = "Writable\nTimestamp")]
        [DisplayName("Writable Timestamp")]
        [PropertyBehavior(true)]
        [RefreshProperties(RefreshProperties.All)]
        [ThrowsNothing]
        public bool WritableTimestamp { get; set; }

        // WriteData ---------------------------------

        [NotNull]
        private SparkplugData _writeData = new SparkplugData();

        /// <summary>
        /// The metric data (value, timestamp) modified by Sparkplug commands.
        /// </summary>
        [Category("Runtime")]
        [Description("The metric data (value, timestamp) modified by Sparkplug commands.")]
        [Display(AutoGenerateField = true, Order = 32)]
        [DisplayName("Write Data")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [NotNull]
        [PropertyBehavior(true)]
        public SparkplugData WriteData
        {
            [ThrowsNothing]
            get { return _writeData; }
            [Throws(typeof(ArgumentException))]
            [Throws(typeof(ArgumentNullException))]
            set
            {
                Always.RequiresNotNull(value, nameof(value));
                if (value == _writeData)
                    return;

                SparkplugData old = _writeData;
                _writeData = value;
                OnWriteDataChanged(old);
            }
        }

        // WriteLoopback -----------------------------

        /// <summary>Default value of the <see cref="WriteLoopback"/> property.</summary>
        public const bool DefaultWriteLoopback = true;

        /// <summary>
        /// Determines whether successfully written data will become the read data
        /// for subsequent operations.
        /// </summary>
        /// <value>Default value: <see cref="DefaultWriteLoopback"/>.</value>
        [Category("Behavior")]
        [DefaultValue(DefaultWriteLoopback)]
        [Description("Determines whether successfully written data will become the read data for subsequent operations.")]
        [Display(AutoGenerateField = true, Order = 15, ShortName = "Write\nLoopback")]
        [DisplayName("Write Loopback")]
        [PropertyBehavior(true)]
        [ThrowsNothing]
        public bool WriteLoopback { get; set; } = DefaultWriteLoopback;

        // Events and callback methods that can be overridden (or must be overridden, for events) -----------

        /// <summary>
        /// Occurs when the refreshed/polled data value, quality and timestamp
        /// is about to be obtained.
        /// </summary>
        public event SparkplugMetricReadEventHandler Read;

        /// <summary>
        /// Occurs when the data value is about to be changed.
        /// </summary>
        public event SparkplugMetricWriteEventHandler Write;

        /// <summary>
        /// Calls all invocation targets of the <see cref="Read"/> event.
        /// </summary>
        /// <param name="e">
        /// Specifies event arguments for the event.
        /// </param>
        /// <exception cref="ArgumentException">
        /// The <see cref="SparkplugMetricReadEventArgs.Metric">e.Metric</see> member
        /// does not specify a readable Sparkplug metric.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="e"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentException))]
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnRead([NotNull] SparkplugMetricReadEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            // This assumes e.Metric is set. The check is made before any handler runs.
            Always.Requires(e.Metric.IsReadable, "e.Metric.IsReadable",
                "The Sparkplug metric must be readable.");

            SparkplugMetricReadEventHandler handler = Read;
            if (handler == null)
                return;
            // Handlers run in order and stop at the first one that marks the event handled. Each
            // call goes through ComponentCallback. When EdgeNode is null, the null-conditional
            // call skips the handlers entirely.
            handler.InvokeUntilHandled(e,
                h => ComponentCallback?.CallbackAction(
                    nameof(Read), () => ((SparkplugMetricReadEventHandler)h)(this, e)));
        }

        /// <summary>
        /// A callback method called when the <see cref="ReadData"/> changes.
        /// </summary>
        /// <param name="oldValue">
        /// Specifies the old value.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="oldValue"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnReadDataChanged([NotNull] SparkplugData oldValue)
        {
            // This guard applies to overrides that call the base method. The setter always passes
            // a non-null value.
            Always.RequiresNotNull(oldValue, nameof(oldValue));

            // Check if readable; if not, in other words if options restrict it ...
            if (!IsReadable)
                return;

            // Only publish the data if the value changed
            if (ObjectUtilities.ValueEquals(ReadData.Value, oldValue.Value))
                return;

            // Publish the data through the producer
            SparkplugMetricData metricData = CreateReadMetricData();
            // When no producer is attached, the new ReadData is stored but nothing is reported.
            // Only a changed value is reported; a new timestamp with an equal value is not.
            BasicProducer?.ReportMetricData(Name, metricData);
        }

        /// <summary>
        /// A callback method called when the infrastructure is starting.
        /// </summary>
        /// <param name="e">Specifies event arguments for the event.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="e"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnStarting([NotNull] EventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EventHandler handler = Starting;
            if (handler == null)
                return;
            // Unlike Read and Write, every Starting handler runs. The Handled flag does not stop
            // them.
            handler.InvokeAll(
                h => ComponentCallback?.CallbackAction(nameof(Starting), () => ((EventHandler)h)(this, e)), null);
        }

        /// <summary>
        /// A callback method called when the infrastructure is stopped.
        /// </summary>
        /// <param name="e">Specifies event arguments for the event.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="e"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnStopped([NotNull] EventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            EventHandler handler = Stopped;
            if (handler == null)
                return;
            // Every Stopped handler runs, for the same reason as in OnStarting.
            handler.InvokeAll(
                h => ComponentCallback?.CallbackAction(nameof(Stopped), () => ((EventHandler)h)(this, e)), null);
        }

        /// <summary>
        /// Calls all invocation targets of the <see cref="Write"/> event.
        /// </summary>
        /// <param name="e">
        /// Specifies event arguments for the event.
        /// </param>
        /// <exception cref="ArgumentException">
        /// The <see cref="SparkplugMetricWriteEventArgs.Metric">e.Metric</see> member
        /// does not specify a writable Sparkplug metric.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="e"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentException))]
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnWrite([NotNull] SparkplugMetricWriteEventArgs e)
        {
            Always.RequiresNotNull(e, nameof(e));
            // The same contract as in OnRead, but for writable metrics.
            Always.Requires(e.Metric.IsWritable, "e.Metric.IsWritable",
                "The Sparkplug metric must be writable.");

            SparkplugMetricWriteEventHandler handler = Write;
            if (handler == null)
                return;
            // Handlers run until one marks the event handled. If EdgeNode is null, none of them
            // run.
            handler.InvokeUntilHandled(e,
                h => ComponentCallback?.CallbackAction(
                    nameof(Write), () => ((SparkplugMetricWriteEventHandler)h)(this, e)));
        }

        /// <summary>
        /// A callback method called when the <see cref="WriteData"/> changes.
        /// </summary>
        /// <param name="oldValue">
        /// Specifies the old value.
        /// </param>
        /// <remarks>
        /// The base implementation does nothing.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="oldValue"/> is <c>null</c>.
        /// </exception>
        [Throws(typeof(ArgumentNullException))]
        protected virtual void OnWriteDataChanged([NotNull] SparkplugData oldValue)
        {
            // This override hook exists so derived types can react to WriteData changes. The base
            // implementation only validates its argument.
            Always.RequiresNotNull(oldValue, nameof(oldValue));
        }

        // Equivalents of IStartableEvents.Starting and IStartableEvents.Stopped -------------
        // These cannot be combined with IStartableEvents explicit implementation because the derived type
        // would not be able to call them.

        /// <summary>
        /// Occurs when the infrastructure is being started.
        /// </summary>
        public event EventHandler Starting;

        /// <summary>
        /// Occurs when the infrastructure is stopped.
        /// </summary>
        public event EventHandler Stopped;

        //  IReadOnlyStartable Implementation --------------

        /// <summary>
        /// Tells whether this component has been started.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [Display(AutoGenerateField = false, ShortName = "Is\nStarted")]
        [ThrowsNothing]
        public bool IsStarted { get; private set; }

        // Internal properties -----------------------------

        /// <summary>
        /// (Internal use only) Configured basic Sparkplug producer instance, to which we propagate updates.
        /// </summary>
        [CanBeNull]
        [ThrowsNothing]
        internal BasicSparkplugProducer BasicProducer { get; set; }

        /// <summary>
        /// (Internal use only) Determines whether the metric is pollable.
        /// </summary>
        internal bool IsPollable
        {
            // This property is always true for this class.
            get
            {
                // All metrics are pollable
                return true;
            }
        }
        // Methods -----------------------------------------

        /// <summary>
        /// (Internal use only) Starts the instance.
        /// </summary>
        internal void Start()
        {
            // Starting is raised before IsStarted is set, so its handlers still see IsStarted as
            // false. If a handler throws, the metric stays stopped.
            OnStarting(EventArgs.Empty);
            IsStarted = true;
        }

        /// <summary>
        /// (Internal use only) Stops the instance.
        /// </summary>
        internal void Stop()
        {
            // Stopped is raised while IsStarted is still true. If a handler throws, the metric
            // stays marked as started.
            OnStopped(EventArgs.Empty);
            IsStarted = false;
        }

        /// <summary>
        /// (Internal use only) Obtains the Sparkplug metric read data.
        /// </summary>
        [Throws(typeof(InvalidOperationException))]
        public void PerformRead([NotNull] out SparkplugData data)
        {
            // The checks run in this order: readable, then started, then attached to an edge node.
            // Each failure throws InvalidOperationException before any event is raised.
            Always.RequiresState(IsReadable, "The Sparkplug metric is not readable.");
            Always.RequiresState(IsStarted, "The Sparkplug metric is not started.");
            Always.RequiresStateNotNull(EdgeNode, nameof(EdgeNode));

            var metricReadEventArgs = new SparkplugMetricReadEventArgs(EdgeNode, Device, this);
            // The event goes to this metric's own handlers first, then, if unhandled and
            // PropagateRead is set, to the producer.
            RaiseRead(metricReadEventArgs);
            // When no handler takes the event, ReadData keeps its current value and that value is
            // returned.
            if (metricReadEventArgs.Handled)
            {
                // If a handler marks the event handled but leaves Result null, the setter throws
                // ArgumentNullException. A non-null result that differs in value is reported
                // through OnReadDataChanged.
                ReadData = metricReadEventArgs.Result;
            }

            // Whether this metric was handled or not, return the read data.
            data = CreateReadMetricData();
        }

        /// <summary>
        /// (Internal use only) Performs data value and timestamp write.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(InvalidOperationException))]
        public bool PerformWrite([NotNull] SparkplugData data)
        {
            // The checks run in this order: non-null data, writable, started, attached. Each one
            // throws before any event is raised.
            Always.RequiresNotNull(data, nameof(data));
            Always.RequiresState(IsWritable, "The Sparkplug metric is not writable.");
            Always.RequiresState(IsStarted, "The Sparkplug metric is not started.");
            Always.RequiresStateNotNull(EdgeNode, nameof(EdgeNode));

            var metricWriteEventArgs = new SparkplugMetricWriteEventArgs(EdgeNode, Device, this, data);
            RaiseWrite(metricWriteEventArgs);
            bool result = metricWriteEventArgs.Result;
            // Only a handled event can reject a write. An unhandled write, including one with no
            // handlers at all, is accepted with the data as given.
            if ((metricWriteEventArgs.Handled) && (!result))
                return false;

            // A handler that takes the event can replace the data to be written through e.Data.
            SparkplugData newWriteData = (metricWriteEventArgs.Handled ? metricWriteEventArgs.Data : data);
            // Only accept the written value; accept the timestamp only if timestamp is writable
            SparkplugData adjustedWriteData = WriteData.TypedClone();
            adjustedWriteData.Value = newWriteData.Value;
            // DateTime.MinValue counts as "no timestamp given". In that case, or when
            // WritableTimestamp is false, the write time in UTC is used instead.
            if (WritableTimestamp && (newWriteData.Timestamp != DateTime.MinValue))
                adjustedWriteData.Timestamp = newWriteData.Timestamp;
            else
                adjustedWriteData.Timestamp = DateTime.UtcNow;
            // This may also update ReadData through the loopback. That update can then report the
            // new value to the producer.
            UpdateWriteData(adjustedWriteData);
            return true;
        }

        /// <summary>
        /// Returns text that represents this Sparkplug metric.
        /// </summary>
        [MustUseReturnValue]
        [ThrowsNothing]
        public override string ToString()
        {
            // ToString is kept equal to DeclarationString so that overriding DeclarationString
            // changes both.
            return DeclarationString;
        }

        /// <summary>
        /// Updates the the data value and timestamp on behalf of the device.
        /// </summary>
        /// <param name="readValue">
        /// Specifies the value that has been read.
        /// </param>
        [ThrowsNothing]
        public void UpdateReadData([CanBeNull] object readValue)
        {
            // A new instance is created on every call, so the ReadData reference check always
            // passes. A report is still sent only when the value differs from the previous one.
            ReadData = new SparkplugData(readValue, timestamp: DateTime.UtcNow);
        }

        /// <summary>
        /// Updates the stored data in the metric, as a result of a write command.
        /// </summary>
        [Throws(typeof(ArgumentNullException))]
        public void UpdateWriteData([NotNull] SparkplugData writeData)
        {
            // This check runs before WriteData is touched, so a null argument changes nothing.
            Always.RequiresNotNull(writeData, nameof(writeData));

            // Note that setting the value raises then the OnWriteDataChanged method
            WriteData = writeData;

            // Perform "loop-back" adjustments when necessary
            if (WriteLoopback)
            {
                // A clone is assigned so that ReadData and WriteData never hold the same instance.
                // The ReadData setter sees a new reference, so the value comparison in
                // OnReadDataChanged decides whether anything is published.
                ReadData = writeData.TypedClone();
            }
        }

        /// <summary>
        /// Called when the read event occurs.
        /// </summary>
        /// <param name="metricReadEventArgs">Read event data</param>
        private void RaiseRead([NotNull] SparkplugMetricReadEventArgs metricReadEventArgs)
        {
            // Call the user handler first; propagate to the parent only when the event was not handled
            OnRead(metricReadEventArgs);
            // A handled event stops here. With PropagateRead set to false, an unhandled read stays
            // local and PerformRead returns the current ReadData.
            if ((!metricReadEventArgs.Handled) && (PropagateRead))
            {
                BasicProducer?.RaiseRead(metricReadEventArgs);
            }
        }

        /// <summary>
        /// Called when the write event occurs.
        /// </summary>
        /// <param name="metricWriteEventArgs">Write event data</param>
        private void RaiseWrite([NotNull] SparkplugMetricWriteEventArgs metricWriteEventArgs)
        {
            // Call the user handler first; propagate to the parent only when the event was not handled
            OnWrite(metricWriteEventArgs);
            // With PropagateWrite set to false, an unhandled write is not offered to the producer
            // and is accepted as given.
            if ((!metricWriteEventArgs.Handled) && (PropagateWrite))
            {
                BasicProducer?.RaiseWrite(metricWriteEventArgs);
            }
        }

        // Private methods ---------------------------

        /// <summary>
        /// Formats the access rights as a short text, e.g. "rw".
        /// </summary>
        [NotNull]
        [ThrowsNothing]
        private static string AccessToString(bool readable, bool writable)
        {
            // Example: a metric that is readable but not writable gives "r-".
            return $"{(readable ? 'r' : '-')}{(writable ? 'w' : '-')}";
        }

        /// <summary>
        /// Creates read metric data to be used
        /// in read events or as the result of a read operation.
        /// </summary>
        [NotNull]
        private SparkplugMetricData CreateReadMetricData()
        {
            return new SparkplugMetricData(ReadData, DataType, false);
        }

        /// <summary>
        /// The callback that will be called back on certain occasions.
        /// </summary>
        [CanBeNull]
        [ThrowsNothing]
        private IComponentCallback ComponentCallback
        {
            // The edge node serves as the callback target, so the value is null while the metric
            // is detached.
            get { return EdgeNode; }
        }

        // Constants ---------------------------------
        /// <summary>Default value of the <see cref="DataType"/> property.</summary>
        public const SparkplugDataType DefaultDataType = SparkplugDataType.Unknown;

        /// <summary>Default value of the <see cref="Name"/> property.</summary>
        public const string DefaultName = "easyMetric";
    }
}
