using BriviNex.BaseLib.Communication;

namespace BriviNex.BaseLib.OperationModel
{
    /// <summary>
    /// Represents the method that handles an event raised when a connected condition changes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ConnectedConditionChangedEventHandler(object sender, ConnectedConditionChangedEventArgs e);
}
