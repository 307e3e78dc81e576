using System;
using System.Globalization;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using DayView = Infragistics.Win.UltraWinSchedule.DayView;
using MonthViewSingle = Infragistics.Win.UltraWinSchedule.MonthViewSingle;
using TimelineView = Infragistics.Win.UltraWinSchedule.TimelineView;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class CalendarWithMultipleViewsControlToolTipHandler
    {
        private readonly System.Windows.Forms.Timer _timer;
        private readonly CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;
        private ScheduleItemAppointment _currentAppointment;
        private Owner _currentOwner;

        public CalendarWithMultipleViewsControlToolTipHandler(CalendarWithMultipleViewsControl calendarWithMultipleViewsControl)
        {
            _timer = new System.Windows.Forms.Timer
            {
                Enabled = false,
                Interval = 750
            };

            _timer.Tick += _timer_Tick;
            _timer.Stop();

            _calendarWithMultipleViewsControl = calendarWithMultipleViewsControl;

            _calendarWithMultipleViewsControl.UltraMonthViewSingle.TipStyleActivity = TipStyleActivity.None;
            _calendarWithMultipleViewsControl.UltraWeekView.TipStyleActivity = TipStyleActivity.None;
        }


        public event EventHandler<ToolTipDisplayedArgs> AppointmentToolTipDisplayed;

        public event EventHandler<ToolTipDisplayedArgs> OwnerToolTipDisplayed;

        public event EventHandler HideToolTip;


        public void RegisterEvents()
        {
            _calendarWithMultipleViewsControl.UltraDayView.Click += ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraWeekView.Click += ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.Click += ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraTimelineView.Click += ScheduleControl_Click;

            _calendarWithMultipleViewsControl.UltraDayView.MouseEnterElement += UltraDayView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraWeekView.MouseEnterElement += UltraWeekView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.MouseEnterElement += UltraMonthViewSingle_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraTimelineView.MouseEnterElement += UltraTimelineView_MouseEnterElement;


            _calendarWithMultipleViewsControl.UltraDayView.MouseLeaveElement += UltraDayView_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraWeekView.MouseLeaveElement += UltraWeekView_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.MouseLeaveElement += UltraMonthViewSingle_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraTimelineView.MouseLeaveElement += UltraTimelineView_MouseLeaveElement;

            // We don't allow custom Tooltips.
            _calendarWithMultipleViewsControl.UltraDayView.BeforeAppointmentToolTipDisplayed += UltraDayView_BeforeAppointmentToolTipDisplayed;
            _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentToolTipDisplaying += UltraTimelineView_AppointmentToolTipDisplaying;
        }


        public void UnregisterEvents()
        {
            _calendarWithMultipleViewsControl.UltraDayView.Click -= ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraWeekView.Click -= ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.Click -= ScheduleControl_Click;
            _calendarWithMultipleViewsControl.UltraTimelineView.Click -= ScheduleControl_Click;

            _calendarWithMultipleViewsControl.UltraDayView.MouseEnterElement -= UltraDayView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraWeekView.MouseEnterElement -= UltraWeekView_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.MouseEnterElement -= UltraMonthViewSingle_MouseEnterElement;
            _calendarWithMultipleViewsControl.UltraTimelineView.MouseEnterElement -= UltraTimelineView_MouseEnterElement;


            _calendarWithMultipleViewsControl.UltraDayView.MouseLeaveElement -= UltraDayView_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraWeekView.MouseLeaveElement -= UltraWeekView_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.MouseLeaveElement -= UltraMonthViewSingle_MouseLeaveElement;
            _calendarWithMultipleViewsControl.UltraTimelineView.MouseLeaveElement -= UltraTimelineView_MouseLeaveElement;

            // We don't allow custom Tooltips.
            _calendarWithMultipleViewsControl.UltraDayView.BeforeAppointmentToolTipDisplayed -= UltraDayView_BeforeAppointmentToolTipDisplayed;
            _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentToolTipDisplaying -= UltraTimelineView_AppointmentToolTipDisplaying;
        }


        private void ScheduleControl_Click(object sender, EventArgs e)
        {
            FireHideEventAndStopTimer();
        }

        // We don't allow custom Tooltips.
        private void UltraTimelineView_AppointmentToolTipDisplaying(object sender, AppointmentToolTipDisplayingEventArgs e)
        {
            e.Cancel = true;
        }
        // We don't allow custom Tooltips.
        private void UltraDayView_BeforeAppointmentToolTipDisplayed(object sender, BeforeAppointmentToolTipDisplayedEventArgs e)
        {
            e.Cancel = true;
        }



        /*
         * These events capture the mouse hitting a UIElement.
         * I need one for each view, because there is no commonality 
         * between the views. Please do not refactor out of the view class.
         */
        private void UltraDayView_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraDayView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_calendarWithMultipleViewsControl.UltraDayView.GetAppointmentFromPoint(location) is ScheduleItemAppointment appt)
            {
                HandleAppointmentEntered(appt);
            }
            else if (e.Element is DayView.OwnerHeaderUIElement)
            {
                _currentAppointment = null;
                var owner = _calendarWithMultipleViewsControl.UltraDayView.OwnerFromPoint(location);

                if (owner != null && !owner.IsUnassigned)
                {
                    _currentOwner = owner;
                    ResetTimer();
                }
            }
        }


        private void UltraDayView_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraDayView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_currentAppointment != null)
            {
                var appt = _calendarWithMultipleViewsControl.UltraDayView.GetAppointmentFromPoint(location) as ScheduleItemAppointment;
                HandleAppointmentLeave(appt);
            }

            if (_currentOwner != null)
            {
                FireHideEventAndStopTimer();
            }
        }
        



        private void UltraWeekView_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraWeekView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_calendarWithMultipleViewsControl.UltraWeekView.GetAppointmentFromPoint(location) is ScheduleItemAppointment appt)
            {
                HandleAppointmentEntered(appt);
            }
            else if (e.Element is MonthViewSingle.OwnerHeaderUIElement)
            {
                _currentAppointment = null;
                var owner = _calendarWithMultipleViewsControl.UltraWeekView.OwnerFromPoint(location);

                if (owner != null && !owner.IsUnassigned)
                {
                    _currentOwner = owner;
                    ResetTimer();
                }
            }
        }



        private void UltraWeekView_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraWeekView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_currentAppointment != null)
            {
                var appt = _calendarWithMultipleViewsControl.UltraWeekView.GetAppointmentFromPoint(location) as ScheduleItemAppointment;
                HandleAppointmentLeave(appt);
            }

            if (_currentOwner != null &&
                !(e.Element is TextUIElement) &&
                !(e.Element is ImageUIElement) &&
                !(e.Element is MonthViewSingle.OwnerHeaderDropDownButtonUIElement))
            {
                FireHideEventAndStopTimer();
            }
        }



        private void UltraMonthViewSingle_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraMonthViewSingle.PointToClient(System.Windows.Forms.Cursor.Position);

            if (_calendarWithMultipleViewsControl.UltraMonthViewSingle.GetAppointmentFromPoint(location) is ScheduleItemAppointment appt)
            {
                HandleAppointmentEntered(appt);
            }
            else if (e.Element is MonthViewSingle.OwnerUIElement || e.Element is MonthViewSingle.OwnerAreaUIElement || e.Element is MonthViewSingle.OwnerHeaderUIElement)
            {
                _currentAppointment = null;
                var owner = _calendarWithMultipleViewsControl.UltraMonthViewSingle.OwnerFromPoint(location);

                if (owner != null && !owner.IsUnassigned)
                {
                    _currentOwner = owner;
                    ResetTimer();
                }
            }
        }



        private void UltraMonthViewSingle_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraMonthViewSingle.PointToClient(System.Windows.Forms.Cursor.Position);

            if (_currentAppointment != null)
            {
                var appt = _calendarWithMultipleViewsControl.UltraMonthViewSingle.GetAppointmentFromPoint(location) as ScheduleItemAppointment;
                HandleAppointmentLeave(appt);
            }

            if (_currentOwner != null &&
                !(e.Element is MonthViewSingle.OwnerHeaderDropDownButtonUIElement) &&
                !(e.Element is TextUIElement) &&
                !(e.Element is ImageUIElement))
            {
                FireHideEventAndStopTimer();
            }
        }



        private void UltraTimelineView_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraTimelineView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_calendarWithMultipleViewsControl.UltraTimelineView.AppointmentFromPoint(location) is ScheduleItemAppointment appt)
            {
                HandleAppointmentEntered(appt);
            }
            else if (e.Element is TimelineView.OwnerHeaderUIElement)
            {
                _currentAppointment = null;
                var owner = _calendarWithMultipleViewsControl.UltraTimelineView.OwnerFromPoint(location);

                if (owner != null && !owner.IsUnassigned)
                {
                    _currentOwner = owner;
                    ResetTimer();
                }
            }
        }



        private void UltraTimelineView_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            var location = _calendarWithMultipleViewsControl.UltraTimelineView.PointToClient(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));

            if (_currentAppointment != null)
            {
                var appt = _calendarWithMultipleViewsControl.UltraTimelineView.AppointmentFromPoint(location) as ScheduleItemAppointment;
                HandleAppointmentLeave(appt);
            }

            if (_currentOwner != null &&
                !(e.Element is TextUIElement) &&
                !(e.Element is ImageUIElement))
            {
                FireHideEventAndStopTimer();
            }
        }



        private void ResetTimer()
        {
            _timer.Stop();
            _timer.Start();
        }



        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();

            // fire Item or Owner Tooltip Displayed event depending upon state.
            if (_currentAppointment != null)
            {
                var staffKey = Formatter.ParseInteger(_currentAppointment.OwnerKey, CultureInfo.InvariantCulture);
                if (staffKey != null)
                {
                    if (AppointmentToolTipDisplayed != null)
                    {
                        var args = new ToolTipDisplayedArgs
                        {
                            ScheduleItemKey = _currentAppointment.ScheduleItemKey,
                            UltraToolTipInfo = _currentAppointment.Tag,
                            ScheduleEntryKey = _currentAppointment.ScheduleEntryKey,
                            StaffKey = staffKey
                        };
                        AppointmentToolTipDisplayed(this, args);
                        _currentAppointment.Tag = args.UltraToolTipInfo;
                    }
                }
            }
            else if (_currentOwner != null)
            {
                var key = Formatter.ParseInteger(_currentOwner.Key, CultureInfo.InvariantCulture);
                if (key != null)
                {
                    var args = new ToolTipDisplayedArgs
                    {
                        StaffKey = key,
                        StaffDescription = _currentOwner.Name
                    };

                    if (OwnerToolTipDisplayed != null)
                    {
                        OwnerToolTipDisplayed(this, args);
                    }
                }
            }
        }
        


        private void HandleAppointmentEntered(ScheduleItemAppointment appointmentBeingEntered)
        {
            _currentOwner = null; // Reset since we're now over an appointment.

            if (appointmentBeingEntered == null)
                return; // avoid nonsense.

            if (_currentAppointment != null && _currentAppointment.ScheduleEntryKey == appointmentBeingEntered.ScheduleEntryKey)
                return; // We're already displaying the ToolTip.

            if (_currentAppointment != null)
            {
                // We're probably over a second appointment now.
                FireHideEventAndStopTimer();
            }

            _currentAppointment = appointmentBeingEntered;
            ResetTimer();
        }

    

        private void HandleAppointmentLeave(ScheduleItemAppointment appt)
        {
            if (appt == null)
            {
                _currentAppointment = null;
                FireHideEventAndStopTimer();
            }
        }

        private void FireHideEventAndStopTimer()
        {
            _currentOwner = null;

            _timer.Stop();

            if (HideToolTip != null)
            {
                HideToolTip(this, EventArgs.Empty);
            }
        }
    }
}
