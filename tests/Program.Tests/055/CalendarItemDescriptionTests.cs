/*
 * Builds a one-row table with the three columns the description reads and checks the HTML-tagged
 * text made for a meeting. For a schedule date it is the bold description followed by the bold,
 * quoted staff ID; for a target date it is the bold description alone.
 */
using System.Data;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P055
{
    public class CalendarItemDescriptionTests
    {
        [Fact]
        public void AClientCalendarItemIsDescribedWithItsStaff()
        {
            var table = new DataTable();
            table.Columns.Add("schedule_item_type_KEY", typeof(int));
            table.Columns.Add("description", typeof(string));
            table.Columns.Add("staff_id", typeof(string));
            DataRow meeting = table.Rows.Add((int)ScheduleItemType.Meeting, "Budget review", "JS");

            Assert.Equal("<b>Budget review</b> with staff ID <b>'JS'</b>", CalendarScheduleItem.GetGalsaVelscription(meeting, ScheduleItemDateType.Schedule));
            Assert.Equal("<b>Budget review</b>", CalendarScheduleItem.GetGalsaVelscription(meeting, ScheduleItemDateType.Target));
        }
    }
}
