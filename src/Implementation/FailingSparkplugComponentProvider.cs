/*
 * Serves as the base for providers that stand in for a Sparkplug component and report one fixed
 * exception instead of doing any work. The exception given to the constructor is wrapped on each
 * read into a failed ConnectedCondition, which GetSteadyConnectedCondition returns. Start and Stop
 * only set IsStarted and raise Starting or Stopped. Derived classes override them under the same
 * Serialize lock to notify their callbacks. Connection parameters and the system descriptor are
 * stored as given but reject null.
 */
using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel;

namespace BriviNex.EasySparkplug.Implementation
{
    abstract class FailingSparkplugComponentProvider : ISparkplugComponentProvider
    {
        /// <summary>
        /// Lock shared with derived classes, so their state changes, publish checks and callback
        /// notifications do not interleave.
        /// </summary>
        [NotNull]
        protected object Serialize { get; } = new object();

        #region Constructor

        protected FailingSparkplugComponentProvider([NotNull] Exception exception)
        {
            Exception = exception;
        }

        #region Properties
        public bool IsStarted { get; private set; }

        [NotNull]
        private SparkplugConnectionParameters _connectionParameters = SparkplugConnectionParameters.Default;

        [NotNull]
        private SparkplugSystemDescriptor _systemDescriptor = SparkplugSystemDescriptor.Null;
        #endregion

        public event EventHandler Starting;
        public event EventHandler Stopped;

        #endregion
        public SparkplugConnectionParameters ConnectionParameters
        {
            get => _connectionParameters;
            set => _connectionParameters = Check.PassThroughNonNull(value, nameof(value));
        }

        public SparkplugSystemDescriptor SystemDescriptor
        {
            get => _systemDescriptor;
            set => _systemDescriptor = Check.PassThroughNonNull(value, nameof(value));
        }

        public ConnectedCondition GetSteadyConnectedCondition()
        {
            return ConnectedCondition;
        }

        public virtual void Start()
        {
            lock (Serialize)
            {
                // IsStarted is set before Starting is raised, so handlers already see the started
                // state; they run while the lock is held.
                IsStarted = true;
                OnStarting();
            }
        }
        public virtual void Stop()
        {
            lock (Serialize)
            {
                IsStarted = false;
                OnStopped();
            }
        }

        [NotNull]
        protected Exception Exception { get; }

        /// <summary>
        /// Builds a new instance on every read from the stored exception, so the steady condition
        /// reported is always a failure.
        /// </summary>
        [NotNull]
        protected ConnectedCondition ConnectedCondition =>
                new ConnectedCondition(OperationResult.Failure(Exception));

        private void OnStarting()
        {
            Starting?.Invoke(this, EventArgs.Empty);
        }

        private void OnStopped()
        {
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }
}
