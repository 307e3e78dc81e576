// Missing class of this part, written from its callers in 044, 055 and 059.
namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// A calendar appointment that stands for an Outlook item (found again by StoreId and EntryId).
    /// </summary>
    public interface IOutlookCalendarAppointment
    {
        string StoreId { get; }
        string EntryId { get; }
    }
}
