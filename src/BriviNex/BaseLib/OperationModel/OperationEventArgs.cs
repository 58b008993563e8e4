using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// Event data that carries the result of an operation.
    /// </summary>
    public class OperationEventArgs : EventArgs
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationEventArgs"/> class as a copy of other event data.
        /// </summary>
        /// <param name="eventArgs">The event data to copy. Cannot be <c>null</c>.</param>
        protected OperationEventArgs([NotNull] OperationEventArgs eventArgs)
        {
            Always.RequiresNotNull(eventArgs, nameof(eventArgs));
            // The result is immutable, so it is shared.
            _operationResult = eventArgs._operationResult;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationEventArgs"/> class with an operation result.
        /// </summary>
        /// <param name="operationResult">The result of the operation. Cannot be <c>null</c>.</param>
        protected OperationEventArgs([NotNull] OperationResult operationResult)
        {
            Always.RequiresNotNull(operationResult, nameof(operationResult));
            _operationResult = operationResult;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets a value indicating whether the operation succeeded.
        /// </summary>
        public bool Succeeded => _operationResult.Exception == null;

        /// <summary>
        /// Returns a string that represents the event data.
        /// </summary>
        /// <returns>The text of the operation result (for example "Failure: " followed by the exception message).</returns>
        public override string ToString()
        {
            return _operationResult.ToString();
        }

        #endregion

        #region Fields

        [NotNull]
        private readonly OperationResult _operationResult;

        #endregion
    }
}
