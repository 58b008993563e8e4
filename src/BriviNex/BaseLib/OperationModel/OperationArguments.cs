using System;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// The base of classes that hold the arguments of an operation.
    /// </summary>
    /// <remarks>
    /// Derived classes override <see cref="Info.Clone"/> to copy their arguments.
    /// </remarks>
    [Serializable]
    public class OperationArguments : Info
    {
    }
}
