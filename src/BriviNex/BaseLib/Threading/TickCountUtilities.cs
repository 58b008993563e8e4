using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Threading
{
    /// <summary>
    /// Utilities for tick counts in milliseconds (as given by <see cref="Environment.TickCount64"/>).
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class TickCountUtilities
    {
        /// <summary>
        /// Determines whether an interval that started at a given tick count is over.
        /// </summary>
        /// <param name="startTickCount">The tick count at the start of the interval.</param>
        /// <param name="interval">The interval in milliseconds; zero or less is always over.</param>
        /// <param name="nowTickCount">The current tick count.</param>
        /// <returns>True if <paramref name="interval"/> is zero or less, or at least that many milliseconds have passed.</returns>
        [Pure]
        [ThrowsNothing]
        public static bool IsIntervalOver(long startTickCount, int interval, long nowTickCount)
        {
            return interval <= 0 || unchecked(nowTickCount - startTickCount) >= interval;
        }
    }
}
