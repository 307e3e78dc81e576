/*
 * Shows a grid of schedule items (the urgent tab control, with its two grids and date range
 * selection) beside a calendar that has several views, and keeps the two in step. When
 * ZenlelixEnvironment.InVisualStudio is false, the constructor wires the calendar, tooltip,
 * drag/resize and drag/drop handlers to callbacks here. Those callbacks refresh the affected grid
 * row, the calendar appointments and the staff hours through helpers inherited from
 * ScheduleBaseView. While the calendar's context menu is open, the visible grid's menu items are
 * merged into it and ScheduleItemAdding is subscribed. Both are reverted after the menu closes.
 * Staff data is loaded for an availability range that starts at today's date when today falls
 * inside the selected range.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using ColumnStyle = System.Windows.Forms.ColumnStyle;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinSchedule;

    using TelveTro.Common;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Dates;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Practice.Images;
    using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
    using TelveTro.Practice.Presentation.View.CalendarControls;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Settings;

    using JetBrains.Annotations;

    using TelveTro.Practice.Resources;

    /// <inheritdoc cref="ScheduleBaseView" />
    /// <summary>
    /// Form for viewing Tasks and Projects on one screen.
    /// </summary>
    public class ScheduleItemsView : ScheduleBaseView
    {
        /// <summary>
        /// These four handler fields are assigned only inside the constructor's non-InVisualStudio
        /// branch, so they stay null when ZenlelixEnvironment.InVisualStudio is true.
        /// </summary>
        private readonly CalendarWithMultipleViewsEventHandler _calendarWithMultipleViewsEventHandler;
        private readonly CalendarWithMultipleViewsDragAndResizeHandler _calendarWithMultipleViewsDragAndResizeHandler;
        private readonly CalendarWithMultipleViewsDragDropHandler _calendarWithMultipleViewsDragDropHandler;
        private readonly CalendarWithMultipleViewsControlToolTipHandler _calendarWithMultipleViewsToolTipHandler;
        /// <summary>
        /// Unlike the handlers above, this is created in every environment, because the constructor
        /// builds it outside the InVisualStudio check.
        /// </summary>
        private readonly CalendarCategoryMenuItemAdder _calendarCategoryMenuItemAdder;

        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private IContainer components;
        private CalendarWithMultipleViewsControl _calendarWithMultipleViewsControl;
        private Button _selectStaffButton;
        private TimelineIntervalControl _timelineIntervalControl;
        private ScheduleItemUrgentTabControl _scheduleItemUrgentTabControl;
        private Label _topInfoLabel;
        private Label _rangeLabel;
        private TableLayoutPanel tableLayoutPanel1;

        /// <inheritdoc />
        public ScheduleItemsView()
            : this(ZenlelixEnvironment.InVisualStudio ? null : ServiceManager.CurrentDataService, new BackgroundTaskQueue())
        {
        }

        /// <inheritdoc cref="UrgentTabAvailable" />
        private bool _urgentTabAvailable = true;

        /// <inheritdoc cref="ClientSettingsKey" />
        private string _clientSettingsKey = "ManageStaff.ScheduleItemsView";

        /// <inheritdoc />
        public ScheduleItemsView(IDataService dataService, BackgroundTaskQueue readQueue)
            : base(dataService, readQueue)
        {
            // Must run first, because every later statement dereferences child controls, such as
            // the calendar's ContextMenuStrip, that are created there.
            this.InitializeComponent();

            // The adder receives the calendar's own context menu, so the category items it adds in
            // ContextMenuStrip_Opening appear in the same menu the grid items are merged into.
            this._calendarCategoryMenuItemAdder = new CalendarCategoryMenuItemAdder(this, this._calendarWithMultipleViewsControl.ContextMenuStrip, this.DataService);

            // The parameterless constructor passes a null data service when
            // ZenlelixEnvironment.InVisualStudio is true, so none of the data-driven wiring below
            // runs in that case.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Urgent tab any
                this._scheduleItemUrgentTabControl.ParentSettingsKey = this.ClientSettingsKey;
                // The tab control gets the same read queue and data service objects that were
                // handed to the base constructor, so its loads go through the same queue as this
                // view's.
                this._scheduleItemUrgentTabControl.ReadQueue = readQueue;
                this._scheduleItemUrgentTabControl.DataService = dataService;
                // RefreshRow, RowActivated and ScheduleItemAdded from the grid side feed back into
                // calendar and staff refreshes defined further down.
                this._scheduleItemUrgentTabControl.RefreshRow += this._scheduleItemUrgentTabControl_RefreshRow;
                this._scheduleItemUrgentTabControl.RowActivated += this.ScheduleItemsUrgentGridRowActivated;
                this._scheduleItemUrgentTabControl.ScheduleItemAdded += this._scheduleItemUrgentTabControl_ScheduleItemAdded;

                // Calendar control events
                this._calendarWithMultipleViewsControl.CalendarOwnerDeleted += this.CalendarWithMultipleViewsControlCalendarOwnerDeleted;
                // Hands the timeline interval control from the top bar to the calendar, instead of
                // the calendar owning one itself.
                this._calendarWithMultipleViewsControl.TimelineIntervalControl = this._timelineIntervalControl;
                this._calendarWithMultipleViewsControl.AppointmentDescriptionFormatTypeChanged += this.CalendarWithMultipleViewsControlAppointmentDescriptionFormatTypeChanged;
                this._calendarWithMultipleViewsControl.ContextMenuStrip.Opening += this.ContextMenuStrip_Opening;
                this._calendarWithMultipleViewsControl.ContextMenuStrip.Closed += this.ContextMenuStrip_Closed;
                this._calendarWithMultipleViewsControl.CalendarMenuItemOptionChanged += this.CalendarWithMultipleViewsControlCalendarMenuItemOptionChanged;
                this._calendarWithMultipleViewsControl.ScheduleItemDeleteMultipleClick += this._calendarWithMultipleViewsControl_ScheduleItemDeleteMultipleClick;
                this._calendarWithMultipleViewsControl.EditTasksProjectClick += this._calendarWithMultipleViewsControl_EditTasksProjectClick;
                // Binds the calendar to the base view's CalendarInfo and CalendarLook; the event
                // handler created next and the appearance update after drag/resize use that same
                // CalendarInfo.
                this._calendarWithMultipleViewsControl.SetInfoAndLook(this.CalendarInfo, this.CalendarLook);

                // Each handler is constructed with the calendar and then has RegisterEvents
                // called, which attaches its listeners to the calendar.
                this._calendarWithMultipleViewsEventHandler = new CalendarWithMultipleViewsEventHandler(this._calendarWithMultipleViewsControl, this.CalendarInfo, this.CalendarSettings);
                this._calendarWithMultipleViewsEventHandler.RegisterEvents();

                // Calendar Tooltip
                this._calendarWithMultipleViewsControl.UltraWeekView.DoubleClick += this.CalendarViewDoubleClick;
                // The same double-click handler serves the week, month, day and timeline views.
                this._calendarWithMultipleViewsControl.UltraMonthViewSingle.DoubleClick += this.CalendarViewDoubleClick;
                this._calendarWithMultipleViewsControl.UltraDayView.DoubleClick += this.CalendarViewDoubleClick;
                this._calendarWithMultipleViewsControl.UltraTimelineView.DoubleClick += this.CalendarViewDoubleClick;
                this._calendarWithMultipleViewsControl.UltraTimelineView.VisibleDateTimeRangeChanged += this.UltraTimelineView_VisibleDateTimeRangeChanged;

                this._calendarWithMultipleViewsToolTipHandler = new CalendarWithMultipleViewsControlToolTipHandler(this._calendarWithMultipleViewsControl);
                this._calendarWithMultipleViewsToolTipHandler.RegisterEvents();
                // These subscriptions are made after RegisterEvents; the drag/resize handler below
                // subscribes before calling RegisterEvents.
                this._calendarWithMultipleViewsToolTipHandler.AppointmentToolTipDisplayed += this.CalendarWithMultipleViewsAppointmentToolTipHandlerAppointmentToolTipDisplaying;
                this._calendarWithMultipleViewsToolTipHandler.OwnerToolTipDisplayed += this._calendarWithMultipleViewsToolTipHandler_OwnerToolTipDisplayed;
                this._calendarWithMultipleViewsToolTipHandler.HideToolTip += this._calendarWithMultipleViewsToolTipHandler_HideToolTip;

                // Calendar drag and resize
                this._calendarWithMultipleViewsDragAndResizeHandler = new CalendarWithMultipleViewsDragAndResizeHandler(this._calendarWithMultipleViewsControl);
                // Every move or resize request from the calendar ends up in
                // _calendarWithMultipleViewsDragAndResizeHandler_AppointmentMovingOrResizing.
                this._calendarWithMultipleViewsDragAndResizeHandler.AppointmentMovingOrResizing += this._calendarWithMultipleViewsDragAndResizeHandler_AppointmentMovingOrResizing;
                this._calendarWithMultipleViewsDragAndResizeHandler.RegisterEvents();

                // Calendar drag and drop
                this._calendarWithMultipleViewsDragDropHandler = new CalendarWithMultipleViewsDragDropHandler(this._calendarWithMultipleViewsControl, this._scheduleItemUrgentTabControl.ScheduleItemsGrid, this._scheduleItemUrgentTabControl.UrgentGrid);
                this._calendarWithMultipleViewsDragDropHandler.ItemDragDrop += this._calendarWithMultipleViewsDragDropHandler_ItemDragDrop;
                this._calendarWithMultipleViewsDragDropHandler.RegisterEvents();

                // Day and week picks in the Outlook-style pane are forwarded to the base helpers
                // together with this view's calendar.
                this.OutlookCalendarPane.DaySelected += this.OutlookCalendarPane_DaySelected;
                this.OutlookCalendarPane.WeekSelected += this.OutlookCalendarPane_WeekSelected;
            }

            // This subscription sits outside the InVisualStudio check, so it is made in every
            // environment.
            this._scheduleItemUrgentTabControl.ScheduleItemSelectionControl.DateChanged += this.ScheduleItemSelectionControl_DateChanged;
        }

        private void _calendarWithMultipleViewsControl_EditTasksProjectClick(object sender, ScheduleItemClickArgs e)
        {
            // We don't care if the user opens the record for edit or view-only
            if (ProjectSetupForm.OpenTasksProject(this.FindForm(), e.ScheduleItemKey).HasValue)
            {
                // Any non-null result from the edit form triggers a partial refresh
                // (fullRefreshGrids false); a null result leaves the grids and calendar untouched.
                this.RefreshData(false);
            }
        }

        /// <summary>
        /// Refreshes staff list and qualified staff list
        /// after new schedule item added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _scheduleItemUrgentTabControl_ScheduleItemAdded(object sender, EventArgs e)
        {
            // Only the background worker is restarted; the grids and the calendar are not reloaded
            // here.
            this.StartBackgroundWorker();
        }

        #region ContextMenu merge

        private void ContextMenuStrip_Closed(object sender, EventArgs e)
        {
            // The base close handling runs first, and it runs even when no grid is visible.
            this.ContextMenuStripOpeningHandler(this._calendarWithMultipleViewsControl);

            // eliminate the merge
            CommonAccessGrid grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
            // ContextMenuStrip_Opening also skips the merge when no grid is visible.
            if (grid == null)
            {
                return;
            }

            // BeginInvoke defers the revert and the unsubscription until the current message has
            // been processed, so work still running from this close sees the merged items and the
            // ScheduleItemAdding handler.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                ToolStripManager.RevertMerge(this._calendarWithMultipleViewsControl.ContextMenuStrip, grid.ContextMenuStrip);
                // Pairs with the += in ContextMenuStrip_Opening, so each opening that merged adds
                // one subscription and the matching close removes it.
                this._scheduleItemUrgentTabControl.ScheduleItemAdding -= this._scheduleItemUrgentTabControl_ScheduleItemAdding;
            }));
        }

        private void ContextMenuStrip_Opening(object sender, EventArgs e)
        {
            CommonAccessGrid grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
            if (grid == null)
            {
                return;
            }

            // ToolStripManager.Merge moves the visible grid's menu items into the calendar's menu;
            // the RevertMerge in ContextMenuStrip_Closed moves them back to the grid.
            ToolStripManager.Merge(grid.ContextMenuStrip, this._calendarWithMultipleViewsControl.ContextMenuStrip);

            // Adds category items for the appointment that the calendar currently reports, next to
            // the merged grid items.
            this._calendarCategoryMenuItemAdder.AddMenuItems(this._calendarWithMultipleViewsControl.Appointment);
            this._scheduleItemUrgentTabControl.HandleScheduleItemContextMenuOpening(projectTaskTodoVisibility: false);
            // While this menu is open, a schedule item added from the merged items receives this
            // view as its data (see _scheduleItemUrgentTabControl_ScheduleItemAdding).
            this._scheduleItemUrgentTabControl.ScheduleItemAdding += this._scheduleItemUrgentTabControl_ScheduleItemAdding;
        }

        #endregion

        #region DateRangeSelection and RangeLabel Event Handlers

        private void ScheduleItemSelectionControl_DateChanged(object sender, EventArgs e)
        {
            // A new date range recalculates hours for the staff keys stored in client settings,
            // then shows the range's available-hours string in the range label.
            this.RefreshStaffAvailableHours(this.StaffKeysFromClientSettings());
            this._rangeLabel.Text = this._scheduleItemUrgentTabControl.DateRangeSelectionControl.AvailableHoursString;
        }

        #endregion

        /// <summary>
        /// Handles the <see cref="ScheduleItemUrgentTabControl.RefreshRow"/> event.
        /// </summary>
        /// <param name="sender">
        /// The source control.
        /// </param>
        /// <param name="e">
        /// The <see cref="ModelEventArgs{ScheduleItemModelWithHours}"/> instance containing the event data.
        /// </param>
        private void _scheduleItemUrgentTabControl_RefreshRow(object sender, ModelEventArgs<ScheduleItemModelWithHours> e)
        {
            // A null model means no specific row is known, so the whole view gets a partial
            // refresh instead of a single-item update.
            if (e.Model == null)
            {
                this.RefreshData(false);
                return;
            }

            // Order for a known item: its calendar appointments first, then its grid rows, then
            // staff hours, which depend on the changed item.
            this.RefreshAppointments(e.Model.ScheduleItemKey, (ScheduleItemType)e.Model.ScheduleItemTypeKey);
            this._scheduleItemUrgentTabControl.RefreshGrids(e.Model.ScheduleItemKey);
            this.RefreshStaffAvailableHours(this.StaffKeysFromClientSettings());
        }

        private void _calendarWithMultipleViewsToolTipHandler_HideToolTip(object sender, EventArgs e)
        {
            this.HideToolTip();
        }

        #region Tooltip event handlers

        private void _calendarWithMultipleViewsToolTipHandler_OwnerToolTipDisplayed(object sender, ToolTipDisplayedArgs e)
        {
            // The owner tooltip is given the current date range as a string, alongside the
            // calendar.
            this.HandleOwnerToolTipDisplaying(e, this._calendarWithMultipleViewsControl, this._scheduleItemUrgentTabControl.DateRangeSelectionControl.ToRangeString());
        }

        private void CalendarWithMultipleViewsAppointmentToolTipHandlerAppointmentToolTipDisplaying(object sender, ToolTipDisplayedArgs e)
        {
            this.HandleAppointmentToolTipDisplaying(e, this._calendarWithMultipleViewsControl);
        }

        #endregion

        #region Calendar event handlers

        private void _calendarWithMultipleViewsControl_ScheduleItemDeleteMultipleClick(object sender, ScheduleItemDeleteClickMultipleArgs e)
        {
            this.ScheduleItemDeleteMultipleClickHandler(e);
        }

        private void OutlookCalendarPane_WeekSelected(object sender, EventArgs e)
        {
            this.OutlookCalendarPaneWeekSelected(this._calendarWithMultipleViewsControl);
        }

        private void OutlookCalendarPane_DaySelected(object sender, EventArgs e)
        {
            this.OutlookCalendarPaneDaySelected(this._calendarWithMultipleViewsControl);
        }

        #endregion

        #region Grids event handlers

        /// <summary>
        /// Handles the RowActivated event of the _scheduleItemsGrid control and _urgentGrid
        /// </summary>
        private void ScheduleItemsUrgentGridRowActivated(object sender, RowEventArgs e)
        {
            // Activating a row in either grid recalculates qualified staff for the first selected
            // item and then updates the calendar's selected-appointment appearances.
            this.RefreshQualifiedStaff();
            this.UpdateSelectedAppointmentAppearances(null, appearancesOnly: false);
        }

        #endregion

        /// <summary>
        /// Selects the requested schedule item grid row.  The requested row is assumed to be
        /// active and visible already.
        /// </summary>
        /// <param name="scheduleItemKey">
        /// The schedule item key.
        /// </param>
        protected override void AppointmentSelected(int scheduleItemKey)
        {
            // With no visible grid, nothing is selected and the call returns quietly.
            CommonAccessGrid grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
            if (grid == null)
            {
                return;
            }

            foreach (UltraGridRow gridRow in grid.Rows)
            {
                // Only top-level rows are considered; rows in child bands are skipped.
                if (gridRow.Band.Index != 0)
                {
                    continue;
                }

                // Rows whose ListObject is not a ScheduleItemModelWithHours are skipped, as are
                // rows with a different key.
                var item = gridRow.ListObject as ScheduleItemModelWithHours;
                if (item == null || item.ScheduleItemKey != scheduleItemKey)
                {
                    continue;
                }

                // Activation and selection happen inside the scope returned by
                // ChangingActiveRowInGrid.BoundTo(newValue: true); the using block disposes it
                // afterwards, even if Activate throws.
                using (ChangingActiveRowInGrid.BoundTo(newValue: true))
                {
                    gridRow.Activate();
                    gridRow.Selected = true;
                }

                // Only the first matching row is activated; any later row with the same key is
                // left as it is.
                break;
            }
        }

        /// <summary>
        /// Gets schedule item description format type.
        /// </summary>
        protected override ScheduleItemDescriptionFormatType? ScheduleItemDescriptionFormatType
        {
            // The format type comes straight from the calendar control; this view keeps no copy of
            // its own.
            get { return this._calendarWithMultipleViewsControl.ScheduleItemDescriptionFormatType; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the urgent tab is available.
        /// </summary>
        [DefaultValue(true)]
        public bool UrgentTabAvailable
        {
            // In this file the value is read only by SetUrgentTabVisibilityAndRefresh, so setting
            // it has no visible effect until that method runs.
            get { return this._urgentTabAvailable; }
            set { this._urgentTabAvailable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the controls for user adjustment of the grid are visible.
        /// </summary>
        [DefaultValue(true)]
        public bool ScheduleItemGridOptionsVisible
        {
            // Pure pass-through to the tab control; this view stores nothing.
            get { return this._scheduleItemUrgentTabControl.ScheduleItemGridOptionsVisible; }
            set { this._scheduleItemUrgentTabControl.ScheduleItemGridOptionsVisible = value; }
        }

        /// <summary>
        /// Gets or sets the key to the ClientSettingsService stored value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ClientSettingsKey
        {
            get
            {
                // Defaults to "ManageStaff.ScheduleItemsView"; the constructor copies this field
                // to the tab control's ParentSettingsKey when not in Visual Studio.
                return this._clientSettingsKey;
            }

            set
            {
                // Setting the key updates the tab control's parent key and then reloads client
                // settings, so the settings are read under the new key.
                this._clientSettingsKey = value;
                this._scheduleItemUrgentTabControl.ParentSettingsKey = this._clientSettingsKey;
                this.InitializeClientSettings();
            }
        }

        /// <summary>
        /// Gets the bottom panel text for translation.
        /// </summary>
        protected override string BottomPanelTextForTranslation
        {
            // Uses the singular glossary term for ProjectAssignment, while PerformTranslation uses
            // the plural.
            get { return StringFormatter.Format(Strings.ManageStaff_BottomPanelText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectAssignment).Singular); }
        }

        /// <summary>
        /// Gets the calendar with multiple views control.
        /// </summary>
        protected override CalendarWithMultipleViewsControl CalendarWithMultipleViewsControl
        {
            get { return this._calendarWithMultipleViewsControl; }
        }

        /// <summary>
        /// Translates the visible text on the form into the current display culture.
        /// </summary>
        public override void PerformTranslation()
        {
            // The base text is translated first, then this view's button and labels are filled
            // with glossary terms.
            base.PerformTranslation();

            GlossaryTerms termLookup = GlossaryTerms.Instance;
            string projectAssignment = termLookup.GetGlossaryTerm(CustomTerm.ProjectAssignment).Plural;

            this._selectStaffButton.Text = StringFormatter.Format(Strings.CalendarScreens_SelectStaffButtonText, projectAssignment);
            this._topInfoLabel.Text = StringFormatter.Format(Strings.ManageStaffScheduleItemsView_DragDropInstructionsLabelText, termLookup.GetGlossaryTerm(CustomTerm.Project).Plural, projectAssignment);
            // The range label is also rewritten in ScheduleItemSelectionControl_DateChanged, so it
            // stays current after later date changes.
            this._rangeLabel.Text = this._scheduleItemUrgentTabControl.DateRangeSelectionControl.AvailableHoursString;
        }

        /// <summary>
        /// Implements OnLoad
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Everything below needs live data, so it is skipped when
            // ZenlelixEnvironment.InVisualStudio is true.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                this._scheduleItemUrgentTabControl.RestoreToolTipDelay(defaultToopTipEnabled: false);

                // Subscribed at load time rather than in the constructor, so month changes before
                // loading do not reset the timer.
                this.OutlookCalendarPane.VisibleMonthsChanged += this.OutlookCalendarPane_VisibleMonthsChanged;

                this._scheduleItemUrgentTabControl.RestoreSelectedTab();
                // Hands over a delegate instead of a list, so the tab control gets the staff rows
                // current at the time it calls it.
                this._scheduleItemUrgentTabControl.GetAssignableStaff = this.GetAssignableStaff;

                // CalendarStartDate only has an effect if it is set before load; later changes are
                // not applied by this class.
                if (this.CalendarStartDate.HasValue)
                {
                    this._calendarWithMultipleViewsControl.CalendarInfo.ActivateDay(this.CalendarStartDate.Value);
                }

                // Once loaded, a new start date in the range selector moves the calendar's active
                // day (see DateRangeSelectionControl_StartDateChanged).
                this._scheduleItemUrgentTabControl.ScheduleItemSelectionControl.DateRangeSelectionControl.StartDateChanged += this.DateRangeSelectionControl_StartDateChanged;
            }
        }

        /// <summary>
        /// Handles the StartDateChanged event of the _dateRangeSelectionControl control.
        /// </summary>
        private void DateRangeSelectionControl_StartDateChanged(object sender, EventArgs e)
        {
            // A null start date leaves the calendar's active day unchanged.
            DateTime? startDate = this._scheduleItemUrgentTabControl.DateRangeSelectionControl.StartDateLocalCore;
            if (startDate != null)
            {
                this.SetCalendarActiveDay(startDate.Value);
            }
        }

        /// <summary>
        /// Gets the assignable staff from the list.
        /// </summary>
        /// <returns>
        /// A list of members that can be assigned to a schedule item.
        /// </returns>
        [NotNull]
        private IEnumerable<ScheduleItemUrgentTabControl.StaffInfo> GetAssignableStaff()
        {
            // The query is deferred, so StaffDataTableRows is read each time the result is
            // enumerated; Field<int> throws InvalidCastException if "staff_KEY" holds DBNull.
            return from dataRow in this.StaffDataTableRows.Cast<DataRow>()
                   select new ScheduleItemUrgentTabControl.StaffInfo
                   {
                       Description = dataRow.Field<string>("description"),
                       StaffKey = dataRow.Field<int>("staff_KEY")
                   };
        }

        /// <summary>
        /// Handles the Click event of the _staffSelectButton control.
        /// </summary>
        private void _staffSelectButton_Click(object sender, EventArgs e)
        {
            // The staff picked in the selection dialog are applied first, so the qualified-staff
            // refresh works with the new selection.
            this.SelectStaffFromDoubleSelection();
            this.RefreshQualifiedStaff();
        }

        /// <summary>
        /// Resolves the qualified staff associated with the selected service object.
        /// </summary>
        private void RefreshQualifiedStaff()
        {
            // With no visible grid, the qualified staff stay as they were.
            CommonAccessGrid grid = this._scheduleItemUrgentTabControl.DetermineVisibleGrid();
            if (grid == null)
            {
                return;
            }

            // Only the first selected key is used; with nothing selected the qualified staff are
            // left as they were.
            int[] keys = ScheduleItemUrgentTabControl.GetSelectedScheduleItemKeys(grid).ToArray();
            if (keys.Length > 0)
            {
                this.RefreshQualifiedStaff(keys[0]);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets Staff as a data table
        /// </summary>
        protected override DataTable GetStaffData([CanBeNull] Expression restriction)
        {
            // Based on currentDate and date range, determine the date range to use for staff assignment availability
            // currentDate will fall before or within the date range in most cases, but to be safe, we check that
            // currentDate is between the start and end date before setting that date as the assignment availability
            // start date. By default, the date range's start date is used.
            DateTime currentDate = TrainingDateOverride.Instance.Now.Date;
            // Both comparisons are strict and use dates only. For a range of 1 Mar to 8 Mar
            // exclusive: today 4 Mar gives 4 Mar; today 1 Mar, today 8 Mar or today 10 Mar all
            // give 1 Mar.
            DateTime assignmentAvailabilityStartDate = currentDate > this._scheduleItemUrgentTabControl.StartDateLocal.Date && currentDate < this._scheduleItemUrgentTabControl.EndDateLocalExclusive.Date ? currentDate : this._scheduleItemUrgentTabControl.StartDateLocal.Date;

            // The assignment availability end date is set as the dateRange's end date
            var assignmentAvailabilityDateRange = new DateTimeRange(DateTime.SpecifyKind(assignmentAvailabilityStartDate, DateTimeKind.Local), DateTime.SpecifyKind(this._scheduleItemUrgentTabControl.EndDateLocalExclusive, DateTimeKind.Local));
            // The range end keeps EndDateLocalExclusive with its time of day; only the comparison
            // above uses its date part.
            return this.StaffDataLoader.GetStaffDataAsTable(restriction, assignmentAvailabilityDateRange);
        }

        internal override void RefreshData(bool fullRefreshGrids)
        {
            // Base refresh runs first, then the tab visibility, the grids, the qualified staff
            // (read after the grids reload) and the background worker.
            base.RefreshData(fullRefreshGrids);

            // Tab visibility here follows UserPreferences.Instance.UrgentTabEnabled, whereas
            // SetUrgentTabVisibilityAndRefresh uses the UrgentTabAvailable property.
            this._scheduleItemUrgentTabControl.SetUrgentTabVisibility(UserPreferences.Instance.UrgentTabEnabled);
            this._scheduleItemUrgentTabControl.RefreshGrids(fullRefreshGrids);

            this.RefreshQualifiedStaff();

            // The background worker is started last, after the grids and qualified staff are
            // refreshed.
            this.StartBackgroundWorker();
        }

        /// <summary>
        /// Sets the schedule item icon and tool tip.
        /// </summary>
        /// <param name="e">
        /// The <see cref="InitializeRowEventArgs"/> instance containing the event data.
        /// </param>
        /// <param name="columnName"></param>
        internal static void SetScheduleItemIconAndToolTip(InitializeRowEventArgs e, string columnName)
        {
            var scheduleItemTypeCell = e.Row.Cells[columnName];
            // The cell value is unboxed to ScheduleItemType, so the cell must hold that enum or
            // its underlying integer type; null throws.
            var scheduleTaskType = (ScheduleItemType)scheduleItemTypeCell.Value;

            // The same enum value picks both the icon and the translated tooltip text, so the two
            // always match for a row.
            scheduleItemTypeCell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(scheduleTaskType);
            scheduleItemTypeCell.ToolTipText = EnumCache.GetTranslatedEnumDescription(scheduleTaskType);
        }

        /// <summary>
        /// Called for both grids; isLeftGrid adds the assigned-staff and target-date columns, which
        /// the narrower right grid omits.
        /// </summary>
        internal static void InternalInitializeLayout(InitializeLayoutEventArgs e, bool isLeftGrid)
        {
            // Some version of Windows forced the column filters to be applied synchronously.
            // Filtering is based on the EditorComponent, which is not available during this event.
            e.Layout.Grid.BeginInvoke(new MethodInvoker(() =>
            {
                // The grid-wide setting is made here and repeated on band 0 below, per the
                // existing note.
                e.Layout.Grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

                UltraGridBand band = e.Layout.Bands[0];
                band.Layout.AutoFitStyle = AutoFitStyle.None;
                band.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
                band.Override.RowSizing = RowSizing.Free;
                band.Override.AllowColSizing = AllowColSizing.Free;
                band.Override.ColumnSizingArea = ColumnSizingArea.EntireColumn;

                // Allows the override of the HeaderClickAction assignment in Scheduling Assignments grid.
                band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

                // Applies the transparent text effect to the schedule item type column, which
                // shows an icon through SetScheduleItemIconAndToolTip.
                band.ApplyTransparentTextEffect((string)ScheduleItemEntity.ScheduleItemTypeKey);

                e.Layout.ApplyColumnChooserEffect();

                // The left grid ends with 7 entries (type 24, client id 85, description 110,
                // assigned staff 85, remaining hours 55, two target dates 85 each); the right grid
                // ends with 4. The enumeration order of these keys is passed to
                // SetColumnVisibleOrder.
                var visibleColumnSettings = new Dictionary<string, int>(7)
                    {
                        { (string)ScheduleItemEntity.ScheduleItemTypeKey, 24 },
                        { Fields.ClientId.Name, 85 },
                        { Fields.Description.Name, 110 }
                    };

                if (isLeftGrid)
                {
                    // Added between description and remaining hours, so in the left grid assigned
                    // staff shows before the hours.
                    visibleColumnSettings.Add(Fields.AssignedStaffIdList.Name, 85);
                }

                // Added for both grids, so remaining hours is the last column in the right grid.
                visibleColumnSettings.Add(Fields.RemainingHours.Name, 55);

                // Target Start Date and Target Complete Date, as well as their tool tips, are hidden in the right
                // grid due to space constraint. To ensure tool tips are not displayed as well, we don't add those
                // columns' settings if this is the right grid.
                if (isLeftGrid)
                {
                    // Only the left grid gets width settings for the target dates; in the right
                    // grid they keep whatever Hidden state ConfigureScheduleItemColumn left them
                    // with.
                    visibleColumnSettings.Add(Fields.TargetStartDateUtc.Name, 85);
                    visibleColumnSettings.Add(Fields.TargetCompleteDateUtc.Name, 85);
                }

                ColumnsCollection columns = band.Columns;
                foreach (UltraGridColumn column in columns)
                {
                    // Configure column for filtering and sorting
                    if (!AssignmentsGridWithResultLimitPanelControl.ConfigureScheduleItemColumn(column))
                    {
                        // Columns that ConfigureScheduleItemColumn does not accept are hidden and
                        // removed from the column chooser.
                        column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                        column.Hidden = true;
                    }

                    // Adjust column width and visibility
                    int width;
                    // Listed columns are unhidden and sized even if the step above hid them; they
                    // stay excluded from the chooser in that case.
                    if (visibleColumnSettings.TryGetValue(column.Key, out width))
                    {
                        column.Hidden = false;
                        column.Width = width;
                    }
                }

                // Set check box icons
                band.ApplyBooleanCheckImageColumnEffect();

                // set initial sorting for each grid
                columns[Fields.ClientId.Name].SortIndicator = SortIndicator.None;
                // The target-date sort indicators are set on both grids, including the right grid
                // where those columns are not in the visible list.
                columns[Fields.TargetStartDateUtc.Name].SortIndicator = SortIndicator.Ascending;
                columns[Fields.TargetCompleteDateUtc.Name].SortIndicator = SortIndicator.Ascending;

                // This runs last, so the visible order follows the dictionary after all widths and
                // visibility are settled.
                columns.SetColumnVisibleOrder(visibleColumnSettings.Keys);
            }));
        }

        protected override void RefreshSingleScheduleItemGridRow(int scheduleItemKey)
        {
            // Delegates to the tab control, which refreshes the rows for that key.
            this._scheduleItemUrgentTabControl.RefreshSingleGridRow(scheduleItemKey);
        }

        private void OutlookCalendarPane_VisibleMonthsChanged(object sender, EventArgs e)
        {
            // A change to the visible months resets the base view's timer.
            this.ResetTimer();
        }

        /// <summary>
        /// Handles event thrown when updating appointment location and/or starttime and endtime by
        /// dragging and resizing.
        /// </summary>
        private void _calendarWithMultipleViewsDragAndResizeHandler_AppointmentMovingOrResizing(object sender, ScheduleEntryAppointmentChangingArgs e)
        {
            // Handle the move or resize request
            bool wasCancelled;
            // A non-empty message means the move or resize was not applied; wasCancelled tells
            // whether no warning should be shown.
            string resultMessage = ScheduleEntryAppointmentMovingOrResizingHandler(this, this.DataService, e, out wasCancelled);
            // An empty or null message is the success path and falls through to the refreshes
            // below.
            if (!string.IsNullOrEmpty(resultMessage))
            {
                // They are warning users if the appointment was not moved/resized because of another appointment overlap
                if (!wasCancelled)
                {
                    // The warning joins a newline and the result message into the
                    // cancelled-updates text and shows it under the product name.
                    MessageBox.Show(this, StringFormatter.Format(Strings.CalendarScreens_UpdatesCancelled, Environment.NewLine, resultMessage), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                // After a successful change, the grid row is refreshed first, then the item's
                // appointments, then the appearances of every appointment matching the key.
                return;
            }

            // update the schedule item grid with updated information
            this.RefreshSingleScheduleItemGridRow(e.ScheduleItemKey);

            // Update the modified calendar appointment(s) accordingly
            this.RefreshAppointments(e.ScheduleItemKey, (ScheduleItemType)e.ScheduleItemTypeKey);

            // Update modified calendar appointments' appearances
            CalendarUtils.UpdateMatchingAppointmentAppearances(new[] { e.ScheduleItemKey }, this.CalendarInfo.Appointments);
        }

        private void _calendarWithMultipleViewsDragDropHandler_ItemDragDrop(object sender, ScheduleEntryAppointmentChangingArgs e)
        {
            // Nothing is refreshed unless HandleItemDrop reports success.
            if (this.HandleItemDrop(e))
            {
                this.RefreshSingleScheduleItemGridRow(e.ScheduleItemKey);
                var scheduleItemType = (ScheduleItemType)e.ScheduleItemTypeKey;
                // Appointments are reloaded only when PromptIfTypeNotSelected returns true;
                // otherwise only the grid row reflects the drop.
                if (this.PromptIfTypeNotSelected(scheduleItemType))
                {
                    this.RefreshAppointments(e.ScheduleItemKey, scheduleItemType);
                }
            }
        }

        /// <summary>
        /// Gets the selected date.
        /// </summary>
        protected override DateTime? SelectedDate()
        {
            // The selected date is taken from the calendar control on each call.
            return this._calendarWithMultipleViewsControl.GetSelectedDate();
        }

        /// <summary>
        /// Gets the active owner.
        /// </summary>
        protected override Owner ActiveOwner
        {
            // The active owner is taken from the calendar control on each call.
            get { return this._calendarWithMultipleViewsControl.GetActiveOwner(); }
        }

        #region Overrides of ScheduleBaseView

        /// <summary>
        /// Sets the urgent tab visibility and optionally refreshes it if appropriate.
        /// </summary>
        internal override void SetUrgentTabVisibilityAndRefresh(bool forceRefresh)
        {
            // Visibility follows UrgentTabAvailable, and a reload happens only when the tab is
            // available and forceRefresh is true; available with forceRefresh false shows the tab
            // without reloading it.
            this._scheduleItemUrgentTabControl.SetUrgentTabVisibility(this._urgentTabAvailable);
            this._scheduleItemUrgentTabControl.RefreshUrgent(this._urgentTabAvailable && forceRefresh);
        }

        #endregion

        /// <summary>
        /// Gets or sets task or project keys for filtering the list.  Defaults
        /// to display all tasks and projects.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<int> ScheduleItemKeys
        {
            get
            {
                // The keys are stored only on the tab control.
                return this._scheduleItemUrgentTabControl.ScheduleItemKeys;
            }

            set
            {
                this._scheduleItemUrgentTabControl.ScheduleItemKeys = value;
                // An existing selection is kept; only when none exists does the first key become
                // selected.
                if (!this._scheduleItemUrgentTabControl.SelectedScheduleItemKey.HasValue)
                {
                    // An empty sequence makes FirstOrDefault return 0, which becomes the selected
                    // key; a null value throws here when there is no selection.
                    this._scheduleItemUrgentTabControl.SelectedScheduleItemKey = value.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting date to display in the calendar. Only used if there are no cached settings for
        /// the region date range.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? CalendarStartDate { get; set; }

        /// <summary>
        /// Gets the selected date range (if any).
        /// </summary>
        /// <value></value>
        protected override DateTimeRange? SelectedDateTimeRange
        {
            get
            {
                // The range comes straight from the calendar control.
                return this._calendarWithMultipleViewsControl.SelectedDateTimeRange;
            }
        }

        private void _scheduleItemUrgentTabControl_ScheduleItemAdding(object sender, ScheduleItemUrgentTabControl.ScheduleItemAddingEventArgs e)
        {
            // Runs only while the calendar menu is open, between the subscription in
            // ContextMenuStrip_Opening and its removal after ContextMenuStrip_Closed.
            e.Data = this;
        }

        #region Overrides of ScheduleBaseView

        /// <summary>
        /// Gets or sets a value indicating whether the status indicators are visible.
        /// </summary>
        protected override bool StatusIndicatorVisible
        {
            get { return this._calendarWithMultipleViewsControl.StatusIndicatorVisible; }
            set { this._calendarWithMultipleViewsControl.StatusIndicatorVisible = value; }
        }

        /// <summary>
        /// Gets the schedule item urgent tab control.
        /// </summary>
        protected override ScheduleItemUrgentTabControl ScheduleItemUrgentTabControl
        {
            get { return this._scheduleItemUrgentTabControl; }
        }

        #endregion

        #region Dispose

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup happens only on an explicit Dispose, not when finalizing.
            if (disposing)
            {
                // Only the tooltip handler is unregistered here. The constructor creates it only
                // outside the designer, so it may be null.
                if (this._calendarWithMultipleViewsToolTipHandler != null)
                {
                    this._calendarWithMultipleViewsToolTipHandler.UnregisterEvents();
                }

                // Disposes the components container when it is set.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Base disposal runs last, after this view's own cleanup.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds this view's controls and places them in the panels and docking windows that the
        /// base view provides, so the base constructor must have created those first. The top bar
        /// is a one-row, three-column table: staff button, range label taking the remaining width,
        /// and timeline interval control.
        /// </summary>
        private void InitializeComponent()
        {
            this._calendarWithMultipleViewsControl = new CalendarWithMultipleViewsControl();
            this._selectStaffButton = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._timelineIntervalControl = new TimelineIntervalControl();
            this._rangeLabel = new Label();
            this._scheduleItemUrgentTabControl = new ScheduleItemUrgentTabControl();
            this._topInfoLabel = new Label();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)this.ultraDockManager1).BeginInit();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // panel1
            this.panel1.Controls.Add(this._scheduleItemUrgentTabControl);
            this.panel1.Controls.Add(this._topInfoLabel);
            this.panel1.Size = new Size(602, 322);

            // panel3
            this.panel3.Controls.Add(this._calendarWithMultipleViewsControl);
            this.panel3.Controls.Add(this.tableLayoutPanel1);
            this.panel3.Size = new Size(594, 195);

            // ultraDockManager1
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowClose = DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.BorderStylePane = (UIElementBorderStyle)16;

            // windowDockingArea2
            this.windowDockingArea2.Size = new Size(602, 228);

            // dockableWindow2
            this.dockableWindow2.Size = new Size(598, 219);

            // _scheduleBaseViewUnpinnedTabAreaBottom
            this._scheduleBaseViewUnpinnedTabAreaBottom.Size = new Size(836, 0);

            // _scheduleBaseViewUnpinnedTabAreaTop
            this._scheduleBaseViewUnpinnedTabAreaTop.Size = new Size(836, 0);

            // _scheduleBaseViewUnpinnedTabAreaRight
            this._scheduleBaseViewUnpinnedTabAreaRight.Location = new Point(836, 0);

            // _calendarWithMultipleViewsControl
            this._calendarWithMultipleViewsControl.Dock = DockStyle.Fill;
            this._calendarWithMultipleViewsControl.Location = new Point(0, 33);
            this._calendarWithMultipleViewsControl.Name = "_calendarWithMultipleViewsControl";
            this._calendarWithMultipleViewsControl.Size = new Size(594, 162);
            this._calendarWithMultipleViewsControl.TabIndex = 1;

            // _selectStaffButton
            this._selectStaffButton.AutoSize = true;
            this._selectStaffButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._selectStaffButton.Location = new Point(3, 4);
            this._selectStaffButton.Margin = new Padding(3, 4, 3, 3);
            this._selectStaffButton.MinimumSize = new Size(75, 23);
            this._selectStaffButton.Name = "_selectStaffButton";
            this._selectStaffButton.Size = new Size(75, 23);
            this._selectStaffButton.TabIndex = 0;
            this._selectStaffButton.UseVisualStyleBackColor = true;
            this._selectStaffButton.Click += this._staffSelectButton_Click;

            // tableLayoutPanel1
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._selectStaffButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._timelineIntervalControl, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._rangeLabel, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(594, 33);
            this.tableLayoutPanel1.TabIndex = 0;

            // _timelineIntervalControl
            this._timelineIntervalControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._timelineIntervalControl.Dock = DockStyle.Fill;
            this._timelineIntervalControl.Location = new Point(438, 3);
            this._timelineIntervalControl.Name = "_timelineIntervalControl";
            this._timelineIntervalControl.Size = new Size(153, 27);
            this._timelineIntervalControl.TabIndex = 1;

            // _rangeLabel
            this._rangeLabel.Dock = DockStyle.Fill;
            this._rangeLabel.Location = new Point(84, 0);
            this._rangeLabel.Name = "_rangeLabel";
            this._rangeLabel.Size = new Size(348, 33);
            this._rangeLabel.TabIndex = 6;
            this._rangeLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _scheduleItemUrgentTabControl
            this._scheduleItemUrgentTabControl.Dock = DockStyle.Fill;
            this._scheduleItemUrgentTabControl.Location = new Point(0, 28);
            this._scheduleItemUrgentTabControl.Name = "_scheduleItemUrgentTabControl";
            this._scheduleItemUrgentTabControl.Size = new Size(602, 294);
            this._scheduleItemUrgentTabControl.TabIndex = 1;

            // _topInfoLabel
            this._topInfoLabel.Dock = DockStyle.Top;
            this._topInfoLabel.Location = new Point(0, 0);
            this._topInfoLabel.Name = "_topInfoLabel";
            this._topInfoLabel.Size = new Size(602, 28);
            this._topInfoLabel.TabIndex = 0;
            this._topInfoLabel.TextAlign = ContentAlignment.MiddleLeft;

            // ScheduleItemsView
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ScheduleItemsView";
            this.Size = new Size(836, 550);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)this.ultraDockManager1).EndInit();
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
