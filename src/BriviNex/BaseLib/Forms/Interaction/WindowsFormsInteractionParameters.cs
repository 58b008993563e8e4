using BriviNex.BaseLib.Configuration.Abstract;

namespace BriviNex.BaseLib.Forms.Interaction
{
    /// <summary>
    /// Configuration part of the Windows Forms interaction plugin.
    /// </summary>
    public class WindowsFormsInteractionParameters : ConfigurationPart
    {
    }
}
