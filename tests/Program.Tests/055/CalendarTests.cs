/*
 * Tests calendar appointments made by AppointmentFactory. It covers which appointments a date
 * range returns, items built from OutlookData, binary copies, selecting a whole month, and how the
 * date navigator handles a click. A second class adds items to the client calendar view and
 * removes them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P055
{
    public class CalendarTests
    {
        [Fact]
        public void TheCalendarShowsTheAppointmentsOfADateRange()
        {
            var info = new UltraCalendarInfo();
            // The item's last minute is given as 9:59, and its exclusive end is one minute later,
            // 10:00.
            var inRange = AppointmentFactory.Create(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 9, 59, 0), ScheduleItemType.Meeting,
                7, 70, "Planning", "12", ScheduleItemDateType.Schedule, false, 60, null, 255);
            // This all-day target item lies after the range selected below.
            var outside = AppointmentFactory.Create(new DateTime(2026, 4, 20), new DateTime(2026, 4, 20, 0, 59, 0), ScheduleItemType.ToDo,
                8, null, "Later", null, ScheduleItemDateType.Target, true, null, null, null);
            info.Appointments.Add(inRange);
            info.Appointments.Add(outside);

            var selections = new CalendarPaneSelections(null, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), new AppointmentTypeOption[0], ScheduleItemDateType.Schedule);
            // Only the item that falls inside the selected range is returned.
            var shown = info.Appointments.GetAppointmentsInRange(selections.StartDateLocalTime, selections.EndDateLocalTime);

            var item = Assert.IsType<ScheduleItemAppointment>(Assert.Single(shown));
            Assert.Equal(7, item.ScheduleItemKey);
            Assert.Equal(70, item.ScheduleEntryKey);
            Assert.Equal("12", item.OwnerKey);
            Assert.Equal("Planning", item.Subject);
            Assert.Equal(new DateTime(2026, 3, 2, 10, 0, 0), item.ExclusiveEndDate);
        }

        [Fact]
        public void OutlookItemsAreMarkedAndKeepTheirIds()
        {
            var task = AppointmentFactory.CreateOutlookAppointment(new OutlookData
            {
                OutlookDataType = OutlookDataType.Task, Start = new DateTime(2026, 3, 3), End = new DateTime(2026, 3, 4),
                Subject = "Call back", StoreId = "S", EntryId = "E", OwnerKey = "3"
            });
            var outlook = Assert.IsAssignableFrom<IOutlookCalendarAppointment>(task);
            Assert.IsType<OutlookCalendarTask>(task);
            Assert.Equal("E", outlook.EntryId);
            Assert.Equal("Call back", task.Subject);
            Assert.False(new OutlookAppointmentTypeOption(false).IsAppointment);
        }

        [Fact]
        public void ACopiedScheduleItemKeepsItsTypeKeysAndLength()
        {
            var item = (ScheduleItemAppointment)AppointmentFactory.Create(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 9, 59, 0),
                ScheduleItemType.Meeting, 7, 70, "Planning", "12", ScheduleItemDateType.Schedule, false, 60, 4, null);
            var stream = new MemoryStream();
            // BinaryFormatter needs the type to be serializable. The copy keeps the category key 4
            // and both exclusive ends at 10:00.
            new BinaryFormatter().Serialize(stream, item);
            stream.Position = 0;
            var copy = (ScheduleItemAppointment)new BinaryFormatter().Deserialize(stream);

            Assert.Equal(ScheduleItemType.Meeting, copy.ScheduleItemType);
            Assert.Equal(70, copy.ScheduleEntryKey);
            Assert.Equal(60, copy.ScheduleEntryScheduledMinutes);
            Assert.Equal(4, copy.CalendarCategoryKey);
            Assert.Equal(new DateTime(2026, 3, 2, 10, 0, 0), copy.ExclusiveEndDate);
            Assert.Equal(new DateTime(2026, 3, 2, 10, 0, 0), copy.OrignalEndDateExclusive);
        }

        [Fact]
        public void AMonthStartingOnTheLastWeekdayIsSelectedToItsLastDay()
        {
            var info = new UltraCalendarInfo { FirstDayOfWeek = FirstDayOfWeek.Sunday };

            // August 2026 starts on a Saturday, so its 31 days take six weeks.
            Assert.Equal(6, CalendarUtils.SelectFullMonth(info, new DateTime(2026, 8, 1), false));
            // The selection reaches the month's last day, not just its first five weeks.
            Assert.True(info.SelectedDateRanges.Contains(new DateTime(2026, 8, 31)));
        }

        [Fact]
        public void APlainClickReplacesAFullTwoWeekSelection()
        {
            using (var pane = new OutlookCalendarPane())
            {
                var navigator = pane.OutlookDateNavigator;
                // Two full weeks are selected first; a plain click on a day outside them leaves
                // one selected day.
                navigator.SelectedDateRanges.Add(new DateTime(2026, 3, 2), new DateTime(2026, 3, 15));

                Assert.True(((ISelectionManager)navigator).SelectItem(navigator.CalendarInfo.GetDay(new DateTime(2026, 3, 20), true), true));
                Assert.Equal(1, navigator.SelectedDateRanges.SelectedDaysCount);
            }
        }
    }
}

namespace Program.Tests.P055
{
    /// <summary>
    /// Adds two schedule items and a plain string to the client calendar view, then removes the
    /// items first by key and then all at once.
    /// </summary>
    public class CalendarViewTests
    {
        [Fact]
        public void TheClientCalendarAddsAndRemovesScheduleItems()
        {
            using (var view = new ClientCalendarView())
            {
                view.AddAppointment(AppointmentFactory.Create(new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 9, 59, 0),
                    ScheduleItemType.Meeting, 7, 70, "Planning", null, ScheduleItemDateType.Schedule, false, 60, null, null));
                view.AddAppointment(AppointmentFactory.Create(new DateTime(2026, 3, 3), new DateTime(2026, 3, 3, 23, 59, 0),
                    ScheduleItemType.ToDo, 8, null, "Return", null, ScheduleItemDateType.Target, true, null, null, null));
                // An object that is not an appointment is ignored, so the count stays at two.
                view.AddAppointment("not an appointment");
                var info = view.CalendarWithMultipleViewsControl.CalendarInfo;
                Assert.Equal(2, info.Appointments.Count);

                // Passing a schedule item key removes just that item's appointments; calling with
                // no argument empties the calendar.
                view.RemoveAllAppointments(7);
                Assert.Equal(8, Assert.IsType<ScheduleItemAppointment>(Assert.Single(info.Appointments)).ScheduleItemKey);
                view.RemoveAllAppointments();
                Assert.Empty(info.Appointments);
            }
        }
    }
}
