namespace TelveTro.Common.Controls.SetupView.EnterCancelControl;

using System;

/// <summary>
/// For using the SaveFailurePrompt event.
/// </summary>
public class GetSaveFailurePromptEventArgs : EventArgs
{
    /// <summary>
    /// Null until a handler supplies a prompt.
    /// </summary>
    private string _failurePrompt;
    private readonly bool _showConfirmationPrompt;

    /// <summary>
    /// The confirmation flag is fixed at construction; handlers can only supply the prompt text.
    /// </summary>
    public GetSaveFailurePromptEventArgs(bool showConfirmationPrompt)
    {
        _showConfirmationPrompt = showConfirmationPrompt;
    }

    /// <summary>
    /// The message to show to the user that indicates the save has failed and thus the record was not saved.
    /// </summary>
    public string FailurePrompt
    {
        get => _failurePrompt; 
        set => _failurePrompt = value;
    }

    /// <summary>
    /// Indicates whether or not the client should display the save failure prompt or not.
    /// </summary>
    public bool ShowConfirmationPrompt => _showConfirmationPrompt;
}
