/*
 * Edge node provider that never connects. Each publish method returns an exception rather than
 * throwing it: an edge-node-not-started exception while IsStarted is false, and the stored
 * construction exception once started. Start marks the provider started and then reports a
 * condition built from the stored exception to the edge node callbacks. Stop marks it stopped and
 * then reports a success condition. Both hold the Serialize lock while calling back, so a publish
 * cannot run between the state change and the notification.
 */
using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Communication;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.OperationModel;
using BriviNex.EasySparkplug.Engine.Implementation;

namespace BriviNex.EasySparkplug.Implementation
{
    sealed class FailingSparkplugEdgeNodeProvider : FailingSparkplugComponentProvider,
            ISparkplugEdgeNodeProvider
    {
        /// <summary>
        /// Stored as given; the constructor checks only the exception for null.
        /// </summary>
        [NotNull]
        private readonly ISparkplugEdgeNodeCallbacks _edgeNodeCallbacks;

        /// <summary>
        /// Starts empty; the setter rejects null, so reads never return null.
        /// </summary>
        [NotNull]
        private string _primaryHostId = string.Empty;

        public FailingSparkplugEdgeNodeProvider([NotNull] string groupId,
                [NotNull] string edgeNodeId, [NotNull] Exception exception,
                [NotNull] ISparkplugEdgeNodeCallbacks edgeNodeCallbacks)
            : base(Check.PassThroughNonNull(exception, nameof(exception)))
        {
            _edgeNodeCallbacks = edgeNodeCallbacks;
            EdgeNodeId = edgeNodeId;
            GroupId = groupId;
        }

        public override void Start()
        {
            lock (Serialize)
            {
                // Runs first so IsStarted is true and Starting has fired before the callbacks hear
                // of the failure.
                base.Start();
                _edgeNodeCallbacks.OnConnectedConditionChanged(
                        new ConnectedCondition(OperationResult.FromException(Exception)));
            }
        }

        public override void Stop()
        {
            lock (Serialize)
            {
                base.Stop();
               // Unlike Start, this reports success, so after Stop the callbacks no longer see a
               // failed condition.
               _edgeNodeCallbacks.OnConnectedConditionChanged(
                       new ConnectedCondition(OperationResult.Success));
            }
        }

        public string EdgeNodeId { get; }
        public string GroupId { get; }

        public string PrimaryHostId
        {
            get => _primaryHostId;
            set => _primaryHostId = Check.PassThroughNonNull(value, nameof(value));
        }

        /// <summary>
        /// For example, calling this before Start yields the not-started exception, and after Start
        /// it yields the stored exception; deviceId and payload are not read.
        /// </summary>
        public Exception PublishDeviceBirth(string deviceId, SparkplugPayload payload)
        {
            lock (Serialize)
            {
                if (!IsStarted)
                {
                    return SparkplugEngine.CreateEdgeNodeNotStartedException();
                }

                return Exception;
            }        }

        public Exception PublishData(string deviceId, SparkplugPayload payload,
                bool lastDataOnly, SparkplugMetricIdentificationMode metricIdentificationMode)
        {
            lock (Serialize)
            {
                if (!IsStarted)
                {
                    return SparkplugEngine.CreateEdgeNodeNotStartedException();
                }

                return Exception;
            }
        }

        public Exception PublishDeviceDeath(string deviceId)
        {
            lock (Serialize)
            {
                if (!IsStarted)
                {
                    return SparkplugEngine.CreateEdgeNodeNotStartedException();
                }

                return Exception;
            }
        }

        public Exception PublishNodeBirth(SparkplugPayload payload)
        {
            lock (Serialize)
            {
                if (!IsStarted)
                {
                    return SparkplugEngine.CreateEdgeNodeNotStartedException();
                }

                return Exception;
            }
        }
    }
}
