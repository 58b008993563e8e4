using System;
using System.Collections.Generic;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Identification
{
    /// <summary>
    /// Allocates integer handles for objects and maps the handles back to the objects.
    /// </summary>
    /// <typeparam name="T">The type of the objects.</typeparam>
    /// <remarks>
    /// Handles are the handle offset plus a sequence number starting at 1, so handle managers with different offsets
    /// give handles in different ranges. A handle is never given out twice by the same manager, not even after it has
    /// been freed. Not thread-safe; callers serialize access.
    /// </remarks>
    public class HandleManager<T> where T : class
    {
        #region Fields

        /// <summary>The objects by their handles.</summary>
        private readonly Dictionary<int, T> _objectDictionary = new Dictionary<int, T>();

        /// <summary>The last handle given out (initially the offset).</summary>
        private int _lastHandle;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleManager{T}"/> class.
        /// </summary>
        /// <param name="handleOffset">The offset of the handles; the first handle is <paramref name="handleOffset"/> + 1.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="handleOffset"/> is negative.</exception>
        public HandleManager(int handleOffset)
        {
            Always.Requires<ArgumentOutOfRangeException>(handleOffset >= 0, nameof(handleOffset));
            _lastHandle = handleOffset;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Allocates a new handle for an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The new handle.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The handles are exhausted.</exception>
        public int AllocateHandle(T obj)
        {
            Always.RequiresNotNull(obj, nameof(obj));
            Always.RequiresState(_lastHandle < int.MaxValue, "No more handles can be allocated.");

            int handle = ++_lastHandle;
            _objectDictionary.Add(handle, obj);
            return handle;
        }

        /// <summary>
        /// Frees all handles. Handles given out later are still new ones.
        /// </summary>
        public void FreeAllHandles()
        {
            _objectDictionary.Clear();
        }

        /// <summary>
        /// Frees a handle that must be allocated.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <exception cref="ArgumentException"><paramref name="handle"/> is not an allocated handle.</exception>
        public void FreeExistingHandle(int handle)
        {
            Always.Requires(_objectDictionary.Remove(handle), nameof(handle), "The handle is not allocated.");
        }

        /// <summary>
        /// Returns the allocated handles and their objects, as a snapshot: later changes to the manager do not affect it.
        /// </summary>
        /// <returns>A new dictionary of the objects by their handles.</returns>
        public IDictionary<int, T> GetObjectDictionary()
        {
            return new Dictionary<int, T>(_objectDictionary);
        }

        #endregion
    }
}
