/*
 * How a setup control's fields change on an edit-state switch.
 */
namespace TelveTro.Common.Controls.SetupView.AddEditDeleteControl
{
    public enum EditStateChangeOptions
    {
        None,
        EnableFields,
        DisableFields,
        SuspendFields
    }
}
