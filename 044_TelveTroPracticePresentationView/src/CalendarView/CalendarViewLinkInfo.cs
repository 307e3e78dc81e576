/*
 * Empty class with no members, used as the link type in StaffCalendarScreen's Screen attribute.
 */
namespace TelveTro.Practice.Presentation.View.CalendarView
{
  public class CalendarViewLinkInfo
  {
  }
}
