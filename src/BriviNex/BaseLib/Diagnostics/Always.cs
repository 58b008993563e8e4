using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Argument and state guards that are always checked (in every build configuration).
    /// </summary>
    /// <remarks>
    /// Each guard throws when its requirement is not met, and does nothing otherwise.
    /// </remarks>
    public static class Always
    {
        #region Argument guards

        /// <summary>
        /// Returns the given reference, after checking that it is not <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name of the parameter the value comes from.</param>
        /// <returns>The <paramref name="value"/>, unchanged.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static T PassThroughNonNull<T>(T value, string parameterName) where T : class
        {
            RequiresNotNull(value, parameterName);
            return value;
        }

        /// <summary>
        /// Returns the given collection, after checking that neither the collection nor any of its elements is
        /// <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection to check.</param>
        /// <param name="parameterName">The name of the parameter the collection comes from.</param>
        /// <returns>The <paramref name="collection"/>, unchanged.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> or one of its elements is <see langword="null"/>.</exception>
        public static T PassThroughAllNonNull<T>(T collection, string parameterName) where T : class, IEnumerable
        {
            RequiresAllNotNull(collection?.Cast<object>(), parameterName);
            return collection;
        }

        /// <summary>
        /// Checks that a value is not <see langword="null"/>. A non-nullable value type never fails the check.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="parameterName">The name of the parameter the value comes from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static void RequiresNotNull<T>(T value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }

        /// <summary>
        /// Checks that neither a collection nor any of its elements is <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="collection">The collection to check.</param>
        /// <param name="parameterName">The name of the parameter the collection comes from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> or one of its elements is <see langword="null"/>.</exception>
        public static void RequiresAllNotNull<T>(IEnumerable<T> collection, string parameterName)
        {
            if (collection == null)
                throw new ArgumentNullException(parameterName);
            foreach (T element in collection)
            {
                if (element == null)
                    throw new ArgumentNullException(parameterName, "The collection contains a null element.");
            }
        }

        /// <summary>
        /// Checks a requirement on an argument.
        /// </summary>
        /// <param name="condition">The requirement; <see langword="false"/> means the argument is not valid.</param>
        /// <param name="parameterName">The name of the parameter checked.</param>
        /// <exception cref="ArgumentException"><paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void Requires(bool condition, string parameterName)
        {
            Requires(condition, parameterName, ArgumentMessage);
        }

        /// <summary>
        /// Checks a requirement on an argument, with a message that describes the requirement.
        /// </summary>
        /// <param name="condition">The requirement; <see langword="false"/> means the argument is not valid.</param>
        /// <param name="parameterName">The name of the parameter checked.</param>
        /// <param name="message">The message of the exception.</param>
        /// <exception cref="ArgumentException"><paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void Requires(bool condition, string parameterName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, parameterName);
        }

        /// <summary>
        /// Checks a requirement on an argument, throwing an exception of the given type when it is not met.
        /// </summary>
        /// <typeparam name="TException">The type of the exception to throw, e.g. <see cref="ArgumentOutOfRangeException"/>.</typeparam>
        /// <param name="condition">The requirement; <see langword="false"/> means the argument is not valid.</param>
        /// <param name="parameterName">The name of the parameter checked.</param>
        /// <exception cref="Exception">A <typeparamref name="TException"/>, when <paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void Requires<TException>(bool condition, string parameterName) where TException : Exception
        {
            if (!condition)
                throw CreateException<TException>(ArgumentMessage, parameterName);
        }

        #endregion

        #region State guards

        /// <summary>
        /// Checks a requirement on the state of an object.
        /// </summary>
        /// <param name="condition">The requirement; <see langword="false"/> means the operation is not valid in the current state.</param>
        /// <exception cref="InvalidOperationException"><paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void RequiresState(bool condition)
        {
            RequiresState(condition, StateMessage);
        }

        /// <summary>
        /// Checks a requirement on the state of an object, with a message that describes the requirement.
        /// </summary>
        /// <param name="condition">The requirement; <see langword="false"/> means the operation is not valid in the current state.</param>
        /// <param name="message">The message of the exception.</param>
        /// <exception cref="InvalidOperationException"><paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void RequiresState(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Checks a requirement on the state of an object, throwing an exception of the given type when it is not met.
        /// </summary>
        /// <typeparam name="TException">The type of the exception to throw, e.g. <see cref="ObjectDisposedException"/>.</typeparam>
        /// <param name="condition">The requirement; <see langword="false"/> means the operation is not valid in the current state.</param>
        /// <exception cref="Exception">A <typeparamref name="TException"/>, when <paramref name="condition"/> is <see langword="false"/>.</exception>
        public static void RequiresState<TException>(bool condition) where TException : Exception
        {
            if (!condition)
                throw CreateException<TException>(StateMessage, null);
        }

        /// <summary>
        /// Checks that a value the object's state depends on is not <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The name of the value (e.g. a property name).</param>
        /// <exception cref="InvalidOperationException"><paramref name="value"/> is <see langword="null"/>.</exception>
        public static void RequiresStateNotNull<T>(T value, string name) where T : class
        {
            if (value == null)
                throw new InvalidOperationException("The operation requires '" + name + "' to be set, but it is null.");
        }

        #endregion

        #region Private members

        private const string ArgumentMessage = "The argument does not meet the requirements.";

        private const string StateMessage = "The operation is not valid in the current state of the object.";

        /// <summary>
        /// Creates an exception of a given type (the callers use <see cref="ArgumentOutOfRangeException"/> and
        /// <see cref="ObjectDisposedException"/>), passing on the message and the parameter name where it takes them.
        /// </summary>
        private static TException CreateException<TException>(string message, string parameterName) where TException : Exception
        {
            Exception exception = typeof(TException) == typeof(ArgumentOutOfRangeException)
                ? new ArgumentOutOfRangeException(parameterName, message)
                : typeof(TException) == typeof(ObjectDisposedException)
                    // The single-string constructor takes the object name, which is not known here.
                    ? new ObjectDisposedException(null, "Cannot access a disposed object.")
                    : (Exception)Activator.CreateInstance(typeof(TException), message);
            return (TException)exception;
        }

        #endregion
    }
}
