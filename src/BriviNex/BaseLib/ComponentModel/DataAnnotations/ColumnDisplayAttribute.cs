using System;

namespace BriviNex.BaseLib.ComponentModel.DataAnnotations
{
    /// <summary>
    /// Specifies how a property is displayed as a column of a tabular view.
    /// </summary>
    /// <remarks>A pure annotation; nothing reads it at run time.</remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ColumnDisplayAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets whether the column is shown in the categorized view.
        /// </summary>
        public bool Categorized { get; set; }

        /// <summary>
        /// Gets or sets the refinement rank of the column; columns of a higher rank are shown only in more detailed views.
        /// </summary>
        public int RefinementRank { get; set; }
    }
}
