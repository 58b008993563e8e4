using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Dictionary of <see cref="SparkplugMetadata"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ElementsNotNull]
    [ExceptionContractAnnotation(true)]
    public sealed class StringSparkplugMetadataDictionary: Dictionary<string, SparkplugMetadata>,
        IStringSparkplugMetadataReadOnlyDictionary
    {
        #region Construction

        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugMetadataDictionary</b> class.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public StringSparkplugMetadataDictionary()
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugMetadataDictionary</b> class,
        /// based on existing collection.
        /// </summary>
        /// <param name="dictionary">Dictionary to source from.</param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public StringSparkplugMetadataDictionary([NotNull] IStringSparkplugMetadataReadOnlyDictionary dictionary)
        {
            // The null check comes first so that a null source fails before any entry is added.
            Always.RequiresNotNull(dictionary, nameof(dictionary));

            // Each value is rebuilt through the SparkplugMetadata constructor rather than shared
            // with the source, so later changes to a value in one dictionary do not appear in the
            // other. Add throws on a duplicate key, which cannot arise when the source uses the
            // same default string comparer, but it would surface here if the source used a looser
            // comparer, for example a case-insensitive one holding "A" and "a".
            dictionary.ForAll(pair => Add(pair.Key, new SparkplugMetadata(pair.Value)));
        }

        #endregion
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class for dictionary of <see cref="SparkplugMetricData"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ExceptionContractAnnotation(true)]
    public sealed class StringSparkplugMetricDataDictionary: Dictionary<string, SparkplugMetricData>,
        IStringSparkplugMetricDataReadOnlyDictionary
    {
        #region Construction

        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugMetricDataDictionary</b> class.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public StringSparkplugMetricDataDictionary()
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugMetricDataDictionary</b> class,
        /// based on existing collection.
        /// </summary>
        /// <param name="dictionary">Dictionary to source from.</param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public StringSparkplugMetricDataDictionary([NotNull] IStringSparkplugMetricDataReadOnlyDictionary dictionary)
        {
            // The null check comes first so that a null source fails before any entry is added.
            Always.RequiresNotNull(dictionary, nameof(dictionary));

            // Each value is rebuilt through the SparkplugMetricData constructor, so this
            // dictionary holds its own value objects. Keys are copied unchanged with the default
            // comparer, and Add throws ArgumentException if the source yields two keys that
            // compare equal here.
            dictionary.ForAll(pair => Add(pair.Key, new SparkplugMetricData(pair.Value)));
        }

        #endregion
    }


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Dictionary of <see cref="SparkplugTemplateDefinition"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ExceptionContractAnnotation(true)]
    public sealed class StringSparkplugTemplateDefinitionDictionary: Dictionary<string, SparkplugTemplateDefinition>,
        IStringSparkplugTemplateDefinitionReadOnlyDictionary
    {
        #region Construction

        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugTemplateDefinitionDictionary</b> class.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public StringSparkplugTemplateDefinitionDictionary()
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>StringSparkplugTemplateDefinitionDictionary</b> class,
        /// based on existing collection.
        /// </summary>
        /// <param name="dictionary">Dictionary to source from.</param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public StringSparkplugTemplateDefinitionDictionary([NotNull] IStringSparkplugTemplateDefinitionReadOnlyDictionary dictionary)
        {
            // The null check comes first so that a null source fails before any entry is added.
            Always.RequiresNotNull(dictionary, nameof(dictionary));

            // Each value is rebuilt through the SparkplugTemplateDefinition constructor, so later
            // changes to a source value do not appear here. Add throws on duplicate keys, so a
            // source using a looser key comparer than the default can make this constructor fail
            // partway, leaving the earlier entries already added.
            dictionary.ForAll(pair => Add(pair.Key, new SparkplugTemplateDefinition(pair.Value)));
        }

        #endregion
    }
}
