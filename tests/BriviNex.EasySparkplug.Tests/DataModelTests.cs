/*
 * Checks the payload and data model. A payload keeps every added entry in order, while its
 * dictionary holds only the last value per name. Data and descriptor objects compare by content,
 * data formats through format strings, and descriptors match ids against wildcards. Engine errors
 * carry a code and an id that a wrapping exception keeps without nesting. The alias manager
 * assigns, omits or drops aliases according to its identification mode. Each test builds its own
 * objects and shares only the fixed timestamp.
 */
using System;
using System.Linq;
using BriviNex.EasySparkplug.Engine;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.OperationModel;
using Xunit;

namespace BriviNex.EasySparkplug.Tests
{
    /// <summary>Payload and data model, formatting, descriptors, errors and alias rules (J22, J23, J19, J24, J26).</summary>
    public class DataModelTests
    {
        /// <summary>
        /// Fixed UTC stamp with non-zero milliseconds, so the formatting test can see the
        /// sub-second part printed and the equality test can shift it by one second.
        /// </summary>
        private static readonly DateTime Stamp = new DateTime(2024, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc);

        [Fact]
        public void PayloadKeepsOrderAndLastValuePerName()
        {
            var payload = new SparkplugPayload();
            payload.Add("a", new SparkplugMetricData(1, Stamp, SparkplugDataType.Int32));
            payload.Add("b", new SparkplugMetricData("x", SparkplugDataType.String));
            payload.Add("a", new SparkplugMetricData(2.5, Stamp, SparkplugDataType.Double));

            // Enumerating the payload yields all three Add calls in order, duplicates included,
            // while MetricDataDictionary keeps one entry per name; the second "a" replaces value,
            // data type and timestamp together, not just the value.
            Assert.Equal(new[] { "a", "b", "a" }, payload.Select(pair => pair.Key));
            Assert.Equal(2, payload.MetricDataDictionary.Count);
            Assert.Equal(2.5, payload.MetricDataDictionary["a"].Value);
            Assert.Equal(SparkplugDataType.Double, payload.MetricDataDictionary["a"].DataType);
            Assert.Equal(Stamp, payload.MetricDataDictionary["a"].Timestamp);
            // A null metric name is rejected rather than stored.
            Assert.Throws<ArgumentNullException>(() => payload.Add(null, new SparkplugMetricData(1)));
        }

        [Fact]
        public void DataHasValueEquality()
        {
            // The two arrays are separate instances with equal items, so equality compares
            // contents, not array references; a different value or a timestamp one second later
            // makes the data unequal.
            Assert.Equal(new SparkplugData(new[] { 1, 2 }, Stamp), new SparkplugData(new[] { 1, 2 }, Stamp));
            Assert.NotEqual(new SparkplugData(1, Stamp), new SparkplugData(2, Stamp));
            Assert.NotEqual(new SparkplugData(1, Stamp), new SparkplugData(1, Stamp.AddSeconds(1)));
        }

        [Fact]
        public void DataFormatsAsDescribed()
        {
            var stamped = new SparkplugData(42, Stamp);
            // The default format prints the value, then the data type in braces, then the
            // timestamp after an at sign only when one is set, as the unstamped case shows.
            Assert.Equal("42 {Int32} @2024-01-02T03:04:05.678", stamped.ToString());
            Assert.Equal("42 {Int32}", new SparkplugData(42).ToString());
            // The "g" format leaves out the data type but keeps the timestamp.
            Assert.Equal("42 @2024-01-02T03:04:05.678", stamped.ToString("g", null));
            // A composite format is split at the literal bar and each part is rendered in turn;
            // the expected text fixes what V, Vt(N), Ht and It produce for a stamped Int32 value.
            Assert.Equal("42|Int32|True|False", stamped.ToString("V|Vt(N)|Ht|It", null));
            // T with a parenthesised pattern renders only the timestamp, using the custom date
            // pattern inside the parentheses.
            Assert.Equal("2024-01-02", stamped.ToString("T(!yyyy'-'MM'-'dd)", null));
        }

        [Fact]
        public void BrokerDescriptorsParseAndCompare()
        {
            // The URL string is parsed into its host; Equals and the == operator both compare
            // content, so a second instance with the same URL is equal and one with another port
            // is not.
            var broker = new SparkplugBrokerDescriptor("mqtt://example.test:1884");
            Assert.Equal("example.test", broker.Host);
            Assert.Equal(broker, new SparkplugBrokerDescriptor("mqtt://example.test:1884"));
            Assert.True(broker == new SparkplugBrokerDescriptor("mqtt://example.test:1884"));
            Assert.NotEqual(broker, new SparkplugBrokerDescriptor("mqtt://example.test:1885"));
            Assert.StartsWith("mqtt://", SparkplugBrokerDescriptor.Local.UrlString);
            // A null URL string is rejected at construction.
            Assert.Throws<ArgumentNullException>(() => new SparkplugBrokerDescriptor((string)null));

            // Connection, system and host descriptors built around equal but separately
            // constructed brokers compare equal, so content equality carries through the nested
            // descriptors.
            var connection = new SparkplugConnectionDescriptor(broker);
            Assert.Equal(connection, new SparkplugConnectionDescriptor(new SparkplugBrokerDescriptor("mqtt://example.test:1884")));
            Assert.Equal(new SparkplugSystemDescriptor("s", connection), new SparkplugSystemDescriptor("s", new SparkplugConnectionDescriptor(broker)));
            Assert.Equal(new SparkplugHostDescriptor(connection, "h"), new SparkplugHostDescriptor(new SparkplugConnectionDescriptor(broker), "h"));
        }

        [Fact]
        public void DescriptorsMatchWithWildcards()
        {
            // A "+" node id matches any node, but only within the given group; the parameterless
            // descriptor matches anything, and "#" as device id matches any device.
            Assert.True(new SparkplugEdgeNodeDescriptor("g", "+").Match("g", "n1"));
            Assert.False(new SparkplugEdgeNodeDescriptor("g", "+").Match("h", "n1"));
            Assert.True(new SparkplugEdgeNodeDescriptor().Match("any", "thing"));
            Assert.True(new SparkplugDeviceDescriptor("g", "n", "#").Match("g", "n", "d"));
            Assert.False(new SparkplugDeviceDescriptor("g", "n", "d1").Match("g", "n", "d2"));
            // A null argument to Match throws instead of counting as a mismatch.
            Assert.Throws<ArgumentNullException>(() => new SparkplugEdgeNodeDescriptor("g", "n").Match(null, "n"));
        }

        [Fact]
        public void EngineErrorsCarryCodeAndIdAndAreNotNested()
        {
            // The factory sets both the numeric code and the string id, and the id ends in that
            // code after an equals sign.
            SparkplugEngineException engineException = SparkplugEngine.CreateMetricNotFoundException("m");
            Assert.Equal(3002, engineException.ErrorCode);
            Assert.Equal("BriviNex.SparkplugEngine=3002", engineException.ErrorId);

            // Create keeps the engine exception as InnerException and puts its id into the
            // message; passing an already wrapped SparkplugException throws, so wrappers never
            // nest.
            SparkplugException exception = SparkplugException.Create(engineException);
            Assert.Same(engineException, exception.InnerException);
            Assert.Contains("BriviNex.SparkplugEngine=3002", exception.Message);
            Assert.Throws<ArgumentException>(() => SparkplugException.Create(exception));
        }

        [Fact]
        public void AliasesFollowTheIdentificationMode()
        {
            // In Alias mode, the birth send assigns an alias and keeps the name; the later
            // non-birth send clears the name and supplies the same alias, so data goes by alias
            // only.
            var sender = new SparkplugAliasManager { MetricIdentificationMode = SparkplugMetricIdentificationMode.Alias };
            string name = "m";
            ulong? alias = null;
            Assert.True(sender.SendMetric(true, ref name, ref alias));
            Assert.NotNull(alias);
            ulong birthAlias = alias.Value;

            alias = null;
            Assert.True(sender.SendMetric(false, ref name, ref alias));
            Assert.Null(name);
            Assert.Equal(birthAlias, alias);

            // The rebirth control metric has a supplied alias cleared, so it travels by name.
            string rebirth = "Node Control/Rebirth";
            alias = 7;
            Assert.True(sender.SendMetric(true, ref rebirth, ref alias));
            Assert.Null(alias);

            // A receiver learns the name and alias pair from a birth, then resolves a later metric
            // that carries only that alias back to its name.
            var receiver = new SparkplugAliasManager();
            string birthName = "m";
            ulong? received = birthAlias;
            Assert.True(receiver.ReceiveMetric(ref birthName, ref received));
            string dataName = null;
            Assert.True(receiver.ReceiveMetric(ref dataName, ref received));
            Assert.Equal("m", dataName);

            // In Name mode, SendMetric assigns no alias and leaves the name as it is.
            var byName = new SparkplugAliasManager { MetricIdentificationMode = SparkplugMetricIdentificationMode.Name };
            string n = "m";
            ulong? a = null;
            byName.SendMetric(true, ref n, ref a);
            Assert.Null(a);
            Assert.Equal("m", n);
        }
    }
}
