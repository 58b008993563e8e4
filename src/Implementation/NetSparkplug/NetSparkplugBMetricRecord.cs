/*
 * Presents a SparkplugNet version B Metric as an engine NetSparkplugMetricRecord. Every property
 * reads or writes the wrapped SDK metric directly and keeps no copy, so changes through this
 * record are seen by anyone holding the same Metric, and the other way round. DataType and IsNull
 * can only be read.
 */
using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using SparkplugNet.VersionB.Data;

namespace BriviNex.EasySparkplug.Implementation.NetSparkplug
{
#region Internal value record for Sparkplug B
    //#########################################################################
    internal class NetSparkplugBMetricRecord : NetSparkplugMetricRecord
    {
        /// <summary>
        /// The wrapped SDK metric; the base constructor receives the same instance after the null
        /// check.
        /// </summary>
        [NotNull]
        private readonly Metric _sdkMetric;

        public NetSparkplugBMetricRecord([NotNull] Metric sdkMetric)
            : base(sdkMetric.PassThroughNonNull(nameof(sdkMetric)))
        {
            _sdkMetric = sdkMetric;
        }

        #region ValueBase members
        //=====================================================================
        public override ulong? Alias
        {
            get => _sdkMetric.Alias;
            set => _sdkMetric.Alias = value;
        }

        public override DataType DataType => _sdkMetric.DataType;

        public override bool? IsHistorical
        {
            get => _sdkMetric.IsHistorical;
            set => _sdkMetric.IsHistorical = value;
        }

        public override bool IsNull => _sdkMetric.IsNull;

        public override bool? IsTransient
        {
            get => _sdkMetric.IsTransient;
            set => _sdkMetric.IsTransient = value;
        }

        public override MetaData MetaData
        {
            get => _sdkMetric.MetaData;
            set => _sdkMetric.MetaData = value;
        }

        public override PropertySet Properties
        {
            get => _sdkMetric.Properties;
            set => _sdkMetric.Properties = value;
        }

        public override DateTimeOffset? Timestamp
        {
            // The SDK's timestamp form and the engine's nullable DateTimeOffset differ, so both
            // getter and setter convert through NetSparkplugUtilities instead of passing the value
            // through.
            get => NetSparkplugUtilities.NullableDateTimeOffsetFromSdkTimestamp(_sdkMetric.Timestamp);
            set => _sdkMetric.Timestamp = NetSparkplugUtilities.SdkTimestampFromNullableDateTimeOffset(value);
        }

        //---------------------------------------------------------------------
        #endregion
    }
    //#########################################################################
#endregion
}
