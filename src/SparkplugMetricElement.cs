using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents a complete Sparkplug Metric element (metadata &amp; data.)
    /// </summary>
    /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
    [ExceptionContractAnnotation(true)]
    public sealed class SparkplugMetricElement : Info
    {
        /// <summary>
        /// Non-null after construction, because every constructor and the setter reject null.
        /// </summary>
        [NotNull]
        private SparkplugMetricData _metricData;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="metricData">The <see cref="MetricData"/>.</param>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [ThrowsNothing]
        public SparkplugMetricElement([NotNull] SparkplugMetricData metricData)
            : this(Always.PassThroughNonNull(metricData, "metricData"), null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="metricData">The <see cref="MetricData"/>.</param>
        /// <param name="metadata">The <see cref="Metadata"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="metricData"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugMetricElement([NotNull] SparkplugMetricData metricData,
            [CanBeNull] SparkplugMetadata metadata)
        {
            // The one-argument constructor has already checked this; this check covers direct
            // calls.
            Always.RequiresNotNull(metricData, "metricData");

            // Stored by reference, not copied, and null is allowed.
            Metadata = metadata;
            _metricData = metricData;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="metricElement">The element to copy from.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="metricElement"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [Throws(typeof(global::System.ArgumentNullException))]
        public SparkplugMetricElement([NotNull] SparkplugMetricElement metricElement)
        {
            Always.RequiresNotNull(metricElement, "metricElement");

            // The metadata object is shared with the source element, not copied, so changes to it
            // show through both elements. Only MetricData gets a fresh copy.
            Metadata = metricElement.Metadata;
            // The metric copy constructor keeps DataType, IsHistorical and TemplateDefinitionName
            // as well as value, timestamp and transience.
            _metricData = new SparkplugMetricData(metricElement.MetricData);
        }

        /// <summary>
        /// Contains the metadata for this element.
        /// </summary>
        [CanBeNull]
        [ThrowsNothing]
        public SparkplugMetadata Metadata { get; set; }

        /// <summary>
        /// Contains the metric data of this element.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="value"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public SparkplugMetricData MetricData
        {
            [ThrowsNothing]
            get => _metricData;
            [Throws(typeof(ArgumentNullException))]
            set => _metricData = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>Provides string representation of the object.</summary>
        /// <returns>
        /// A string with the display to present to the user.
        /// </returns>
        [ThrowsNothing]
        public override string ToString()
        {
            // Only the metric data appears in the text; Metadata has no effect on it.
            return _metricData.ToString();
        }
    }
}
