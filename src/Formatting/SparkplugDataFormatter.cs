/*
 * Formats SparkplugData through CommonFormatter, mapping standard format letters to patterns and
 * custom specifiers to the value, type, timestamps and flags. Each standard pattern has two
 * sections separated by a semicolon, and SelectSection picks one depending on whether the data
 * carries a timestamp.
 */
using System;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Formatting;
using BriviNex.BaseLib.Utilities.Internal;

namespace BriviNex.EasySparkplug.Formatting;

internal class SparkplugDataFormatter : CommonFormatter<SparkplugData>
{
	/// <summary>
	/// Serves as the default parameter of the T and Tl specifiers when they are given without one.
	/// </summary>
	internal const string DateTimeDefaultPattern = "!yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff";

	public SparkplugDataFormatter()
	{
		this.DefaultFormat = "G";
		DefineStandardFormat("F", "V {Vt} @T;V {Vt}");
		DefineStandardFormat("G", "V {Vt(N)} @T;V {Vt(N)}");
		DefineStandardFormat("g", "V @T;V");

		DefineCustomSpecifier("Ht", (arg, formatProvider) => arg.HasTimestamp.ToString(formatProvider));
		DefineCustomSpecifier("It", (arg, formatProvider) => arg.IsTransient.ToString(formatProvider));
		DefineCustomSpecifier($"T({DateTimeDefaultPattern})", (arg, parameter, formatProvider) =>
			arg.Timestamp.ToString2(parameter, formatProvider));
		DefineCustomSpecifier($"Tl({DateTimeDefaultPattern})", (arg, parameter, formatProvider) =>
			arg.TimestampLocal.ToString2(parameter, formatProvider));
		DefineCustomSpecifier("V()", (arg, parameter, formatProvider) => StringUtilities.FormatValue(formatProvider, parameter, arg.Value));
		DefineCustomSpecifier("Vt()", (arg, parameter, formatProvider) => arg.ValueType?.Format(parameter) ?? "");
	}

	protected override int SelectSection(int count, SparkplugData arg)
	{
		int timestampIndex = new Predicate<SparkplugData>[] { dataValue => !dataValue.HasTimestamp }
			.FindIndexOrCount(predicate => predicate(arg));

		return Math.Max(0, count - timestampIndex - 1);
	}
}
