using System.ComponentModel;

namespace BriviNex.BaseLib.ComponentModel.DataAnnotations
{
    /// <summary>
    /// A type converter that presents an object's properties as expandable (for property grids in WPF).
    /// </summary>
    /// <remarks>Used as <c>[TypeConverter(typeof(ExpandableObjectConverterWpf))]</c>; it adds nothing to
    /// <see cref="ExpandableObjectConverter"/>.</remarks>
    public class ExpandableObjectConverterWpf : ExpandableObjectConverter
    {
    }
}
