using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents data in the form of a metric.
    /// </summary>
    /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
    [ExceptionContractAnnotation(true)]
    public sealed class SparkplugMetricData : SparkplugData
    {
        /// <summary>
        /// Only the copy constructor or the setter changes this; every other constructor leaves it
        /// empty.
        /// </summary>
        [NotNull]
        private string _templateDefinitionName = string.Empty;

        /// <summary>
        /// Every constructor except the parameterless one assigns this; that one leaves the enum's
        /// zero value.
        /// </summary>
        private SparkplugDataType _dataType;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value)
            : this(value, DateTime.MinValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="SparkplugData.Timestamp"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, DateTime timestamp)
            : this(value, timestamp, SparkplugDataType.Unknown)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="SparkplugData.Timestamp"/>.</param>
        /// <param name="isTransient">The <see cref="SparkplugData.IsTransient"/> indicator.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, DateTime timestamp, bool isTransient)
            : this(value, timestamp, isTransient, SparkplugDataType.Unknown)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="SparkplugData.Timestamp"/>.</param>
        /// <param name="isTransient">The <see cref="SparkplugData.IsTransient"/> indicator.</param>
        /// <param name="dataType">The <see cref="SparkplugDataType"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, DateTime timestamp, bool isTransient, SparkplugDataType dataType)
            : this(value, timestamp, isTransient, dataType, false)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="SparkplugData.Timestamp"/>.</param>
        /// <param name="dataType">The <see cref="SparkplugDataType"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, DateTime timestamp, SparkplugDataType dataType)
            : this(value, timestamp, false, dataType, false)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="timestamp">The <see cref="SparkplugData.Timestamp"/>.</param>
        /// <param name="isTransient">The <see cref="SparkplugData.IsTransient"/> indicator.</param>
        /// <param name="dataType">The <see cref="SparkplugDataType"/>.</param>
        /// <param name="isHistorical">The <see cref="IsHistorical"/> indicator.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, DateTime timestamp, bool isTransient,
            SparkplugDataType dataType, bool isHistorical)
            : base(value, timestamp, isTransient)
        {
            // Runs after the base constructor has validated and stored Value, Timestamp and
            // IsTransient. Every shorter value-based constructor ends here, with these defaults:
            // DateTime.MinValue for no timestamp, false for both flags, and
            // SparkplugDataType.Unknown.
            DataType = dataType;
            IsHistorical = isHistorical;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The <see cref="SparkplugData.Value"/> (data) to assign.</param>
        /// <param name="dataType">The <see cref="SparkplugDataType"/>.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([CanBeNull] object value, SparkplugDataType dataType)
            : this(value, DateTime.MinValue, dataType)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">The value and timestamp to copy from.</param>
        /// <param name="dataType">The <see cref="SparkplugDataType"/>.</param>
        /// <param name="isHistorical">The <see cref="IsHistorical"/> indicator.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentException): Value validation failed.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="data"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([NotNull] SparkplugData data, SparkplugDataType dataType, bool isHistorical)
            : base(data)
        {
            // The base copy constructor takes only Value, Timestamp and IsTransient from data and
            // throws ArgumentNullException for null. If data is itself a SparkplugMetricData, its
            // DataType, IsHistorical and TemplateDefinitionName are not carried over. The
            // arguments decide the first two, and the template name stays empty.
            DataType = dataType;
            IsHistorical = isHistorical;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="metricData">The data to copy from.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="metricData"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        public SparkplugMetricData([NotNull] SparkplugMetricData metricData)
            : base(Always.PassThroughNonNull(metricData, nameof(metricData)))
        {
            // metricData is non-null here because the base constructor call already checked it.
            DataType = metricData.DataType;
            IsHistorical = metricData.IsHistorical;
            // Set through the property so the null rule applies; the source never holds null.
            TemplateDefinitionName = metricData.TemplateDefinitionName;
        }

        #region Public properties

        /// <summary>
        /// The <see cref="SparkplugDataType"/> of the value.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="value"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        [Display(AutoGenerateField = true, Order = 5, ShortName = "Data\nType")]
        [DisplayName("Data Type")]
        public SparkplugDataType DataType
        {
            [ThrowsNothing]
            get => _dataType;
            [Throws(typeof(InvalidEnumArgumentException))]
            set => _dataType = value;
        }

        /// <summary>
        /// Gets or sets the <see cref="IsHistorical"/> indicator.
        /// </summary>
        /// <remarks>
        /// Determines whether the value is historical.
        /// </remarks>
        [Display(AutoGenerateField = true, Order = 6, ShortName = "Is\nHistorical")]
        [DisplayName("Is Historical")]
        [ThrowsNothing]
        public bool IsHistorical { get; set; } = false;

        /// <summary>
        /// Stores any template information for the metric.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [ColumnDisplay(RefinementRank = 2)]
        [DisplayName("Template Definition Name")]
        [NotNull]
        public string TemplateDefinitionName
        {
            [ThrowsNothing]
            get => _templateDefinitionName;
            [Throws(typeof(ArgumentNullException))]
            set => _templateDefinitionName = Always.PassThroughNonNull(value, nameof(value));
        }

        #endregion
    }
}
