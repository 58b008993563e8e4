// Stand-in: only the name and parameters of the Windows Forms interaction plugin, which is loaded by name at run time
// and is absent on Linux (written for this project).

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
