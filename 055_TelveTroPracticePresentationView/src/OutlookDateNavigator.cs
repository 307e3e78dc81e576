/*
 * Provides a month-view calendar that takes over mouse selection through ISelectionManager,
 * keeping every change in CalendarInfo.AlternateSelectedDateRanges. SetPivotItem records the Day
 * or Week a drag starts from. SelectItem, UnselectItem, SelectRange and UnselectRange then add or
 * remove dates relative to that pivot; when they change anything, they first raise begin-selection
 * on the nearest ancestor OutlookCalendarPane and record whether a day or a week selection
 * happened. OnMouseUp ends the drag, raises the matching day- or week-selected event and
 * end-selection on that pane, then resets the recorded type. Range drags are capped at 15 days for
 * days, and at 42 days for weeks or for day drags that have switched to whole weeks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Shared;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinSchedule;
using System.Diagnostics.CodeAnalysis;
using Day = Infragistics.Win.UltraWinSchedule.Day;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public sealed class OutlookDateNavigator : Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti, ISelectionManager
    {

        /// <summary>
        /// The item a range selection starts from
        /// </summary>
        private ISelectableItem _pivotItem;

        /// <summary>
        /// The initial dates that are selected when the user starts the mouse selection process
        /// </summary>
        private List<DateRange> _initialSelection;

        /// <summary>
        /// Used to determine what to fire when the user stops selecting. Weeks or days
        /// </summary>
        private DateSelectionType _lastDateSelectionType;

        /// <summary>
        /// Used to determine if the user is still in a drag select and still selecting objects
        /// </summary>
        bool _isInDragSelectMode;

        /// <summary>
        /// Used to determine if we are translating from a week to a date selection
        /// </summary>
        bool _isInTranslationMode;


        /// <summary>
        /// The pivot starts as a Day whenever the active day or today's day is found, so
        /// IsItemSelectableWithCurrentSelection refuses week items until SetPivotItem sets a Week
        /// pivot.
        /// </summary>
        public OutlookDateNavigator()
        {
            //We either use the active day or the today date
            _pivotItem = this.CalendarInfo.ActiveDay ?? this.CalendarInfo.GetDay(DateTime.Today, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (GetMonthFromPoint(e.X, e.Y) != null && e.Button == MouseButtons.Left)
            {
            }
            base.OnMouseDown(e);
        }

        #region ISelectionManager Members

        /// <summary>
        /// Makes a day item the active day. Returns false for a day or a week and true for any
        /// other item.
        /// </summary>
        bool ISelectionManager.ActivateItem(ISelectableItem item)
        {
            // A proxy wraps a Day or a Week; without one the item itself is tried as a Day or a
            // Week. Both stay null for any other item, which every member below then treats as not
            // handled.
            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);
            if (day != null || week != null)
            {
                if (day != null)
                    CalendarInfo.ActiveDay = day;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one day or week to the selection, with clearExistingSelection replacing what was
        /// there. Returns true only when the selection was changed.
        /// </summary>
        bool ISelectionManager.SelectItem(ISelectableItem item, bool clearExistingSelection)
        {
            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);
            if (day != null || week != null)
            {
                // Without a clear, adding a day is refused while exactly 14 days are selected and
                // adding a week while exactly 42 (six weeks) are selected. These checks run before
                // the begin notification, so a refused call raises nothing.
                if (day != null && !clearExistingSelection && (SelectedDateRanges.SelectedDaysCount == 14))
                    return false;

                if (week != null && !clearExistingSelection && (SelectedDateRanges.SelectedDaysCount == 42))
                    return false;

                OutlookCalendarPane.FireBeginDateSelection();

                if (clearExistingSelection)
                    SelectedDateRanges.Clear();

                // A day is switched on through its own alternate-selection flag; a week is added
                // as the range from its FirstDate to its LastDate.
                if (day != null)
                    day.SelectedInAlternateDateRanges = true;
                else
                    SelectedDateRanges.Add(week.FirstDate, week.LastDate);

                // Recorded so that OnMouseUp knows whether to raise the day- or the week-selected
                // event.
                _lastDateSelectionType = day != null ? DateSelectionType.Day : DateSelectionType.Week;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors SelectItem but switches a day's flag off or removes a week's range.
        /// </summary>
        bool ISelectionManager.UnselectItem(ISelectableItem item, bool clearExistingSelection)
        {
            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);

            // Both count checks run before the item type is known, so they refuse any item, not
            // just days and weeks.
            if (SelectedDateRanges.SelectedDaysCount == 1) // if it's the last day in the range we don't want to do anything
                return false;

            if (SelectedDateRanges.SelectedDaysCount > 14 && day != null)    // we don't want to unselect a day when more
                return false;                                                // than 2 weeks are selected.

            if (day != null || week != null)
            {
                OutlookCalendarPane.FireBeginDateSelection();

                if (clearExistingSelection)
                    SelectedDateRanges.Clear();

                if (day != null)
                    day.SelectedInAlternateDateRanges = false;
                else
                    SelectedDateRanges.Remove(week.FirstDate, week.LastDate);

                _lastDateSelectionType = day != null ? DateSelectionType.Day : DateSelectionType.Week;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces or extends the selection with the span from the pivot to the item, capped in
        /// length, and classifies the result as a day or a week selection for OnMouseUp.
        /// </summary>
        bool ISelectionManager.SelectRange(ISelectableItem item, bool clearExistingSelection)
        {
            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);

            //if the day is not null this will be a small drag select, so lets check if we are in translation mode
            if (!_isInTranslationMode)
                _isInTranslationMode = day != null && _isInDragSelectMode && SelectedDateRanges.SelectedDaysCount > 7;


            // Translation mode, set just before this, sticks once on. It needs a day item, an
            // active drag and more than 7 days already selected, and only OnMouseUp turns it off
            // again, so the rest of that drag selects whole weeks.
            if (day != null || week != null)
            {
                OutlookCalendarPane.FireBeginDateSelection();

                if (clearExistingSelection)
                    SelectedDateRanges.Clear();

                DateTime startDate;
                DateTime endDate;

                if (day != null)
                {
                    //In translation mode select the days by whole weeks and get the start and end date to highlight
                    if (_isInTranslationMode)
                    {
                        // Expects the pivot to be a Day here. Both weeks are widened to full weeks
                        // and put in date order by GetStartAndEndDateFromWeeks.
                        var upperWeek = (_pivotItem as Day).Week;
                        var lowerWeek = day.Week;
                        GetStartAndEndDateFromWeeks(upperWeek, lowerWeek, out startDate, out endDate);
                    }
                    else
                    {
                        // Plain day drag: the dates keep drag order, so endDate falls before
                        // startDate when dragging backwards.
                        startDate = (_pivotItem as Day).Date;
                        endDate = day.Date;
                    }
                }
                else
                    GetStartAndEndDateFromWeeks(_pivotItem as Week, week, out startDate, out endDate);



                //check if we need to cap this at 14
                var dateTimeSpan = endDate.Subtract(startDate);

                // Day ranges are capped at 14 days past the start, week ranges and translated day
                // ranges at 41 (six whole weeks); for example a start of the 1st and an end of the 20th becomes the
                // 1st to the 15th.
                int differenceInDays = 14;
                //we are doing a week or we need to cap the days at 6 weeks
                if (week != null || _isInTranslationMode)
                    differenceInDays = 41;

                // The cap keeps the drag direction. For example, a start of the 20th and an end of
                // the 1st gives a span of -19 days, which exceeds 14, so the end becomes the 20th
                // minus 14, the 6th.
                if (Math.Abs((int)dateTimeSpan.TotalDays) > differenceInDays)
                    endDate = startDate.AddDays(dateTimeSpan.Ticks < 0 ? -differenceInDays : differenceInDays);


                //The reason we add the days to the selected date range is because SelectedDateRang.Add will go off
                //the last day selected not necessarily the first day
                SelectedDateRanges.Add(startDate, endDate);

                //Determine what type of day selection occurred so that the events are fired in the mouse up event
                if (week != null || _isInTranslationMode)
                    _lastDateSelectionType = DateSelectionType.Week;
                else
                {
                    // A plain day drag that ends as one range of exactly 7 days beginning on a
                    // Sunday, such as a Sunday through the next Saturday, is reported as a week
                    // selection.
                    if (SelectedDateRanges.Count == 1 && SelectedDateRanges[0].Days.Count == 7)
                    {
                        if (SelectedDateRanges[0].StartDate.DayOfWeek == DayOfWeek.Sunday)
                        {
                            _lastDateSelectionType = DateSelectionType.Week;
                            return true;
                        }
                    }
                    _lastDateSelectionType = DateSelectionType.Day;
                }


                return true;
            }
            return false;
        }

        /// <summary>
        /// Does not remove dates. After the optional clear, it adds the span from the pivot to the
        /// item: from the pivot Day's date for days, or from the pivot Week's FirstDate to the
        /// item's LastDate for weeks. No length cap is applied.
        /// </summary>
        bool ISelectionManager.UnselectRange(ISelectableItem item, bool clearExistingSelection)
        {
            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);

            if (day != null || week != null)
            {
                OutlookCalendarPane.FireBeginDateSelection();

                if (clearExistingSelection)
                {
                    SelectedDateRanges.Clear();
                }

                if (day != null)
                {
                    var startDay = _pivotItem as Day;
                    SelectedDateRanges.Add(startDay.Date, day.Date);
                }
                else
                {
                    var startWeek = _pivotItem as Week;
                    SelectedDateRanges.Add(startWeek.FirstDate, week.LastDate);
                }

                // Translation mode is only read here, so a day drag already switched to weeks is
                // still reported as a week selection.
                if (week != null || _isInTranslationMode)
                    _lastDateSelectionType = DateSelectionType.Week;
                else
                    _lastDateSelectionType = DateSelectionType.Day;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Every call marks a drag as started, and only OnMouseUp ends it. A range select keeps the
        /// current pivot, so the drag grows from where it began.
        /// </summary>
        void ISelectionManager.SetPivotItem(ISelectableItem item, bool isRangeSelect)
        {
            _isInDragSelectMode = true;
            if (!isRangeSelect)
            {
                var dayItem = item as DaySelectableItemProxy;
                var weekItem = item as WeekSelectableItemProxy;

                var day = (dayItem != null ? dayItem.Day : item as Day);
                var week = (weekItem != null ? weekItem.Week : item as Week);

                if (day != null)
                {
                    //When the user starts selecting days and the previous pivot item is not a day
                    //we clear the selected date ranges
                    if (!(_pivotItem is Day))
                    {
                        SelectedDateRanges.Clear();
                    }

                    _pivotItem = day;
                }
                else if (week != null)
                {
                    if (!(_pivotItem is Week))
                    {
                        SelectedDateRanges.Clear();
                    }
                    _pivotItem = week;
                }
                else
                    _pivotItem = null;

            }
        }

        /// <summary>
        /// Ignores the item and returns whatever SetPivotItem or the constructor last stored.
        /// </summary>
        ISelectableItem ISelectionManager.GetPivotItem(ISelectableItem item)
        {
            return _pivotItem;
        }

        /// <summary>
        /// Ends the drag and any translation to weeks. Selection events are raised only when the
        /// control sits inside an OutlookCalendarPane.
        /// </summary>
        void ISelectionManager.OnMouseUp(ref MouseMessageInfo msginfo)
        {
            _isInDragSelectMode = false;
            _isInTranslationMode = false;

            var owner = OutlookCalendarPane;
            if (owner != null)
            {
                // With None recorded, no day or week event is raised, but end-selection still is.
                if (_lastDateSelectionType == DateSelectionType.Day)
                    owner.FireDaySelectedEvent();
                else if (_lastDateSelectionType == DateSelectionType.Week)
                    owner.FireWeekSelectedEvent();

                OutlookCalendarPane.FireEndDateSelection();
            }

            // Reset so that a later mouse up without a selection change raises no selected event.
            _lastDateSelectionType = DateSelectionType.None;
        }

        /// <summary>
        /// No limit on how many items may be selected.
        /// </summary>
        bool ISelectionManager.IsMaxSelectedItemsExceeded(ISelectableItem item)
        {
            return false;
        }

        void ISelectionManager.ClearInitialSelection()
        {
            if (_initialSelection != null)
                _initialSelection.Clear();
        }

        /// <summary>
        /// Copies the current alternate ranges into _initialSelection, reusing the same list after
        /// the first call.
        /// </summary>
        void ISelectionManager.SetInitialSelection(ISelectableItem item)
        {
            if (_initialSelection == null)
                _initialSelection = new List<DateRange>();

            _initialSelection.Clear();

            foreach (var dateRange in SelectedDateRanges)
            {
                _initialSelection.Add(dateRange);
            }
        }

        ISelectionStrategy ISelectionManager.GetSelectionStrategy(ISelectableItem item)
        {
            return base.SelectionStrategy;
        }

        /// <summary>
        /// Day pivots refuse week items and week pivots refuse day items. A null pivot accepts
        /// either.
        /// </summary>
        bool ISelectionManager.IsItemSelectableWithCurrentSelection(ISelectableItem item)
        {
            if (_pivotItem is Day && item is Week)
                return false;

            if (_pivotItem is Week && item is Day)
                return false;

            return true;
        }

        /// <summary>
        /// The selection works against the base control's month calendar control.
        /// </summary>
        Control ISelectionManager.GetControl()
        {
            return base.MonthCalendarControl;
        }

        /// <summary>
        /// Returns null when no months are visible, no item is given, or the item is neither a day
        /// nor a week.
        /// </summary>
        ISelectableItem ISelectionManager.ItemNearestPoint(Point point, ISelectableItem item)
        {
            if (this.VisibleMonths.Count == 0 || item == null)
                return null;

            var dayItem = item as DaySelectableItemProxy;
            var weekItem = item as WeekSelectableItemProxy;

            var day = (dayItem != null ? dayItem.Day : item as Day);
            var week = (weekItem != null ? weekItem.Week : item as Week);

            // The day lookup is passed the pivot; the week lookup is not.
            if (day != null)
                return base.DayNearestPoint(point, this.CalendarControlUIElement(), _pivotItem);
            else if (week != null)
                return base.WeekNearestPoint(point, this.CalendarControlUIElement());

            return null;
        }

        void ISelectionManager.DoDragScrollVertical(int timerInterval)
        {

        }

        void ISelectionManager.DoDragScrollHorizontal(int timerInterval)
        {

        }

        /// <summary>
        /// Drag scrolling is never requested in either direction.
        /// </summary>
        bool ISelectionManager.DoesDragNeedScrollVertical(Point mouseLoc, ref int timerInterval)
        {
            return false;
        }

        bool ISelectionManager.DoesDragNeedScrollHorizontal(Point mouseLoc, ref int timerInterval)
        {
            return false;
        }

        void ISelectionManager.EnterSnakingMode(ISelectableItem item)
        {

        }

        void ISelectionManager.TranslateItem(ref ISelectableItem item)
        {

        }

        /// <summary>
        /// Every drag is allowed to start.
        /// </summary>
        bool ISelectionManager.OnDragStart(ISelectableItem item, Point mousePosition)
        {
            return true;
        }

        void ISelectionManager.OnDragMove(ref MouseMessageInfo msginfo)
        {

        }

        void ISelectionManager.OnDragEnd(bool cancelled)
        {

        }

        #endregion




        /// <summary>
        /// Every selection change in this class reads and writes
        /// CalendarInfo.AlternateSelectedDateRanges, not the calendar's regular selected ranges.
        /// </summary>
        private SelectedDateRanges SelectedDateRanges
        {
            get { return CalendarInfo.AlternateSelectedDateRanges; }
        }

        /// <summary>
        /// Type of the last selection change, read and reset by OnMouseUp; None means no selected
        /// event is due.
        /// </summary>
        enum DateSelectionType
        {
            None,
            Day,
            Week,
        }

        /// <summary>
        /// Returns the FirstDate of the earlier week and the LastDate of the later one, in either
        /// argument order. For example, weeks starting on the 8th and the 1st give the 1st to the
        /// 14th, and the same week twice gives that week. Throws ArgumentNullException if either
        /// week is null.
        /// </summary>
        private static void GetStartAndEndDateFromWeeks(Week week1, Week week2, out DateTime startDate, out DateTime endDate)
        {
            startDate = endDate = DateTime.Today;
            if (week1 == null || week2 == null)
                throw new ArgumentNullException();

            if (week1.FirstDate == week2.FirstDate)
            {
                startDate = week1.FirstDate;
                endDate = week1.LastDate;
            }
            else if (week1.FirstDate < week2.FirstDate)
            {
                startDate = week1.FirstDate;
                endDate = week2.LastDate;
            }
            else
            {
                startDate = week2.FirstDate;
                endDate = week1.LastDate;
            }
        }

        /// <summary>
        /// Walks up the Parent chain on each access and returns the nearest OutlookCalendarPane
        /// ancestor, or null if there is none.
        /// </summary>
        OutlookCalendarPane OutlookCalendarPane
        {
            get
            {
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is OutlookCalendarPane)
                        return parent as OutlookCalendarPane;
                }

                return null;
            }
        }
    }
}
