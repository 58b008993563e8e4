using JetBrains.Annotations;
using BriviNex.BaseLib.Collections.Generic.Internal;
using BriviNex.BaseLib.Identification;

namespace BriviNex.EasySparkplug.Implementation
{
	/// <summary>
	/// A class for managing Sparkplug aliases.
	/// </summary>
	internal class SparkplugAliasManager
	{
		/// <summary>
		/// Cookie manager for allocating alias cookies.
		/// </summary>
		[NotNull]
		private readonly CookieManager _aliasCookieManager = CookieManager.CreateLong(0, false);

		/// <summary>
		/// Bi-dictionary of metric name aliases.
		/// </summary>
		[NotNull]
		private readonly BiDictionary<string, ulong> _metricNameAliasBiDictionary = new BiDictionary<string, ulong>();

		/// <summary>
		/// Metric identification mode.
		/// </summary>
		public SparkplugMetricIdentificationMode MetricIdentificationMode { get; set; }

		/// <summary>
		/// Clears aliases of all metrics.
		/// </summary>
		public void ClearMetrics()
		{
			// Only the name-alias map is cleared; the cookie manager is untouched, so later births
			// receive new alias numbers rather than reusing old ones.
			_metricNameAliasBiDictionary.Clear();
		}

		/// <summary>
		/// Call when receiving metric name and/or alias.
		/// </summary>
		/// <param name="name">On input, the metric name (can be null). On output, maybe the processed metric name.</param>
		/// <param name="nullableAlias">On input, the metric alias (can be null). On output, maybe the processed metric alias.</param>
		public bool ReceiveMetric([CanBeNull] ref string name, ref ulong? nullableAlias)
		{
			// Returns false only when the metric has no name and its alias is null or unknown; the
			// caller discards such metrics.
			if (string.IsNullOrEmpty(name))
			{
				// Resolve the name from a known alias
				if (nullableAlias == null || !_metricNameAliasBiDictionary.Inverse.TryGetValue(nullableAlias.Value, out var aliasedName))
				{
					// Discard metrics without a name and without a known alias
					return false;
				}
				// A message carrying only an alias receives the name learned from an earlier
				// message carrying both.
				name = aliasedName;
			}
			else
			{
				if (nullableAlias == null)
				{
					// Fill in the alias known for the name, if any
					if (_metricNameAliasBiDictionary.TryGetValue(name, out var originalAlias))
					{
						// A message carrying only a name receives the alias remembered for that
						// name.
						nullableAlias = originalAlias;
					}
				}
				else
				{
					// Remember the alias for the name
					_metricNameAliasBiDictionary[name] = nullableAlias.Value;
				}
			}

			return true;
		}

		/// <summary>
		/// Call when sending metric name and/or alias.
		/// </summary>
		/// <param name="isBirthMessage">True when sending a metric as part of the birth message</param>
		/// <param name="name">On input, the metric name. On output, maybe the processed metric name.</param>
		/// <param name="nullableAlias">On input, the metric alias (can be null). On output, maybe the processed metric alias.</param>
		public bool SendMetric(bool isBirthMessage, ref string name, ref ulong? nullableAlias)
		{
			// Returns false for a null or empty name, and the map is left unchanged.
			if (string.IsNullOrEmpty(name))
			{
				// Metrics without a name are not translated
				return false;
			}

			// The rebirth command always goes out by name with no alias, whatever the
			// identification mode.
			if (name == SparkplugUtilities.NodeControlRebirthMetricName)
			{
				// We do not translate the "Node Control/Rebirth" metric
				nullableAlias = null;
				return true;
			}

			// A birth message always records the name in the map; data messages record it only
			// when they carry an alias.
			if (isBirthMessage)
			{
				if (nullableAlias == null)
				{
					// Allocate a new alias cookie
					var alias = (ulong)_aliasCookieManager.NextLongCookieValue();
					// New aliases are sequential numbers from the cookie manager, so each birth
					// without a given alias gets a value not handed out before.
					_metricNameAliasBiDictionary[name ?? ""] = alias;
					nullableAlias = alias;
				}
				else
				{
					_metricNameAliasBiDictionary[name] = nullableAlias.Value;
				}

				// Omit the alias when metrics are identified by name
				if (MetricIdentificationMode == SparkplugMetricIdentificationMode.Name)
				{
					// The alias stays recorded in the map even when it is dropped from the
					// message.
					nullableAlias = null;
				}
			}
			else
			{
				// A data metric whose name was never born is sent with its name only, and nothing
				// is recorded.
				if (nullableAlias == null)
				{
					// Use the alias assigned at birth, if any
					if (!_metricNameAliasBiDictionary.TryGetValue(name, out var knownAlias))
						return true;
					nullableAlias = knownAlias;
				}
				else
				{
					_metricNameAliasBiDictionary[name] = nullableAlias.Value;
				}

				// Omit either the alias or the name, depending on the identification mode
				if (MetricIdentificationMode == SparkplugMetricIdentificationMode.Name)
				{
					nullableAlias = null;
				}
				else if (MetricIdentificationMode == SparkplugMetricIdentificationMode.Alias)
				{
					// In alias mode a data message carries only the alias; the receiver restores
					// the name through ReceiveMetric.
					name = null;
				}
			}

			return true;
		}
	}
}
