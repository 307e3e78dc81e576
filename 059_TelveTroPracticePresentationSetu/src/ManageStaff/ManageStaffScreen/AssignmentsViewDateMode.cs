/*
 * Lists the date modes for an assignments view, from all dates to specific ranges.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal enum AssignmentsViewDateMode
    {
        All,
        TargetDateRange,
        ScheduledDateRange,
        RankOnlyEligbleTarget,
        AssignmentEditDate
    }
}
