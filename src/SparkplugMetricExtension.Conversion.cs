using System;

using JetBrains.Annotations;

using BriviNex.BaseLib;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Generic;
using BriviNex.EasySparkplug.Implementation;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
partial class SparkplugMetricExtension
{

/// <summary>
/// Attempts to convert a value to the specific Common Language Runtime (CLR) type.
/// </summary>
/// <typeparam name="TValue"> CLR type to convert the value to. </typeparam>
/// <param name="value"> Value to convert. </param>
/// <param name="convertedValue"> [out] Parameter that receives the converted value. </param>
/// <returns>
/// <b>true</b> if the value was converted successfully; otherwise, <b>false</b>.
/// </returns>
[ThrowsNothing]
private static bool ConvertValue<TValue>([CanBeNull] object value, [CanBeNull] out TValue convertedValue)
{
	object resultValue;
	// A non-null result from TryChangeType means the conversion failed; only null means success.
	if (ObjectUtilities.TryChangeType(value, typeof(TValue), out resultValue) != null)
	{
		// On failure the out value is reset to default so callers never see a partial result.
		convertedValue = default;
		return false;
	}

	// The cast can theoretically throw; but this should never happen as we provide only expected type.
	convertedValue = (TValue)resultValue;
	return true;
}




} // class

} // namespace
