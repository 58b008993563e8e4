using System;
using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Collections.Generic.Extensions;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents a Data message from a Sparkplug 3.0 Edge Node (Device), in a convenient manner.
    /// </summary>
    [global::BriviNex.BaseLib.Annotations.ExceptionContractAnnotation(true)]
    public sealed class SparkplugPayload : global::BriviNex.BaseLib.Info, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>>
    {
        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public SparkplugPayload()
        {
        }


        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="payloadElementPairs">
        /// An enumerable of key-value pairs. In each pair, the key specifies the metric name, and the value specifies the <see cref="SparkplugMetricElement"/>.
        /// </param>
        /// <seealso cref="Add(string,SparkplugMetricElement)"/>
        /// <exception cref="ArgumentNullException"><paramref name="payloadElementPairs"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugPayload([global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull] global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>> payloadElementPairs)
        {
            // The null check comes before ForAll so that a null argument fails here with the
            // parameter's name. Without it, the failure would come from inside the extension call.
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(payloadElementPairs, "payloadElementPairs");
            // Pairs are added in order, and repeated names are allowed. Every pair stays in
            // PayloadElementCollection, while the dictionaries keep the last data per name.
            payloadElementPairs.ForAll(delegate (global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement> pair)
            {
                Add(pair.Key, pair.Value);
            });
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="metrics">An enumerable of metrics that will be part of the payload.</param>
        /// <exception cref="ArgumentNullException"><paramref name="metrics"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugPayload([global::JetBrains.Annotations.NotNull] global::System.Collections.Generic.IEnumerable<SparkplugMetric> metrics)
        {
            // The null check comes before ForAll so that a null argument fails here with the
            // parameter's name.
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metrics, "metrics");
            metrics.ForAll(delegate (SparkplugMetric metric)
            {
                // Each metric is added without metadata, so MetadataDictionary stays empty for a
                // payload built this way.
                Add(metric.Name, new SparkplugMetricData(metric.ReadData, metric.DataType, false));
            });
        }

        /// <summary>
        /// Initializing (cloning) constructor.
        /// </summary>
        /// <param name="payload">Input argument.</param>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugPayload([global::JetBrains.Annotations.NotNull] SparkplugPayload payload)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(payload, "payload");

            // Each store gets a new container. Adding or removing metrics in the copy leaves the
            // source payload's collections untouched.
            _metadataDictionary = new StringSparkplugMetadataDictionary(payload.MetadataDictionary);
            _metricDataDictionary = new StringSparkplugMetricDataDictionary(payload.MetricDataDictionary);
            _payloadElementCollection = new SparkplugPayloadElementCollection(payload.PayloadElementCollection);
            _templateDefinitionDictionary = new StringSparkplugTemplateDefinitionDictionary(payload.TemplateDefinitionDictionary);

            // Timestamp is copied too. Otherwise the copy would keep the default DateTime value.
            Timestamp = payload.Timestamp;
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="metricName">The metric name that will be used as a key.</param>
        /// <param name="metricData">The metric data that will be used as the value.</param>
        /// <remarks>
        /// The payload created by this constructor may not be valid in all situations, because it may not contain the "last data"
        /// (i.e. the "last values" of all metrics are labeled just as any other values, i.e. <see cref="SparkplugMetricElement.LastByTimestamp"/>
        /// is <see langword="false"/>.
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is a <see langword="null" /> reference.
        /// -or- <paramref name="metricData"/> is a <see langword="null" /> reference.
        /// </exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugPayload([global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricData metricData) :
            this()
        {
            // The arguments are checked here even though Add checks them again, so the
            // constructor's own contract is explicit.
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricName, "metricName");
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricData, "metricData");

            Add(metricName, metricData);
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="metricName">The metric name that will be used as a key.</param>
        /// <param name="metricElement">The metric data and metadata that will be used as the value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is a <see langword="null" /> reference.
        /// -or- <paramref name="metricElement"/> is a <see langword="null" /> reference.
        /// </exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugPayload(
            [global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricElement metricElement)
            : this()
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricName, "metricName");
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricElement, "metricElement");

            Add(metricName, metricElement);
        }
        #endregion

        #region Internal constructors

        /// <summary>
        /// Initializing constructor for creating empty payloads for which the timestamp is known in advance.
        /// </summary>
        /// <param name="timestamp">The timestamp of the payload.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal SparkplugPayload(DateTime timestamp)
        {
            // Only the timestamp is set. All four stores stay empty until metrics are added.
            Timestamp = timestamp;
        }

        /// <summary>
        /// Initializing constructor used when filtering the existing payload.
        /// </summary>
        /// <param name="payload">The original payload from which to filter.</param>
        /// <param name="metricNamePredicate">The predicate function used to filter metric names for which to include the data. When
        /// the predicate returns <see langword="true"/> for a given metric name, then its data is included in this payload.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal SparkplugPayload(
        [global::JetBrains.Annotations.NotNull] SparkplugPayload payload, [global::JetBrains.Annotations.NotNull] Predicate<string> metricNamePredicate)
        : this(global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(payload, "payload").PayloadElementCollection
            .Where(pair => metricNamePredicate(pair.Key)))
        {
            // The chained constructor only copies metric pairs. Template definitions travel
            // separately, and all of them are copied whatever the predicate returns.
            _templateDefinitionDictionary = new StringSparkplugTemplateDefinitionDictionary(payload.TemplateDefinitionDictionary);

            // The chained constructor leaves the timestamp at its default, so it is copied from
            // the source here.
            Timestamp = payload.Timestamp;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// A read-only dictionary of metadata items.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public IStringSparkplugMetadataReadOnlyDictionary MetadataDictionary => _metadataDictionary;

        /// <summary>
        /// A read-only dictionary of metric data items.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public IStringSparkplugMetricDataReadOnlyDictionary MetricDataDictionary => _metricDataDictionary;

        /// <summary>
        /// The collection of payload elements.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public ISparkplugPayloadElementReadOnlyCollection PayloadElementCollection => _payloadElementCollection;

        /// <summary>
        /// A read-only dictionary of template definition items.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public IStringSparkplugTemplateDefinitionReadOnlyDictionary TemplateDefinitionDictionary => _templateDefinitionDictionary;

        /// <summary>
        /// The timestamp.
        /// </summary>
        public DateTime Timestamp
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => _timestamp;

            [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentException))]
            set => _timestamp = value;
        }
        // backing variable
        private DateTime _timestamp;

        /// <summary>
        /// Adds the specified metric.
        /// </summary>
        /// <param name="metricName">The name of the metric which will become the key of the newly added item.</param>
        /// <param name="metricData">The metric data that will be added.</param>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is a <see langword="null" /> reference.</exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public void Add([global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricData metricData)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricName, "metricName");
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricData, "metricData");

            // A null metadata argument means "no metadata". The element is still added, and it
            // leaves any earlier metadata for the name in place.
            Add(metricName, metricData, metadata: null);
        }

        /// <summary>
        /// Adds the specified metric.
        /// </summary>
        /// <param name="metricName">The name of the metric which will become the key of the newly added item.</param>
        /// <param name="metricData">The metric data that will be added.</param>
        /// <param name="metadata">The metric metadata that will be added, or a <see langword="null"/> reference.</param>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is a <see langword="null" /> reference.
        /// -or- <paramref name="metricData"/> is a <see langword="null" /> reference.
        /// </exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public void Add(
            [global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricData metricData,
            [global::JetBrains.Annotations.CanBeNull] SparkplugMetadata metadata)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricName, "metricName");
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricData, "metricData");

            Add(metricName, new SparkplugMetricElement(metricData, metadata));
        }

        /// <summary>
        /// Adds the specified metric.
        /// </summary>
        /// <param name="metricName">The name of the metric which will become the key of the newly added item.</param>
        /// <param name="metricElement">The metric data and metadata that will be added.</param>
        /// <exception cref="ArgumentNullException"><paramref name="metricName"/> is a <see langword="null" /> reference.
        /// -or- <paramref name="metricElement"/> is a <see langword="null" /> reference.
        /// </exception>
        [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
        public void Add([global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricElement metricElement)
        {
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricName, "metricName");
            global::BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(metricElement, "metricElement");

            // The collection is appended first and keeps every addition, repeated names included.
            // For example, after Add("a", x1) and Add("a", x2) it holds two pairs for "a".
            _payloadElementCollection.Add(new global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>(metricName, metricElement));
            // The data dictionary is overwritten, so the last addition per name wins. In the
            // example above, MetricDataDictionary["a"] is x2's data.
            _metricDataDictionary[metricName] = metricElement.MetricData;
            // Metadata is replaced only when the new element carries some. A later add with null
            // metadata keeps the earlier metadata for that name.
            if (metricElement.Metadata != null)
                _metadataDictionary[metricName] = metricElement.Metadata;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public override string ToString()
        {
            return @"metrics: " +
                _payloadElementCollection.ToStringWithCount(global::System.Globalization.CultureInfo.CurrentCulture,
                BriviNex.BaseLib.Internal.ArrayFormattingParameters.FirstElement);
        }
        #endregion



        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>> GetEnumerator()
        {
            // This enumerates every added element in order, including repeated names. It does not
            // yield only the last data per name.
            return PayloadElementCollection.GetEnumerator();
        }

        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //  ----------------------------------- ---------------------------------------------------
        #region Internal properties and methods

        /// <summary>
        /// Names of all metrics.
        /// </summary>
        [global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal global::System.Collections.Generic.ICollection<string> MetricNames => _metricDataDictionary.Keys;

        /// <summary>
        /// Determines whether a metric name is present.
        /// </summary>
        /// <param name="metricName">The metric name to check.</param>
        /// <returns><see langword="true"/> when the metric name is present, <see langword="false"/>
        /// otherwise.</returns>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal bool Contains([global::JetBrains.Annotations.NotNull] string metricName)
        {
            // The data dictionary holds one entry per name, however many times that name was
            // added.
            return _metricDataDictionary.ContainsKey(metricName);
        }

        /// <summary>
        /// Enumerates payload elements.
        /// </summary>
        /// <param name="lastDataOnly">When <see langword="true"/>, only "last data" are enumerated.</param>
        [global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>>
        EnumeratePayloadElements(bool lastDataOnly)
        {
            if (lastDataOnly)
            {
                // This yields one element per name, built from the last data and the last non-null
                // metadata for that name. The Select is deferred, so the dictionaries are read
                // when the result is enumerated, not when it is returned.
                return _metricDataDictionary.Select(pair => new global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement>(pair.Key,
                    new SparkplugMetricElement(pair.Value, _metadataDictionary.FindOrDefault(pair.Key))));
            }
            else
            {
                // This returns the live collection itself, with repeated names, rather than a
                // copy.
                return _payloadElementCollection;
            }
        }


        /// <summary>
        /// Removes all metric data and metadata for a specified name.
        /// </summary>
        /// <param name="metricName">The metric name.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal void Remove([global::JetBrains.Annotations.NotNull] string metricName)
        {
            // Every pair with this name is removed, not just the first. The key comparison uses
            // string ==, which is ordinal and case-sensitive.
            _payloadElementCollection.RemoveAll(pair => pair.Key == metricName);
            _metricDataDictionary.Remove(metricName);
            _metadataDictionary.Remove(metricName);
        }

        /// <summary>
        /// Removes existing metric data and metadata, and adds the new ones.
        /// </summary>
        /// <param name="metricName">The metric name.</param>
        /// <param name="metricElement">The metric data combined with the metadata.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal void SetPayloadElement(
            [global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricElement metricElement)
        {
            // Removing first is required. Add alone would append a second pair and could leave
            // stale metadata behind when the new element has none.
            Remove(metricName);
            Add(metricName, metricElement);
        }

        /// <summary>
        /// Adds the metric data and metadata, <b>only</b> when the metric of this name is <b>not</b> present.
        /// </summary>
        /// <param name="metricName">The metric name.</param>
        /// <param name="metricElement">The metric data combined with the metadata.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal void WeakAdd(
            [global::JetBrains.Annotations.NotNull] string metricName, [global::JetBrains.Annotations.NotNull] SparkplugMetricElement metricElement)
        {
            // Presence is judged by the data dictionary. An existing name is left completely
            // unchanged, metadata included.
            if (!Contains(metricName))
            {
                Add(metricName, metricElement);
            }
        }

        /// <summary>
        /// Adds metric data and metadata for a collection of payload elements, <b>skipping</b> all metrics that are already present.
        /// </summary>
        /// <param name="payloadElements">The payload elements to add.</param>
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        internal void WeakAddRange(
            [global::JetBrains.Annotations.NotNull] IEnumerable<KeyValuePair<string, SparkplugMetricElement>> payloadElements)
        {
            // Within one range, the first element for a name wins and later duplicates are
            // skipped. This is the opposite of Add, where the last one wins.
            payloadElements.ForAll(delegate (global::System.Collections.Generic.KeyValuePair<string, SparkplugMetricElement> pair)
            {
                WeakAdd(pair.Key, pair.Value);
            });
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Invariant kept by Add and Remove: the metadata keys are a subset of the metric data
        /// keys, and the data keys are exactly the names present in the element collection.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        private readonly StringSparkplugMetadataDictionary _metadataDictionary = new StringSparkplugMetadataDictionary();

        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        private readonly StringSparkplugMetricDataDictionary _metricDataDictionary = new StringSparkplugMetricDataDictionary();

        /// <summary>
        /// This collection holds every added pair in insertion order. The two dictionaries hold
        /// only the latest state per name.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        private readonly SparkplugPayloadElementCollection _payloadElementCollection = new SparkplugPayloadElementCollection();

        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        private readonly StringSparkplugTemplateDefinitionDictionary _templateDefinitionDictionary = new StringSparkplugTemplateDefinitionDictionary();
        #endregion

    }
}
