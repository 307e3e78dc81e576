namespace TelveTro.Common.Controls.SetupView.EnterCancelControl;

using System.ComponentModel;

/// <summary>
/// Handled starts false; the flags default to false.
/// </summary>
public class PostSaveEventArgs : HandledEventArgs
{
    /// <summary>
    /// Indicates whether the user have finished the modification of data and 
    /// is currently trying to finish and submit data into the database.
    /// </summary>
    public bool IsAdding { get; set; }

    /// <summary>
    /// Indicates whether the user see the save button and clicked it directly.
    /// </summary>
    public bool UserRequestedSave { get; set; }
}
