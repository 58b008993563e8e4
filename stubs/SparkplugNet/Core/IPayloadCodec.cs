// Stand-in replacement for SparkplugNet (written for this project).

using System.Collections.Generic;

namespace SparkplugNet.Core
{
    /// <summary>
    /// The payload format of one Sparkplug version (A or B).
    /// </summary>
    internal interface IPayloadCodec<TMetric>
    {
        /// <summary>The topic namespace, spAv1.0 or spBv1.0.</summary>
        string Namespace { get; }

        /// <summary>Encodes a payload; <paramref name="seq"/> null leaves the seq out.</summary>
        byte[] Encode(ulong timestamp, ulong? seq, IEnumerable<TMetric> metrics);

        /// <summary>Decodes the metrics of a payload; throws on malformed data.</summary>
        List<TMetric> Decode(byte[] payload);

        /// <summary>Creates the bdSeq metric of NBIRTH and NDEATH.</summary>
        TMetric CreateBdSeqMetric(ulong bdSeq);
    }
}
