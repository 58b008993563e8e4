namespace BriviNex.EasySparkplug.Engine
{
	/// <summary>
	/// Contains constants defining error codes returned by Sparkplug Engine components.
	/// </summary>
	public static class SparkplugEngineErrorCodes
	{
        /// <summary>
        /// SDK exception.
        /// </summary>
        public const int ExceptionFromSdk = 1;

        /// <summary>
        /// Unexpected SDK exception.
        /// </summary>
        public const int UnexpectedSdkException = 2;


        /// <summary>
        /// There is no system environment registered with specified ID.
        /// </summary>
        public const int SystemNotFoundBySystemId = 1001;

        /// <summary>
        /// There is no system environment registered with the given descriptor.
        /// </summary>
        public const int SystemNotFoundByConnectionDescriptor = 1002;

        /// <summary>
        /// The descriptor requested for the system does not match the descriptor of the system environment under given ID.
        /// </summary>
        public const int SystemConnectionDescriptorMismatch = 1003;


        /// <summary>
		/// The component is not connected to a server.
		/// </summary>
		public const int ComponentNotConnected = 2001;


        /// <summary>
        /// Failed to connect to custom data source.
        /// </summary>
        public const int CustomDataSourceConnectionFailure = 3001;

        /// <summary>
        /// Metric not found.
        /// </summary>
        public const int MetricNotFound = 3002;

        /// <summary>
        /// The metric is configured as not readable.
        /// </summary>
        public const int MetricNotReadable = 3003;

        /// <summary>
        /// The metric is configured as not writable.
        /// </summary>
        public const int MetricNotWritable = 3004;

        /// <summary>
        /// Failed to write historical data.
        /// </summary>
        public const int WriteHistoricalData = 3005;

        /// <summary>
        /// Specified value doesn't match the target metric's datatype.
        /// </summary>
        public const int WriteDataTypeMismatch = 3006;

        /// <summary>
        /// Write to Metric failed for unspecified reason.
        /// </summary>
        public const int MetricWriteFailure = 3007;


        /// <summary>
        /// The edge node has not been started.
        /// </summary>
        public const int EdgeNodeNotStarted = 4001;

        /// <summary>
        /// The device has not been found.
        /// </summary>
        public const int DeviceNotFound = 4002;


        /// <summary>
        /// The application host has not been started.
        /// </summary>
        public const int ApplicationNotStarted = 6001;
        /// <summary>
        /// The application host has been disconnected via explicit Disconnect request or loss of connectivity.
        /// </summary>
        public const int ApplicationDisconnected = 6002;
        /// <summary>
        /// The application host has been disconnected or is disconnecting.
        /// </summary>
        public const int ApplicationDisconnectedOrDisconnecting = 6003;
	}
}
