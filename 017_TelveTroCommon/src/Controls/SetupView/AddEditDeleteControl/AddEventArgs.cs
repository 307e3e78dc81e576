namespace TelveTro.Common.Controls.SetupView.AddEditDeleteControl;

using System.ComponentModel;
using System.Data;

/// <summary>
/// Arguments for using the Add event.
/// </summary>
public class AddEventArgs : HandledEventArgs
{
    /// <summary>
    /// Null until a handler sets it.
    /// </summary>
    private DataRow _dataRow;

    /// <summary>
    /// The DataRow object that represents the record that was added.  This can be used to set parent/child relationships of other entry controls.
    /// </summary>
    public DataRow DataRow
    {
        get => _dataRow; 
        set => _dataRow = value;
    }
}
