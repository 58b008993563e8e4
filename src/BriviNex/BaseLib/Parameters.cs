using System;

namespace BriviNex.BaseLib
{
    /// <summary>
    /// Base class of objects that hold a set of parameters (settings) for an operation or a component.
    /// </summary>
    [Serializable]
    public class Parameters : Info
    {
    }
}
