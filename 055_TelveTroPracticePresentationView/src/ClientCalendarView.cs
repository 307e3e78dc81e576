// Missing class of this part, written from its caller ClientCalendarScreen (044).
namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// The calendar of one client: its items are shown on the unassigned owner, which carries the
    /// client's name (SetUnassignedOwnerName); Outlook items are not offered.
    /// </summary>
    public class ClientCalendarView : CalendarBaseView
    {
        public ClientCalendarView()
        {
            Name = "ClientCalendarView";
            calendarUltraCalendarInfo.Owners.UnassignedOwner.Visible = true;
        }
    }
}
