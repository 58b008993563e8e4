using System;
using System.Collections.Generic;
using System.Globalization;

using JetBrains.Annotations;

using BriviNex.EasySparkplug.OperationModel;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Collections.ObjectModel;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;

namespace BriviNex.EasySparkplug
{
#if (!UA_AS_CLIENT || !UA_CLIENT_PSEUDO_COMPILATION) && !WORKAROUND_COMPILE_ERROR


    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Represents a collection of Sparkplug device definitions.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [ExceptionContractAnnotation(true)]
    public class SparkplugDeviceCollection: SelectorDefinedKeyedCollection<string, SparkplugDevice>
    {
        #region Construction

        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <see cref="SparkplugDeviceCollection"/> class.
        /// </summary>
        //==============================================================================
        [ThrowsNothing]
        public SparkplugDeviceCollection()
            : base(device => device.DeviceId)
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <see cref="SparkplugDeviceCollection"/> class,
        /// with a specified threshold for creating a lookup dictionary.
        /// </summary>
        /// <param name="dictionaryCreationThreshold">
        /// Threshold requested (number of elements in the collection) for the dictionary to be created,
        /// or -1 if the dictionary should never be created.
        /// </param>
        //==============================================================================
        [Throws(typeof(ArgumentOutOfRangeException))]
        public SparkplugDeviceCollection(int dictionaryCreationThreshold)
            : base(device => device.DeviceId, EqualityComparer<string>.Default, dictionaryCreationThreshold)
        {
        }


        //==============================================================================
        /// <summary>
        /// Creates a new instance of the <see cref="SelectorDefinedKeyedCollection{TKey,TItem}" /> class,
        /// based on an existing instance
        /// using the same key selector and key comparer.
        /// </summary>
        /// <param name="selectorKeyedCollection">
        /// The existing instance used as source of the selector and comparer.
        /// </param>
        //==============================================================================
        [Throws(typeof(ArgumentNullException))]
        public SparkplugDeviceCollection([NotNull, ItemNotNull] SelectorDefinedKeyedCollection<string, SparkplugDevice> selectorKeyedCollection)
            : base(Always.PassThroughAllNonNull(selectorKeyedCollection, nameof(selectorKeyedCollection)))
        {
        }

        #endregion

        #region Additional instance methods

        //==============================================================================
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        //==============================================================================
        [MustUseReturnValue]
        [ThrowsNothing]
        public override string ToString()
        {
            return
                this.ToStringWithCount(CultureInfo.CurrentCulture, ArrayFormattingParameters.FirstElement);
        }

        #endregion
    }


#endif
}
