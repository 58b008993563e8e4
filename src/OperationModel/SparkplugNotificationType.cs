namespace BriviNex.EasySparkplug.OperationModel
{
    /// <summary>
    /// Specifies type of a Sparkplug notification.
    /// </summary>
    public enum SparkplugNotificationType
    {
        /// <summary>
        /// Connect notification.
        /// </summary>
        Connect,

        /// <summary>
        /// Disconnect notification.
        /// </summary>
        Disconnect,

        /// <summary>
        /// Data notification.
        /// </summary>
        Data,

        /// <summary>
        /// Birth notification.
        /// </summary>
        Birth,

        /// <summary>
        /// Death notification.
        /// </summary>
        Death,

        /// <summary>
        /// Command notification.
        /// </summary>
        Command,
    }
}
