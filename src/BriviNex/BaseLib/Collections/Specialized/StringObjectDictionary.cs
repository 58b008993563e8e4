using System;
using System.Collections.Generic;

namespace BriviNex.BaseLib.Collections.Specialized
{
    /// <summary>
    /// A dictionary of objects keyed by strings (a property bag).
    /// </summary>
    [Serializable]
    public class StringObjectDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// Initializes a new, empty instance.
        /// </summary>
        public StringObjectDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance that contains the entries of a given dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary whose entries are copied.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> is <see langword="null"/>.</exception>
        public StringObjectDictionary(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }
    }
}
