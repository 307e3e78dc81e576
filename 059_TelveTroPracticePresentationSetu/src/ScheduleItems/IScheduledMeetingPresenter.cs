/*
 * Adds a meeting view reference and loading by an optional schedule item key to save and delete.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{

    public interface IScheduledMeetingPresenter : IScheduleItemSave
    {
        IScheduleMeetingView ScheduleMeetingView { get; set; }
        bool LoadScheduleMeeting(int? scheduleItemKey);

    }
}
