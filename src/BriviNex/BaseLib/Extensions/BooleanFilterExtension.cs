using System.ComponentModel;

namespace BriviNex.BaseLib.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="BooleanFilter"/>.
    /// </summary>
    public static class BooleanFilterExtension
    {
        /// <summary>
        /// Determines whether a flag value passes the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="value">The flag value.</param>
        /// <returns><see langword="true"/> when <paramref name="value"/> passes <paramref name="filter"/>.</returns>
        /// <exception cref="InvalidEnumArgumentException"><paramref name="filter"/> is not a defined <see cref="BooleanFilter"/> value.</exception>
        public static bool Pass(this BooleanFilter filter, bool value) => filter switch
        {
            BooleanFilter.Any => true,
            BooleanFilter.True => value,
            BooleanFilter.False => !value,
            _ => throw new InvalidEnumArgumentException(nameof(filter), (int)filter, typeof(BooleanFilter)),
        };
    }
}
