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
        public static Type GetTypeNotNull(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Object: return typeof(object);
                case TypeCode.DBNull: return typeof(DBNull);
                case TypeCode.Boolean: return typeof(bool);
                case TypeCode.Char: return typeof(char);
                case TypeCode.SByte: return typeof(sbyte);
                case TypeCode.Byte: return typeof(byte);
                case TypeCode.Int16: return typeof(short);
                case TypeCode.UInt16: return typeof(ushort);
                case TypeCode.Int32: return typeof(int);
                case TypeCode.UInt32: return typeof(uint);
                case TypeCode.Int64: return typeof(long);
                case TypeCode.UInt64: return typeof(ulong);
                case TypeCode.Single: return typeof(float);
                case TypeCode.Double: return typeof(double);
                case TypeCode.Decimal: return typeof(decimal);
                case TypeCode.DateTime: return typeof(DateTime);
                case TypeCode.String: return typeof(string);
                default:
                    throw new ArgumentOutOfRangeException(nameof(typeCode), typeCode, "The type code does not stand for a type.");
            }
        }
    }
}
