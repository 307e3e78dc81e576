/*
 * Names the tabs of the manage-staff screen.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public enum ManageStaffScreenTab
    {
        Assignments,
        Targets,
        Schedules,
        ScheduleItems,
        Benefits
    }

    /// <summary>
    /// Buckets for grouping items by week, running from unscheduled through four weeks away.
    /// </summary>
    public enum GroupByWeekGroupKind
    {
        Unscheduled,
        ThisWeek,
        NextWeek,
        TwoWeeksAway,
        ThreeWeeksAway,
        FourWeeksAway

    }
}
