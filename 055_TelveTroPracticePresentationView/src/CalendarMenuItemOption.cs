/*
 * Names the calendar menu choices: today, the day, work week, timeline, week and month views,
 * refresh and print.
 */
namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public enum CalendarMenuItemOption
    {
        None,
        Today,
        Day,
        WorkWeek,
        Timeline,
        Week,
        Month,
        Refresh,
        Print
    }
}
