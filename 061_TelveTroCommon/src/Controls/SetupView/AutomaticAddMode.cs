/*
 * Three settings for automatic add mode: off, only with no records, or always.
 */
namespace TelveTro.Common.Controls.SetupView
{
    public enum AutomaticAddMode
    {
        Off,
        WhenThereAreNoRecords,
        Always
    }
}
