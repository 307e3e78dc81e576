/*
 * Provides the options strip for the staff assignments view: a view-style choice, a date mode, a
 * staff picker, and a date criterion for each mode (an assignment filter, a target date range, or
 * a "schedule through" week list). Each change to an option is written back to the shared
 * CommonStringKeyValueSettings when one is attached, and then raises OptionChanged. The *Resolved
 * properties let the view read the current criteria from any thread, and each returns null for
 * modes that are not active. RestoreSettings should follow assignment of the settings object, and
 * OnLoad fills the week list and loads the filter, so those values only resolve fully after load.
 * A collapse/expand toggle and the date mode together decide which criterion panel is shown.
 */
using System;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Implements ITranslator so the combo texts, week labels and captions can be refreshed in
    /// place when the language changes.
    /// </summary>
    internal class AssignmentsViewOptionsControl : UserControl, ITranslator
    {
        private readonly ComboBoxDataBinder _viewTypeComboBoxDataBinder;
        private readonly ComboBoxDataBinder _dateModeComboBoxDataBinder;
        private System.Drawing.Image _upChevrons;
        private System.Drawing.Image _downChevrons;
        /// <summary>
        /// Static, so the rows from the most recent CreateScheduleDateRangeDataSource call, shared
        /// across instances, are the ones PerformTranslation relabels.
        /// </summary>
        private static DataRow _thisWeekRow;
        private static DataRow _nextWeekRow;
        private static DataRow _twoWeeksRow;
        private static DataRow _threeWeeksRow;
        private static DataRow _fourWeeksRow;
        /// <summary>
        /// Starts false, so all criterion panels are hidden until the toggle button is clicked.
        /// </summary>
        private bool _expanded;

        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommonStringKeyValueSettings Settings { get; set; }

        /// <summary>
        /// Set only by the filter control's apply callback wired in OnLoad; stays null until a
        /// filter has been applied.
        /// </summary>
        [CanBeNull]
        private ApplyFilterEventArgs AssignmentApplyFilterEventArgs { get; set; }

        /// <summary>
        /// Marshals onto the UI thread when called from another thread, because it reads the
        /// date-mode combo.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ApplyFilterEventArgs AssignmentApplyFilterEventArgsResolved => InvokeRequired
            ? (ApplyFilterEventArgs)Invoke(new Func<ApplyFilterEventArgs>(GetAssignmentArgsInternal))
            : GetAssignmentArgsInternal();

        /// <summary>
        /// Scheduled-range mode does not use the assignment filter, so null is returned there even
        /// if a filter was applied earlier.
        /// </summary>
        [CanBeNull]
        private ApplyFilterEventArgs GetAssignmentArgsInternal()
            => DateMode == AssignmentsViewDateMode.ScheduledDateRange ? null : AssignmentApplyFilterEventArgs;

        /// <summary>
        /// In-memory list of chosen staff keys; it is persisted as XML under
        /// "AssignmentsViewSelectedStaffKeys" and reloaded from there.
        /// </summary>
        private readonly List<int> _selectedStaffKeys = new List<int>();
        /// <summary>
        /// While true, selection changes in the week combo come from row refreshes rather than the
        /// user, and its handler ignores them.
        /// </summary>
        private DynamicallyBindable<bool> _refreshing = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// While true, combo and date-range change handlers neither write settings nor raise
        /// OptionChanged; used during retranslation.
        /// </summary>
        private readonly DynamicallyBindable<bool> _ignoreChange =
            new DynamicallyBindable<bool>();

        public AssignmentsViewOptionsControl()
        {
            InitializeComponent();

            // The binder fills the combo from the enum's values, so SelectedValue holds an
            // AssignmentsViewViewMode.
            _viewTypeComboBoxDataBinder =
                new ComboBoxDataBinder(_viewTypeComboBox, typeof(AssignmentsViewViewMode), "DisplayMember", "Value");

            // Both defaults are set before translation so the combos already hold a value that
            // PerformTranslation can keep.
            _viewTypeComboBox.SelectedValue = AssignmentsViewViewMode.Tiles;

            _dateModeComboBoxDataBinder = new ComboBoxDataBinder(_dateModeComboBox, typeof(AssignmentsViewDateMode), "DisplayMember", "Value");
            _dateModeComboBox.SelectedValue = AssignmentsViewDateMode.TargetDateRange;
            PerformTranslation();
        }

        /// <summary>
        /// Assigns Settings first, so the combo change handlers fired by the restored selections
        /// write the same values back and raise OptionChanged when visible.
        /// </summary>
        public void RestoreSettings([CanBeNull] CommonStringKeyValueSettings settings)
        {
            Settings = settings;

            // With no settings, only the two modes are reset to their defaults; the week choice,
            // date range and staff list stay as they were.
            if (settings == null)
            {
                DateMode = AssignmentsViewDateMode.TargetDateRange;
                ViewMode = AssignmentsViewViewMode.Tiles;
                return;
            }

            var storedViewMode = settings.GetEnumeration<AssignmentsViewViewMode>("AssignmentsViewViewMode");
            if (storedViewMode.HasValue)
            {
                // A value missing from storage falls back to Tiles, the same default as the
                // constructor.
                _viewTypeComboBox.SelectedValue = storedViewMode.Value;
            }
            else
            {
                _viewTypeComboBox.SelectedValue = AssignmentsViewViewMode.Tiles;
            }

            var storedDateMode = settings.GetEnumeration<AssignmentsViewDateMode>("AssignmentsViewDateMode");
            var dateMode = storedDateMode ?? AssignmentsViewDateMode.TargetDateRange;
            DateMode = dateMode;

            var scheduledDateRange = settings.GetInt32("AssignmentsViewScheduledDateRange");
            // Matches on the WeekOffset column; if no row matches, or the list has not been filled
            // yet, FirstOrDefault gives null and the combo ends up with no selection.
            if (scheduledDateRange.HasValue)
            {
                _scheduledDateRangeComboBox.SelectedItem = _scheduledDateRangeComboBox.Items
                    .Cast<DataRowView>()
                    .Where(rowView => rowView.Row.Field<int>("WeekOffset") == scheduledDateRange.Value)
                    .FirstOrDefault();
            }

            DateRangeControlData storedAssignmentDateRange =
                DateRangeControlData.RestoreFrom(Settings, "AssignmentsViewAssignmentDateRange");
            // A null result leaves the date range control's current value in place.
            if (storedAssignmentDateRange != null)
            {
                _assignmentDateRangeControl.Value = storedAssignmentDateRange;
            }

            RestoreSelectedStaffKeyCache();
        }

        /// <summary>
        /// Changes only the in-memory list, and List.Remove drops only the first matching key;
        /// Settings keeps the stored list until SaveSelectedStaff runs again.
        /// </summary>
        public void DeselectStaff(int staffKey)
        {
            _selectedStaffKeys.Remove(staffKey);
        }

        /// <summary>
        /// Clears the cache first, so missing, empty or malformed stored XML all leave an empty
        /// staff selection.
        /// </summary>
        private void RestoreSelectedStaffKeyCache()
        {
            _selectedStaffKeys.Clear();
            if (Settings == null)
            {
                return;
            }

            string serialized = Settings.GetString("AssignmentsViewSelectedStaffKeys");
            if (string.IsNullOrEmpty(serialized))
            {
                return;
            }

            try
            {
                // Reads each staffKey child element; entries whose text does not parse as an
                // integer are skipped rather than failing the whole list.
                var keysEnumerable = XElement.Parse(serialized)
                    .Elements("staffKey")
                    .Select(z => new { z, staffKey = Formatter.ParseInteger(z.Value, CultureInfo.InvariantCulture) })
                    .Where(a => a.staffKey.HasValue)
                    .Select(a => a.staffKey.Value);
                // ToList runs the query before anything is added, so an XmlException thrown by
                // Parse leaves the list empty instead of partly filled.
                _selectedStaffKeys.AddRange(keysEnumerable.ToList());
            }
            catch (XmlException)
            {
            }
        }

        /// <summary>
        /// Writes the keys as a SelectedStaffKeys element with one staffKey child per key, in
        /// invariant culture so RestoreSelectedStaffKeyCache can read them back.
        /// </summary>
        private void SaveSelectedStaff()
        {
            if (Settings == null)
            {
                return;
            }

            try
            {
                var xElements = _selectedStaffKeys.Select(x =>
                    new XElement("staffKey", Formatter.FormatInteger(x, CultureInfo.InvariantCulture, true)));
                Settings.SetString("AssignmentsViewSelectedStaffKeys", new XElement("SelectedStaffKeys", xElements).ToString());
            }
            catch (XmlException)
            {
            }
        }

        /// <summary>
        /// Forwards subscriptions straight to the button's Click, so outside handlers run alongside
        /// the internal dialog handler.
        /// </summary>
        public event EventHandler SelectStaffButtonClicked
        {
            add => _selectStaffButton.Click += value;
            remove => _selectStaffButton.Click -= value;
        }

        public event EventHandler OptionChanged;

        /// <summary>
        /// The summary is refreshed for every change, but OptionChanged is raised only when the
        /// control that caused the change is visible.
        /// </summary>
        private void OnOptionChanged([NotNull] object sender)
        {
            UpdateSummaryText();

            if (!((Control)sender).Visible)
            {
                return;
            }

            OptionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fills the summary from whichever criterion matches the date mode, so collapsing the
        /// panels still leaves the current criterion readable.
        /// </summary>
        private void UpdateSummaryText()
        {
            _summaryLabel.Text = string.Empty;
            // SelectedValue is null before the binder has filled the combo, and then the summary
            // stays empty.
            if (_dateModeComboBox.SelectedValue == null)
            {
                return;
            }

            var dateMode = (AssignmentsViewDateMode)_dateModeComboBox.SelectedValue;
            switch (dateMode)
            {
                case AssignmentsViewDateMode.AssignmentEditDate:
                {
                    _summaryLabel.Text = _assignmentsFilterControl.FilterDescription;
                }
                    break;
                case AssignmentsViewDateMode.TargetDateRange:
                {
                    _summaryLabel.Text = StringFormatter.Format(Strings.TextWithSurroundingParenthesis,
                                                                new[] { _assignmentDateRangeControl.Value.MediumDescription });
                }
                    break;
                case AssignmentsViewDateMode.ScheduledDateRange:
                {
                    // No selection, as after a restore with no matching week, gives an empty
                    // summary.
                    var selectedItem = _scheduledDateRangeComboBox.SelectedItem;
                    if (selectedItem == null)
                    {
                        _summaryLabel.Text = string.Empty;
                    }
                    else
                    {
                        string rowText = ((DataRowView)_scheduledDateRangeComboBox.SelectedItem).Row.Field<string>("DisplayDateRange");
                        _summaryLabel.Text = rowText;
                    }
                }
                    break;
            }
        }

        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDataService DataService { get; set; }

        /// <summary>
        /// Exposes the live list, so callers see later changes made by the dialog or DeselectStaff.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<int> StaffKeys => _selectedStaffKeys;

        /// <summary>
        /// The getter calls itself through Invoke so the UI-thread branch does the real reading;
        /// outside target-date mode it yields null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeRange? AssignmentDateTimeRangeLocalResolved => InvokeRequired
            ? (DateTimeRange?)Invoke(new Func<DateTimeRange?>(() => AssignmentDateTimeRangeLocalResolved))
            : DateMode == AssignmentsViewDateMode.TargetDateRange
                ? _assignmentDateRangeControl.Value.ToDateTimeRange()
                : (DateTimeRange?)null;

        /// <summary>
        /// Same rule as the DateTimeRange form: it is only set in target-date mode and comes from
        /// the same date range control value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateRange? AssignmentDateRangeLocalResolved => InvokeRequired
            ? (DateRange?)Invoke(new Func<DateRange?>(() => AssignmentDateRangeLocalResolved))
            : DateMode == AssignmentsViewDateMode.TargetDateRange
                ? _assignmentDateRangeControl.Value.ToDateRange()
                : (DateRange?)null;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateRange? ScheduledDateRangeResolved
        {
            get
            {
                if (InvokeRequired)
                {
                    return (DateRange?)Invoke(new Func<DateRange?>(() => ScheduledDateRangeResolved));
                }

                // Checked before the mode, so a missing week selection gives null in every mode.
                if (_scheduledDateRangeComboBox.SelectedItem == null)
                {
                    return null;
                }

                DataRow selectedRow = ((DataRowView)_scheduledDateRangeComboBox.SelectedItem).Row;
                // The table column values are re-tagged as Local here, and the range itself is
                // tagged Local again before return.
                DateTime lowerInclusive = DateTime.SpecifyKind(selectedRow.Field<DateTime>("LowerInclusive"), DateTimeKind.Local);
                DateTime upperExclusive = DateTime.SpecifyKind(selectedRow.Field<DateTime>("UpperExclusive"), DateTimeKind.Local);

                if (DateMode != AssignmentsViewDateMode.ScheduledDateRange)
                {
                    return null;
                }

                return DateRange.SpecifyKind(new DateRange(lowerInclusive, upperExclusive), DateTimeKind.Local);
            }
        }

        /// <summary>
        /// Maps the chosen week offset to a group kind by adding one, e.g. offset 0 (this week)
        /// gives 1 and offset 4 gives 5.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupByWeekGroupKind? ScheduledDateRangeMaxWeekResolved => InvokeRequired
            ? (GroupByWeekGroupKind?)Invoke(new Func<GroupByWeekGroupKind?>(() => ScheduledDateRangeMaxWeekResolved))
            : DateMode == AssignmentsViewDateMode.ScheduledDateRange
                ? checked((GroupByWeekGroupKind)(((DataRowView)_scheduledDateRangeComboBox.SelectedItem).Row.Field<int>("WeekOffset") + 1))
                : (GroupByWeekGroupKind?)null;

        /// <summary>
        /// Without a data service nothing happens and no dialog opens.
        /// </summary>
        private void _selectStaffButton_Click(object sender, EventArgs e)
        {
            if (DataService == null)
            {
                return;
            }

            var staffSelectionModel = new StaffSelectionModel(DataService);
            // Preselects the current keys so the dialog opens showing the existing choice.
            staffSelectionModel.AddStaff(_selectedStaffKeys);

            // Offers only active staff whose records the user's staff-calendar view privileges
            // cover, for self and for others.
            Expression staffDataRestriction = Fields.StaffStatusKey == StaffStatus.Active
                                              & TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(DataService,
                                                      Privileges.CSP_Data_StaffCal_View_ForSelf,
                                                      Fields.StaffKey,
                                                      Privileges.CSP_Data_StaffCal_View_ForOthers_MOSS,
                                                      Privileges.CSP_Data_StaffCal_View_ForOthers_MOSO,
                                                      Fields.OfficeKey);

            using (var form = new DoubleSelectionSetupForm(staffSelectionModel.StaffDataSet, "Selected__Staff",
                       (int)SelectionMode.One, StaffEntity.Instance, staffDataRestriction,
                       StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor,
                       StaffEntity.DescriptionColumnDescriptor, "selected__staff_KEY", "staff_KEY", GetContextMenuStrip(),
                       false))
            {
                form.Size = new System.Drawing.Size(800, 600);
                form.Text = StringFormatter.Format(Strings.SelectStaffText,
                                                   new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Plural });

                DialogResult dialogResult = form.ShowDialog(this);
                // On OK the whole list is replaced by the dialog's choice, persisted and
                // announced; cancelling leaves keys and settings unchanged.
                if (dialogResult == DialogResult.OK)
                {
                    _selectedStaffKeys.Clear();
                    _selectedStaffKeys.AddRange(form.SelectedItems.Select(dataRowView => dataRowView.Row.Field<int>("staff_KEY")));
                    SaveSelectedStaff();
                    // The select-staff button is the sender, so OptionChanged is raised only if
                    // that button is visible.
                    OnOptionChanged(sender);
                }
            }
        }

        /// <summary>
        /// Builds the right-click menu for the staff lists; add, edit and delete are each turned on
        /// only when the current user holds the matching staff privilege.
        /// </summary>
        [NotNull]
        private static OnTheFlyContextMenuStrip GetContextMenuStrip()
        {
            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
            var contextMenuStrip = new OnTheFlyContextMenuStrip
                                       {
                                           CreateEntryScreenDelegate = a => new StaffSetupScreen(),
                                           KeyMember = "staff_KEY",
                                           OnTheFlyStrings = new StaffOnTheFlyStrings(),
                                           AllowAdd = privileges.HasRole(Privileges.CSP_Data_Staff_Add),
                                           AllowEdit = privileges.HasRole(Privileges.CSP_Data_Staff_Edit),
                                           AllowDelete = privileges.HasRole(Privileges.CSP_Data_Staff_Delete)
                                       };

            return contextMenuStrip;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AssignmentsViewViewMode ViewMode
        {
            get =>
                InvokeRequired
                    ? (AssignmentsViewViewMode)Invoke(new Func<AssignmentsViewViewMode>(() => ViewMode))
                    : (AssignmentsViewViewMode)_viewTypeComboBox.SelectedValue;
            set => _viewTypeComboBox.SelectedValue = value;
        }

        public void ToggleAssignmentsStaffViewType()
        {
            _viewTypeComboBox.SelectedValue = ViewMode == AssignmentsViewViewMode.Grid
                ? AssignmentsViewViewMode.Tiles
                : AssignmentsViewViewMode.Grid;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AssignmentsViewDateMode DateMode
        {
            get => (AssignmentsViewDateMode)_dateModeComboBox.SelectedValue;
            set => _dateModeComboBox.SelectedValue = value;
        }

        /// <summary>
        /// Images and the week list are set up even in the designer; filter loading and the first
        /// visibility and summary pass run only at run time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _upChevrons = Loader.LoadImage("UpChevrons", ImageTypes.Normal);
            _downChevrons = Loader.LoadImage("DownChevrons", ImageTypes.Normal);
            // Applies the chevron image for the current expansion state, which starts collapsed.
            _toggleExpansionButton.Image = _expanded ? _upChevrons : _downChevrons;

            // The week list is built here, so it exists only after load; RestoreSettings calls
            // before that find no week rows.
            _scheduledDateRangeComboBox.DataSource = CreateScheduleDateRangeDataSource();
            _scheduledDateRangeComboBox.DisplayMember = "DisplayMember";
            _scheduledDateRangeComboBox.ValueMember = "WeekOffset";

            if (DesignMode)
            {
                return;
            }

            var loadFilterArgs = new LoadFilterArgs
            {
                FilterListName = "Schedule_Item",
                ApplyFilterEventHandler = (sender, applyFilterArgs) =>
                {
                    AssignmentApplyFilterEventArgs = applyFilterArgs;
                    OnOptionChanged(sender);
                },
                FilterSettings =
                    new CommonFilterSettings("ManageStaff.AssignmentsTab.OptionsControl.AssignmentsFilter")
            };
            _assignmentsFilterControl.LoadFilter(loadFilterArgs);

            UpdateVisibility();
            UpdateSummaryText();
        }

        private void _scheduledDateRangeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips changes caused by row refreshes or retranslation, so those neither overwrite
            // the stored week nor raise OptionChanged.
            if (_refreshing.Value || _ignoreChange.Value)
            {
                return;
            }

            if (Settings != null)
            {
                // Stores the week offset (0 to 4), not the row index, which is what
                // RestoreSettings matches against.
                int value = ((DataRowView)_scheduledDateRangeComboBox.SelectedItem).Row.Field<int>("WeekOffset");
                Settings.SetInt32("AssignmentsViewScheduledDateRange", value);
            }

            string rowText = ((DataRowView)_scheduledDateRangeComboBox.SelectedItem).Row.Field<string>("DisplayDateRange");
            _scheduledDateRangeLabel.Text = rowText;
            OnOptionChanged(sender);
        }

        /// <summary>
        /// Rebuilds the date texts each time the combo is clicked, so the weeks follow the current
        /// date when the control stays open for a long time.
        /// </summary>
        private void _scheduledDateRangeComboBox_Click(object sender, EventArgs e)
        {
            UpdateScheduleDateRangeDataSource();
        }

        /// <summary>
        /// Builds five rows for week offsets 0 to 4; every row's LowerInclusive is the start of the
        /// current week and its UpperExclusive is the end of its own week, so each choice runs from
        /// now through a later week.
        /// </summary>
        [NotNull]
        private static DataTable CreateScheduleDateRangeDataSource()
        {
            var dataTable = new DataTable { TableName = "ScheduleDateRange", Locale = CultureInfo.InvariantCulture };
            dataTable.Columns.Add("DisplayMember");
            dataTable.Columns.Add("WeekOffset", typeof(int));
            dataTable.Columns.Add("DisplayDateRange");
            dataTable.Columns.Add("LowerInclusive", typeof(DateTime));
            dataTable.Columns.Add("UpperExclusive", typeof(DateTime));

            var rangeCalculator = new RelativeWeekCalculator(0, string.Empty, string.Empty);
            // The current time comes from TrainingDateOverride rather than DateTime.Now, so an
            // overridden date shifts all five ranges.
            DateTime now = TrainingDateOverride.Instance.Now;

            Tuple<string, DateTime, DateTime> stringDatesTuple = GenerateRangeString(rangeCalculator, 0, now, null);
            // The start of the offset-0 week is kept and reused as the lower bound and display
            // start for every later row.
            DateTime boundDate = stringDatesTuple.Item2;
            _thisWeekRow = dataTable.Rows.Add(Strings.ManageStaff_Assignments_ScheduleThroughDropDown_ThisWeek, 0,
                                              stringDatesTuple.Item1, boundDate, stringDatesTuple.Item3);

            stringDatesTuple = GenerateRangeString(rangeCalculator, 1, now, boundDate);
            _nextWeekRow = dataTable.Rows.Add(Strings.ManageStaff_Assignments_ScheduleThroughDropDown_NextWeek, 1,
                                              stringDatesTuple.Item1, boundDate, stringDatesTuple.Item3);

            stringDatesTuple = GenerateRangeString(rangeCalculator, 2, now, boundDate);
            _twoWeeksRow = dataTable.Rows.Add(Strings.ManageStaff_Assignments_ScheduleThroughDropDown_TwoWeeks, 2,
                                              stringDatesTuple.Item1, boundDate, stringDatesTuple.Item3);

            stringDatesTuple = GenerateRangeString(rangeCalculator, 3, now, boundDate);
            _threeWeeksRow = dataTable.Rows.Add(Strings.ManageStaff_Assignments_ScheduleThroughDropDown_ThreeWeeks, 3,
                                                stringDatesTuple.Item1, boundDate, stringDatesTuple.Item3);

            stringDatesTuple = GenerateRangeString(rangeCalculator, 4, now, boundDate);
            _fourWeeksRow = dataTable.Rows.Add(Strings.ManageStaff_Assignments_ScheduleThroughDropDown_FourWeeks, 4,
                                               stringDatesTuple.Item1, boundDate, stringDatesTuple.Item3);

            return dataTable;
        }

        /// <summary>
        /// Recomputes the ranges and texts in place for the existing rows; it does nothing before
        /// the data source is a DataTable, for example before OnLoad.
        /// </summary>
        public void UpdateScheduleDateRangeDataSource()
        {
            using (_refreshing.BoundTo(true))
            {
                DataTable dataTable = _scheduledDateRangeComboBox.DataSource as DataTable;
                if (dataTable == null)
                {
                    return;
                }

                var rangeCalculator = new RelativeWeekCalculator(0, string.Empty, string.Empty);
                DateTime now = TrainingDateOverride.Instance.Now;

                // Stays null for the first row, so that row uses its own week start, and then
                // holds that start for all later rows.
                DateTime? lowestLowerInclusiveDate = null;
                // Rows are visited in table order, offset 0 first, which is what makes the first
                // row supply the shared lower bound.
                foreach (DataRow dataRow in dataTable.AsEnumerable())
                {
                    int weekOffset = dataRow.Field<int>("WeekOffset");
                    Tuple<string, DateTime, DateTime> stringDatesTuple =
                        GenerateRangeString(rangeCalculator, weekOffset, now, lowestLowerInclusiveDate);

                    if (lowestLowerInclusiveDate == null)
                    {
                        lowestLowerInclusiveDate = stringDatesTuple.Item2;
                    }

                    dataRow.SetField("DisplayDateRange", stringDatesTuple.Item1);
                    // For example, if offset 0 gives a week starting on day L and offset 2 gives a
                    // week ending before day U, the offset-2 row becomes L to U, and its text
                    // shows L through the day before U.
                    dataRow.SetField("LowerInclusive", lowestLowerInclusiveDate);
                    dataRow.SetField("UpperExclusive", stringDatesTuple.Item3);
                }
            }
        }

        /// <summary>
        /// Returns the display text, the week start and the week end for the week containing
        /// nowLocal plus weekOffset weeks, with both dates cut to midnight and tagged Local.
        /// </summary>
        [NotNull]
        private static Tuple<string, DateTime, DateTime> GenerateRangeString(
            [NotNull] DateRangeCalculator rangeCalculator,
            int weekOffset,
            DateTime nowLocal,
            DateTime? lowestLowerInclusiveDate)
        {
            DateRange? dateRange =
                rangeCalculator.Calculate(nowLocal.AddDays(checked(weekOffset * 7)),
                                          DayOfWeek.Saturday, null);

            if (dateRange != null)
            {
                string formatString = Strings.ManageStaff_AssignmentsView_DateRangeSurroundedWithParenthesis;
                // When a shared lower bound is given, the text shows it instead of this week's own
                // start, so each label reads from the first week through this one.
                string lower = (lowestLowerInclusiveDate ?? dateRange.Value.LowerInclusive.Date).ToString("d", Formatter.CurrentCulture);
                string upper = dateRange.Value.InclusiveUpper.ToString("d", Formatter.CurrentCulture);
                string[] @params = { lower, upper };

                string rangeString = StringFormatter.Format(formatString, @params);

                return Tuple.Create(rangeString, DateTime.SpecifyKind(dateRange.Value.LowerInclusive.Date, DateTimeKind.Local),
                                    DateTime.SpecifyKind(dateRange.Value.UpperExclusive.Date, DateTimeKind.Local));
            }

            // When the calculator yields no range, the text is empty and both dates are DateTime's
            // default value.
            return Tuple.Create(String.Empty, new DateTime(), new DateTime());
        }

        /// <summary>
        /// Persists the view mode before announcing the change, so listeners reading Settings see
        /// the new value.
        /// </summary>
        private void _viewTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ignoreChange.Value)
            {
                return;
            }

            if (Settings != null)
            {
                Settings.SetEnumeration("AssignmentsViewViewMode", ViewMode);
            }

            OnOptionChanged(sender);
        }

        private void _dateModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ignoreChange.Value)
            {
                return;
            }

            if (Settings != null)
            {
                Settings.SetEnumeration("AssignmentsViewDateMode", DateMode);
            }

            // The date mode decides which criterion panel may be shown, so visibility is updated
            // before listeners are told.
            UpdateVisibility();

            OnOptionChanged(sender);
        }

        /// <summary>
        /// The date range value saves itself under the given key, the same key RestoreSettings
        /// reads with DateRangeControlData.RestoreFrom.
        /// </summary>
        private void _assignmentDateRangeControl_ValueChanged(object sender, EventArgs e)
        {
            if (_ignoreChange.Value)
            {
                return;
            }

            if (Settings != null)
            {
                _assignmentDateRangeControl.Value.SaveSettings(Settings, "AssignmentsViewAssignmentDateRange");
            }

            OnOptionChanged(sender);
        }

        /// <summary>
        /// Called from the constructor before the week rows exist, so the static row checks can
        /// find them null on first use.
        /// </summary>
        public void PerformTranslation()
        {
            _selectStaffButton.Text = StringFormatter.Format(Strings.CalendarScreens_SelectStaffButtonText,
                                                             new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Plural });

            // Retranslating the binders can change combo selections; the flag stops those from
            // being saved or announced as user changes.
            using (_ignoreChange.BoundTo(true))
            {
                _viewTypeComboBoxDataBinder.PerformTranslation();
                _dateModeComboBoxDataBinder.PerformTranslation();

                if (_thisWeekRow != null)
                {
                    _thisWeekRow["DisplayMember"] = Strings.ManageStaff_Assignments_ScheduleThroughDropDown_ThisWeek;
                }

                if (_nextWeekRow != null)
                {
                    _nextWeekRow["DisplayMember"] = Strings.ManageStaff_Assignments_ScheduleThroughDropDown_NextWeek;
                }

                if (_twoWeeksRow != null)
                {
                    _twoWeeksRow["DisplayMember"] = Strings.ManageStaff_Assignments_ScheduleThroughDropDown_TwoWeeks;
                }

                if (_threeWeeksRow != null)
                {
                    _threeWeeksRow["DisplayMember"] = Strings.ManageStaff_Assignments_ScheduleThroughDropDown_ThreeWeeks;
                }

                if (_fourWeeksRow != null)
                {
                    _fourWeeksRow["DisplayMember"] = Strings.ManageStaff_Assignments_ScheduleThroughDropDown_FourWeeks;
                }
            }

            _viewStyleLabel.Text = Strings.ManageStaff_AssignmentsView_OptionsControl_ViewLabel;
            _groupByLabel.Text = Strings.ManageStaff_AssignmentsView_OptionsControl_DatesLabel;
            _scheduledDateRangeStaticLabel.Text = Strings.ManageStaff_AssignmentsView_OptionsControl_ScheduleThroughLabel;

            // Regenerates the date texts, since their short-date format follows
            // Formatter.CurrentCulture, then rebuilds the summary from them.
            UpdateScheduleDateRangeDataSource();
            UpdateSummaryText();

            if (_scheduledDateRangeComboBox.DataSource is DataTable dataTable)
            {
                // Widens the week combo to fit its longest translated label.
                DropDownListManagerBase.UpdateMinWidthFromListText(_scheduledDateRangeComboBox, dataTable.Columns["DisplayMember"]);
            }
        }

        /// <summary>
        /// Only flips the expansion state and panels; it raises no OptionChanged and writes nothing
        /// to settings.
        /// </summary>
        private void _toggleExpansionButton_Click(object sender, EventArgs e)
        {
            _expanded = !_expanded;
            _toggleExpansionButton.Image = _expanded ? _upChevrons : _downChevrons;
            UpdateVisibility();
        }

        /// <summary>
        /// Collapsed hides all three criterion panels; expanded shows only the panel for the
        /// current mode, with the filter panel shared by edit-date and target-date modes.
        /// </summary>
        private void UpdateVisibility()
        {
            var dateMode = (AssignmentsViewDateMode)_dateModeComboBox.SelectedValue;
            switch (dateMode)
            {
                case AssignmentsViewDateMode.AssignmentEditDate:
                    _assignmentDateRangeControlTableLayout.Visible = false;
                    _assignmentsFilterTableLayout.Visible = _expanded;
                    _scheduledDateRangeTableLayout.Visible = false;
                    break;
                case AssignmentsViewDateMode.TargetDateRange:
                    _assignmentsFilterTableLayout.Visible = _expanded;
                    _scheduledDateRangeTableLayout.Visible = false;
                    _assignmentDateRangeControlTableLayout.Visible = _expanded;
                    break;
                case AssignmentsViewDateMode.ScheduledDateRange:
                    _assignmentDateRangeControlTableLayout.Visible = false;
                    _assignmentsFilterTableLayout.Visible = false;
                    _scheduledDateRangeTableLayout.Visible = _expanded;
                    break;
            }
        }

        /// <summary>
        /// Designer-created child controls; they are assigned only in InitializeComponent and must
        /// exist before the constructor's binders use the combos.
        /// </summary>
        private IContainer components;
        private CaptionLabel _groupByLabel;
        private ComboBox _dateModeComboBox;
        private ComboBox _viewTypeComboBox;
        private CaptionLabel _viewStyleLabel;
        private Button _selectStaffButton;
        private FilterSingleLine _assignmentsFilterControl;
        private DateRangeControl _assignmentDateRangeControl;
        private Label _scheduledDateRangeLabel;
        private ComboBox _scheduledDateRangeComboBox;
        private CaptionLabel _scheduledDateRangeStaticLabel;
        private Button _toggleExpansionButton;
        private Label _summaryLabel;
        private TableLayoutPanel _scheduledDateRangeTableLayout;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel _assignmentsFilterTableLayout;
        private TableLayoutPanel _assignmentDateRangeControlTableLayout;

        /// <summary>
        /// Disposes the designer container when disposing; the child controls go through the base
        /// UserControl disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// All four layout panels dock to the top, and later-added controls dock first, so
        /// tableLayoutPanel1 sits at y 0, then the date range panel at 29, the filter panel at 59
        /// and the week panel at 88.
        /// </summary>
        private void InitializeComponent()
        {
            _groupByLabel = new CaptionLabel();
            _dateModeComboBox = new ComboBox();
            _viewTypeComboBox = new ComboBox();
            _viewStyleLabel = new CaptionLabel();
            _selectStaffButton = new Button();
            _assignmentsFilterControl = new FilterSingleLine();
            _assignmentDateRangeControl = new DateRangeControl();
            _scheduledDateRangeLabel = new Label();
            _scheduledDateRangeComboBox = new ComboBox();
            _scheduledDateRangeStaticLabel = new CaptionLabel();
            _summaryLabel = new Label();
            _toggleExpansionButton = new Button();
            _scheduledDateRangeTableLayout = new TableLayoutPanel();
            tableLayoutPanel1 = new TableLayoutPanel();
            _assignmentsFilterTableLayout = new TableLayoutPanel();
            _assignmentDateRangeControlTableLayout = new TableLayoutPanel();
            ((ISupportInitialize)_assignmentDateRangeControl).BeginInit();
            _scheduledDateRangeTableLayout.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            _assignmentsFilterTableLayout.SuspendLayout();
            _assignmentDateRangeControlTableLayout.SuspendLayout();
            SuspendLayout();
            //
            // _groupByLabel
            //
            _groupByLabel.AutoSize = true;
            _groupByLabel.Dock = DockStyle.Fill;
            _groupByLabel.Location = new System.Drawing.Point(194, 0);
            _groupByLabel.Name = "_groupByLabel";
            _groupByLabel.Size = new System.Drawing.Size(78, 29);
            _groupByLabel.TabIndex = 3;
            //
            // _dateModeComboBox
            //
            _dateModeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _dateModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _dateModeComboBox.FormattingEnabled = true;
            _dateModeComboBox.Location = new System.Drawing.Point(278, 3);
            _dateModeComboBox.Name = "_dateModeComboBox";
            _dateModeComboBox.Size = new System.Drawing.Size(42, 21);
            _dateModeComboBox.TabIndex = 4;
            _dateModeComboBox.SelectedIndexChanged += _dateModeComboBox_SelectedIndexChanged;
            //
            // _viewTypeComboBox
            //
            _viewTypeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _viewTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _viewTypeComboBox.FormattingEnabled = true;
            _viewTypeComboBox.Location = new System.Drawing.Point(146, 3);
            _viewTypeComboBox.Name = "_viewTypeComboBox";
            _viewTypeComboBox.Size = new System.Drawing.Size(42, 21);
            _viewTypeComboBox.TabIndex = 2;
            _viewTypeComboBox.SelectedIndexChanged += _viewTypeComboBox_SelectedIndexChanged;
            //
            // _viewStyleLabel
            //
            _viewStyleLabel.AutoSize = true;
            _viewStyleLabel.Dock = DockStyle.Fill;
            _viewStyleLabel.Location = new System.Drawing.Point(56, 0);
            _viewStyleLabel.Name = "_viewStyleLabel";
            _viewStyleLabel.Size = new System.Drawing.Size(84, 29);
            _viewStyleLabel.TabIndex = 1;
            //
            // _selectStaffButton
            //
            _selectStaffButton.AutoSize = true;
            _selectStaffButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _selectStaffButton.Location = new System.Drawing.Point(0, 2);
            _selectStaffButton.Margin = new Padding(0, 2, 3, 3);
            _selectStaffButton.MinimumSize = new System.Drawing.Size(50, 23);
            _selectStaffButton.Name = "_selectStaffButton";
            _selectStaffButton.Size = new System.Drawing.Size(50, 23);
            _selectStaffButton.TabIndex = 0;
            _selectStaffButton.UseVisualStyleBackColor = true;
            _selectStaffButton.Click += _selectStaffButton_Click;
            //
            // _assignmentsFilterControl
            //
            _assignmentsFilterControl.Dock = DockStyle.Fill;
            _assignmentsFilterControl.Location = new System.Drawing.Point(0, 3);
            _assignmentsFilterControl.Margin = new Padding(0, 3, 3, 3);
            _assignmentsFilterControl.Name = "_assignmentsFilterControl";
            _assignmentsFilterControl.ShowSearch = false;
            _assignmentsFilterControl.Size = new System.Drawing.Size(677, 23);
            _assignmentsFilterControl.TabIndex = 0;
            //
            // _assignmentDateRangeControl
            //
            _assignmentDateRangeControl.Dock = DockStyle.Fill;
            _assignmentDateRangeControl.Location = new System.Drawing.Point(0, 3);
            _assignmentDateRangeControl.Margin = new Padding(0, 3, 3, 3);
            _assignmentDateRangeControl.MinimumSize = new System.Drawing.Size(539, 28);
            _assignmentDateRangeControl.Name = "_assignmentDateRangeControl";
            _assignmentDateRangeControl.Size = new System.Drawing.Size(677, 28);
            _assignmentDateRangeControl.TabIndex = 0;
            _assignmentDateRangeControl.ValueChanged += _assignmentDateRangeControl_ValueChanged;
            //
            // _scheduledDateRangeLabel
            //
            _scheduledDateRangeLabel.AutoSize = true;
            _scheduledDateRangeLabel.Dock = DockStyle.Fill;
            _scheduledDateRangeLabel.Location = new System.Drawing.Point(255, 0);
            _scheduledDateRangeLabel.Name = "_scheduledDateRangeLabel";
            _scheduledDateRangeLabel.Size = new System.Drawing.Size(1, 28);
            _scheduledDateRangeLabel.TabIndex = 2;
            _scheduledDateRangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // _scheduledDateRangeComboBox
            //
            _scheduledDateRangeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _scheduledDateRangeComboBox.FormattingEnabled = true;
            _scheduledDateRangeComboBox.Location = new System.Drawing.Point(176, 3);
            _scheduledDateRangeComboBox.Name = "_scheduledDateRangeComboBox";
            _scheduledDateRangeComboBox.Size = new System.Drawing.Size(73, 21);
            _scheduledDateRangeComboBox.TabIndex = 1;
            _scheduledDateRangeComboBox.SelectedIndexChanged += _scheduledDateRangeComboBox_SelectedIndexChanged;
            _scheduledDateRangeComboBox.Click += _scheduledDateRangeComboBox_Click;
            //
            // _scheduledDateRangeStaticLabel
            //
            _scheduledDateRangeStaticLabel.AutoSize = true;
            _scheduledDateRangeStaticLabel.Dock = DockStyle.Fill;
            _scheduledDateRangeStaticLabel.Location = new System.Drawing.Point(0, 0);
            _scheduledDateRangeStaticLabel.Margin = new Padding(0, 0, 3, 0);
            _scheduledDateRangeStaticLabel.Name = "_scheduledDateRangeStaticLabel";
            _scheduledDateRangeStaticLabel.Size = new System.Drawing.Size(170, 28);
            _scheduledDateRangeStaticLabel.TabIndex = 0;
            //
            // _summaryLabel
            //
            _summaryLabel.Dock = DockStyle.Fill;
            _summaryLabel.Location = new System.Drawing.Point(351, 0);
            _summaryLabel.MinimumSize = new System.Drawing.Size(144, 29);
            _summaryLabel.Name = "_summaryLabel";
            _summaryLabel.Size = new System.Drawing.Size(370, 29);
            _summaryLabel.TabIndex = 8;
            _summaryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // _toggleExpansionButton
            //
            _toggleExpansionButton.Location = new System.Drawing.Point(323, 3);
            _toggleExpansionButton.Margin = new Padding(0, 3, 0, 0);
            _toggleExpansionButton.Name = "_toggleExpansionButton";
            _toggleExpansionButton.Size = new System.Drawing.Size(22, 22);
            _toggleExpansionButton.TabIndex = 5;
            _toggleExpansionButton.UseVisualStyleBackColor = true;
            _toggleExpansionButton.Click += _toggleExpansionButton_Click;
            //
            // _scheduledDateRangeTableLayout
            //
            _scheduledDateRangeTableLayout.ColumnCount = 4;
            _scheduledDateRangeTableLayout.ColumnStyles.Add(new ColumnStyle());
            _scheduledDateRangeTableLayout.ColumnStyles.Add(new ColumnStyle());
            _scheduledDateRangeTableLayout.ColumnStyles.Add(new ColumnStyle());
            _scheduledDateRangeTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _scheduledDateRangeTableLayout.Controls.Add(_scheduledDateRangeLabel, 2, 0);
            _scheduledDateRangeTableLayout.Controls.Add(_scheduledDateRangeStaticLabel, 0, 0);
            _scheduledDateRangeTableLayout.Controls.Add(_scheduledDateRangeComboBox, 1, 0);
            _scheduledDateRangeTableLayout.Dock = DockStyle.Top;
            _scheduledDateRangeTableLayout.Location = new System.Drawing.Point(0, 88);
            _scheduledDateRangeTableLayout.Name = "_scheduledDateRangeTableLayout";
            _scheduledDateRangeTableLayout.RowCount = 1;
            _scheduledDateRangeTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _scheduledDateRangeTableLayout.Size = new System.Drawing.Size(680, 27);
            _scheduledDateRangeTableLayout.TabIndex = 3;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 7;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 376F));
            tableLayoutPanel1.Controls.Add(_summaryLabel, 6, 0);
            tableLayoutPanel1.Controls.Add(_selectStaffButton, 0, 0);
            tableLayoutPanel1.Controls.Add(_toggleExpansionButton, 5, 0);
            tableLayoutPanel1.Controls.Add(_viewStyleLabel, 1, 0);
            tableLayoutPanel1.Controls.Add(_groupByLabel, 3, 0);
            tableLayoutPanel1.Controls.Add(_viewTypeComboBox, 2, 0);
            tableLayoutPanel1.Controls.Add(_dateModeComboBox, 4, 0);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0, 3, 3, 3);
            tableLayoutPanel1.MinimumSize = new System.Drawing.Size(650, 29);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            tableLayoutPanel1.Size = new System.Drawing.Size(680, 29);
            tableLayoutPanel1.TabIndex = 0;
            //
            // _assignmentsFilterTableLayout
            //
            _assignmentsFilterTableLayout.ColumnCount = 1;
            _assignmentsFilterTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _assignmentsFilterTableLayout.Controls.Add(_assignmentsFilterControl, 0, 0);
            _assignmentsFilterTableLayout.Dock = DockStyle.Top;
            _assignmentsFilterTableLayout.Location = new System.Drawing.Point(0, 59);
            _assignmentsFilterTableLayout.Margin = new Padding(0, 3, 3, 3);
            _assignmentsFilterTableLayout.Name = "_assignmentsFilterTableLayout";
            _assignmentsFilterTableLayout.RowCount = 1;
            _assignmentsFilterTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _assignmentsFilterTableLayout.Size = new System.Drawing.Size(680, 29);
            _assignmentsFilterTableLayout.TabIndex = 2;
            //
            // _assignmentDateRangeControlTableLayout
            //
            _assignmentDateRangeControlTableLayout.ColumnCount = 1;
            _assignmentDateRangeControlTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _assignmentDateRangeControlTableLayout.Controls.Add(_assignmentDateRangeControl, 0, 0);
            _assignmentDateRangeControlTableLayout.Dock = DockStyle.Top;
            _assignmentDateRangeControlTableLayout.Location = new System.Drawing.Point(0, 29);
            _assignmentDateRangeControlTableLayout.Margin = new Padding(0, 3, 3, 3);
            _assignmentDateRangeControlTableLayout.Name = "_assignmentDateRangeControlTableLayout";
            _assignmentDateRangeControlTableLayout.RowCount = 1;
            _assignmentDateRangeControlTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _assignmentDateRangeControlTableLayout.Size = new System.Drawing.Size(680, 30);
            _assignmentDateRangeControlTableLayout.TabIndex = 1;
            //
            // AssignmentsViewOptionsControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_scheduledDateRangeTableLayout);
            Controls.Add(_assignmentsFilterTableLayout);
            Controls.Add(_assignmentDateRangeControlTableLayout);
            Controls.Add(tableLayoutPanel1);
            Name = "AssignmentsViewOptionsControl";
            Size = new System.Drawing.Size(680, 118);
            ((ISupportInitialize)_assignmentDateRangeControl).EndInit();
            _scheduledDateRangeTableLayout.ResumeLayout(false);
            _scheduledDateRangeTableLayout.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            _assignmentsFilterTableLayout.ResumeLayout(false);
            _assignmentDateRangeControlTableLayout.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
