/*
 * Turns drag and resize gestures in the four schedule views of a CalendarWithMultipleViewsControl
 * into ScheduleEntryAppointmentChangingArgs, raised through AppointmentMovingOrResizing. After
 * RegisterEvents is called, each resize or drag phase reaches a handler. The handler rejects
 * IOutlookCalendarAppointment items and appointments without schedule entry data, then works out a
 * new start, duration and staff key. Subscribers can cancel the change by setting Cancel on the
 * args. Values captured in early phases are kept in fields and read in later ones, so the handlers
 * rely on the views firing Begin before the final phase. In-place editing is cancelled in every
 * view, and hovering an appointment gives its view focus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;

using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Dates;
using TelveTro.Common.Log;
using TelveTro.Common.Security;

using TelveTro.PracticeSchema.Enumerations;

using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.DayView;
using Infragistics.Win.UltraWinSchedule.MonthViewSingle;
using Infragistics.Win.UltraWinSchedule.TimelineView;
using DayView = Infragistics.Win.UltraWinSchedule.DayView;
using MonthViewSingle = Infragistics.Win.UltraWinSchedule.MonthViewSingle;
using TimelineView = Infragistics.Win.UltraWinSchedule.TimelineView;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// One instance serves all four views of the control it is given, so the fields below are
    /// shared by gestures in any of those views.
    /// </summary>
    public class CalendarWithMultipleViewsDragAndResizeHandler
    {
        #region Fields

        /// <summary>
        /// Parsed owner key of the dragged appointment, captured at drag Begin. CanEdit also checks
        /// it, and it is passed on as OrignalStaffKey. It is cleared after the event is raised at
        /// DragComplete.
        /// </summary>
        private int? _originalStaffKey;
        /// <summary>
        /// Set once a resize brings the duration to or below the scheduled minutes. From then on
        /// the scheduled minutes follow the duration for the rest of that resize, even if it grows
        /// again. It is reset at Complete.
        /// </summary>
        private bool _scheduleEntryScheduledChangedDuringResize;
        private readonly CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;
        /// <summary>
        /// Cursor the view supplies at the first drag Moving phase. It is cached so it can be shown
        /// again after Cursors.No has replaced it.
        /// </summary>
        private Cursor _movingCursor;
        /// <summary>
        /// True only when a drag began in the day view on an appointment spanning at least one full
        /// day. DragComplete reads it to decide whether to pass the original scheduled minutes.
        /// </summary>
        private bool _originalAllDayEventValue;
        /// <summary>
        /// Scheduled minutes captured at drag Begin, handed on as OriginalScheduleEntryScheduled
        /// when an all-day appointment stops being all-day.
        /// </summary>
        private int? _orignalScheduleEntryScheduled;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised only at resize Complete and drag DragComplete. If a subscriber sets Cancel on the
        /// args, the view's operation is cancelled.
        /// </summary>
        public event EventHandler<ScheduleEntryAppointmentChangingArgs> AppointmentMovingOrResizing;

        #endregion Events

        #region .ctor

        /// <summary>
        /// No view events are attached here; RegisterEvents must be called before any gesture is
        /// handled.
        /// </summary>
        public CalendarWithMultipleViewsDragAndResizeHandler(CalendarWithMultipleViewsControl calendarWithMultipleViewsControl)
        {
            _calendarWithMultipleViewsControl = calendarWithMultipleViewsControl;
        }

        #endregion .ctor

        #region RegisterEvents
        /// <summary>
        /// Each call attaches every handler again, so calling it twice makes each gesture run the
        /// handlers twice.
        /// </summary>
        public void RegisterEvents()
        {
            // *** Register on MouseEnterElement so the calendar view gets focus when the mouse enters an appointment
            _calendarWithMultipleViewsControl.UltraDayView.MouseEnterElement += CalendarView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraWeekView.MouseEnterElement += CalendarView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.MouseEnterElement += CalendarView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraTimelineView.MouseEnterElement += CalendarView_MouseEnterElement;


            // *** Register on AppointmentResizing so we know when an apppointment is being resized so we can update it's schedule entry scheduled time
            _calendarWithMultipleViewsControl.UltraDayView.AppointmentResizing += _calendarView_AppointmentResizing;
            _calendarWithMultipleViewsControl.UltraWeekView.AppointmentResizing += _calendarView_AppointmentResizing;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.AppointmentResizing += _calendarView_AppointmentResizing;
            _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentResizing += _calendarView_AppointmentResizing;

            // *** Register on AppointmentDragging so we know when an apppointment is about to be dragged so that we can update our entity so editors know the drag is about to happen.
            _calendarWithMultipleViewsControl.UltraDayView.AppointmentsDragging += _calendarView_AppointmentsDragging;
            _calendarWithMultipleViewsControl.UltraWeekView.AppointmentsDragging += _calendarView_AppointmentsDragging;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.AppointmentsDragging += _calendarView_AppointmentsDragging;
            _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentsDragging += _calendarView_AppointmentsDragging;

            //dayView
            _calendarWithMultipleViewsControl.UltraDayView.BeforeAppointmentEdited += (s, e) => e.Cancel = true;
            // other views
            _calendarWithMultipleViewsControl.UltraWeekView.BeforeAppointmentEdit += (s, e) => e.Cancel = true;
            // Cancelling these edit events stops in-place text editing in every view, leaving drag
            // and resize as the only ways to change an appointment. The timeline view exposes this
            // under a different event name.
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.BeforeAppointmentEdit += (s, e) => e.Cancel = true;
            _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentEnteringEditMode += (s, e) => e.Cancel = true;

        }

        #endregion RegisterEvents


        #region CalendarView_MouseEnterElement
        private void CalendarView_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            // Only the appointment element types of the day, month and timeline views count, and
            // the Focused check avoids focusing a view that already has focus.
            if (e.Element is DayView.AppointmentUIElement ||
                e.Element is MonthViewSingle.AppointmentUIElement ||
                e.Element is TimelineView.AppointmentUIElement)
            {
                Control calendarView = sender as Control;
                if (calendarView != null && !calendarView.Focused)
                {
                    calendarView.Focus();
                }
            }
        }
        #endregion CalendarView_MouseEnterElement

        #region OnAppointmentMoving()
        private void OnAppointmentMoving(ScheduleEntryAppointmentChangingArgs args)
        {
            // Copying to a local is not done; the null check only avoids raising with no
            // subscribers.
            if (AppointmentMovingOrResizing != null)
            {
                AppointmentMovingOrResizing(this, args);
            }
        }
        #endregion OnAppointmentMoving

        #region CalendarView_AppointmentResizing()
        private void _calendarView_AppointmentResizing(object sender, AppointmentResizingEventArgs e)
        {
            if (e.Appointment is IOutlookCalendarAppointment)
            {
                // Resizing an IOutlookCalendarAppointment is refused after an optional prompt
                // keyed by "ManageStaff.DragOutlookItem". The same prompt is used for dragging.
                ConfigurablePromptDialog.ShowOptionalPrompt(CalendarControlsStrings.Calendar_OutlookAppointmentResizingError, "ManageStaff.DragOutlookItem", BrandManager.GetProductName(Formatter.CurrentUICulture),
                    ConfigurablePromptDialogButtons.OK, false);
                e.Cancel = true;
                return;
            }

            ScheduleItemAppointment scheduleItemAppt = e.Appointment as ScheduleItemAppointment;

            // Both keys are required because the Complete phase reads .Value of the entry key and
            // the scheduled minutes.
            if (scheduleItemAppt == null ||
                !scheduleItemAppt.ScheduleEntryKey.HasValue ||
                !scheduleItemAppt.ScheduleEntryScheduledMinutes.HasValue)
            {
                e.Cancel = true;
                return;
            }

            // Worked out again in every phase from the boundary being moved, so Complete uses the
            // final position.
            int duration = GetDuration(e, scheduleItemAppt);

            if (e.Phase == AppointmentResizePhase.Begin)
            {
                // At Begin the flag can be set, but the scheduled minutes are not yet changed.
                if (duration <= scheduleItemAppt.ScheduleEntryScheduledMinutes || _scheduleEntryScheduledChangedDuringResize)
                {
                    _scheduleEntryScheduledChangedDuringResize = true;
                }
            }

            if (e.Phase == AppointmentResizePhase.Moving)
            {
                // Example: with 60 scheduled minutes, shrinking to 45 sets the flag and scheduled
                // minutes to 45. Growing back to 90 afterwards keeps following, giving 90.
                if (duration <= scheduleItemAppt.ScheduleEntryScheduledMinutes || _scheduleEntryScheduledChangedDuringResize)
                {
                    scheduleItemAppt.ScheduleEntryScheduledMinutes = duration;
                    _scheduleEntryScheduledChangedDuringResize = true;
                }
            }

            if (e.Phase == AppointmentResizePhase.Complete)
            {
                // The owner key is parsed with the invariant culture. An empty key gives null,
                // which cancels the resize below.
                int? staffKey = String.IsNullOrEmpty(scheduleItemAppt.OwnerKey)
                                    ? (int?)null
                                    : Formatter.ParseInteger(scheduleItemAppt.OwnerKey, CultureInfo.InvariantCulture);

                if (!staffKey.HasValue)
                {
                    // if ownerkey doesnt exist (unassigned), cancel resizing.
                    e.Cancel = true;
                    Logger.Warning("Owner Key is null");
                    return;
                }

                if (duration <= scheduleItemAppt.ScheduleEntryScheduledMinutes || _scheduleEntryScheduledChangedDuringResize)
                {
                    scheduleItemAppt.ScheduleEntryScheduledMinutes = duration;
                }

                // Dragging the upper boundary moves the start. Dragging the other boundary keeps
                // the appointment's existing Start.
                var dateTime = e.ResizeType == AppointmentResizeType.DragUpperBoundary
                                   ? e.NewDateTime
                                   : scheduleItemAppt.Start;


                // IsLooselyScheduled is true when the scheduled minutes differ from the span, for
                // example 30 scheduled minutes in a 60-minute resize.
                var resizeArgs = new ScheduleEntryAppointmentChangingArgs
                {
                    ScheduleItemKey = scheduleItemAppt.ScheduleItemKey,
                    ScheduleEntryKey = scheduleItemAppt.ScheduleEntryKey.Value,
                    StartDateTimeInclusiveLocal = DateTime.SpecifyKind(dateTime, DateTimeKind.Local),
                    Duration = duration,
                    ScheduleEntryScheduled = scheduleItemAppt.ScheduleEntryScheduledMinutes.Value,
                    StaffKey = staffKey.Value,
                    OrignalStaffKey = _originalStaffKey,
                    ScheduleItemTypeKey = (int)scheduleItemAppt.ScheduleItemType,
                    IsLooselyScheduled = scheduleItemAppt.ScheduleEntryScheduledMinutes.Value != duration
                };

                // Cleared before raising, so the next resize starts with a clear flag whether or
                // not a subscriber cancels.
                _scheduleEntryScheduledChangedDuringResize = false;

                OnAppointmentMoving(resizeArgs);
                if (resizeArgs.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion CalendarView_AppointmentResizing


        #region _calendarView_AppointmentsDragging()
        private void _calendarView_AppointmentsDragging(object sender, AppointmentsDraggingEventArgs e)
        {
            // An empty selection is cancelled before indexing the first item.
            if (e.Appointments.Count <= 0)
            {
                e.Cancel = true;
                return;
            }

            // Only the first appointment is checked for type and keys. Selections with more than
            // one appointment are rejected further down.
            Appointment firstAppointment = e.Appointments[0];

            if (firstAppointment is IOutlookCalendarAppointment)
            {
                ConfigurablePromptDialog.ShowOptionalPrompt(CalendarControlsStrings.Calendar_OutlookAppointmentResizingError, "ManageStaff.DragOutlookItem", BrandManager.GetProductName(Formatter.CurrentUICulture),
                    ConfigurablePromptDialogButtons.OK, false);
                e.Cancel = true;
                return;
            }

            ScheduleItemAppointment scheduleItemAppt = firstAppointment as ScheduleItemAppointment;
            if (scheduleItemAppt == null ||                
                !scheduleItemAppt.ScheduleEntryKey.HasValue)
            {
                e.Cancel = true;
                return;
            }

            // DO NOT ALLOW COPYING
            if (e.HasCopies)
            {
                // Copy drags are cancelled, but execution continues, so the count check and the
                // phase switch still run.
                e.Cancel = true;
            }

            // WE ALLOW ONLY ONE APPT AT A TIME
            if (e.Appointments.Count <= 0)
            {
                e.Cancel = true;
            }

            // Any count other than one shows a message with the count formatted in the current
            // culture, and cancels the drag.
            if (e.Appointments.Count != 1)
            {
                MessageBox.Show(_calendarWithMultipleViewsControl, StringFormatter.Format(CalendarControlsStrings.Calendar_MovingAppointmentError, Formatter.FormatInteger(e.Appointments.Count, Formatter.CurrentCulture, false)),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            switch (e.Phase)
            {
                case AppointmentDragPhase.Begin:
                    // Lets the drop land under a different owner than the one the drag started
                    // from.
                    e.AllowOwnerChange = true;
                    _originalStaffKey = Formatter.ParseInteger(scheduleItemAppt.OwnerKey, CultureInfo.InvariantCulture);
                    // Example: in the day view, a span from 08:00 one day to 08:00 the next is
                    // exactly one day, so this is true. In any other view it is always false.
                    _originalAllDayEventValue = sender is UltraDayView && (scheduleItemAppt.ExclusiveEndDate - scheduleItemAppt.StartDateTime) >= new TimeSpan(1, 0, 0, 0);
                    _orignalScheduleEntryScheduled = scheduleItemAppt.ScheduleEntryScheduledMinutes;
                    break;

                case AppointmentDragPhase.Moving:
                    // Cached only once, so later Moving phases don't store the No cursor as the
                    // moving cursor.
                    if (_movingCursor == null)
                    {
                        _movingCursor = e.MoveCursor;
                    }

                    // Cursors.No tells the user that some owner involved fails CanEdit, while the
                    // view's own cursor shows the drop is allowed.
                    e.MoveCursor = CanEdit(e) ? _movingCursor : Cursors.No;
                    break;

                case AppointmentDragPhase.DragComplete:
                    // Permissions are checked again at drop, because the target owner may differ
                    // from the one last checked while moving.
                    if (!CanEdit(e))
                    {
                        e.Cancel = true;
                        break;
                    }

                    int? staffKey;

                    // An unassigned appointment, or a day view grouped by date within owner, keeps
                    // its current owner key. Otherwise the new owner is used if it is assigned,
                    // and if not, the initial owner.
                    if (scheduleItemAppt.Owner.IsUnassigned || _calendarWithMultipleViewsControl.UltraDayView.GroupingStyle == DayViewGroupingStyle.DateWithinOwner)
                    {
                        staffKey = Formatter.ParseInteger(scheduleItemAppt.OwnerKey, CultureInfo.InvariantCulture);
                    }
                    else if (e.NewOwner != null && !e.NewOwner.IsUnassigned)
                    {
                        staffKey = Formatter.ParseInteger(e.NewOwner.Key, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        staffKey = Formatter.ParseInteger(e.InitialOwner.Key, CultureInfo.InvariantCulture);
                    }

                    if (!staffKey.HasValue)
                    {
                        // if ownerkey doesnt exist (unassigned), cancel dragging.
                        e.Cancel = true;
                        Logger.Warning("Owner Key is null");
                        break;
                    }

                    // The default duration is the appointment's span in whole minutes. For all-day
                    // appointments it is replaced below.
                    int duration = (int)(scheduleItemAppt.ExclusiveEndDate - scheduleItemAppt.StartDateTime).TotalMinutes;
                    int? originalDuration = null;

                    var minutesDifference = e.NewDateTime.Date.Subtract(e.InitialDateTime.Date).Minutes;
                    // The new start shifts the appointment's Start by the Minutes component of the
                    // difference between the drop date and the initial date.
                    var newStartDate = scheduleItemAppt.Start.AddMinutes(minutesDifference);
                    // Covers the whole day of the new start. For example, a start at 14:30 gives a
                    // range from that midnight to the next.
                    var dtr = new DateTimeRange(newStartDate.Date, newStartDate.Date.AddDays(1));

                    if (scheduleItemAppt.AllDayEvent)
                    {
                        // Whole days are counted, with a minimum of one. A two-day span gives 2880
                        // minutes, and a span under a day counts as one day, giving 1440.
                        int periodInDays = (int)((scheduleItemAppt.ExclusiveEndDate - scheduleItemAppt.Start).TotalDays);
                        if (periodInDays <= 0)
                        {
                            periodInDays = 1;
                        }

                        duration = periodInDays * 24 * 60;
                    }

                    // If AllDayEvent changes from true -> false, restore the Scheduled Minutes to original value
                    else if (_originalAllDayEventValue)
                    {
                        // The appointment was all-day at Begin but is not now, so the scheduled
                        // minutes captured at Begin are passed for the subscriber to restore.
                        originalDuration = _orignalScheduleEntryScheduled;
                    }

                    if (!scheduleItemAppt.ScheduleEntryScheduledMinutes.HasValue)
                    {
                        // Thrown rather than cancelled, unlike the resize path, which cancels when
                        // scheduled minutes are missing.
                        throw new InvalidOperationException("ScheduleItemAppointment.ScheduleEntryScheduled is null.");
                    }

                    var dragArgs = new ScheduleEntryAppointmentChangingArgs
                    {
                        Duration = duration,
                        ScheduleItemKey = scheduleItemAppt.ScheduleItemKey,
                        ScheduleEntryKey = scheduleItemAppt.ScheduleEntryKey.Value,
                        StartDateTimeInclusiveLocal = DateTime.SpecifyKind(newStartDate, DateTimeKind.Local),
                        StaffKey = staffKey.Value,
                        OriginalScheduleEntryScheduled = originalDuration,
                        DateTimeRange = dtr,
                        OrignalStaffKey = _originalStaffKey,
                        ScheduleEntryScheduled = scheduleItemAppt.ScheduleEntryScheduledMinutes,
                        IsLooselyScheduled = scheduleItemAppt.ScheduleEntryScheduledMinutes.Value != duration,
                        ScheduleItemTypeKey = (int)scheduleItemAppt.ScheduleItemType
                    };
                    OnAppointmentMoving(dragArgs);
                    if (dragArgs.Cancel)
                    {
                        e.Cancel = true;
                    }
                    // This is the only place the key is cleared. Earlier exits from DragComplete
                    // leave it set until the next Begin overwrites it.
                    _originalStaffKey = null;
                    break;

            }
        }
        #endregion _calendarView_AppointmentsDragging


        #region CanEdit()
        /// <summary>
        /// Gathers staff keys from the initial and new owners and from the captured original key.
        /// The HashSet removes duplicates, so a key is checked once even if several sources give
        /// it. CalendarSecurityHelper.CanEdit must approve every key, and checking stops at the
        /// first refusal. With no keys at all, the result is true.
        /// </summary>
        private bool CanEdit(AppointmentsDraggingEventArgs e)
        {
            Owner[] owners = { e.InitialOwner, e.NewOwner };

            bool success = true;

            HashSet<int> staffKeySet = new HashSet<int>();
            foreach (Owner o in owners)
            {
                // Owners whose BindingListObject is not a DataRowView, or whose key does not
                // parse, add no key to the check.
                if (o != null && o.BindingListObject is DataRowView)
                {
                    int? staffKey = Formatter.ParseInteger(o.Key, CultureInfo.InvariantCulture);
                    if (staffKey != null)
                    {
                        staffKeySet.Add(staffKey.Value);
                    }
                }
            }

            // Keep the Original STaffKey as well
            if (_originalStaffKey.HasValue)
            {
                staffKeySet.Add(_originalStaffKey.Value);
            }

            foreach (int staffKey in staffKeySet)
            {
                success = CalendarSecurityHelper.CanEdit(staffKey);
                if (!success)
                {
                    break;
                }
            }

            return success;

        }
        #endregion CanEdit()


        #region GetDuration()
        /// <summary>
        /// Uses the fixed boundary and the dragged one. Example: moving the upper boundary to 09:15
        /// with an original exclusive end of 10:00 gives 45. Moving the other boundary to 11:00
        /// with a start of 10:00 gives 60.
        /// </summary>
        private static int GetDuration(AppointmentResizingEventArgs e, ScheduleItemAppointment scheduleItemAppt)
        {
            DateTime start;
            DateTime endDateExclusive;

            if (e.ResizeType == AppointmentResizeType.DragUpperBoundary)
            {
                start = e.NewDateTime;
                endDateExclusive = scheduleItemAppt.OrignalEndDateExclusive;
            }
            else
            {
                start = scheduleItemAppt.Start;
                endDateExclusive = e.NewDateTime;
            }

            // The cast drops fractional minutes, so 45.9 minutes counts as 45.
            var duration = (int)(endDateExclusive - start).TotalMinutes;

            return duration;
        }
        #endregion GetDuration()
    }
}
