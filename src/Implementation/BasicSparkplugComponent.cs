using JetBrains.Annotations;
using BriviNex.EasySparkplug.System;

namespace BriviNex.EasySparkplug.Implementation;

/// <summary>
/// Serves as an abstract ancestor for Sparkplug component implementation classes.
/// </summary>
internal abstract partial class BasicSparkplugComponent : IEasySparkplugNotificationEvents
{
    #region Protected Instance Constructors

    protected BasicSparkplugComponent()
    {
    }
    #endregion

    #region Protected Class Fields

    [NotNull]
    protected static readonly EasySparkplugInfrastructure Infrastructure = EasySparkplugInfrastructure.Instance;

    #endregion
}
