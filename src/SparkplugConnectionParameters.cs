using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Threading.Utilities;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// A structure containing Mqtt connection parameters.
    /// </summary>
    /// <ExceptionsOfProperties>
    /// <PropertyName>
    /// <see cref="ArgumentOutOfRangeException" />
    /// </PropertyName>
    /// </ExceptionsOfProperties>
    [PublicAPI]
    [ExceptionContractAnnotation, ExceptionInfo]
    public class SparkplugConnectionParameters : Parameters
    {
        /// <summary>
        /// Contains the default value of the <see cref="MqttKeepAliveInterval" /> property.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        public const int DefaultMqttKeepAliveInterval = 15000;

        /// <summary>
        /// Contains the default value of the <see cref="MqttKeepAliveIntervalDebug" /> property.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        public const int DefaultMqttKeepAliveIntervalDebug = -1;

        /// <summary>
        /// Contains the default value of the <see cref="PublishConnectionTimeout" /> property.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        public const int DefaultPublishConnectionTimeout = 30000;

        /// <summary>
        /// Contains the default value of the <see cref="ReconnectInterval" /> property.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        public const int DefaultReconnectInterval = 30000;

        #region Property value stores

        /// <summary>
        /// All four stores are in milliseconds, matching their defaults.
        /// </summary>
        [UnitOfMeasure("ms")]
        private int _mqttKeepAliveInterval = DefaultMqttKeepAliveInterval;

        [UnitOfMeasure("ms")]
        private int _mqttKeepAliveIntervalDebug = DefaultMqttKeepAliveIntervalDebug;

        [UnitOfMeasure("ms")]
        private int _publishConnectionTimeout = DefaultPublishConnectionTimeout;

        [UnitOfMeasure("ms")]
        private int _reconnectInterval = DefaultReconnectInterval;

        #endregion


        /// <summary>
        /// Creates an instance with default values of all properties.
        /// </summary>
        [PublicAPI]
        [ThrowsNothing]
        public SparkplugConnectionParameters()
        {
        }

        /// <summary>
        /// Creates an instance by copying the property values from an existing instance.
        /// </summary>
        /// <param name="connectionParameters">The other, existing instance, from which to copy the values.</param>
        [PublicAPI]
        [Throws(typeof(ArgumentNullException))]
        public SparkplugConnectionParameters([NotNull] SparkplugConnectionParameters connectionParameters)
        {
            Always.RequiresNotNull(connectionParameters, nameof(connectionParameters));

            // The fields are assigned directly and skip the setter checks. The source values
            // already passed those checks when they were set.
            _mqttKeepAliveInterval = connectionParameters.MqttKeepAliveInterval;
            _mqttKeepAliveIntervalDebug = connectionParameters.MqttKeepAliveIntervalDebug;
            _publishConnectionTimeout = connectionParameters.PublishConnectionTimeout;
            _reconnectInterval = connectionParameters.ReconnectInterval;
        }

        /// <summary>
        /// Returns parameters with all default values.
        /// </summary>
        [PublicAPI, NotNull, NoExceptionFromAnyProperty]
        [ThrowsNothing]
        public static SparkplugConnectionParameters Default
        {
            // A new instance is built on every access, so changing the returned object never
            // changes what later callers get.
            get { return new SparkplugConnectionParameters(); }
        }

        /// <summary>
        /// Gets or sets time interval, in millisecond units, between the keepalive messages sent to the broker.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        [DefaultValue(DefaultMqttKeepAliveInterval)]
        public int MqttKeepAliveInterval
        {
            [ThrowsNothing]
            get { return _mqttKeepAliveInterval; }
            [Throws(typeof(ArgumentOutOfRangeException))]
            set
            {
                // The upper bound is exclusive: ushort.MaxValue * 1000 = 65,535,000 ms, which is
                // 65,535 seconds, the largest keep-alive an MQTT 16-bit seconds field can carry.
                // The product fits in an int, and -1 is the lowest value accepted.
                Always.Requires<ArgumentOutOfRangeException>(-1 <= value && value < ushort.MaxValue * 1000, nameof(value));
                _mqttKeepAliveInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets time interval, in millisecond units, between the keepalive messages sent to the broker,
        /// *when debugger is attached*.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        [DefaultValue(DefaultMqttKeepAliveIntervalDebug)]
        public int MqttKeepAliveIntervalDebug
        {
            [ThrowsNothing]
            get { return _mqttKeepAliveIntervalDebug; }
            [Throws(typeof(ArgumentOutOfRangeException))]
            set
            {
                // This has the same range as MqttKeepAliveInterval. Its default of -1 sits exactly
                // on the lower bound.
                Always.Requires<ArgumentOutOfRangeException>(-1 <= value && value < ushort.MaxValue * 1000, nameof(value));
                _mqttKeepAliveIntervalDebug = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeout, in milliseconds, of establishing of connection for the purpose of publish.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        [DefaultValue(DefaultPublishConnectionTimeout)]
        public int PublishConnectionTimeout
        {
            [ThrowsNothing]
            get { return _publishConnectionTimeout; }
            // The accepted range is whatever TimeoutUtilities.ValidateTimeout enforces. The field
            // is written only if that validation returns normally.
            [Throws(typeof(ArgumentOutOfRangeException))]
            set { TimeoutUtilities.ValidateTimeout(value, nameof(value)); _publishConnectionTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, to try for if the broker connection is lost
        /// until re-establishing at Monitoring change; or zero if the broker connection shall not be re-established
        /// at Monitoring change.
        /// </summary>
        [PublicAPI, UnitOfMeasure("ms")]
        [DefaultValue(DefaultReconnectInterval)]
        public int ReconnectInterval
        {
            [ThrowsNothing]
            get { return _reconnectInterval; }
            // Zero is accepted and means no re-establishing at Monitoring change. Any negative
            // value throws.
            [Throws(typeof(ArgumentOutOfRangeException))]
            set { Always.Requires<ArgumentOutOfRangeException>(value >= 0, nameof(value)); _reconnectInterval = value; }
        }
    }
}
