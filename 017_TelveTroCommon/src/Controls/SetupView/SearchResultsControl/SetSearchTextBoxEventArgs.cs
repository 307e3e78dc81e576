namespace TelveTro.Common.Controls.SetupView.SearchResultsControl;

using System;

/// <summary>
/// For using the SetSearchTextbox event.
/// </summary>
public class SetSearchTextboxEventArgs : EventArgs
{
    /// <summary>
    /// Null until set; handlers should treat null as a possible value.
    /// </summary>
    private string _text;
    private bool _selectAllText;

    /// <summary>
    /// The text to set the search field to.
    /// </summary>
    public string Text
    {
        get => _text; 
        set => _text = value;
    }

    /// <summary>
    /// Whether or not to select the text in the search field.
    /// </summary>
    public bool SelectAllText
    {
        get => _selectAllText; 
        set => _selectAllText = value;
    }
}
