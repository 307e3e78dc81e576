/*
 * Adds a phone call view reference and loading by an optional schedule item key to save and
 * delete.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduledPhoneCallPresenter : IScheduleItemSave
    {
        IScheduledPhoneCallView ScheduledPhoneCallView { get; set; }
        bool LoadScheduleItem(int? scheduleItemKey);
    }
}
