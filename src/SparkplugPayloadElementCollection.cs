/*
 * Holds an ordered list of string-keyed Sparkplug metric elements and exposes it through a
 * read-only collection interface. Because it derives from Collection of key/value pairs rather
 * than from Dictionary, the same key may appear more than once and lookups are by position.
 * Copying from another read-only collection builds a fresh element for each entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.ObjectModel;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Element collection in Sparkplug payload.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ExceptionContractAnnotation(true)]
    public class SparkplugPayloadElementCollection :
        Collection<KeyValuePair<string, SparkplugMetricElement>>,
        ISparkplugPayloadElementReadOnlyCollection
    {
        #region Construction

        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>SparkplugPayloadElementCollection</b> class.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public SparkplugPayloadElementCollection()
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <b>SparkplugPayloadElementCollection</b> class,
        /// based on existing collection.
        /// </summary>
        /// <param name="collection">Collection to source from.</param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public SparkplugPayloadElementCollection([NotNull] ISparkplugPayloadElementReadOnlyCollection collection)
        {
            // A null source is rejected here, before any pair is added, giving the
            // ArgumentNullException declared on this constructor.
            Always.RequiresNotNull(collection, nameof(collection));

            // Each value becomes a new SparkplugMetricElement built from the source element, so
            // the new collection holds its own element objects. The key strings are reused, and
            // duplicate keys are accepted as they come.
            collection.ForAll(pair => Add(new KeyValuePair<string, SparkplugMetricElement>(pair.Key, new SparkplugMetricElement(pair.Value))));
        }

        #endregion
    }

}
