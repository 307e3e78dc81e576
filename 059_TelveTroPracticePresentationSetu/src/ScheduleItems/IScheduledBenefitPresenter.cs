/*
 * Adds a benefit view reference and loading by an optional schedule item key to save and delete.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{

    public interface IScheduledBenefitPresenter : IScheduleItemSave
    {
        IScheduledBenefitView ScheduledBenefitView { get; set; }
        bool LoadScheduleItem(int? scheduleItemKey);

    }
}
