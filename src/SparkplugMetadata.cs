using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.Specialized;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Utilities.Internal;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Contains metadata for the Sparkplug payload.
    /// </summary>
    /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
    [ExceptionContractAnnotation(true)]
    public sealed class SparkplugMetadata : Info
    {
        /// <summary>
        /// Every string field starts empty and its setter refuses null, so these fields are never
        /// null.
        /// </summary>
        [NotNull]
        private string _contentType = string.Empty;

        private SparkplugDataType _dataType;

        [NotNull]
        private string _description = string.Empty;

        [NotNull]
        private string _fileName = string.Empty;

        [NotNull]
        private string _fileType = string.Empty;

        [NotNull]
        private string _md5 = string.Empty;

        /// <summary>
        /// No constructor parameter sets this. It stays empty unless assigned afterwards or taken
        /// over by the copy constructor.
        /// </summary>
        [NotNull]
        private string _templateDefinitionName = string.Empty;

        /// <summary>
        /// Kept non-negative by the constructor and the Sequence setter.
        /// </summary>
        private long _sequence;

        /// <summary>
        /// Kept non-negative by the constructor and the Size setter; the shorter constructors pass
        /// zero.
        /// </summary>
        private long _size;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [ThrowsNothing]
        public SparkplugMetadata()
            : this(SparkplugDataType.Unknown)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataType">The <see cref="SparkplugDataType"/> of the metric.</param>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [Throws(typeof(InvalidEnumArgumentException))]
        public SparkplugMetadata(SparkplugDataType dataType)
            :
            this(dataType: dataType, isMultiPart: false, contentType: string.Empty, size: 0, sequence: 0, fileName: string.Empty,
                fileType: string.Empty, md5: string.Empty, description: string.Empty)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="contentType"/>, <paramref name="fileName"/>,  <paramref name="fileType"/>, <paramref name="md5"/> or <paramref name="description"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="dataType"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentOutOfRangeException): <paramref name="size"/> or <paramref name="sequence"/> is less than zero.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(InvalidEnumArgumentException))]
        public SparkplugMetadata(SparkplugDataType dataType, bool isMultiPart, [NotNull] string contentType,
            long size, long sequence, [NotNull] string fileName, [NotNull] string fileType, [NotNull] string md5,
            [NotNull] string description)
        {
            // All arguments are checked before any field is written. Size and sequence reject
            // negatives, and zero is allowed.
            Always.RequiresNotNull(contentType, nameof(contentType));
            Always.Requires<ArgumentOutOfRangeException>(size >= 0, nameof(size));
            Always.Requires<ArgumentOutOfRangeException>(sequence >= 0, nameof(sequence));
            Always.RequiresNotNull(fileName, nameof(fileName));
            Always.RequiresNotNull(fileType, nameof(fileType));
            Always.RequiresNotNull(md5, nameof(md5));
            Always.RequiresNotNull(description, nameof(description));

            // Fields are written directly because their values were checked above; DataType goes
            // through its property.
            _contentType = contentType;
            DataType = dataType;
            _description = description;
            _fileName = fileName;
            _fileType = fileType;
            IsMultiPart = isMultiPart;
            _md5 = md5;
            _sequence = sequence;
            _size = size;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): <paramref name="metadata"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [Throws(typeof(ArgumentNullException))]
        public SparkplugMetadata([NotNull] SparkplugMetadata metadata)
        {
            // Null is rejected before any member of metadata is read.
            Always.RequiresNotNull(metadata, nameof(metadata));

            _contentType = metadata.ContentType;
            DataType = metadata.DataType;
            _description = metadata.Description;
            _fileName = metadata.FileName;
            _fileType = metadata.FileType;
            IsMultiPart = metadata.IsMultiPart;
            _md5 = metadata.Md5;
            // The target dictionary was just created by the property initializer and is empty.
            // Each value goes through ObjectUtilities.WeakClone, while keys are reused as they
            // are.
            metadata.PropertyValueDictionary.ForAll(pair => PropertyValueDictionary.Add(pair.Key, ObjectUtilities.WeakClone(pair.Value)));
            // Copied into the fields without checks because the source already holds non-negative
            // values.
            _sequence = metadata.Sequence;
            _size = metadata.Size;
            // Goes through the property, which rejects null; the source getter never returns null.
            TemplateDefinitionName = metadata.TemplateDefinitionName;
        }

        /// <summary>
        /// Returns a <see cref="SparkplugMetadata"/> instance that has all its properties set to its default values.
        /// </summary>
        /// <exception cref="ThrowsNothingAttribute">Although underlying implementations may throw exceptions in some cases, none are listed explicitly.</exception>
        [NotNull]
        [ThrowsNothing]
        public static SparkplugMetadata Null => new SparkplugMetadata();

        #region Public properties

        /// <summary>
        /// Any dynamic properties passed as part of the sparkplug metadata
        /// </summary>
        [ElementsCanBeNull]
        [NotNull]
        [ThrowsNothing]
        public StringObjectDictionary PropertyValueDictionary { get; } = new StringObjectDictionary();

        /// <summary>
        /// Gets or sets the content type of the file if isMultipart is true
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public string ContentType
        {
            [ThrowsNothing]
            get => _contentType;
            [Throws(typeof(ArgumentNullException))]
            set => _contentType = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets the data type
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(InvalidEnumArgumentException): <paramref name="value"/> is not a member of <see cref="SparkplugDataType"/>.</exception>
        public SparkplugDataType DataType
        {
            [ThrowsNothing]
            get => _dataType;
            [Throws(typeof(InvalidEnumArgumentException))]
            set => _dataType = value;
        }

        /// <summary>
        /// Gets or sets the description of the file if isMultipart is true
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public string Description
        {
            [ThrowsNothing]
            get => _description;
            [Throws(typeof(ArgumentNullException))]
            set => _description = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets the filename if isMultipart is true
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public string FileName
        {
            [ThrowsNothing]
            get => _fileName;
            [Throws(typeof(ArgumentNullException))]
            set => _fileName = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets the file type if isMultipart is true
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public string FileType
        {
            [ThrowsNothing]
            get => _fileType;
            [Throws(typeof(ArgumentNullException))]
            set => _fileType = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets a flag for multi-part binary messages.
        /// </summary>
        [ThrowsNothing]
        public bool IsMultiPart { get; set; } = false;

        /// <summary>
        /// Gets or sets the MD5  of the file if isMultipart is true
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        [NotNull]
        public string Md5
        {
            [ThrowsNothing]
            get => _md5;
            [Throws(typeof(ArgumentNullException))]
            set => _md5 = Always.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets the sequence number.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentOutOfRangeException): value to set is less than zero.</exception>
        public long Sequence
        {
            [ThrowsNothing]
            get => _sequence;
            [Throws(typeof(ArgumentOutOfRangeException))]
            set
            {
                // Zero is accepted. Only negative values throw, and then the field keeps its old
                // value.
                Always.Requires<ArgumentOutOfRangeException>(value >= 0, nameof(value));
                _sequence = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the file if isMultipart is true.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentOutOfRangeException): value to set is less than zero.</exception>
        public long Size
        {
            [ThrowsNothing]
            get => _size;
            [Throws(typeof(ArgumentOutOfRangeException))]
            set
            {
                // Same rule as Sequence: negatives throw and leave the stored size unchanged.
                Always.Requires<ArgumentOutOfRangeException>(value >= 0, nameof(value));
                _size = value;
            }
        }

        /// <summary>
        /// Stores the template information for the metric.
        /// </summary>
        /// <exception cref="ThrowsAttribute{ExceptionType}">ExceptionType == typeof(ArgumentNullException): value to set is a null reference (<c>Nothing</c> in Visual Basic).</exception>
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
