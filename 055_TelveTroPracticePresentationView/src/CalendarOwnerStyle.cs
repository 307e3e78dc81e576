/*
 * Defines the two owner layout styles a calendar can use, Seperate and Merged.
 */
namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public enum CalendarOwnerStyle
    {
        Seperate,
        Merged
    }
}
