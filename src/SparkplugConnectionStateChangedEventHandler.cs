using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents the method that will handle connection state changed event. 
    /// </summary>
    public delegate void SparkplugConnectionStateChangedEventHandler([NotNull] object sender, [NotNull] SparkplugConnectionStateChangedEventArgs e);
}
