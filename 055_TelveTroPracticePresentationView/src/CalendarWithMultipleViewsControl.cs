/*
 * Hosts four schedule views (day, week, month and timeline) that share one UltraCalendarInfo and
 * UltraCalendarLook. It shows one view at a time, and shows a notice panel instead when the
 * calendar has no owner to show. A host must call SetInfoAndLook first, because CalendarInfo and
 * CalendarLook read through the day view and throw until it is set; after that it switches views
 * through ChangeCalendarViewControl or the Show methods, which record the displayed view in
 * _lastScheduleControlDisplayed for the owner, header and menu logic. An active owner change in
 * any view is copied to the other three under the _settingActiveOwner guard and reported through
 * ActiveOwnerChanged. The context menu is rebuilt on each opening from the view and appointment
 * under the mouse, and the views' built-in edits are cancelled while their deletes are routed
 * through FireDeleteEvent to ScheduleItemDeleteMultipleClick subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinSchedule;
using Day = Infragistics.Win.UltraWinSchedule.Day;
using DateRange = Infragistics.Win.UltraWinSchedule.DateRange;
using Infragistics.Win.UltraWinSchedule.DayView;
using JetBrains.Annotations;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Images;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	public class CalendarWithMultipleViewsControl : UserControl, ITranslator, IUIElementDrawFilter
	{
		/// <summary>
		/// Event is triggered just before a context menu is shown. The context menu can be manipulated, and the edited
		/// menus do not cause a memory leak like they can in the default behavior.
		/// </summary>
		public event ContextMenuOpenedHandler ContextMenuOpened;
		public delegate void ContextMenuOpenedHandler(object sender, ContextMenuStrip contextMenuStrip);

		/// <summary>
		/// Raised with Day when the control switches itself to day view, from a "more activity"
		/// indicator or the go-to-date menu item, so the host can align its own view selection.
		/// </summary>
		public event EventHandler<CalendarMenuItemOptionChangedArgs> CalendarMenuItemOptionChanged;
		/// <summary>
		/// Subscribers receive containers for the schedule items being deleted and can set Cancel
		/// to stop the view's built-in deletion.
		/// </summary>
		public event EventHandler<ScheduleItemDeleteClickMultipleArgs> ScheduleItemDeleteMultipleClick;
		/// <summary>
		/// Raised only for project items, from the context menu's edit item.
		/// </summary>
		public event EventHandler<ScheduleItemClickArgs> EditTasksProjectClick;
		/// <summary>
		/// Raised after the new description format has been written to settings, which happens only
		/// from the context menu toggle.
		/// </summary>
		public event EventHandler AppointmentDescriptionFormatTypeChanged;
		/// <summary>
		/// Carries the owner key taken from the Tag of the clicked item in the remove-staff
		/// submenu; the control itself removes nothing.
		/// </summary>
		public event EventHandler<CalendarOwnerDeletedArgs> CalendarOwnerDeleted;
		/// <summary>
		/// Raised when the alternate selected date ranges change, but not while SetActiveOwner is
		/// putting them back.
		/// </summary>
		public event EventHandler DateRangeHeaderTextChanged;
		/// <summary>
		/// Carries the key of an owner chosen in any view, raised after that owner has been copied
		/// to the other views.
		/// </summary>
		public event EventHandler<ActiveOwnerChangedArgs> ActiveOwnerChanged;

		/// <summary>
		/// The view most recently passed to ShowScheduleControl; it is null until a view is first
		/// shown, and while null GetActiveOwner returns null and the header text follows the
		/// non-month rules.
		/// </summary>
		private Control _lastScheduleControlDisplayed;
		private readonly ContextMenuStrip _contextMenuStrip;
		private ToolStripSeparator _dividerMenuItem;
		private readonly ToolStripMenuItem _goToTodayMenuItem;
		private readonly ToolStripMenuItem _goToDateMenuItem;
		private readonly ToolStripMenuItem _deleteScheduleItem;
		private readonly ToolStripMenuItem _editTasksProjectMenuItem;
		private readonly ToolStripMenuItem _removeStaffToolStripMenuItem;
		private readonly ToolStripMenuItem _appointmentDescriptionFormatTypeItem;
		private UltraSchedulePrintDocument _ultraSchedulePrintDocument1;
		private PrintPreviewDialog _printPreviewDialog1;
		/// <summary>
		/// Last mouse position reported by whichever view raised MouseMove, in that view's client
		/// coordinates; GoToDateMenuItemClick and SelectedDateTimeRange resolve days against the
		/// visible view with it.
		/// </summary>
		private int _mouseCordinateX;
		private int _mouseCordinateY;
		private TimelineIntervalControl _timelineIntervalControl;
		private IContainer components;
		private UltraMonthViewSingle ultraMonthViewSingle1;
		private UltraWeekView ultraWeekView1;
		private UltraTimelineView ultraTimelineView1;
		private UltraDayView ultraDayView1;
		private Panel _noStaffPanel;
		private UltraLabel _noStaffUltraLabel;
		private Label _statusLabel;

		public ToolStripSeparator DividerMenuItem
		{
			get { return _dividerMenuItem; }
			private set { _dividerMenuItem = value; }
		}

		/// <summary>
		/// True while SetActiveOwner pushes an owner into the views, so the views' owner-changed
		/// handlers and the date range handler return early instead of recursing or raising events.
		/// </summary>
		private readonly DynamicallyBindable<bool> _settingActiveOwner = new DynamicallyBindable<bool>();
		/// <summary>
		/// True while a "more activity" click switches to day view; ChangeCalendarViewControl
		/// returns at once while it is set, so a host that reacts to CalendarMenuItemOptionChanged
		/// cannot reapply a view during the switch.
		/// </summary>
		private DynamicallyBindable<bool> _ignoreToolBarClick = new DynamicallyBindable<bool>();

		/// <summary>
		/// Constructor
		/// </summary>
		public CalendarWithMultipleViewsControl()
		{
			InitializeComponent();
			// The loading label stays hidden until the host turns it on.
			StatusIndicatorVisible = false;

			_ultraSchedulePrintDocument1 = new UltraSchedulePrintDocument(components);
			_printPreviewDialog1 = new PrintPreviewDialog
			{
				AutoScrollMargin = new Size(0, 0),
				AutoScrollMinSize = new Size(0, 0),
				ClientSize = new Size(400, 300),
				Enabled = true,
				Name = "_printPreviewDialog1",
				Visible = false
			};

			// Add mouse move event to all view controls
			ultraWeekView1.MouseMove += CalendarViewControls_MouseMove;
			ultraMonthViewSingle1.MouseMove += CalendarViewControls_MouseMove;
			ultraTimelineView1.MouseMove += CalendarViewControls_MouseMove;
			ultraDayView1.MouseMove += CalendarViewControls_MouseMove;

			_contextMenuStrip = new ContextMenuStrip();
			// Gives the strip an item before its first opening; _contextMenuStrip_Opening clears
			// the items and rebuilds them every time.
			_contextMenuStrip.Items.Add("Empty Item");
			// Menu items and their handlers are created only at run time; in the designer the menu
			// fields stay null and no context menu is assigned, so no handler that uses them is
			// attached.
			if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
			{
				_goToDateMenuItem = new ToolStripMenuItem();
				_goToTodayMenuItem = new ToolStripMenuItem();
				_removeStaffToolStripMenuItem = new ToolStripMenuItem();
				DividerMenuItem = new ToolStripSeparator();

				_contextMenuStrip.Opening += _contextMenuStrip_Opening;
				DividerMenuItem.Text = @"-";
				_goToDateMenuItem.Click += GoToDateMenuItemClick;
				_goToTodayMenuItem.Click += GoToTodayMenuItemClick;
				// The delete and edit texts are placeholders; _contextMenuStrip_Opening sets the
				// real text and Tag before each showing.
				_deleteScheduleItem = new ToolStripMenuItem("determined by code");
				_deleteScheduleItem.Click += _deleteScheduleItem_Click;
				_editTasksProjectMenuItem = new ToolStripMenuItem("determined by code");
				_editTasksProjectMenuItem.Click += _editTasksProjectMenuItem_Click;
				_removeStaffToolStripMenuItem.Click += staffMenuItem_Click;
				_appointmentDescriptionFormatTypeItem = new ToolStripMenuItem(@"To Be Determined");
				_appointmentDescriptionFormatTypeItem.Click += _appointmentDescriptionFormatTypeItem_Click;
				// Assigning the strip makes a right-click on the control run the Opening handler
				// below.
				ContextMenuStrip = _contextMenuStrip;
			}
			// Each view's owner-changed event feeds SetActiveOwner, which keeps all four views on
			// the same owner; the timeline view exposes a differently named event.
			ultraWeekView1.AfterActiveOwnerChanged += UltraWeekView_AfterActiveOwnerChanged;
			ultraMonthViewSingle1.AfterActiveOwnerChanged += UltraMonthViewSingle_AfterActiveOwnerChanged;
			ultraDayView1.AfterActiveOwnerChanged += UltraDayView_AfterActiveOwnerChanged;
			ultraTimelineView1.ActiveOwnerChanged += UltraTimelineView_ActiveOwnerChanged;
			// Only the day view uses this control as its draw filter, so GetPhasesToFilter and
			// DrawElement apply to its elements alone.
			ultraDayView1.DrawFilter = this;
		}

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
      // Returning the element's own phase asks for a DrawElement call on every phase of every day
      // view element.
      return drawParams.DrawPhase;
    }

    public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
      // Returning true skips the default drawing for that phase; every other element and phase
      // returns false and draws normally.
      AllDayEventUIElement allDayEventUIElement = drawParams.Element as AllDayEventUIElement;

      if (allDayEventUIElement != null)
      {
        AllDayEventAreaUIElement allDayEventAreaUIElement = allDayEventUIElement.Parent as AllDayEventAreaUIElement;

        // Only an all-day area holding exactly 17 child elements qualifies; the loop then looks
        // for a sibling lower than this element, and only an element with no sibling below it is
        // replaced.
        if (allDayEventAreaUIElement != null && allDayEventAreaUIElement.ChildElements.Count == 17)
        {
          bool isTopMostVisibleAllDayEventInBody = true;

          foreach (UIElement element in allDayEventAreaUIElement.ChildElements)
          {
            if (element.Rect.Y > allDayEventUIElement.Rect.Y)
            {
              isTopMostVisibleAllDayEventInBody = false;
              break;
            }
          }

          // The chosen element is drawn with a red border and the timeline message instead of its
          // own content.
          if (isTopMostVisibleAllDayEventInBody)
          {
            drawParams.DrawBorders(UIElementBorderStyle.Solid, Border3DSide.All, Color.Red,
              allDayEventUIElement.Rect, allDayEventUIElement.Rect);
            drawParams.DrawString(allDayEventUIElement.Rect, Strings.CalendarScreens_SeeTimelineForAllAppointmentsMessage, false, false);
            return true;
          }
        }
      }

      return false;
    }

		/// <summary>
		/// Applies the owner to every view except controlToExclude, which is either the view that
		/// already changed or, from RestoreActiveOwner, none. The alternate selected ranges are
		/// copied before the assignments and added back afterwards, so the date selection is kept
		/// across the owner change. While the guard is bound, the views' own owner-changed handlers
		/// return early during the assignments.
		/// </summary>
		private void SetActiveOwner(Owner owner, ControlWithActivityBase controlToExclude)
		{
			using (_settingActiveOwner.BoundTo(true))
			{
				DateRange[] selectedDateRanges = new DateRange[CalendarInfo.AlternateSelectedDateRanges.Count];
				CalendarInfo.AlternateSelectedDateRanges.CopyTo(selectedDateRanges, 0);
				if (ultraDayView1 != controlToExclude)
					ultraDayView1.ActiveOwner = owner;
				if (ultraWeekView1 != controlToExclude)
					ultraWeekView1.ActiveOwner = owner;
				if (ultraMonthViewSingle1 != controlToExclude)
					ultraMonthViewSingle1.ActiveOwner = owner;
				if (ultraTimelineView1 != controlToExclude)
					ultraTimelineView1.ActiveOwner = owner;
				foreach (DateRange selectedDateRange in selectedDateRanges)
				{
					// this was misbehaving when using CalendarInfo.SelectedDateRanges - caused issues with other
					// scheduling forms being able to get selected date times.
					CalendarInfo.AlternateSelectedDateRanges.Add(selectedDateRange.StartDate, selectedDateRange.EndDate);
				}
			}
		}

		/// <summary>
		/// Ignores changes made by SetActiveOwner and changes to no owner; otherwise it copies the
		/// owner into the other views and reports its key. The three handlers below follow the same
		/// steps for their own views.
		/// </summary>
		private void UltraDayView_AfterActiveOwnerChanged(object sender, AfterActiveOwnerChangedEventArgs e)
		{
			if (_settingActiveOwner.Value) return;
			Owner owner = ultraDayView1.ActiveOwner;
			if (owner == null) return;
			SetActiveOwner(owner, ultraDayView1);
			OnActiveOwnerChanged(owner.Key);
		}

		private void UltraWeekView_AfterActiveOwnerChanged(object sender, AfterActiveOwnerChangedEventArgs e)
		{
			if (_settingActiveOwner.Value) return;
			Owner owner = ultraWeekView1.ActiveOwner;
			if (owner == null) return;
			SetActiveOwner(owner, ultraWeekView1);
			OnActiveOwnerChanged(owner.Key);
		}

		private void UltraMonthViewSingle_AfterActiveOwnerChanged(object sender, AfterActiveOwnerChangedEventArgs e)
		{
			if (_settingActiveOwner.Value) return;
			Owner owner = ultraMonthViewSingle1.ActiveOwner;
			if (owner == null) return;
			SetActiveOwner(owner, ultraMonthViewSingle1);
			OnActiveOwnerChanged(owner.Key);
		}

		private void UltraTimelineView_ActiveOwnerChanged(object sender, ActiveOwnerChangedEventArgs e)
		{
			if (_settingActiveOwner.Value) return;
			Owner owner = ultraTimelineView1.ActiveOwner;
			if (owner == null) return;
			SetActiveOwner(owner, ultraTimelineView1);
			OnActiveOwnerChanged(owner.Key);
		}

		/// <summary>
		/// Selection changes made while owners are being synchronised are not reported, so hosts
		/// get no header update for the restored ranges.
		/// </summary>
		private void CalendarUltraCalendarInfoAfterAlternateSelectedDateRangeChange(object sender, EventArgs e)
		{
			if (_settingActiveOwner.Value) return;
			if (DateRangeHeaderTextChanged != null) DateRangeHeaderTextChanged(this, EventArgs.Empty);
		}

		private void OnActiveOwnerChanged([NotNull]string ownerKey) {
			if (ActiveOwnerChanged != null) ActiveOwnerChanged(this, new ActiveOwnerChangedArgs(ownerKey));
		}

		/// <summary>
		/// Called from SetInfoAndLook after the info is assigned, because CalendarInfo throws
		/// before then; the month and week views send their "more activity" indicators to the same
		/// handler.
		/// </summary>
		private void InitializeViewEvents()
		{
			CalendarInfo.AfterAlternateSelectedDateRangeChange += CalendarUltraCalendarInfoAfterAlternateSelectedDateRangeChange;
			ultraMonthViewSingle1.MoreActivityIndicatorClicked += CalendarUltraMonthViewSingleMoreActivityIndicatorClicked;
			ultraWeekView1.MoreActivityIndicatorClicked += CalendarUltraMonthViewSingleMoreActivityIndicatorClicked;
		}

		private void InitializeThemes()
		{
			// ChangeCalendarViewControl checks for this style when it chooses how many weeks the
			// month view shows.
			CalendarLook.ViewStyle = ViewStyle.Office2010;
		}

		private void CalendarUltraMonthViewSingleMoreActivityIndicatorClicked(object sender, MoreActivityIndicatorClickedEventArgs e)
		{
			// While bound, ChangeCalendarViewControl ignores calls made during the switch to day
			// view.
			using (_ignoreToolBarClick.BoundTo(true))
			{
				GotoDayView(e.Day);
			}
		}

		/// <summary>
		/// Replaces both selections with the single given day, tells the host the option is now
		/// Day, and then shows the day view.
		/// </summary>
		private void GotoDayView(Day day)
		{
			CalendarInfo.SelectedDateRanges.Clear();
			CalendarInfo.AlternateSelectedDateRanges.Clear();
			CalendarInfo.AlternateSelectedDateRanges.Add(day.Date);

			OnCalendarMenuItemOptionChanged(CalendarMenuItemOption.Day, false);
			ShowDayView();
		}

		private void _deleteScheduleItem_Click(object sender, EventArgs e)
		{
			// the tag holds the calendar item whose context menu is displayed
			var appt = _deleteScheduleItem.Tag as ScheduleItemAppointment;
			// Does nothing when the menu was opened over something that is not a schedule item
			// appointment.
			if (appt == null) return;
			// Goes through the same checks as deletes started inside the views, so
			// IOutlookCalendarAppointment items and multiple Target items are refused in the same
			// way.
			FireDeleteEvent(new[] { appt });
		}

		private void staffMenuItem_Click(object sender, EventArgs e)
		{
			// Each owner item in the submenu built by _contextMenuStrip_Opening carries its
			// owner's key in Tag.
			var tsmi = sender as ToolStripMenuItem;

			// The tag holds the key of the calendar owner to hide
			var calendarOwnerKey = tsmi.Tag as string;

			if (CalendarOwnerDeleted != null) CalendarOwnerDeleted(this, new CalendarOwnerDeletedArgs(calendarOwnerKey));
		}

		private void _editTasksProjectMenuItem_Click(object sender, EventArgs e)
		{
			// the tag holds the calendar item whose context menu is displayed
			var scheduleItemAppt = _editTasksProjectMenuItem.Tag as ScheduleItemAppointment;
			if (scheduleItemAppt == null) return;

			// Only project items raise EditTasksProjectClick; the event asks for the Target date
			// type and passes no entry key.
			if (scheduleItemAppt.ScheduleItemType == ScheduleItemType.Project)
			{
				if (EditTasksProjectClick != null)
					EditTasksProjectClick(this, new ScheduleItemClickArgs(scheduleItemAppt.ScheduleItemKey, (int?)null, scheduleItemAppt.ScheduleItemType, ScheduleItemDateType.Target, null));
			}
		}

		/// <summary>
		/// Finds the appointment under the cursor by converting the screen mouse position into the
		/// client coordinates of the first visible view, checked in the order day, month, week,
		/// timeline; it is null when no view is visible or nothing is under the cursor.
		/// </summary>
		public Appointment Appointment
		{
			get
			{
				Appointment appointment = null;
				if (ultraDayView1.Visible)
				{
					var p = ultraDayView1.PointToClient(new Point(MousePosition.X, MousePosition.Y));
					appointment = ultraDayView1.GetAppointmentFromPoint(p);
				}
				else if (ultraMonthViewSingle1.Visible)
				{
					var p = ultraMonthViewSingle1.PointToClient(new Point(MousePosition.X, MousePosition.Y));
					appointment = ultraMonthViewSingle1.GetAppointmentFromPoint(p);
				}
				else if (ultraWeekView1.Visible)
				{
					var p = ultraWeekView1.PointToClient(new Point(MousePosition.X, MousePosition.Y));
					appointment = ultraWeekView1.GetAppointmentFromPoint(p);
				}
				else if (ultraTimelineView1.Visible)
				{
					var p = ultraTimelineView1.PointToClient(new Point(MousePosition.X, MousePosition.Y));
					appointment = ultraTimelineView1.AppointmentFromPoint(p);
				}
				return appointment;
			}
		}

		private void _contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Clearing first lets the same item objects be re-added without duplicates, and drops
			// the placeholder and the previous opening's staff submenu.
			_contextMenuStrip.Items.Clear();

			_goToDateMenuItem.Text = Strings.CalendarScreens_GoToThisDayContextMenuItem;
			_goToTodayMenuItem.Text = Strings.CalendarScreens_TodayContextMenuItem;

			// "Go to this day" is offered only outside the day view, since GoToDateMenuItemClick
			// handles only week, month and timeline.
			if (!ultraDayView1.Visible) _contextMenuStrip.Items.Add(_goToDateMenuItem);
			_contextMenuStrip.Items.Add(_goToTodayMenuItem);

			Appointment appointment = Appointment;

			if (appointment != null)
			{
				// The appointment under the cursor becomes the only selected appointment, so the
				// selection matches the item the menu acts on.
				CalendarInfo.SelectedAppointments.Clear();
				appointment.Selected = true;
				var scheduleItemAppt = appointment as ScheduleItemAppointment;
				if (scheduleItemAppt != null)
				{
					// Target items get the delete wording and other date types get the unschedule
					// wording, but both use the same click handler and delete event.
					if (scheduleItemAppt.ScheduleItemDateType == ScheduleItemDateType.Target)
					{
						_deleteScheduleItem.Text = StringFormatter.Format(Strings.CalendarScreens_DeleteScheduleItemContextMenuItem,
							DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, scheduleItemAppt.ScheduleItemType),
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Schedule).Singular);
					}
					else
					{
						_deleteScheduleItem.Text =
							StringFormatter.Format(Strings.CalendarScreens_UnscheduleCalendarItemContextMenuItem,
							DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, scheduleItemAppt.ScheduleItemType));
					}
					// The Tag hands the appointment to _deleteScheduleItem_Click, because the
					// cursor can move before the item is clicked.
					_deleteScheduleItem.Tag = scheduleItemAppt;

					_contextMenuStrip.Items.Add(_dividerMenuItem);
					_contextMenuStrip.Items.Add(_deleteScheduleItem);

					if (scheduleItemAppt.ScheduleItemType == ScheduleItemType.Project)
					{
						_editTasksProjectMenuItem.Text = StringFormatter.Format(Strings.CalendarScreens_EditTasksProjectContextMenuItem,
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectType).Singular);
						_editTasksProjectMenuItem.Tag = scheduleItemAppt;
						_contextMenuStrip.Items.Add(_editTasksProjectMenuItem);
					}
				}
			}
			// A fresh submenu is built each time so that it lists the owners currently in the
			// calendar.
			ToolStripSeparator separator = new ToolStripSeparator();
			ToolStripMenuItem staffMenuItem = new ToolStripMenuItem();
			staffMenuItem.Text = StringFormatter.Format(Strings.CalendarScreens_RemoveStaffContextMenuItem, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Personnel).Singular);

			if (!IsRemoveStaffToolStripMenuItemContextMenuItemHidden)
			{
				// the remove staff menu item is included on the calendar context menu even when the view type isn't week
				// this is because it's easier to configure the user's workday staff this way, and it's less confusing since
				// the menu item label is "Remove {staff}"
				_contextMenuStrip.Items.Add(separator);
				_contextMenuStrip.Items.Add(staffMenuItem);

				// owners - skip the unassigned owner because we don't want it to show up
				foreach (Owner owner in CalendarInfo.Owners)
				{
					// The unassigned owner gets no submenu entry; every other owner gets one whose
					// Tag is its key.
					if (owner != CalendarInfo.Owners.UnassignedOwner)
					{
						ToolStripMenuItem calendarStaffMenuItem = new ToolStripMenuItem { Text = owner.Name, Tag = owner.Key };
						calendarStaffMenuItem.Click += staffMenuItem_Click;
						staffMenuItem.DropDownItems.Add(calendarStaffMenuItem);
					}
				}
			}

			// The toggle offers the format that is not stored: a stored Client value shows the
			// item-centric choice tagged Item, and any other value shows the client-centric choice
			// tagged Client.
			if (!IsScheduleItemDescriptionFormatTypeContextMenuItemHidden)
			{
				if (ScheduleItemDescriptionFormatType == ScheduleItemDescriptionFormatType.Client)
				{
					_appointmentDescriptionFormatTypeItem.Text = Strings.CalendarScreens_DisplayItemCentricContextMenuItem;
					_appointmentDescriptionFormatTypeItem.Tag = ScheduleItemDescriptionFormatType.Item;
				}
				else
				{
					string scheduleItemGlossaryName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
					_appointmentDescriptionFormatTypeItem.Text =
						StringFormatter.Format(Strings.CalendarScreens_DisplayClientCentricContextMenuItem, scheduleItemGlossaryName);
					_appointmentDescriptionFormatTypeItem.Tag = ScheduleItemDescriptionFormatType.Client;
				}
				_contextMenuStrip.Items.Add(new ToolStripSeparator());
				_contextMenuStrip.Items.Add(_appointmentDescriptionFormatTypeItem);
			}


			// Subscribers get the finished strip last, so their changes sit on top of the items
			// added here.
			OnContextMenuOpened();
		}

		private void _appointmentDescriptionFormatTypeItem_Click(object sender, EventArgs e)
		{
			// the tag holds the format type to switch to, set when the menu opened
			if (_appointmentDescriptionFormatTypeItem.Tag is ScheduleItemDescriptionFormatType)
				ScheduleItemDescriptionFormatType = (ScheduleItemDescriptionFormatType)_appointmentDescriptionFormatTypeItem.Tag;
		}

		private void OnContextMenuOpened()
		{
			if (ContextMenuOpened != null) ContextMenuOpened(this, _contextMenuStrip);
		}

		[DefaultValue(false)]
		public bool IsScheduleItemDescriptionFormatTypeContextMenuItemHidden { get; set; }

		[DefaultValue(false)]
		public bool IsRemoveStaffToolStripMenuItemContextMenuItemHidden { get; set; }

		/// <summary>
		/// Read from and written to the client settings store on each access; when no value is
		/// stored the getter returns Item. The setter is private, so only the context menu toggle
		/// changes it, and it raises AppointmentDescriptionFormatTypeChanged after writing.
		/// </summary>
		public ScheduleItemDescriptionFormatType ScheduleItemDescriptionFormatType
		{
			get
			{
				var formatType = new CommonStringKeyValueSettings("AppointmenDescriptionFormat")
					.GetEnumeration<ScheduleItemDescriptionFormatType>(
							"FormatType");
				return formatType ?? ScheduleItemDescriptionFormatType.Item;
			}
			private set
			{
				new CommonStringKeyValueSettings("AppointmenDescriptionFormat")
					.SetEnumeration("FormatType", value);

				if (AppointmentDescriptionFormatTypeChanged != null)
				{
					AppointmentDescriptionFormatTypeChanged(this, EventArgs.Empty);
				}
			}
		}

		private void GoToTodayMenuItemClick(object sender, EventArgs e)
		{
			SetCalendarViewToday();
		}

		/// <summary>
		/// Uses the last recorded mouse position in the visible view's client coordinates. Week and
		/// month resolve a Day and go through GotoDayView; the timeline resolves a date and time,
		/// selects it and switches in the same way. Nothing happens when the point maps to no day.
		/// </summary>
		private void GoToDateMenuItemClick(object sender, EventArgs e)
		{
			if (ultraWeekView1.Visible || ultraMonthViewSingle1.Visible)
			{
				Day day;
				if (ultraWeekView1.Visible) day = ultraWeekView1.GetDayFromPoint(_mouseCordinateX, _mouseCordinateY);
				else day = ultraMonthViewSingle1.GetDayFromPoint(_mouseCordinateX, _mouseCordinateY);

				if (day != null) GotoDayView(day);
			}
			else if (ultraTimelineView1.Visible)
			{
				var clickLocation = new Point(_mouseCordinateX, _mouseCordinateY);
				var clickDate = ultraTimelineView1.DateTimeFromPoint(clickLocation);

				if (clickDate == null)
				{
					return;
				}
				CalendarInfo.SelectedDateRanges.Clear();
				CalendarInfo.AlternateSelectedDateRanges.Clear();
				CalendarInfo.AlternateSelectedDateRanges.Add(clickDate.Value);
				OnCalendarMenuItemOptionChanged(CalendarMenuItemOption.Day, false);
				ShowDayView();
			}

		}

		/// <summary>
		/// Set the calendar info and look.
		/// </summary>
		/// <param name="calendarInfo"></param>
		/// <param name="calendarLook"></param>
		public void SetInfoAndLook(UltraCalendarInfo calendarInfo, UltraCalendarLook calendarLook)
		{
			// Removing the handler before adding it keeps a repeated call from attaching the month
			// handler twice.
			ultraMonthViewSingle1.VisibleChanged -= UltraMonthViewSingle_VisibleChanged;
			ultraMonthViewSingle1.VisibleChanged += UltraMonthViewSingle_VisibleChanged;
			calendarInfo.Owners.SubObjectPropChanged += Owners_SubObjectPropChanged;

			// All four views share the same info and look, and the CalendarInfo and CalendarLook
			// properties read them back from the day view.
			ultraDayView1.CalendarInfo = calendarInfo;
			ultraDayView1.CalendarLook = calendarLook;

			ultraWeekView1.CalendarInfo = calendarInfo;
			ultraWeekView1.CalendarLook = calendarLook;

			ultraMonthViewSingle1.CalendarInfo = calendarInfo;
			ultraMonthViewSingle1.CalendarLook = calendarLook;

			ultraTimelineView1.CalendarInfo = calendarInfo;
			ultraTimelineView1.CalendarLook = calendarLook;

			// These use CalendarInfo and CalendarLook, so they must run after the assignments
			// above.
			InitializeViewEvents();
			InitializeThemes();
		}

		///<summary>
		/// called when a calendar is added or removed
		///</summary>
		///<param name="propChange"></param>
		private void Owners_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange)
		{
			// Check if we need to show the empty panel or the calendar
			bool hasCalendar = ShowEmptyControlImage();

			// Hide or show the control based on whether we have a calendar or not
			if (_lastScheduleControlDisplayed != null)
				_lastScheduleControlDisplayed.Visible = !hasCalendar;
		}

		/// <summary>
		/// Show the empty image control if no owners are selected.
		/// </summary>
		/// <returns></returns>
		private bool ShowEmptyControlImage()
		{
			// Checks if there is only one owner which only happens when there are no owners in the environment (there is always one unassigned owner).
			bool hasOwnersToShow = CalendarInfo.Owners.Count <= 1 && !CalendarInfo.Owners.UnassignedOwner.Visible;

			// The panel shows only when the owners collection holds at most one owner and the
			// unassigned owner is hidden. For example, a calendar whose single owner is the hidden
			// unassigned one shows the panel, while a visible unassigned owner shows the view. The
			// returned flag is true when the panel is shown.
			_noStaffPanel.Visible = hasOwnersToShow;
			// Docking here makes the panel fill the control whenever it is shown.
			_noStaffPanel.Dock = DockStyle.Fill;

			return hasOwnersToShow;
		}

		/// <summary>
		/// The timeline interval control.  Used to change the interval on the last tab of the calendar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TimelineIntervalControl TimelineIntervalControl
		{
			// The assigned control is given the timeline view; ShowScheduleControl makes it
			// visible only while the timeline is displayed.
			set
			{
				_timelineIntervalControl = value;
				_timelineIntervalControl.UltraTimeLine = ultraTimelineView1;
			}
			get { return _timelineIntervalControl; }
		}

		/// <summary>
		/// Shows a schedule control filled into the user control. If no owners are shown, the empty calendar panel is shown instead.
		/// </summary>
		/// <param name="scheduleControl"></param>
		public void ShowScheduleControl(Control scheduleControl)
		{
			// Returns early for null or for the view already shown, so repeat calls neither
			// re-dock the view nor re-check owners.
			if (scheduleControl == null || (_lastScheduleControlDisplayed != null && _lastScheduleControlDisplayed == scheduleControl)) return;

			if (_lastScheduleControlDisplayed != null && _lastScheduleControlDisplayed != scheduleControl)
			{
				_lastScheduleControlDisplayed.Visible = false;
			}

			// if there is an owner show the control otherwise show the empty calendar control image
			if (!ShowEmptyControlImage()) scheduleControl.Visible = true;

			// The new view is docked even while it is hidden behind the no-staff panel, so it
			// fills the control once Owners_SubObjectPropChanged makes it visible.
			scheduleControl.Dock = DockStyle.Fill;

			if (this.TimelineIntervalControl != null)
				this.TimelineIntervalControl.Visible = scheduleControl == ultraTimelineView1;

			// Recorded last; GetActiveOwner, GetDateRangeHeaderText and the owners handler read
			// it.
			_lastScheduleControlDisplayed = scheduleControl;
		}

		/// <summary>
		/// The day calendar control.
		/// </summary>
		public UltraDayView UltraDayView { get { return ultraDayView1; } }

		/// <summary>
		/// The week calendar control.
		/// </summary>
		public UltraWeekView UltraWeekView { get { return ultraWeekView1; } }

		/// <summary>
		/// The month calendar control.
		/// </summary>
		public UltraMonthViewSingle UltraMonthViewSingle { get { return ultraMonthViewSingle1; } }

		/// <summary>
		/// The timeline view control.
		/// </summary>
		public UltraTimelineView UltraTimelineView { get { return ultraTimelineView1; } }

		/// <summary>
		/// Shows the day view.
		/// </summary>
		public void ShowDayView()
		{
			ShowScheduleControl(ultraDayView1);
		}

		/// <summary>
		/// Shows the week view.
		/// </summary>
		public void ShowWeekView()
		{
			ShowScheduleControl(ultraWeekView1);
		}

		/// <summary>
		/// Shows the month view.
		/// </summary>
		public void ShowMonthView()
		{
			ShowScheduleControl(ultraMonthViewSingle1);
		}

		/// <summary>
		/// Shows the timeline view.
		/// </summary>
		public void ShowTimelineView()
		{
			ShowScheduleControl(ultraTimelineView1);
		}

		/// <summary>
		/// Create a new instance of a current date range text for the current <see cref="UltraCalendarInfo"/>.
		/// </summary>
		/// <param name="calendarInfo"></param>
		public string GetDateRangeHeaderText(UltraCalendarInfo calendarInfo)
		{
			// Uses the start of the first alternate range and the end of the last one; ranges
			// covering days 3 to 4 and 6 to 7 give day 3 to day 7.
			SelectedDateRanges selectedDateRanges = calendarInfo.AlternateSelectedDateRanges;

			if (selectedDateRanges.Count > 0)
			{
				DateTime startDate = selectedDateRanges[0].StartDate.Date;
				DateTime endDate = selectedDateRanges[selectedDateRanges.Count - 1].EndDate.Date;

				// Weekday parts are dropped from the culture's long date pattern, so a pattern
				// such as "dddd, MMMM d, yyyy" becomes ", MMMM d, yyyy".
				string longDatePattern = Formatter.CurrentCulture.DateTimeFormat.LongDatePattern;
				longDatePattern = longDatePattern.Replace("dddd", string.Empty);
				longDatePattern = longDatePattern.Replace("ddd", string.Empty);

				// The month view also tries to drop the day of month; other views drop the year
				// when start and end differ, which turns the pattern above into ", MMMM d, "
				// before the literals at its ends are trimmed.
				if (_lastScheduleControlDisplayed == ultraMonthViewSingle1)
				{
					longDatePattern = longDatePattern.Replace("dd,", string.Empty);
					longDatePattern = longDatePattern.Replace("d ", string.Empty);
				}
				else if (startDate != endDate)
				{
					longDatePattern = longDatePattern.Replace("yyyy", string.Empty);
				}

				CalendarUtils.StripLiteralsOffEndsOfDateFormatString(ref longDatePattern);

				// A single date is shown for one day, or in month view when both ends fall in the
				// same month and year; otherwise both ends go into the culture's from-to string.
				if (startDate == endDate || (_lastScheduleControlDisplayed == ultraMonthViewSingle1
						&& startDate.Month == endDate.Month && startDate.Year == endDate.Year))
				{
					return startDate.ToString(longDatePattern, Formatter.CurrentCulture);
				}

				return StringFormatter.Format(CommonStrings.DateRange_ToFrom(Formatter.CurrentUICulture),
					startDate.ToString(longDatePattern, Formatter.CurrentCulture),
					endDate.ToString(longDatePattern, Formatter.CurrentCulture));
			}

			// With no alternate selection the header is empty.
			return string.Empty;
		}

		/// <summary>
		/// The current <see cref="Owner"/> Key.
		/// </summary>
		public int? OwnerKey
		{
			get
			{
				Owner owner = GetActiveOwner();

				// Returns a key only when there is an active owner that is not the unassigned
				// owner, has a non-empty key, and the calendar holds at least two owners; the key
				// is parsed as an integer with the invariant culture.
				return owner != null && CalendarInfo.Owners.Count >= 2 && !owner.IsUnassigned &&
					!String.IsNullOrEmpty(owner.Key) ? Formatter.ParseInteger(owner.Key, CultureInfo.InvariantCulture) : null;
			}
		}

		/// <summary>
		/// The current active <see cref="Owner"/>. Return null if there is no current active owner.
		/// </summary>
		/// <returns></returns>
		public Owner GetActiveOwner()
		{
			// Reads the owner from the displayed view only; before any view has been shown this
			// returns null.
			Owner owner = null;

			if (_lastScheduleControlDisplayed is UltraDayView)
			{
				owner = ((UltraDayView)_lastScheduleControlDisplayed).ActiveOwner;
			}
			else if (_lastScheduleControlDisplayed is UltraMonthViewSingle)
			{
				owner = ((UltraMonthViewSingle)_lastScheduleControlDisplayed).ActiveOwner;
			}
			else if (_lastScheduleControlDisplayed is UltraWeekView)
			{
				owner = ((UltraWeekView)_lastScheduleControlDisplayed).ActiveOwner;
			}
			else if (_lastScheduleControlDisplayed is UltraTimelineView)
			{
				owner = ((UltraTimelineView)_lastScheduleControlDisplayed).ActiveOwner;
			}

			return owner;
		}

		/// <summary>
		/// Return the <see cref="UltraCalendarInfo"/> object.
		/// </summary>
		[NotNull]
		public UltraCalendarInfo CalendarInfo
		{
			get
			{
				// All views share the one info object set by SetInfoAndLook; until that call this
				// throws, so SetActiveOwner, the menu handlers and the view commands depend on it
				// having run.
				if (ultraDayView1 == null || ultraDayView1.CalendarInfo == null)
				{
					throw new NullReferenceException(Strings.CalendarScreensException_CalendarInfoNotSet);
				}

				return ultraDayView1.CalendarInfo;
			}
		}

		/// <summary>
		/// Return the <see cref="UltraCalendarLook"/> object.
		/// </summary>
		[NotNull]
		public UltraCalendarLook CalendarLook
		{
			get
			{
				if (ultraDayView1 == null || ultraDayView1.CalendarLook == null)
				{
					throw new NullReferenceException(Strings.CalendarScreensException_CalendarLookNotSet);
				}

				return ultraDayView1.CalendarLook;
			}
		}

		/// <summary>
		/// Return the <see cref="Control"/> which is the <see cref="LastScheduleControlDisplayed"/> displayed
		/// </summary>
		public Control LastScheduleControlDisplayed
		{
			get { return _lastScheduleControlDisplayed; }
		}

		/// <summary>
		/// Returns the number of minutes to the next appointment.
		/// </summary>
		/// <param name="fromDateTimeLocal"></param>
		/// <returns></returns>
		public int MintuesToNextAppointment(DateTime fromDateTimeLocal)
		{
			return int.MaxValue;
		}

		/// <summary>
		/// Moves the calendar selection to today.
		/// </summary>
		public void SetCalendarViewToday()
		{
			// The override's Now supplies today, not the system clock.
			DateTime today = TrainingDateOverride.Instance.Now;

			Day day = CalendarInfo.GetDay(today, true);

			CalendarInfo.ActiveDay = day;

			// In week view the whole work week around today is selected; other views select only
			// today.
			if (this.ultraWeekView1.Visible)
				CalendarUtils.SelectWorkWeek(CalendarInfo, today, true);
			else
				CalendarUtils.SelectActiveDay(CalendarInfo, today, true);
		}

		/// <summary>
		/// Changes the view to day, week, month or timeline calendar view.
		/// </summary>
		/// <param name="calendarMenuItemOption"></param>
		public void ChangeCalendarViewControl(CalendarMenuItemOption calendarMenuItemOption)
		{
			// Ignored while a "more activity" indicator switch is in progress.
			if (_ignoreToolBarClick.Value) return;

			if (calendarMenuItemOption != CalendarMenuItemOption.None)
			{
				Day activeDay = CalendarInfo.ActiveDay;

				// Anchor date for the work week, week and month ranges: the active day, or the
				// system date when no day is active.
				DateTime currentDate = activeDay != null ? activeDay.Date : DateTime.Today;
				switch (calendarMenuItemOption)
				{
					case CalendarMenuItemOption.Refresh:
						// Do Nothing
						break;
					case CalendarMenuItemOption.Print:
						{
							_ultraSchedulePrintDocument1.CalendarInfo = this.CalendarInfo;
							_ultraSchedulePrintDocument1.CalendarLook = this.CalendarLook;
							_ultraSchedulePrintDocument1.PrintRange = SchedulePrintRange.VisibleDays;

							SelectedDateRanges selectedDateRanges = CalendarInfo.AlternateSelectedDateRanges;

							DateTime startDate;
							DateTime endDate;

							// With no alternate selection, printing falls back to the days visible
							// in the day view; if the day view is hidden or shows no days, a
							// warning is shown and no preview opens.
							if (selectedDateRanges.Count <= 0)
							{
								if (!ultraDayView1.Visible || ultraDayView1.VisibleDays.Count <= 0)
								{
									MessageBox.Show(
										this,
										StringFormatter.Format(Strings.CalendarScreens_PrintOptionsDaysNotSelectedMessage, Environment.NewLine),
										BrandManager.GetProductName(Formatter.CurrentUICulture),
										MessageBoxButtons.OK,
										MessageBoxIcon.Warning);
									break;
								}

								// Starting at the extremes lets the loop find the earliest and
								// latest visible day; visible days 5, 6 and 7 of a month print
								// from day 5 to day 7.
								startDate = DateTime.MaxValue;
								endDate = DateTime.MinValue;

								foreach (VisibleDay visibleDay in ultraDayView1.VisibleDays)
								{
									if (visibleDay.Date < startDate)
									{
										startDate = visibleDay.Date;
									}
									if (visibleDay.Date > endDate)
									{
										endDate = visibleDay.Date;
									}
								}
							}
							else
							{
								// With a selection, the print runs from the first range's start to
								// the last range's end.
								startDate = selectedDateRanges[0].StartDate;
								endDate = selectedDateRanges[selectedDateRanges.Count - 1].EndDate;
							}

							_ultraSchedulePrintDocument1.StartDate = startDate;
							_ultraSchedulePrintDocument1.EndDate = endDate;

							// The print style follows the first visible view in the order day,
							// week, month, timeline; with no view visible it keeps its previous
							// value.
							if (ultraDayView1.Visible)
							{
								_ultraSchedulePrintDocument1.PrintStyle = SchedulePrintStyle.Day;
							}
							else if (ultraWeekView1.Visible)
							{
								_ultraSchedulePrintDocument1.PrintStyle = SchedulePrintStyle.Week;
							}
							else if (ultraMonthViewSingle1.Visible)
							{
								_ultraSchedulePrintDocument1.PrintStyle = SchedulePrintStyle.Month;
							}
							else if (ultraTimelineView1.Visible)
							{
								_ultraSchedulePrintDocument1.PrintStyle = SchedulePrintStyle.Timeline;
							}

							_printPreviewDialog1.Document = _ultraSchedulePrintDocument1;
							_printPreviewDialog1.ShowDialog(this);
						}
						break;
					case CalendarMenuItemOption.Today:
						{
							SetCalendarViewToday();
						}
						break;
					case CalendarMenuItemOption.Day:
					case CalendarMenuItemOption.WorkWeek:
					case CalendarMenuItemOption.Week:
					case CalendarMenuItemOption.Month:
						// Day and WorkWeek both use the day view: WorkWeek selects the work week
						// around the anchor date, while Day selects the system date rather than
						// the anchor.
						if (calendarMenuItemOption == CalendarMenuItemOption.Day || calendarMenuItemOption == CalendarMenuItemOption.WorkWeek)
						{
							if (calendarMenuItemOption == CalendarMenuItemOption.WorkWeek)
							{
								CalendarUtils.SelectWorkWeek(CalendarInfo, currentDate, true);
							}
							else
							{
								CalendarUtils.SelectActiveDay(CalendarInfo, DateTime.Today, true);
							}
							ShowDayView();
						}
						else
						{
							// Week and month first make today the active day without selecting it,
							// then select the full week or month around the anchor date.
							CalendarUtils.SelectActiveDay(CalendarInfo, DateTime.Today, false);

							if (calendarMenuItemOption == CalendarMenuItemOption.Week)
							{
								CalendarUtils.SelectFullWeek(CalendarInfo, currentDate, true);
								ShowWeekView();
							}
							else if (calendarMenuItemOption == CalendarMenuItemOption.Month)
							{
								// With the Office2010 style set by InitializeThemes, the month
								// view shows exactly the weeks returned by SelectFullMonth; other
								// styles reset to the default weeks.
								if (CalendarLook.ViewStyle == ViewStyle.Office2010)
								{
									ultraMonthViewSingle1.VisibleWeeks = CalendarUtils.SelectFullMonth(CalendarInfo, currentDate, true);
								}
								else
								{
									ultraMonthViewSingle1.ResetVisibleWeeks();
								}

								ultraMonthViewSingle1.Dock = DockStyle.Fill;

								ShowMonthView();
							}
						}
						break;
					case CalendarMenuItemOption.Timeline:
						ShowTimelineView();
						break;
				}
			}
		}

		/// <summary>
		/// Changes the owner.
		/// </summary>
		/// <param name="owner"></param>
		public void RestoreActiveOwner(Owner owner)
		{
			// Passing null excludes no view, so all four views receive the owner and no
			// ActiveOwnerChanged is raised.
			SetActiveOwner(owner, null);
		}

		private void OnCalendarMenuItemOptionChanged(CalendarMenuItemOption calendarMenuItemOption, bool preventDayFromTimelineTransition)
		{
			if (CalendarMenuItemOptionChanged != null)
				CalendarMenuItemOptionChanged(this, new CalendarMenuItemOptionChangedArgs(calendarMenuItemOption, preventDayFromTimelineTransition));
		}

		private void CalendarViewControls_MouseMove(object sender, MouseEventArgs e)
		{
			_mouseCordinateX = e.X;
			_mouseCordinateY = e.Y;
		}

		public DateTime? GetSelectedDate()
		{
			// In day view the start of the selected time slot range is returned. In other views a
			// date is returned only when an appointment and a date range are both selected, taking
			// the start of the first standard selected range rather than an alternate one.
			if (ultraDayView1.Visible) return ultraDayView1.SelectedTimeSlotRange.StartDateTime;

			return CalendarInfo.SelectedAppointments != null && CalendarInfo.SelectedAppointments.Count > 0 && CalendarInfo.SelectedDateRanges.Count > 0
				? CalendarInfo.SelectedDateRanges[0].StartDate : (DateTime?)null;
		}

		/// <summary>
		/// Cancelling here blocks the built-in appointment editing in the week and month views; the
		/// timeline and day view handlers below do the same.
		/// </summary>
		private void _calendarUltraWeekView_BeforeAppointmentEdit(object sender, BeforeAppointmentEditEventArgs e)
		{
			e.Cancel = true;
		}
		private void _calendarUltraTimelineView_AppointmentEnteringEditMode(object sender, AppointmentEnteringEditModeEventArgs e)
		{
			e.Cancel = true;
		}
		private void _calendarUltraTimelineView_SelectedAppointmentsDeleting(object sender, SelectedAppointmentsDeletingEventArgs e)
		{
			// don't show the deletion prompt here as we are handling this ourself in _schedulingControl_ScheduleItemDeleteClick
			e.DisplayPrompt = false;

			// The view's own deletion is cancelled when FireDeleteEvent refuses the selection or a
			// subscriber sets Cancel; otherwise the view goes ahead.
			if (FireDeleteEvent(from Appointment x in CalendarInfo.SelectedAppointments select x)) e.Cancel = true;
		}
		private void _calendarUltraWeekView_BeforeActivitiesDeleted(object sender, BeforeActivitiesDeletedEventArgs e)
		{
			// don't show the deletion prompt here as we are handling this ourself in _schedulingControl_ScheduleItemDeleteClick
			e.DisplayPromptMsg = false;

			if (FireDeleteEvent(from Appointment x in CalendarInfo.SelectedAppointments select x)) e.Cancel = true;
		}
		private void _calendarUltraDayView_BeforeAppointmentsDeleted(object sender, BeforeAppointmentsDeletedEventArgs e)
		{
			// don't show the deletion prompt here as we are handling this ourself in _schedulingControl_ScheduleItemDeleteClick
			e.DisplayPromptMsg = false;

			if (FireDeleteEvent(from Appointment x in CalendarInfo.SelectedAppointments select x)) e.Cancel = true;
		}
		private void _calendarUltraDayView_BeforeAppointmentEdited(object sender, CancelableAppointmentEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Fires our single-event delete event - ScheduleItemDeleteClick. Cancels out if we have
		/// an appointment that is not scheduleitem appointment.
		/// </summary>
		/// <param name="appointments"></param>
		/// <returns>False if successful, true otherwise.</returns>
		private bool FireDeleteEvent(IEnumerable<Appointment> appointments)
		{
			// In case the appointment for google or outlook for some reason are allowed edit, we cancel here.
			if ((from x in appointments.Where(x => x is IOutlookCalendarAppointment) select x).Any())
			{
				// Any IOutlookCalendarAppointment in the set stops the whole delete and returns
				// true, so the view cancels.
				MessageBox.Show(this,
					Strings.CalendarScreensException_DeleteOutlookItemNotAllowedMessage,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				return true;
			}
			// The containers are a deferred query, so each enumeration, here and in subscribers,
			// reads the appointments passed in again.
			IEnumerable<ScheduleItemAppointmentContainer> containers = MakeScheduleItemAppointmentContainers(appointments);
			// More than one Target item is refused: two Target items plus any number of other
			// items give a count of 2 and a cancel, while a single Target item goes ahead.
			if (containers.Where(x => x.DateType == ScheduleItemDateType.Target).Select(x => x).Count() > 1)
			{
				MessageBox.Show(this,
					StringFormatter.Format(Strings.CalendarScreens_DeletingMoreThanOneScheduleItemMessage,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Schedule).Singular),
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				return true;
			}
			if (OnDeleteMultiple(containers))
			{
				return true;
			}
			return false;
		}

		private IEnumerable<ScheduleItemAppointmentContainer> MakeScheduleItemAppointmentContainers(IEnumerable<Appointment> appointments)
		{
			// Appointments that are not schedule item appointments are dropped, and the owner key
			// comes from the base appointment.
			return (from x in appointments
							select new { x, appt = x as ScheduleItemAppointment } into e
							where e.appt != null
							select new ScheduleItemAppointmentContainer(e.appt.ScheduleItemKey, e.appt.ScheduleEntryKey,
								e.appt.ScheduleItemType, e.appt.ScheduleItemDateType, e.x.OwnerKey));
		}

		private bool OnDeleteMultiple(IEnumerable<ScheduleItemAppointmentContainer> containers)
		{
			// Without subscribers nothing cancels, so the view's own deletion goes ahead.
			if (ScheduleItemDeleteMultipleClick != null)
			{
				// Subscribers receive the containers and may set Cancel, which is passed back to
				// the view's delete handler.
				var args = new ScheduleItemDeleteClickMultipleArgs { Containers = containers };
				ScheduleItemDeleteMultipleClick(this, args);
				return args.Cancel;
			}
			return false;
		}

		/// <summary>
		/// Centres the label in the panel. With the designer sizes, a 365 by 138 panel and a 16 by
		/// 16 label give (174, 61), because integer division drops the half pixel.
		/// </summary>
		private void _noStaffPanel_Resize(object sender, EventArgs e)
		{
			// Panel only allows for top and left coordinates, so we have to recalculate whenever it resizes (tab shown/hidden, size configured in designer, etc)
			_noStaffUltraLabel.Location = new Point((_noStaffPanel.Width - _noStaffUltraLabel.Width) / 2, (_noStaffPanel.Height - _noStaffUltraLabel.Height) / 2);
		}

		// This method is called when the translation management system has changed the language and locale.
		// This method is responsible for setting all of the fields on the UI.
		public void PerformTranslation()
		{
			_statusLabel.Text = Strings.CalendarScreens_LoadingStatusText;
			// The no-staff message uses the glossary's singular term for personnel in the current
			// language.
			_noStaffUltraLabel.Text = StringFormatter.Format(Strings.CalendarScreens_NoStaffSelectedLabelText,
			GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Personnel).Singular);
		}

		/// <summary>
		/// Returns the selected <see cref="DateTimeRange"/> on calendar, or null if none are selected.
		/// </summary>
		[CanBeNull]
		public DateTimeRange? SelectedDateTimeRange
		{
			get
			{
				if (ultraDayView1.Visible && ultraDayView1.SelectedTimeSlotRange != null)
				{
					var range = ultraDayView1.SelectedTimeSlotRange;
					// If day view return selected time slot range
					if (DateTimeTools.IsDateInSqlServerDateRange(range.StartDateTime) && DateTimeTools.IsDateInSqlServerDateRange(range.EndDateTime))
					{
						// The selected end gains one second, so a selection ending at 09:29:59
						// gives an end of 09:30:00.
						return new DateTimeRange(range.StartDateTime, range.EndDateTime.AddSeconds(1));
					}
					else
					{
						// Default to giving the entire day
						Day day = ultraDayView1.CalendarInfo.ActiveDay;
						// Slot times outside the SQL Server range fall back to the whole active
						// day, from its midnight to the next; with no active day the checks move
						// on to the other views.
						if (day != null) return new DateTimeRange(day.Date, day.Date.AddDays(1));
					}
				}
				if (ultraWeekView1.Visible)
				{
					// If week view return day at mouse location
					var dateTime = ultraWeekView1.DateTimeFromPoint(new Point(_mouseCordinateX, _mouseCordinateY));
					if (dateTime != null)
					{
						// Day clicked on, at 8:00
						var fromDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, 8, 0, 0, DateTimeKind.Local);

						// Week and month views give a fixed half hour from 08:00 on the day under
						// the last mouse position, that is 08:00 to 08:30.
						return new DateTimeRange(fromDateTime, fromDateTime.AddMinutes(30));
					}
				}
				if (ultraMonthViewSingle1.Visible)
				{
					// If month view return day at mouse location
					var dateTime = ultraMonthViewSingle1.DateTimeFromPoint(new Point(_mouseCordinateX, _mouseCordinateY));
					if (dateTime != null)
					{
						// Day clicked on, at 8:00
						var fromDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, 8, 0, 0, DateTimeKind.Local);

						return new DateTimeRange(fromDateTime, fromDateTime.AddMinutes(30));
					}
				}
				if (ultraTimelineView1.Visible && ultraTimelineView1.SelectedDateTimeRange != null)
				{
					// If there is a selection on the date time line the return it
					return new DateTimeRange(ultraTimelineView1.SelectedDateTimeRange.StartDateTime, ultraTimelineView1.SelectedDateTimeRange.EndDateTime.AddSeconds(1));
				}
				// Null when no visible view yields a range, such as a week or month point outside
				// any day.
				return null;
			}
		}

		/// <summary>
		/// Get or set the status text visible. This is appended up in the top left corner of this control.
		/// </summary>
		[DefaultValue(false)]
		public bool StatusIndicatorVisible
		{
			// The label is hidden in the constructor and shown only when the host sets this
			// property.
			set { _statusLabel.Visible = value; }
			get { return _statusLabel.Visible; }
		}

		private void UltraMonthViewSingle_VisibleChanged(object sender, EventArgs e)
		{
			// All views share CalendarInfo, so showing the month view resets its logical offset
			// and duration properties, and hiding the month view sets them again for the other
			// views.
			if (ultraMonthViewSingle1.Visible)
			{
				CalendarUtils.ResetLogicalOffsetAndDurationCalendarProperties(CalendarInfo);
			}
			else
			{
				CalendarUtils.SetLogicalOffsetAndDurationCalendarProperties(CalendarInfo);
			}
		}

		/// <summary>
		/// Memory clean up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			if (ultraTimelineView1 != null)
			{
				// The timeline view is detached from the shared info on every Dispose call,
				// including when disposing is false.
				ultraTimelineView1.CalendarInfo = null;
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this.ultraMonthViewSingle1 = new Infragistics.Win.UltraWinSchedule.UltraMonthViewSingle();
			this.ultraWeekView1 = new Infragistics.Win.UltraWinSchedule.UltraWeekView();
			this.ultraTimelineView1 = new Infragistics.Win.UltraWinSchedule.UltraTimelineView();
			this.ultraDayView1 = new Infragistics.Win.UltraWinSchedule.UltraDayView();
			this._noStaffPanel = new System.Windows.Forms.Panel();
			this._noStaffUltraLabel = new Infragistics.Win.Misc.UltraLabel();
			this._statusLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewSingle1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraWeekView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTimelineView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).BeginInit();
			this._noStaffPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraMonthViewSingle1
			// 
			this.ultraMonthViewSingle1.AutoAppointmentDialog = false;
			this.ultraMonthViewSingle1.Location = new System.Drawing.Point(151, 149);
			this.ultraMonthViewSingle1.MaximumOwnersInView = 5;
			this.ultraMonthViewSingle1.Name = "ultraMonthViewSingle1";
			this.ultraMonthViewSingle1.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Separate;
			this.ultraMonthViewSingle1.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
			this.ultraMonthViewSingle1.ShowOwnerHeader = Infragistics.Win.DefaultableBoolean.True;
			this.ultraMonthViewSingle1.Size = new System.Drawing.Size(144, 110);
			this.ultraMonthViewSingle1.TabIndex = 0;
			this.ultraMonthViewSingle1.UseAlternateSelectedDateRanges = true;
			this.ultraMonthViewSingle1.Visible = false;
			this.ultraMonthViewSingle1.BeforeAppointmentEdit += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentEditEventHandler(this._calendarUltraWeekView_BeforeAppointmentEdit);
			this.ultraMonthViewSingle1.BeforeActivitiesDeleted += new Infragistics.Win.UltraWinSchedule.BeforeActivitiesDeletedEventHandler(this._calendarUltraWeekView_BeforeActivitiesDeleted);
			// 
			// ultraWeekView1
			// 
			this.ultraWeekView1.AutoAppointmentDialog = false;
			this.ultraWeekView1.Location = new System.Drawing.Point(16, 149);
			this.ultraWeekView1.MaximumOwnersInView = 5;
			this.ultraWeekView1.Name = "ultraWeekView1";
			this.ultraWeekView1.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Separate;
			this.ultraWeekView1.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
			this.ultraWeekView1.ShowOwnerHeader = Infragistics.Win.DefaultableBoolean.True;
			this.ultraWeekView1.Size = new System.Drawing.Size(129, 110);
			this.ultraWeekView1.TabIndex = 0;
			this.ultraWeekView1.UseAlternateSelectedDateRanges = true;
			this.ultraWeekView1.Visible = false;
			this.ultraWeekView1.BeforeAppointmentEdit += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentEditEventHandler(this._calendarUltraWeekView_BeforeAppointmentEdit);
			this.ultraWeekView1.BeforeActivitiesDeleted += new Infragistics.Win.UltraWinSchedule.BeforeActivitiesDeletedEventHandler(this._calendarUltraWeekView_BeforeActivitiesDeleted);
			// 
			// ultraTimelineView1
			// 
			this.ultraTimelineView1.AutoAppointmentCreate = false;
			this.ultraTimelineView1.AutoAppointmentDialog = false;
			this.ultraTimelineView1.ColumnWidth = 0;
			this.ultraTimelineView1.HolidayVisibility = Infragistics.Win.UltraWinSchedule.TimelineViewHolidayVisibility.ShowInTimeLineArea;
			this.ultraTimelineView1.Location = new System.Drawing.Point(151, 59);
			this.ultraTimelineView1.MaximumOwnersInView = 5;
			this.ultraTimelineView1.Name = "ultraTimelineView1";
			appearance1.TextHAlignAsString = "Left";
			this.ultraTimelineView1.OwnerHeaderAppearance = appearance1;
			this.ultraTimelineView1.OwnerHeaderTextOrientation = new Infragistics.Win.TextOrientationInfo(0, Infragistics.Win.TextFlowDirection.Horizontal);
			this.ultraTimelineView1.Size = new System.Drawing.Size(144, 84);
			this.ultraTimelineView1.SynchronizeWithActiveDay = Infragistics.Win.DefaultableBoolean.True;
			this.ultraTimelineView1.TabIndex = 0;
			this.ultraTimelineView1.UseAlternateSelectedDateRanges = true;
			this.ultraTimelineView1.Visible = false;
			this.ultraTimelineView1.AppointmentEnteringEditMode += new Infragistics.Win.UltraWinSchedule.AppointmentEnteringEditModeHandler(this._calendarUltraTimelineView_AppointmentEnteringEditMode);
			this.ultraTimelineView1.SelectedAppointmentsDeleting += new Infragistics.Win.UltraWinSchedule.SelectedAppointmentsDeletingHandler(this._calendarUltraTimelineView_SelectedAppointmentsDeleting);
			// 
			// ultraDayView1
			// 
			this.ultraDayView1.AutoAppointmentDialog = false;
			this.ultraDayView1.GroupingStyle = Infragistics.Win.UltraWinSchedule.DayViewGroupingStyle.OwnerWithinDate;
			this.ultraDayView1.Location = new System.Drawing.Point(16, 59);
			this.ultraDayView1.Name = "ultraDayView1";
			this.ultraDayView1.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDayView1.ShowOwnerHeader = Infragistics.Win.DefaultableBoolean.True;
			this.ultraDayView1.Size = new System.Drawing.Size(129, 84);
			this.ultraDayView1.TabIndex = 0;
			this.ultraDayView1.Text = "ultraDayView1";
			this.ultraDayView1.TimeSlotInterval = Infragistics.Win.UltraWinSchedule.TimeSlotInterval.ThirtyMinutes;
			this.ultraDayView1.UseAlternateSelectedDateRanges = true;
			this.ultraDayView1.Visible = false;
			this.ultraDayView1.BeforeAppointmentEdited += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentEditedEventHandler(this._calendarUltraDayView_BeforeAppointmentEdited);
			this.ultraDayView1.BeforeAppointmentsDeleted += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentsDeletedEventHandler(this._calendarUltraDayView_BeforeAppointmentsDeleted);
			// 
			// _noStaffPanel
			// 
			this._noStaffPanel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this._noStaffPanel.Controls.Add(this._noStaffUltraLabel);
			this._noStaffPanel.Location = new System.Drawing.Point(317, 73);
			this._noStaffPanel.Name = "_noStaffPanel";
			this._noStaffPanel.Size = new System.Drawing.Size(365, 138);
			this._noStaffPanel.TabIndex = 1;
			this._noStaffPanel.Resize += new System.EventHandler(this._noStaffPanel_Resize);
			// 
			// _noStaffUltraLabel
			// 
			appearance2.ForeColor = System.Drawing.Color.White;
			appearance2.Image = global::TelveTro.Practice.Presentation.View.CalendarControls.Properties.Resources.Information16x16;
		    appearance2.TextHAlignAsString = "Left";
			appearance2.TextVAlignAsString = "Middle";
			this._noStaffUltraLabel.Appearance = appearance2;
			this._noStaffUltraLabel.AutoSize = true;
			this._noStaffUltraLabel.Location = new System.Drawing.Point(44, 64);
			this._noStaffUltraLabel.Name = "_noStaffUltraLabel";
			this._noStaffUltraLabel.Size = new System.Drawing.Size(16, 16);
			this._noStaffUltraLabel.TabIndex = 1;
			// 
			// _statusLabel
			// 
			this._statusLabel.AutoSize = true;
			this._statusLabel.BackColor = System.Drawing.SystemColors.Highlight;
			this._statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._statusLabel.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._statusLabel.Location = new System.Drawing.Point(3, 4);
			this._statusLabel.Name = "_statusLabel";
			this._statusLabel.Size = new System.Drawing.Size(0, 13);
			this._statusLabel.TabIndex = 13;
			// 
			// CalendarWithMultipleViewsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._statusLabel);
			this.Controls.Add(this._noStaffPanel);
			this.Controls.Add(this.ultraMonthViewSingle1);
			this.Controls.Add(this.ultraWeekView1);
			this.Controls.Add(this.ultraTimelineView1);
			this.Controls.Add(this.ultraDayView1);
			this.Name = "CalendarWithMultipleViewsControl";
			this.Size = new System.Drawing.Size(706, 299);
			((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewSingle1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraWeekView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTimelineView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).EndInit();
			this._noStaffPanel.ResumeLayout(false);
			this._noStaffPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
