/*
 * Lets users drag a schedule item row out of one or more grids and drop it on any of four calendar
 * views (day, week, month, timeline), turning the drop point into a staff key, a date range and a
 * start time. RegisterEvents must run before any drag works. It enables dropping, hooks each
 * grid's SelectionDrag (which starts the drag with a ScheduleItemModelWithHours) and hooks each
 * view's DragEnter, DragOver and DragDrop. DragOver allows Copy only over owners the current user
 * may edit. Each view's DragDrop handler resolves owner and dates, and the shared HandleDragDrop
 * raises ItemDragDrop; nothing is saved here, subscribers act on the event.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Practice.Presentation.View.CalendarControls;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    class CalendarWithMultipleViewsDragDropHandler
    {
        /// <summary>
        /// Grids that act as drag sources; being a params array it may be empty, in which case only
        /// the calendar side is wired.
        /// </summary>
        private readonly UltraGrid[] _scheduleItemsGrids;
        /// <summary>
        /// Supplies the four views and LastScheduleControlDisplayed, the control on which
        /// DoDragDrop is called.
        /// </summary>
        private readonly CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;

        public CalendarWithMultipleViewsDragDropHandler( CalendarWithMultipleViewsControl calendarWithMultipleViewsControl, params UltraGrid[] scheduleItemsGrids )
        {
            _calendarWithMultipleViewsControl = calendarWithMultipleViewsControl;
            _scheduleItemsGrids = scheduleItemsGrids;
        }

        /// <summary>
        /// Raised once per accepted drop with the dragged item's keys and budgeted hours plus the
        /// target staff key and dates; with no handler attached a drop has no effect.
        /// </summary>
        public event EventHandler<ScheduleEntryAppointmentChangingArgs>             ItemDragDrop;

        /// <summary>
        /// Call once: handlers are added without removing earlier ones, so each further call makes
        /// every drop raise ItemDragDrop one more time.
        /// </summary>
        public void RegisterEvents( )
        {
            foreach ( UltraGrid gridScheduleItems in _scheduleItemsGrids )
            {
                // Grids accept drags too so their DragOver can show Copy while the pointer is
                // still over them; they get no DragDrop handler, so dropping back on a grid does
                // nothing.
                gridScheduleItems.AllowDrop = true;
                gridScheduleItems.SelectionDrag += _scheduleItemsGrid_SelectionDrag;
                gridScheduleItems.DragOver += _scheduleItemsGrid_DragOver;
            }

            _calendarWithMultipleViewsControl.UltraDayView.AllowDrop = true;
            _calendarWithMultipleViewsControl.UltraWeekView.AllowDrop = true;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.AllowDrop = true;
            _calendarWithMultipleViewsControl.UltraTimelineView.AllowDrop = true;

            _calendarWithMultipleViewsControl.UltraDayView.DragDrop += _calendarUltraDayView_DragDrop;
            _calendarWithMultipleViewsControl.UltraWeekView.DragDrop += _calendarUltraWeekView_DragDrop;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.DragDrop += _calendarUltraMonthViewSingle_DragDrop;
            _calendarWithMultipleViewsControl.UltraTimelineView.DragDrop += _calendarUltraTimelineView_DragDrop;

            // DragEnter shows Copy as soon as the pointer enters a view; the view's DragOver then
            // narrows it per owner under the pointer.
            _calendarWithMultipleViewsControl.UltraDayView.DragEnter += _calendar_drag_enter;
            _calendarWithMultipleViewsControl.UltraWeekView.DragEnter += _calendar_drag_enter;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.DragEnter += _calendar_drag_enter;
            _calendarWithMultipleViewsControl.UltraTimelineView.DragEnter += _calendar_drag_enter;

            _calendarWithMultipleViewsControl.UltraDayView.DragOver += UltraDayview_DragOver;
            _calendarWithMultipleViewsControl.UltraWeekView.DragOver += UltraWeekView_DragOver;
            _calendarWithMultipleViewsControl.UltraMonthViewSingle.DragOver += UltraMonthViewSingle_DragOver;
            _calendarWithMultipleViewsControl.UltraTimelineView.DragOver += UltraTimelineView_DragOver;
               
        }

        /// <summary>
        /// DragEventArgs X and Y are screen coordinates, so each view converts them to client
        /// coordinates before asking which owner lies under the pointer; the four DragOver handlers
        /// differ only in which view they query.
        /// </summary>
        private void UltraDayview_DragOver(object sender, DragEventArgs e)
        {
            var clickedPointInControl = _calendarWithMultipleViewsControl.UltraDayView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraDayView.OwnerFromPoint( clickedPointInControl );
            HandleDragOver(e,ownerDropTarget);
        }

        private void UltraWeekView_DragOver(object sender, DragEventArgs e)
        {
            var clickedPointInControl = _calendarWithMultipleViewsControl.UltraWeekView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraWeekView.OwnerFromPoint( clickedPointInControl );
            HandleDragOver(e,ownerDropTarget);
        }

        private void UltraMonthViewSingle_DragOver(object sender, DragEventArgs e)
        {
            var clickedPointInControl = _calendarWithMultipleViewsControl.UltraMonthViewSingle.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraMonthViewSingle.OwnerFromPoint( clickedPointInControl );
            HandleDragOver(e,ownerDropTarget);
        }

        private void UltraTimelineView_DragOver(object sender, DragEventArgs e)
        {
            var clickedPointInControl = _calendarWithMultipleViewsControl.UltraTimelineView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraTimelineView.OwnerFromPoint( clickedPointInControl );
            HandleDragOver(e,ownerDropTarget);
        }

        /// <summary>
        /// With no owner, or an owner not bound to a DataRowView, it returns without touching
        /// e.Effect. Otherwise the owner key is parsed with the invariant culture; a key that is
        /// not an integer gives None, and an integer key gives Copy only if
        /// CalendarSecurityHelper.CanEdit allows it. Since HandleDragDrop requires Copy, None here
        /// keeps ItemDragDrop from being raised.
        /// </summary>
        private static void HandleDragOver( DragEventArgs e, Owner ownerDropTarget )
        {
            if ( ownerDropTarget == null )
            {
                return;
            }

            var boundObject = ownerDropTarget.BindingListObject as System.Data.DataRowView;
            if ( boundObject == null )
            {
                return;
            }

            var canEditOwner = false;
            var ownerKey = Formatter.ParseInteger( ownerDropTarget.Key, CultureInfo.InvariantCulture );
            if ( ownerKey.HasValue )
            {
                canEditOwner = CalendarSecurityHelper.CanEdit( ownerKey.Value );
            }
            e.Effect = canEditOwner ? DragDropEffects.Copy : DragDropEffects.None;
        }

        static void _scheduleItemsGrid_DragOver( object sender, DragEventArgs e )
        {
            e.Effect = DragDropEffects.Copy;
        }        

        static void _calendar_drag_enter( object sender, DragEventArgs e )
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// If any selected row lies outside the top band or is a group-by row, the drag is
        /// cancelled. Otherwise only the first selected row travels, and its ListObject must be a
        /// ScheduleItemModelWithHours or the cast throws InvalidCastException. The drag is started
        /// on the last displayed schedule control with Copy as the only allowed effect.
        /// </summary>
        private void _scheduleItemsGrid_SelectionDrag( object sender, CancelEventArgs e )
        {
            var gridSender = (UltraGrid)sender;
            foreach ( UltraGridRow selectedRow in gridSender.Selected.Rows )
            {
                if ( ( selectedRow.Band.Index != 0 ) ||
                     ( selectedRow.IsGroupByRow ) )
                {
                    e.Cancel = true;
                    return;
                }
            }

            if ( gridSender.Selected != null &&
                 gridSender.Selected.Rows.Count > 0 )
            {
                var selectedGrid_ScheduleItemsListView = (ScheduleItemModelWithHours)gridSender.Selected.Rows[ 0 ].ListObject;

                _calendarWithMultipleViewsControl.LastScheduleControlDisplayed.DoDragDrop( selectedGrid_ScheduleItemsListView, 
                                                                                           DragDropEffects.Copy );
            }
        }
        
        /// <summary>
        /// Drops on an unassigned owner, an owner whose key is not an integer, or a point with no
        /// date are ignored.
        /// </summary>
        private void _calendarUltraDayView_DragDrop( object sender, DragEventArgs e )
        {
            var pointInGrid = _calendarWithMultipleViewsControl.UltraDayView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraDayView.GetOwnerFromPoint( pointInGrid );
            if ( ownerDropTarget == null || ownerDropTarget.IsUnassigned )
            {
                return;
            }

            var ownerKey = Formatter.ParseInteger( ownerDropTarget.Key, CultureInfo.InvariantCulture );
            if ( !ownerKey.HasValue )
            {
                return;
            }
            // A time slot under the pointer means an exact start time; without one the item is
            // loosely scheduled and starts at midnight.
            var timeSlot = _calendarWithMultipleViewsControl.UltraDayView.GetTimeSlotFromPoint(pointInGrid);

            var actualDateTimeNullable = _calendarWithMultipleViewsControl.UltraDayView.DateTimeFromPoint( pointInGrid );
            if ( !actualDateTimeNullable.HasValue )
            {
                return;
            }

            var actualDateTime = actualDateTimeNullable.Value;
            // SpecifyKind marks the time as local without shifting it, and Date keeps that Kind,
            // so the range bounds are local too.
            actualDateTime = DateTime.SpecifyKind( actualDateTime, DateTimeKind.Local );
            
            // The range always covers the whole day, e.g. a drop at 10:30 gives start 10:30 and a
            // range from that day's midnight to the next midnight.
            var dateTimeRange = new DateTimeRange( actualDateTime.Date, actualDateTime.Date.AddDays( 1 ) );

            if (timeSlot != null)
            {
                HandleDragDrop(e, actualDateTime, dateTimeRange, ownerKey.Value, isLooselyScheduled: false);    
            }
            else
            {
                HandleDragDrop(e, dateTimeRange, ownerKey.Value, isLooselyScheduled: true);
            }
           
        }

        /// <summary>
        /// Week view only resolves a day, not a time, so the item is always loosely scheduled
        /// across that whole day and starts at the day's midnight through the shorter
        /// HandleDragDrop overload.
        /// </summary>
        private void _calendarUltraWeekView_DragDrop( object sender, DragEventArgs e )
        {
            var pointInGrid = _calendarWithMultipleViewsControl.UltraWeekView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraWeekView.GetOwnerFromPoint( pointInGrid );
            if ( ownerDropTarget == null || ownerDropTarget.IsUnassigned )
            {
                return;
            }

            var ownerKey = Formatter.ParseInteger( ownerDropTarget.Key, CultureInfo.InvariantCulture );
            if ( !ownerKey.HasValue )
            {
                return;
            }

            var dayDropTarget = _calendarWithMultipleViewsControl.UltraWeekView.GetDayFromPoint( pointInGrid );
            if ( dayDropTarget == null )
            {
                return;
            }
            var dateTimeRange = new DateTimeRange( DateTime.SpecifyKind( dayDropTarget.Date, DateTimeKind.Local ),
                                                   DateTime.SpecifyKind( dayDropTarget.Date.AddDays( 1 ), DateTimeKind.Local ) );

            HandleDragDrop( e, dateTimeRange, ownerKey.Value, isLooselyScheduled: true );
        }

        /// <summary>
        /// Same rules as the week view: owner and key checks, then a loose whole-day drop on the
        /// day under the pointer.
        /// </summary>
        private void _calendarUltraMonthViewSingle_DragDrop( object sender, DragEventArgs e )
        {
            var pointInGrid = _calendarWithMultipleViewsControl.UltraMonthViewSingle.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraMonthViewSingle.GetOwnerFromPoint( pointInGrid );
            if ( ownerDropTarget == null || ownerDropTarget.IsUnassigned )
            {
                return;
            }

            var ownerKey = Formatter.ParseInteger( ownerDropTarget.Key, CultureInfo.InvariantCulture );
            if ( !ownerKey.HasValue )
            {
                return;
            }

            var dayDropTarget = _calendarWithMultipleViewsControl.UltraMonthViewSingle.GetDayFromPoint( pointInGrid );
            if ( dayDropTarget == null )
            {
                return;
            }
            var dateTimeRange = new DateTimeRange( DateTime.SpecifyKind( dayDropTarget.Date, DateTimeKind.Local ),
                                                   DateTime.SpecifyKind( dayDropTarget.Date.AddDays( 1 ), DateTimeKind.Local ) );

            HandleDragDrop( e, dateTimeRange, ownerKey.Value, isLooselyScheduled: true );
        }
        
        /// <summary>
        /// Timeline drops use the view's primary interval to decide between an exact time and a
        /// loose range of one or more days.
        /// </summary>
        private void _calendarUltraTimelineView_DragDrop( object sender, DragEventArgs e )
        {
            var pointInGrid = _calendarWithMultipleViewsControl.UltraTimelineView.PointToClient( new System.Drawing.Point( e.X, e.Y ) );
            var ownerDropTarget = _calendarWithMultipleViewsControl.UltraTimelineView.OwnerFromPoint( pointInGrid );
            if ( ownerDropTarget == null || ownerDropTarget.IsUnassigned )
            {
                return;
            }

            var ownerKey = Formatter.ParseInteger( ownerDropTarget.Key, CultureInfo.InvariantCulture );
            if ( !ownerKey.HasValue )
            {
                return;
            }

            var nullableActualDateTime = _calendarWithMultipleViewsControl.UltraTimelineView.DateTimeFromPoint(pointInGrid);
            if ( !nullableActualDateTime.HasValue )
            {
                return;
            }

            var primaryInterval = _calendarWithMultipleViewsControl.UltraTimelineView.PrimaryInterval;
            // A time-based interval gives an exact start time inside a whole-day range, like a
            // time-slot drop in the day view.
            if ( primaryInterval is TimeInterval )
            {
                var allDayDateTime = DateTime.SpecifyKind( nullableActualDateTime.Value.Date, DateTimeKind.Local );
                HandleDragDrop(e, 
                               DateTime.SpecifyKind(nullableActualDateTime.Value, DateTimeKind.Local), 
                               new DateTimeRange(allDayDateTime, allDayDateTime.AddDays(1)), 
                               ownerKey.Value, 
                               isLooselyScheduled: false);
            }
            else if ( primaryInterval is DateInterval )
            {
                var dateInterval = (DateInterval)primaryInterval;
                var allDayDateTime = DateTime.SpecifyKind( nullableActualDateTime.Value.Date, DateTimeKind.Local );
                // Interval is the number of units per timeline column. Days gives that many days
                // from midnight of the dropped date; Weeks gives seven times as many, e.g. an
                // interval of 2 weeks gives a 14-day range. Other date units raise no event.
                var timelineViewIntervalQuantity = _calendarWithMultipleViewsControl.UltraTimelineView.PrimaryInterval.Interval;
                if ( dateInterval.IntervalUnits == DateIntervalUnits.Days )
                {
                    var dateTimeRange = new DateTimeRange( allDayDateTime, allDayDateTime.AddDays( timelineViewIntervalQuantity ) );
                    HandleDragDrop( e, dateTimeRange, ownerKey.Value, isLooselyScheduled: true );
                } 
                else if ( dateInterval.IntervalUnits == DateIntervalUnits.Weeks )
                {
                    var dateTimeRange = new DateTimeRange( allDayDateTime, allDayDateTime.AddDays( timelineViewIntervalQuantity * 7 ) );
                    HandleDragDrop( e, dateTimeRange, ownerKey.Value, isLooselyScheduled: true );
                }
            }
        }

        /// <summary>
        /// Loose overload: the start time is the range's lower bound, i.e. midnight of the first
        /// day.
        /// </summary>
        private void HandleDragDrop( DragEventArgs e, DateTimeRange dateTimeRange, Int32 ownerKey, Boolean isLooselyScheduled )
        {
            HandleDragDrop( e, dateTimeRange.LowerInclusive, dateTimeRange, ownerKey, isLooselyScheduled );
        }

        /// <summary>
        /// The event is raised only when the drag carries a ScheduleItemModelWithHours and the
        /// effect is still Copy, so data dragged in from elsewhere, or over an owner refused in
        /// DragOver, is ignored.
        /// </summary>
        private void HandleDragDrop( DragEventArgs e, DateTime actualDate, DateTimeRange dateTimeRange, Int32 ownerKey, 
                                     Boolean isLooselyScheduled )
        {
            if ( e.Data.GetDataPresent( typeof( ScheduleItemModelWithHours ) ) &&
                 e.Effect == DragDropEffects.Copy )
            {
                // With no subscribers the dragged data is not even read.
                if ( ItemDragDrop != null )
                {
                    var scheduleExtraItemDragged = (ScheduleItemModelWithHours)e.Data.GetData( typeof( ScheduleItemModelWithHours ) );

                    var scheduleItemAppointmentChangingArgs = new ScheduleEntryAppointmentChangingArgs
                                                              {
                                                                  ScheduleItemKey = scheduleExtraItemDragged.ScheduleItemKey,
                                                                  StaffKey = ownerKey,
                                                                  DateTimeRange = dateTimeRange,
                                                                  StartDateTimeInclusiveLocal = actualDate,
                                                                  IsLooselyScheduled = isLooselyScheduled,
                                                                  BudgetedHours = scheduleExtraItemDragged.ScheduleItemModel.BudgetedHours,
                                                                  ScheduleItemTypeKey = scheduleExtraItemDragged.ScheduleItemTypeKey
                                                              };
                    ItemDragDrop( this, scheduleItemAppointmentChangingArgs );
                }
            }
        }
    }
}
