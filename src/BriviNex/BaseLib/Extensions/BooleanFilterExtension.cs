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
        public static bool Pass(this BooleanFilter filter, bool value)
        {
            switch (filter)
            {
                case BooleanFilter.Any:
                    return true;
                case BooleanFilter.True:
                    return value;
                case BooleanFilter.False:
                    return !value;
                default:
                    throw new InvalidEnumArgumentException(nameof(filter), (int)filter, typeof(BooleanFilter));
            }
        }
    }
}
