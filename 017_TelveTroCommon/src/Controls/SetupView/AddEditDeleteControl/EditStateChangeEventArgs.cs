namespace TelveTro.Common.Controls.SetupView.AddEditDeleteControl;

using System;

/// <summary>
/// For using the EditStateChange event.
/// </summary>
public class EditStateChangeEventArgs : EventArgs
{
    /// <summary>
    /// The option that was passed to the client.
    /// </summary>
    public EditStateChangeOptions OptionAsPassed { get; private set; }

    /// <summary>
    /// The Edit State change that was passed to the client.  It may not match OptionAsPassed.  For example, if the client is in
    /// Perpetual Edit mode, and it received "Disable", then the option will be "Enable" instead to indicate to the client that
    /// prespetual edit mode will be maintained.
    /// </summary>
    public EditStateChangeOptions Option { get; private set; }

    /// <summary>
    /// Indicates Whether Perpetual Edit mode is in effect.
    /// </summary>
    public bool PerpetualEditMode { get; private set; }

    /// <summary>
    /// Indicates whether the state changed is triggered by page up/down feature.
    /// </summary>
    public bool HandlingPageUpDownFeature { get; private set; }

    /// <summary>
    /// Perpetual edit mode forces EnableFields for any option except SuspendFields; e.g. perpetual
    /// mode with DisableFields yields Option EnableFields while OptionAsPassed keeps DisableFields.
    /// </summary>
    public EditStateChangeEventArgs(bool perpetualEditMode, EditStateChangeOptions optionAsPassed, bool handlingPageUpDownFeature = false)
    {
        OptionAsPassed = optionAsPassed;
        PerpetualEditMode = perpetualEditMode;
        Option = (PerpetualEditMode && OptionAsPassed != EditStateChangeOptions.SuspendFields) ? EditStateChangeOptions.EnableFields : OptionAsPassed;
        HandlingPageUpDownFeature = handlingPageUpDownFeature;
    }
}
