using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.BaseLib.Utilities.Internal
{
    /// <summary>
    /// Mapping between <see cref="Type"/> and <see cref="TypeCode"/>.
    /// </summary>
    [ExceptionContractAnnotation(true)]
    public static class TypeCodeUtilities
    {
        /// <summary>
        /// Gets the type code of a type.
        /// </summary>
        /// <param name="type">The type, or null.</param>
        /// <returns>The type code as given by <see cref="Type.GetTypeCode(Type)"/>; <see cref="TypeCode.Empty"/> for null.</returns>
        [Pure]
        [ThrowsNothing]
        public static TypeCode FromType([CanBeNull] Type type)
        {
            return Type.GetTypeCode(type);
        }

        /// <summary>
        /// Gets the CLR type that a type code stands for.
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns>The type; <see cref="object"/> for <see cref="TypeCode.Object"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="typeCode"/> is <see cref="TypeCode.Empty"/> or not a defined type code.</exception>
        [NotNull]
        [Pure]
        [Throws(typeof(ArgumentOutOfRangeException))]
        public static Type GetTypeNotNull(TypeCode typeCode) => typeCode switch
        {
            TypeCode.Object => typeof(object),
            TypeCode.DBNull => typeof(DBNull),
            TypeCode.Boolean => typeof(bool),
            TypeCode.Char => typeof(char),
            TypeCode.SByte => typeof(sbyte),
            TypeCode.Byte => typeof(byte),
            TypeCode.Int16 => typeof(short),
            TypeCode.UInt16 => typeof(ushort),
            TypeCode.Int32 => typeof(int),
            TypeCode.UInt32 => typeof(uint),
            TypeCode.Int64 => typeof(long),
            TypeCode.UInt64 => typeof(ulong),
            TypeCode.Single => typeof(float),
            TypeCode.Double => typeof(double),
            TypeCode.Decimal => typeof(decimal),
            TypeCode.DateTime => typeof(DateTime),
            TypeCode.String => typeof(string),
            _ => throw new ArgumentOutOfRangeException(nameof(typeCode), typeCode, "The type code does not stand for a type."),
        };
    }
}
