using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib
{
    /// <summary>
    /// Base class of value-like, cloneable information objects (descriptors, arguments, parameters, data).
    /// </summary>
    /// <remarks>
    /// <see cref="Equals(object)"/> requires the same runtime type; derived classes with value equality override it and
    /// combine <c>base.Equals(other)</c> with their fields. A class with no such override keeps reference equality.
    /// </remarks>
    [Serializable]
    public class Info : ICloneable
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Info"/> class.
        /// </summary>
        public Info()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Info"/> class, copying the state of another instance.
        /// </summary>
        /// <param name="info">The instance to copy.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is <see langword="null"/>.</exception>
        public Info(Info info)
        {
            // Info has no state of its own to copy.
            Always.RequiresNotNull(info, nameof(info));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>The copy. The default implementation is a shallow (memberwise) copy.</returns>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns><see langword="true"/> when <paramref name="obj"/> is this instance, or when it has the same runtime
        /// type and that type defines value equality; otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            if (obj is null || obj.GetType() != GetType())
                return false;
            return HasValueEquality(GetType());
        }

        /// <summary>
        /// Returns a hash code consistent with <see cref="Equals(object)"/>.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            Type type = GetType();
            return HasValueEquality(type) ? type.GetHashCode() : RuntimeHelpers.GetHashCode(this);
        }

        #endregion

        #region Private members

        /// <summary>
        /// For each runtime type, whether it overrides <see cref="Equals(object)"/> below <see cref="Info"/>.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, bool> ValueEqualityDictionary = new ConcurrentDictionary<Type, bool>();

        private static bool HasValueEquality(Type type)
        {
            return ValueEqualityDictionary.GetOrAdd(type, t =>
                t.GetMethod(nameof(Equals), BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(object) }, null)
                    ?.DeclaringType != typeof(Info));
        }

        #endregion
    }
}
