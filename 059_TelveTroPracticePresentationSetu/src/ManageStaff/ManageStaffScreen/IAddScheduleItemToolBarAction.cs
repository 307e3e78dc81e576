/*
 * Defines a callback that is told which ScheduleItemType was added from a toolbar action.
 */
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public interface IAddScheduleItemToolBarAction
    {
        void ScheduleItemAdded(ScheduleItemType scheduleItemType);
    }
}
