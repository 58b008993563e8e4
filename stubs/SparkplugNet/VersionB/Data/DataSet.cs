// Stand-in replacement for SparkplugNet (written for this project).

namespace SparkplugNet.VersionB.Data
{
    /// <summary>
    /// A Sparkplug B data set value, passed through as received (no caller reads inside it).
    /// </summary>
    internal sealed class DataSet
    {
        internal DataSet(Protobuf.ProtoDataSet wire)
        {
            Wire = wire;
        }

        internal Protobuf.ProtoDataSet Wire { get; }
    }
}
