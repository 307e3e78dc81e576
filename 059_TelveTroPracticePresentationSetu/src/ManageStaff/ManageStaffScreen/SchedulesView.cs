/*
 * Provides a staff schedules screen: a multi-view calendar on top and a tab control of
 * schedule-item grids below, both driven by one date range selection. The constructor attaches the
 * calendar's helper handlers for tooltips, drag and resize, drag-drop and category menu items,
 * then routes their events into ScheduleBaseView's shared methods. OnLoad restores the saved date
 * range and tab, and only after that subscribes the date and active-owner handlers. A date change
 * saves the range, refreshes the grids and recomputes staff available hours. A change to one
 * schedule item refreshes that grid row and its appointments, while RefreshData refreshes the
 * grids and restarts the background worker.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;
using System.Collections.Generic;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.View.CalendarControls;
using ScheduleItemDescriptionFormatType=TelveTro.Practice.Presentation.View.CalendarControls.ScheduleItemDescriptionFormatType;

#endregion

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Supplies the concrete calendar and tab controls to ScheduleBaseView through the overridden
	/// properties near the end of the class, so base-class logic acts on these instances.
	/// </summary>
	public class SchedulesView : ScheduleBaseView
	{
		#region Constructors

		/// <summary>
		/// InitializeComponent must run first because every later statement reads controls it
		/// creates. The date range control is built from the designer's combo box and two
		/// drop-downs and is then shared with the tab control, so the grids and the staff query use
		/// the same range.
		/// </summary>
		public SchedulesView([NotNull] IDataService dataService, BackgroundTaskQueue readQueue) :
				base(dataService, readQueue)
		{
			InitializeComponent();

            _dateRangeSelectionControl = new DateRangeSelectionControl(
                this._timeSegmentComboBox, this._startCalendarDropDown, this._endCalendarDropDown);
			
			// Built over the calendar's context menu; ContextMenuStrip_Opening asks it to add
			// category items for the appointment under the menu.
			_calendarCategoryMenuItemAdder = new CalendarCategoryMenuItemAdder(this, _calendarWithMultipleViewsControl.ContextMenuStrip, dataService);

			// The settings key is read once here, so changing ClientSettingsKey later does not
			// reach the tab control.
			_scheduleItemUrgentTabControl.ParentSettingsKey = this.ClientSettingsKey;
			_scheduleItemUrgentTabControl.ReadQueue = readQueue;
			_scheduleItemUrgentTabControl.DataService = dataService;
			_scheduleItemUrgentTabControl.DateRangeSelectionControl = _dateRangeSelectionControl;
			// A method group is passed, not a value, so the tab control asks for the current owner
			// each time it needs one.
			_scheduleItemUrgentTabControl.SelectedStaff = GetSelectedStaff;
			_scheduleItemUrgentTabControl.RefreshRow += _scheduleItemUrgentTabControl_RefreshRow;
			_scheduleItemUrgentTabControl.RowActivated += _scheduleItemUrgentTabControl_RowActivated;
			_scheduleItemUrgentTabControl.ScheduleItemAdded += _scheduleItemUrgentTabControl_ScheduleItemAdded;

			_calendarWithMultipleViewsControl.CalendarOwnerDeleted +=
				CalendarWithMultipleViewsControlCalendarOwnerDeleted;
			
			_calendarWithMultipleViewsControl.TimelineIntervalControl = _timelineIntervalControl;

			_calendarWithMultipleViewsControl.AppointmentDescriptionFormatTypeChanged
				+= CalendarWithMultipleViewsControlAppointmentDescriptionFormatTypeChanged;

			// Opening and Closed work as a pair: Opening merges the visible grid's menu into the
			// calendar's menu and Closed reverts the merge.
			_calendarWithMultipleViewsControl.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
			_calendarWithMultipleViewsControl.ContextMenuStrip.Closed += ContextMenuStrip_Closed;

			_calendarWithMultipleViewsControl.CalendarMenuItemOptionChanged +=
				CalendarWithMultipleViewsControlCalendarMenuItemOptionChanged;

			_calendarWithMultipleViewsControl.ScheduleItemDeleteMultipleClick += _calendarWithMultipleViewsControl_ScheduleItemDeleteMultipleClick;
			_calendarWithMultipleViewsControl.EditTasksProjectClick += _calendarWithMultipleViewsControl_EditTasksProjectClick;

			// Runs before the handlers below are created, because they are given CalendarInfo and
			// act on the calendar that now uses it.
			_calendarWithMultipleViewsControl.SetInfoAndLook(CalendarInfo, CalendarLook);
			_calendarWithMultipleViewsControl.UltraTimelineView.VisibleDateTimeRangeChanged +=
				UltraTimelineView_VisibleDateTimeRangeChanged;

			_calendarWithMultipleViewsEventHandler =
				new CalendarWithMultipleViewsEventHandler(this._calendarWithMultipleViewsControl, 
				CalendarInfo, CalendarSettings);
			_calendarWithMultipleViewsEventHandler.RegisterEvents();

			// All four calendar views share one double-click handler from the base class.
			_calendarWithMultipleViewsControl.UltraWeekView.DoubleClick += CalendarViewDoubleClick;
			_calendarWithMultipleViewsControl.UltraMonthViewSingle.DoubleClick += CalendarViewDoubleClick;
			_calendarWithMultipleViewsControl.UltraDayView.DoubleClick += CalendarViewDoubleClick;
			_calendarWithMultipleViewsControl.UltraTimelineView.DoubleClick += CalendarViewDoubleClick;

			_calendarWithMultipleViewsToolTipHandler =
				new CalendarWithMultipleViewsControlToolTipHandler(_calendarWithMultipleViewsControl);
			_calendarWithMultipleViewsToolTipHandler.RegisterEvents();
			_calendarWithMultipleViewsToolTipHandler.AppointmentToolTipDisplayed +=
				CalendarWithMultipleViewsAppointmentToolTipHandlerAppointmentToolTipDisplaying;
			_calendarWithMultipleViewsToolTipHandler.OwnerToolTipDisplayed += _calendarWithMultipleViewsToolTipHandler_OwnerToolTipDisplayed;
			_calendarWithMultipleViewsToolTipHandler.HideToolTip += _calendarWithMultipleViewsToolTipHandler_HideToolTip;

			_calendarWithMultipleViewsDragAndResizeHandler =
				new CalendarWithMultipleViewsDragAndResizeHandler(this._calendarWithMultipleViewsControl);
			// Subscribed before RegisterEvents so the first move or resize the handler raises
			// already reaches this view.
			_calendarWithMultipleViewsDragAndResizeHandler.AppointmentMovingOrResizing +=
				_calendarWithMultipleViewsDragAndResizeHandler_AppointmentMovingOrResizing;
			_calendarWithMultipleViewsDragAndResizeHandler.RegisterEvents();

			// Drops are accepted from the schedule items, urgent and potential grids of the tab
			// control.
			_calendarWithMultipleViewsDragDropHandler =
				new CalendarWithMultipleViewsDragDropHandler(this._calendarWithMultipleViewsControl,
				new UltraGrid[] {_scheduleItemUrgentTabControl.ScheduleItemsGrid, _scheduleItemUrgentTabControl.UrgentGrid, _scheduleItemUrgentTabControl.PotentialGrid});
			_calendarWithMultipleViewsDragDropHandler.ItemDragDrop += this._calendarWithMultipleViewsDragDropHandler_ItemDragDrop;
			_calendarWithMultipleViewsDragDropHandler.RegisterEvents();

			OutlookCalendarPane.DaySelected += OutlookCalendarPane_DaySelected;
			OutlookCalendarPane.WeekSelected += OutlookCalendarPane_WeekSelected;
		}

		/// <summary>
		/// The view reloads only when the dialog returns a value; a null result leaves the data as
		/// it is.
		/// </summary>
		private void _calendarWithMultipleViewsControl_EditTasksProjectClick(object sender, ScheduleItemClickArgs e)
		{
			var result = ProjectSetupForm.OpenTasksProject(FindForm(), e.ScheduleItemKey);
			if (result.HasValue)
			{
				RefreshData(false);
			}
		}

		/// <summary>
		/// The predicate passes only for an owner that is non-null, has a non-empty key, is not the
		/// unassigned owner, and has a key that parses as an invariant integer. For example, key
		/// "12" passes, while "" or "abc" fails.
		/// </summary>
		private void _scheduleItemUrgentTabControl_RowActivated(object sender, RowEventArgs e)
		{
			this.UpdateSelectedAppointmentAppearances(() =>
			{
				Owner owner = this.ActiveOwner;
				int ownerKey;
				return owner !=null &&
				       !string.IsNullOrEmpty(owner.Key) && !owner.IsUnassigned &&
				       int.TryParse(owner.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out ownerKey);
			}, false);
		}

		/// <summary>
		/// The key is stored under a fixed settings name before the grids and bottom panel are
		/// reset for the new owner.
		/// </summary>
		private void _calendarWithMultipleViewsControl_ActiveOwnerChanged(
			object sender, ActiveOwnerChangedArgs e)
		{
			// Remember the selected owner for the next time the screen is opened
			Settings.SetString("ManageStaff.SchedulesView.ActiveOwnerKey", e.OwnerKey);
			this.CalendarActiveOwnerChanged();
		}

		private void _scheduleItemUrgentTabControl_ScheduleItemAdded(object sender, EventArgs e)
		{
			// When a schedule item is added, the staff may no longer be available.  But the calendar may not reflect this since it cannot be refreshed.
			// Start the refresh of staff available hours for the currently selected staff after schedule items are refreshed so the cached query data
			// is fresh and will include the newly added schedule item.  Otherwise the query in StartBackgroundWorker may just return stale data.
			this.StartBackgroundWorker();
		}

		/// <summary>
		/// The revert is posted with BeginInvoke, so it runs after the current close message
		/// finishes. Removing ScheduleItemAdding undoes the subscription made in Opening when both
		/// events find a visible grid.
		/// </summary>
		private void ContextMenuStrip_Closed(object sender, EventArgs e)
		{
			ContextMenuStripOpeningHandler(this._calendarWithMultipleViewsControl);
			CommonAccessGrid grid = _scheduleItemUrgentTabControl.DetermineVisibleGrid();
			if (grid == null)
			{
				return;
			}
			this.BeginInvoke((MethodInvoker) (() =>
			{
				// Revert the merge BeginInvoke because for some reason the tooltip wasn't disappearing
				ToolStripManager.RevertMerge(
					this._calendarWithMultipleViewsControl.ContextMenuStrip, grid.ContextMenuStrip);
				_scheduleItemUrgentTabControl.ScheduleItemAdding -= _scheduleItemUrgentTabControl_ScheduleItemAdding;
			}));
		}

		/// <summary>
		/// Does nothing when no grid is visible. Otherwise it merges the grid's menu items, adds
		/// category items for the calendar's current appointment, and lets the tab control set item
		/// states. It then listens for ScheduleItemAdding so an item added from the menu gets this
		/// view as its data.
		/// </summary>
		private void ContextMenuStrip_Opening(object sender, EventArgs e)
		{
			CommonAccessGrid grid = _scheduleItemUrgentTabControl.DetermineVisibleGrid();
			if (grid == null)
			{
				return;
			}
			ToolStripManager.Merge(grid.ContextMenuStrip, _calendarWithMultipleViewsControl.ContextMenuStrip);
			_calendarCategoryMenuItemAdder.AddMenuItems(this._calendarWithMultipleViewsControl.Appointment);
			_scheduleItemUrgentTabControl.HandleScheduleItemContextMenuOpening(false);
			_scheduleItemUrgentTabControl.ScheduleItemAdding += _scheduleItemUrgentTabControl_ScheduleItemAdding;
		}

		private void _calendarWithMultipleViewsToolTipHandler_HideToolTip(object sender, EventArgs e)
		{
			this.HideToolTip();
		}

		/// <summary>
		/// The owner tooltip includes the current date range as text from the shared date range
		/// control.
		/// </summary>
		private void _calendarWithMultipleViewsToolTipHandler_OwnerToolTipDisplayed(object sender, ToolTipDisplayedArgs e)
		{
			this.HandleOwnerToolTipDisplaying(e, this._calendarWithMultipleViewsControl,
				this._scheduleItemUrgentTabControl.DateRangeSelectionControl.ToRangeString());
		}

		private void CalendarWithMultipleViewsAppointmentToolTipHandlerAppointmentToolTipDisplaying(
			object sender, ToolTipDisplayedArgs e)
		{
			this.HandleAppointmentToolTipDisplaying(e, this._calendarWithMultipleViewsControl);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns null for no owner, the unassigned owner or a disposed owner; otherwise it
		/// returns the owner key parsed with the invariant culture. The tab control calls this
		/// through SelectedStaff.
		/// </summary>
		private int? GetSelectedStaff()
		{
			Owner owner = this._calendarWithMultipleViewsControl.GetActiveOwner();
			if (owner == null || owner.IsUnassigned || owner.Disposed)
			{
				return null;
			}
			return Formatter.ParseInteger(owner.Key, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An empty key list is passed, so appearances are updated with no schedule item counted as
		/// matching. The grid selection is then cleared, and the bottom text and all grids are
		/// refreshed in full.
		/// </summary>
		private void CalendarActiveOwnerChanged()
		{
			// Update appointments
			CalendarUtils.UpdateMatchingAppointmentAppearances(new List<int>(), CalendarInfo.Appointments);

			// Update the selection and refresh the bottom panel
			var grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
			if (grid != null)
			{
				grid.Selected.Rows.Clear();
				grid.ActiveRow = null; // Auto focus needs this to be set to null to properly select the first item
			}

			this.RefreshBottomPanelText();
			_scheduleItemUrgentTabControl.RefreshGrids(true);
		}

		#endregion

		#region Event Handlers

		private void OutlookCalendarPane_WeekSelected(object sender, EventArgs e)
		{
			this.OutlookCalendarPaneWeekSelected(this._calendarWithMultipleViewsControl);
		}

		private void OutlookCalendarPane_DaySelected(object sender, EventArgs e)
		{
			this.OutlookCalendarPaneDaySelected(this._calendarWithMultipleViewsControl);
		}

		/// <summary>
		/// Scans only top-level rows (band 0) for a ScheduleItemModelWithHours with the given key
		/// and selects the first match inside the ChangingActiveRowInGrid scope. Child-band rows
		/// are skipped, and when nothing matches the selection stays unchanged.
		/// </summary>
		protected override void AppointmentSelected(int scheduleItemKey)
		{
			var grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
			if (grid == null)
			{
				return;
			}
			foreach (UltraGridRow row in grid.Rows)
			{
				if (row.Band.Index == 0)
				{
					ScheduleItemModelWithHours model = row.ListObject as ScheduleItemModelWithHours;
					if (model != null && model.ScheduleItemKey == scheduleItemKey)
					{
						using (ChangingActiveRowInGrid.BoundTo(true))
						{
							grid.Selected.Rows.Clear();
							grid.ActiveRow = row;
							row.Selected = true;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Saved values are restored before RegisterEvents and before DateChanged and
		/// StartDateChanged are subscribed. Anything raised while restoring therefore does not
		/// trigger saving or refreshing. ActiveOwnerChanged is subscribed last for the same reason.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// VisibleMonthsChanged is subscribed, and the tooltip delay restored, only when
			// ZenlelixEnvironment.InVisualStudio is false.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_scheduleItemUrgentTabControl.RestoreToolTipDelay(false);
				this.OutlookCalendarPane.VisibleMonthsChanged += OutlookCalendarPane_VisibleMonthsChanged;
			}
			this._dateRangeSelectionControl.SetTodayButtonDate();
			this._dateRangeSelectionControl.DataService = this.DataService;
			this._dateRangeSelectionControl.RestoreDateRangeSelectionControlValues(this.Settings);
			this._dateRangeSelectionControl.RegisterEvents();
			_dateRangeSelectionControl.DateChanged += _dateRangeSelectionControl_DateChanged;
			this._dateRangeSelectionControl.StartDateChanged += this._dateRangeSelectionControl_StartDateChanged;
			_scheduleItemUrgentTabControl.RestoreSelectedTab();
			_calendarWithMultipleViewsControl.ActiveOwnerChanged += _calendarWithMultipleViewsControl_ActiveOwnerChanged;
		}

		// Overridden to make our own settings.
		public override string ClientSettingsKey
		{
			get { return _clientSettingsKey; }
			set { _clientSettingsKey = value; }
		}

		/// <summary>
		/// Without a usable owner, returns the generic text built from the singular staff term.
		/// Otherwise it compares each row's staff_KEY, as an invariant string, to the owner key.
		/// For example, owner key "42" matches the row with staff_KEY 42 and returns its
		/// description; with no matching row it falls back to owner.Name.
		/// </summary>
		protected override string BottomPanelTextForTranslation
		{
			get
			{
				Owner owner = _calendarWithMultipleViewsControl.GetActiveOwner();
				if (owner == null || owner.IsUnassigned || owner.Disposed)
				{
                    return StringFormatter.Format(Strings.ManageStaff_BottomPanelText,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
				}
				var staffRow = StaffDataTableRows.Where(
					x => x.Field<int>("staff_KEY").ToString(CultureInfo.InvariantCulture) == owner.Key).FirstOrDefault();
				if (staffRow != null)
				{
					return staffRow.Field<string>("description");
				}
				else
				{
					return owner.Name;
				}
			}
		}

		/// <summary>
		/// Loads only staff who have schedule items from the computed start to the range's
		/// exclusive end; the end keeps its time part while the start is a date.
		/// </summary>
		protected override DataTable GetStaffData([CanBeNull] Expression restriction)
		{
			// Narrow the date range for StaffData.
			// We could just load all the staff, but there a lot of staff in a lot of practices owo not all working, and we
			// would have to track chagnes to them.  Also, Per Staff performs operations on them that we would likely not want.
			// Instead, only load the ones who have a schedule item in the range today <- end of range.
			// Priority appointments after the end of the range, and staff who have them, will need to get loaded separatly.
			DateTime today = TrainingDateOverride.Instance.Now.Date;
			// Today becomes the start only when it is strictly inside the range. For example, with
			// a range from day 1 to an exclusive end of day 8, today day 4 gives day 4. Today day
			// 1 is not greater than the start, so the start stays day 1, and today day 10 also
			// gives day 1.
			DateTime startTime = (today > this._scheduleItemUrgentTabControl.StartDateLocal.Date && today < this._scheduleItemUrgentTabControl.EndDateLocalExclusive.Date) ? today : this._scheduleItemUrgentTabControl.StartDateLocal.Date;
			var dateRange = new DateTimeRange(
				DateTime.SpecifyKind(startTime, DateTimeKind.Local),
				DateTime.SpecifyKind(this._scheduleItemUrgentTabControl.EndDateLocalExclusive, DateTimeKind.Local)
				);
			return StaffDataLoader.GetStaffDataAsTable(restriction, dateRange);
		}

		protected override CalendarWithMultipleViewsControl CalendarWithMultipleViewsControl => this._calendarWithMultipleViewsControl;

		private void _selectStaffButton_Click(object sender, EventArgs e)
		{
			// Opens the base-class staff selection; RefreshStaffFromSelectionModel then resets
			// owner-dependent state.
			this.SelectStaffFromDoubleSelection();
		}

		/// <summary>
		/// The button text uses the plural staff glossary term, and the range label is rebuilt
		/// after the date control has been translated.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

            this._selectStaffButton.Text = StringFormatter.Format(Strings.SelectStaffText,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural);

			this._dateRangeSelectionControl.PerformTranslation();

			this.UpdateDateRangeLabel();
		}

		/// <summary>
		/// Reached only outside Visual Studio, because OnLoad subscribes it only there.
		/// </summary>
		private void OutlookCalendarPane_VisibleMonthsChanged(object sender, EventArgs e)
		{
			this.ResetTimer();
		}

		/// <summary>
		/// StartDateLocalCore can be null, and in that case the calendar's active day is left
		/// unchanged.
		/// </summary>
		private void _dateRangeSelectionControl_StartDateChanged(object sender, EventArgs e)
		{
			DateTime? startDate = this._dateRangeSelectionControl.StartDateLocalCore;
			if (startDate != null)
			{
				this.SetCalendarActiveDay(startDate.Value);
			}
		}

		/// <summary>
		/// Only the schedule items and potential grids are refreshed here, not the urgent grid.
		/// Available hours are recomputed for the staff keys stored in client settings.
		/// </summary>
		private void _dateRangeSelectionControl_DateChanged(object sender, EventArgs e)
		{
			this._dateRangeSelectionControl.SaveDateRangeSelectionControlValues(this.Settings);
			this.UpdateDateRangeLabel();
			// On Manage Staff Schedule, who is shown can change
			this._scheduleItemUrgentTabControl.RefreshScheduleItems();
			this._scheduleItemUrgentTabControl.RefreshPotential();
			RefreshStaffAvailableHours(this.StaffKeysFromClientSettings());
		}

		private void UpdateDateRangeLabel()
		{
			this._rangeLabel.Text = this._dateRangeSelectionControl.AvailableHoursString;
		}

		/// <summary>
		/// A non-empty error message ends handling with no refresh, and the message box appears
		/// only when revert is false. On success, the grid row, the item's appointments and the
		/// matching appointment appearances are refreshed for that one key.
		/// </summary>
		private void _calendarWithMultipleViewsDragAndResizeHandler_AppointmentMovingOrResizing(object sender, ScheduleEntryAppointmentChangingArgs e)
		{
			bool revert;
			string errorMessage = ScheduleEntryAppointmentMovingOrResizingHandler(this, DataService, e, out revert);
			if (!string.IsNullOrEmpty(errorMessage))
			{
				if (!revert)
				{
					// If false, the Calendar Sync program would have already displayed an error message; do not show our own message.
                    MessageBox.Show(this, StringFormatter.Format(Strings.CalendarScreens_UpdatesCancelled, Environment.NewLine, errorMessage),
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return;
			}

			// Refresh the affected item in the grid - currently sorting or other properties don't appear to be affected by date changes (only visible if viewing all schedule items)
			RefreshSingleScheduleItemGridRow(e.ScheduleItemKey);
			// Refresh the staff availability for this schedule item
			this.RefreshAppointments(e.ScheduleItemKey, (ScheduleItemType) e.ScheduleItemTypeKey);
			// Ensure our status of all appointments are reflected visually
			CalendarUtils.UpdateMatchingAppointmentAppearances(new []{e.ScheduleItemKey}, CalendarInfo.Appointments);
		}

		/// <summary>
		/// Multiple deletion is handled entirely by the base-class handler.
		/// </summary>
		private void _calendarWithMultipleViewsControl_ScheduleItemDeleteMultipleClick(object sender, ScheduleItemDeleteClickMultipleArgs e)
		{
			ScheduleItemDeleteMultipleClickHandler(e);
		}

		/// <summary>
		/// The base refresh runs first, then the grids, and the background worker starts last so
		/// available hours are computed after the other refreshes.
		/// </summary>
		internal override void RefreshData(bool fullRefreshGrids)
		{
			base.RefreshData(fullRefreshGrids);
			this._scheduleItemUrgentTabControl.RefreshGrids(fullRefreshGrids);
			// The staff availability needs to be refreshed when a schedule item is changed
			StartBackgroundWorker();
		}

		protected override void RefreshStaffFromSelectionModel()
		{
			// Remove items with Owner keys not included in the StaffDataTable after the base method.
			base.RefreshStaffFromSelectionModel();
			// Then deselect them.
			CalendarActiveOwnerChanged();
		}

		protected override void RefreshSingleScheduleItemGridRow(int scheduleItemKey)
		{
			_scheduleItemUrgentTabControl.RefreshSingleGridRow(scheduleItemKey);
		}

		/// <summary>
		/// Nothing is refreshed when HandleItemDrop returns false. Appointments are refreshed only
		/// when PromptIfTypeNotSelected returns true for the dropped item's type.
		/// </summary>
		private void _calendarWithMultipleViewsDragDropHandler_ItemDragDrop(object sender, ScheduleEntryAppointmentChangingArgs e)
		{
			// Allow the drop
			if (HandleItemDrop(e))
			{
				// Refresh the single row in the grid to reflect any changes
				RefreshSingleScheduleItemGridRow(e.ScheduleItemKey);

				// Refresh the staff availability for this schedule item - currently this sits after a CommonWindowsDialog that appears and 
				// doesn't offer another way to tell whether staff availability prompts will be enabled or not, based on priority settings
				var scheduleItemType = (ScheduleItemType)e.ScheduleItemTypeKey;
				if (this.PromptIfTypeNotSelected(scheduleItemType))
				{
					// The staff availability needs to be refreshed when a schedule item is changed; true is no longer passed and always uses a fresh query
					this.RefreshAppointments(e.ScheduleItemKey, scheduleItemType);
				}
			}
		}

		/// <summary>
		/// A null model falls back to the full RefreshData(false) path. Otherwise only the item's
		/// grid rows, its appointments and the available hours for the staff keys in client
		/// settings are refreshed.
		/// </summary>
		private void _scheduleItemUrgentTabControl_RefreshRow(object sender, ModelEventArgs<ScheduleItemModelWithHours> e)
		{
			if (e.Model == null)
			{
				RefreshData(false);
				return;
			}
			_scheduleItemUrgentTabControl.RefreshGrids(e.Model.ScheduleItemKey);
			// The staff availability needs to be refreshed when a schedule item is changed; true is no longer passed and always uses a fresh query
			this.RefreshAppointments(e.Model.ScheduleItemKey, (ScheduleItemType) e.Model.ScheduleItemTypeKey);
			RefreshStaffAvailableHours(this.StaffKeysFromClientSettings());
		}

		internal override void SetUrgentTabVisibilityAndRefresh(bool forceRefresh)
		{
			// This is a Manage Staff Screen so always show the urgent tab, but force the 
			//  refresh if there is going to be item added or removed via a drag/drop, as the 
			//  two sources are not built with the same interval in mind
			this._scheduleItemUrgentTabControl.SetUrgentTabVisibility(true);
			this._scheduleItemUrgentTabControl.RefreshUrgent(forceRefresh);
		}

		protected override DateTime? SelectedDate()
		{
			return CalendarWithMultipleViewsControl.GetSelectedDate();
		}

		protected override Owner ActiveOwner => this._calendarWithMultipleViewsControl.GetActiveOwner();
		protected override ScheduleItemDescriptionFormatType? ScheduleItemDescriptionFormatType =>
			this._calendarWithMultipleViewsControl.ScheduleItemDescriptionFormatType;

		protected override DateTimeRange? SelectedDateTimeRange => this._calendarWithMultipleViewsControl.SelectedDateTimeRange;

		/// <summary>
		/// Subscribed only between the context menu's Opening and Closed, so this view is passed as
		/// the data for items added from that menu.
		/// </summary>
		private void _scheduleItemUrgentTabControl_ScheduleItemAdding(object sender, ScheduleItemUrgentTabControl.ScheduleItemAddingEventArgs e)
		{
			e.Data = this;
		}

		/// <summary>
		/// Stored on the calendar control; this class keeps no copy of its own.
		/// </summary>
		override protected bool StatusIndicatorVisible
		{
			get
			{
				return this._calendarWithMultipleViewsControl.StatusIndicatorVisible;
			}
			set 
			{
				this._calendarWithMultipleViewsControl.StatusIndicatorVisible = value;
			} 
		}

		protected override ScheduleItemUrgentTabControl ScheduleItemUrgentTabControl =>  this._scheduleItemUrgentTabControl;

		/// <summary>
		/// The tooltip handler's events are unregistered and the date range control is disposed
		/// before the designer components and the base view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._calendarWithMultipleViewsToolTipHandler.UnregisterEvents();
				this._dateRangeSelectionControl.Dispose();

				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Lays out the top row as a three-column table: the select button, the range label in the
		/// stretching 100% column, and the timeline interval control. The bottom panel holds the
		/// flow panel of combo box and two drop-downs above the tab control. Each SuspendLayout and
		/// BeginInit is matched by ResumeLayout or EndInit at the end.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SchedulesView));
			this._calendarWithMultipleViewsControl = new CalendarWithMultipleViewsControl();
			this._tableLayoutPanel1 = new TableLayoutPanel();
			this._selectStaffButton = new Button();
			this._timelineIntervalControl = new TimelineIntervalControl();
			this._rangeLabel = new Label();
			this._scheduleItemUrgentTabControl = new ScheduleItemUrgentTabControl();
			this._flowLayoutPanel = new FlowLayoutPanel();
			this._timeSegmentComboBox = new ComboBox();
			this._startCalendarDropDown = new DropDownCalendar();
			this._endCalendarDropDown = new DropDownCalendar();
			panel1.SuspendLayout();
			panel3.SuspendLayout();
			((ISupportInitialize) (ultraDockManager1)).BeginInit();
			windowDockingArea2.SuspendLayout();
			dockableWindow2.SuspendLayout();
			windowDockingArea1.SuspendLayout();
			dockableWindow1.SuspendLayout();
			this._tableLayoutPanel1.SuspendLayout();
			this._flowLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this._startCalendarDropDown)).BeginInit();
			((ISupportInitialize)(this._endCalendarDropDown)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._calendarWithMultipleViewsControl);
			this.panel1.Controls.Add(this._tableLayoutPanel1);
			this.panel1.Size = new System.Drawing.Size(695, 322);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this._scheduleItemUrgentTabControl);
			this.panel3.Controls.Add(this._flowLayoutPanel);
			this.panel3.Size = new System.Drawing.Size(687, 195);
			// 
			// ultraDockManager1
			// 
			this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
			this.ultraDockManager1.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.DefaultPaneSettings.BorderStylePane = (Infragistics.Win.UIElementBorderStyle)16;
			// 
			// windowDockingArea2
			// 
			this.windowDockingArea2.Size = new System.Drawing.Size(695, 228);
			// 
			// dockableWindow2
			// 
			this.dockableWindow2.Size = new System.Drawing.Size(691, 219);
			// 
			// _scheduleBaseViewUnpinnedTabAreaBottom
			// 
			this._scheduleBaseViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(929, 0);
			// 
			// _scheduleBaseViewUnpinnedTabAreaTop
			// 
			this._scheduleBaseViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(929, 0);
			// 
			// _scheduleBaseViewUnpinnedTabAreaRight
			// 
			this._scheduleBaseViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(929, 0);
			// 
			// _calendarWithMultipleViewsControl
			// 
			this._calendarWithMultipleViewsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._calendarWithMultipleViewsControl.Location = new System.Drawing.Point(0, 33);
			this._calendarWithMultipleViewsControl.Name = "_calendarWithMultipleViewsControl";
			this._calendarWithMultipleViewsControl.Size = new System.Drawing.Size(695, 289);
			this._calendarWithMultipleViewsControl.TabIndex = 1;
			// 
			// _tableLayoutPanel1
			// 
			this._tableLayoutPanel1.ColumnCount = 3;
			this._tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this._tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanel1.Controls.Add(this._selectStaffButton, 0, 0);
			this._tableLayoutPanel1.Controls.Add(this._timelineIntervalControl, 2, 0);
			this._tableLayoutPanel1.Controls.Add(this._rangeLabel, 1, 0);
			this._tableLayoutPanel1.Dock = DockStyle.Top;
			this._tableLayoutPanel1.Location = new Point(0, 0);
			this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
			this._tableLayoutPanel1.RowCount = 1;
			this._tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this._tableLayoutPanel1.Size = new Size(695, 33);
			this._tableLayoutPanel1.TabIndex = 0;
			// 
			// _selectStaffButton
			// 
			this._selectStaffButton.AutoSize = true;
			this._selectStaffButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._selectStaffButton.Location = new Point(3, 4);
			this._selectStaffButton.Margin = new Padding(3, 4, 3, 3);
			this._selectStaffButton.MinimumSize = new Size(103, 23);
			this._selectStaffButton.Name = "_selectStaffButton";
			this._selectStaffButton.Size = new Size(103, 23);
			this._selectStaffButton.TabIndex = 0;
			this._selectStaffButton.UseVisualStyleBackColor = true;
			this._selectStaffButton.Click += new EventHandler(this._selectStaffButton_Click);
			// 
			// _timelineIntervalControl
			// 
			this._timelineIntervalControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._timelineIntervalControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._timelineIntervalControl.Location = new Point(539, 3);
			this._timelineIntervalControl.Name = "_timelineIntervalControl";
			this._timelineIntervalControl.Size = new Size(153, 27);
			this._timelineIntervalControl.TabIndex = 1;
			// 
			// _rangeLabel
			// 
			this._rangeLabel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this._rangeLabel.Location = new Point(112, 0);
			this._rangeLabel.Name = "_rangeLabel";
			this._rangeLabel.Size = new Size(421, 33);
			this._rangeLabel.TabIndex = 8;
			this._rangeLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// _scheduleItemUrgentTabControl
			// 
			this._scheduleItemUrgentTabControl.DateRangeSelectionControlVisible = false;
			this._scheduleItemUrgentTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._scheduleItemUrgentTabControl.Location = new System.Drawing.Point(0, 29);
			this._scheduleItemUrgentTabControl.Name = "_scheduleItemUrgentTabControl";
			this._scheduleItemUrgentTabControl.PotentialTabVisible = true;
			this._scheduleItemUrgentTabControl.Size = new System.Drawing.Size(687, 166);
			this._scheduleItemUrgentTabControl.TabIndex = 1;
			this._scheduleItemUrgentTabControl.UnassignedCheckVisible = false;
			// 
			// _flowLayoutPanel
			// 
			this._flowLayoutPanel.Controls.Add(this._timeSegmentComboBox);
			this._flowLayoutPanel.Controls.Add(this._startCalendarDropDown);
			this._flowLayoutPanel.Controls.Add(this._endCalendarDropDown);
			this._flowLayoutPanel.AutoSize = true;
			this._flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPanel.WrapContents = false;
			this._flowLayoutPanel.Dock = DockStyle.Top;
			this._flowLayoutPanel.Location = new Point(0, 0);
			this._flowLayoutPanel.Name = "_flowLayoutPanel";
			this._flowLayoutPanel.Size = new Size(687, 29);
			this._flowLayoutPanel.TabIndex = 0;
			// 
			// _timeSegmentComboBox
			// 
			this._timeSegmentComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this._timeSegmentComboBox.FormattingEnabled = true;
			this._timeSegmentComboBox.Location = new System.Drawing.Point(3, 3);
			this._timeSegmentComboBox.Name = "_timeSegmentComboBox";
			this._timeSegmentComboBox.Size = new System.Drawing.Size(71, 21);
			this._timeSegmentComboBox.TabIndex = 0;
			// 
			// _startCalendarDropDown
			// 
			this._startCalendarDropDown.AllowNull = false;
			this._startCalendarDropDown.Location = new Point(80, 3);
			this._startCalendarDropDown.Name = "_startCalendarDropDown";
			this._startCalendarDropDown.NonAutoSizeHeight = 21;
			this._startCalendarDropDown.Size = new System.Drawing.Size(94, 21);
			this._startCalendarDropDown.TabIndex = 1;
			this._startCalendarDropDown.Value = new System.DateTime(2011, 11, 29, 0, 0, 0, 0);
			// 
			// _endCalendarDropDown
			// 
			this._endCalendarDropDown.AllowNull = false;
			this._endCalendarDropDown.Location = new Point(180, 3);
			this._endCalendarDropDown.Name = "_endCalendarDropDown";
			this._endCalendarDropDown.NonAutoSizeHeight = 21;
			this._endCalendarDropDown.Size = new System.Drawing.Size(94, 21);
			this._endCalendarDropDown.TabIndex = 2;
			this._endCalendarDropDown.Value = new System.DateTime(2011, 11, 29, 0, 0, 0, 0);
			// 
			// SchedulesView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SchedulesView";
			this.Size = new System.Drawing.Size(929, 550);
			panel1.ResumeLayout(false);
			panel3.ResumeLayout(false);
			((ISupportInitialize) (ultraDockManager1)).EndInit();
			windowDockingArea2.ResumeLayout(false);
			dockableWindow2.ResumeLayout(false);
			windowDockingArea1.ResumeLayout(false);
			dockableWindow1.ResumeLayout(false);
			this._tableLayoutPanel1.ResumeLayout(false);
			this._tableLayoutPanel1.PerformLayout();
			this._flowLayoutPanel.ResumeLayout(false);
			this._flowLayoutPanel.PerformLayout();
			((ISupportInitialize)(this._startCalendarDropDown)).EndInit();
			((ISupportInitialize)(this._endCalendarDropDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Members

		/// <summary>
		/// The helper handlers are created once in the constructor and kept for the view's
		/// lifetime.
		/// </summary>
		private readonly CalendarWithMultipleViewsEventHandler _calendarWithMultipleViewsEventHandler;
		private readonly CalendarWithMultipleViewsDragAndResizeHandler
			_calendarWithMultipleViewsDragAndResizeHandler;

		private readonly CalendarWithMultipleViewsDragDropHandler _calendarWithMultipleViewsDragDropHandler;

		private readonly CalendarWithMultipleViewsControlToolTipHandler
			_calendarWithMultipleViewsToolTipHandler;

		private readonly CalendarCategoryMenuItemAdder _calendarCategoryMenuItemAdder;

		private IContainer components;
		private CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;
		/// <summary>
		/// Owned by this view: it is created in the constructor and disposed in Dispose.
		/// </summary>
		private readonly DateRangeSelectionControl _dateRangeSelectionControl;

		/// <summary>
		/// Default settings key, read by the constructor and by base-class settings use through
		/// ClientSettingsKey.
		/// </summary>
		private string _clientSettingsKey = "ManageStaff.SchedulesView";
		private Button _selectStaffButton;

		private TimelineIntervalControl _timelineIntervalControl;

		private ScheduleItemUrgentTabControl _scheduleItemUrgentTabControl;
		private Label _rangeLabel;
		private TableLayoutPanel _tableLayoutPanel1;
		private FlowLayoutPanel _flowLayoutPanel;
		private ComboBox _timeSegmentComboBox;
		private DropDownCalendar _startCalendarDropDown;
		private DropDownCalendar _endCalendarDropDown;

		#endregion
	}
}
