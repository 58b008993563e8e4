using JetBrains.Annotations;

using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.DataAnnotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.BaseLib.Utilities.Internal;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.Generic;
using BriviNex.EasySparkplug.Implementation;

namespace BriviNex.EasySparkplug
{
/// <summary>
/// Contains extension methods for the <see cref="SparkplugMetric"/> class.
/// </summary>
[ExceptionContractAnnotation(true)]
public static partial class SparkplugMetricExtension
{
}

}
