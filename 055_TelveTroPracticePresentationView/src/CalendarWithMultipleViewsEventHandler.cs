/*
 * Keeps the calendar info's date selections in step when the week view or single-month view
 * scrolls, and saves the ranges to the calendar settings. Each BeforeScroll handler stores the
 * view's first visible day in that view's Tag. The matching AfterScroll handler compares the new
 * first visible day with it to get a day offset, shifts the selections through
 * CalendarUtils.OffsetSelection, then calls CalendarUtils.SaveDateRanges. A change to the
 * alternate selected range is saved directly. Nothing is wired until RegisterEvents is called.
 */
using System;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.View.CalendarControls {
    public class CalendarWithMultipleViewsEventHandler {
        private readonly CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;
        private readonly UltraCalendarInfo _calendarInfo;
        private readonly Common.Settings.Client.CalendarSettings _calendarSettings;

        public CalendarWithMultipleViewsEventHandler([NotNull] CalendarWithMultipleViewsControl calendarWithMultipleViewsControl,
                                                     [NotNull] UltraCalendarInfo calendarInfo,
                                                     [NotNull] Common.Settings.Client.CalendarSettings calendarSettings) {
            _calendarWithMultipleViewsControl = calendarWithMultipleViewsControl;
            _calendarInfo = calendarInfo;
            _calendarSettings = calendarSettings;
        }
        /// <summary>
        /// Subscribes all five handlers; call it once, because each call adds another subscription
        /// and every handler would then run again per event.
        /// </summary>
        public void RegisterEvents() {
            CalendarUltraWeekView.BeforeScroll += CalendarUltraWeekViewBeforeScroll;
            CalendarUltraWeekView.AfterScroll += CalendarUltraWeekViewAfterScroll;
            CalendarUltraMonthViewSingle.BeforeScroll += CalendarUltraMonthViewSingleBeforeScroll;
            CalendarUltraMonthViewSingle.AfterScroll += CalendarUltraMonthViewSingleAfterScroll;
            _calendarInfo.AfterAlternateSelectedDateRangeChange += CalendarUltraCalendarInfoAfterAlternateSelectedDateRangeChange;
        }

        private void CalendarUltraCalendarInfoAfterAlternateSelectedDateRangeChange(object sender, EventArgs e) {
            CalendarUtils.SaveDateRanges(_calendarInfo, _calendarSettings);
        }

        /// <summary>
        /// Records the pre-scroll first visible date so AfterScroll can measure how far the view
        /// moved.
        /// </summary>
        private void CalendarUltraWeekViewBeforeScroll(object sender, BeforeScrollEventArgs e) {
            CalendarUltraWeekView.Tag = CalendarUltraWeekView.FirstVisibleDay.Date;
        }

        private void CalendarUltraWeekViewAfterScroll(object sender, AfterScrollEventArgs e) {
            // A week view sender without focus makes the handler exit without shifting or saving;
            // a sender of another type falls through.
            var ultraWeekView = sender as UltraWeekView;
            if (ultraWeekView != null && !ultraWeekView.Focused) {
                return;
            }

            if (CalendarUltraWeekView.Tag is DateTime) {
                var calendarUltraWeekViewTag = (DateTime)CalendarUltraWeekView.Tag;
                // Whole-day difference between the new and the recorded first visible day, e.g.
                // moving forward one week gives 7 and back one week gives -7.
                var monthChangeOffset = (int)CalendarUltraWeekView.FirstVisibleDay.Date.Subtract(calendarUltraWeekViewTag).TotalDays;
                CalendarUtils.OffsetSelection(_calendarInfo.SelectedDateRanges, monthChangeOffset);
                var direction = monthChangeOffset > 0 ? 1 : -1;

                // The alternate ranges move by their own selected-day count in the scroll's
                // direction, not by the scroll distance; with 3 selected days and an offset of 7
                // they shift by 3.
                CalendarUtils.OffsetSelection(_calendarInfo.AlternateSelectedDateRanges, _calendarInfo.AlternateSelectedDateRanges.SelectedDaysCount * direction);
            }

            CalendarUtils.SaveDateRanges(_calendarInfo, _calendarSettings);
        }

        private void CalendarUltraMonthViewSingleAfterScroll(object sender, AfterScrollEventArgs e) {
            var ultraMonthViewSingle = sender as UltraMonthViewSingle;
            if (ultraMonthViewSingle != null && !ultraMonthViewSingle.Focused) {
                return;
            }

            if (CalendarUltraMonthViewSingle.Tag is DateTime) {
                var calendarUltraWeekViewTag = (DateTime)CalendarUltraMonthViewSingle.Tag;
                var monthChangeOffset = (int)CalendarUltraMonthViewSingle.FirstVisibleDay.Date.Subtract(calendarUltraWeekViewTag).TotalDays;
                CalendarUtils.OffsetSelection(_calendarInfo.SelectedDateRanges, monthChangeOffset);
                // Unlike the week view, both selections move by the full scroll distance.
                CalendarUtils.OffsetSelection(_calendarInfo.AlternateSelectedDateRanges, monthChangeOffset);
            }

            CalendarUtils.SaveDateRanges(_calendarInfo, _calendarSettings);
        }

        private void CalendarUltraMonthViewSingleBeforeScroll(object sender, BeforeScrollEventArgs e) {
            CalendarUltraMonthViewSingle.Tag = CalendarUltraMonthViewSingle.FirstVisibleDay.Date;
        }

        private UltraWeekView CalendarUltraWeekView => _calendarWithMultipleViewsControl.UltraWeekView;

        private UltraMonthViewSingle CalendarUltraMonthViewSingle => _calendarWithMultipleViewsControl.UltraMonthViewSingle;
    }
}
