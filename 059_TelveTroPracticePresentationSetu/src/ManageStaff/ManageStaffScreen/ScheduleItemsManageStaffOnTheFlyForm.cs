/*
 * Shows a modal dialog in which an embedded schedule-items calendar view lets staff be managed for
 * a chosen set of schedule items. ShowForm is the entry point. It can widen the keys with the
 * schedule items of tasks under those projects, then queries for default staff keys and a calendar
 * start date. It pushes all three values into the view through pass-through properties before
 * showing the form. OnLoad then picks the timeline calendar and refreshes the view, so the
 * properties must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Dates;
using TelveTro.Common.Schema;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ScheduleItemsManageStaffOnTheFlyForm : JalsaLiaForm
    {
        private IContainer components;
        private ScheduleItemsView _scheduleItemsView;
        private Button _closeButton;
        private FlowLayoutPanel flowLayoutPanel1;

        public ScheduleItemsManageStaffOnTheFlyForm()
        {
            // The view only exists after InitializeComponent, so its settings key can only be set
            // after this call.
            InitializeComponent();
            // Configure ScheduleItemsView
            _scheduleItemsView.ClientSettingsKey = "ScheduleItemsManageStaffOnTheFlyForm.ScheduleItemsView";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // When ZenlelixEnvironment.InVisualStudio is true, the calendar setup and data refresh
            // are skipped entirely.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _scheduleItemsView.CalendarToolBarKey = "CalendarViewTimeline";
                _scheduleItemsView.ShowCalendarControl("CalendarViewTimeline");
                _scheduleItemsView.RefreshData(true);
            }
        }

        public static void ShowForm(IWin32Window owner, IDataService dataService, IEnumerable<int> scheduleItemKeys, bool scheduleItemCanBeProject)
        {
            // An empty key set returns before any form or query is created; GetCalendarStartDate
            // calls First() and would throw on an empty sequence.
            if (!scheduleItemKeys.Any()) return;

            using (var form = new ScheduleItemsManageStaffOnTheFlyForm())
            {
                if (scheduleItemCanBeProject)
                {
                    // Finds the projects whose schedule item key was passed, joins their tasks on
                    // ProjectKey and keeps the tasks' schedule item keys. For example, if key 10
                    // is a project whose tasks have items 11 and 12, the keys become {10, 11, 12}.
                    var taskScheduleItemKeyQuery = Entities.Project
                        .Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys.Select(key => new Common.DataService.Expression(key))))
                        .DropAllBut(Fields.ProjectKey)
                        .Join(
                            Entities.Task.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey),
                        Fields.ProjectKey)
                        .DropAllBut(Fields.ScheduleItemKey);

                    var scheduleItemsFromTasks = dataService.QueryTable(taskScheduleItemKeyQuery);
                    // LINQ Union drops duplicates, so a task item already in the list is not
                    // repeated; the result is lazy and is re-enumerated by each later use.
                    scheduleItemKeys = scheduleItemKeys.Union(scheduleItemsFromTasks.AsEnumerable().Select(row => (int)row[0]));
                }

                // The widened keys are used both for the view and for the two helper queries
                // below.
                form.ScheduleItemKeys = scheduleItemKeys;
                form.DefaultStaffKeys = GetDefaultStaffKeys(dataService, scheduleItemKeys);
                form.CalendarStartDate = GetCalendarStartDate(dataService, scheduleItemKeys);

                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// For the first schedule item, finds the earliest upcoming schedule entry if it is open, otherwise its latest schedule entry;
        /// if there is none, the later of now and the target start date.
        /// </summary>
        private static DateTime? GetCalendarStartDate(IDataService dataService, IEnumerable<int> scheduleItemKeys)
        {
            // Local now feeds the IsOpenNow check, while schedule entries are compared in UTC.
            var now = TrainingDateOverride.Instance.Now;
            var utcNow = now.ToUniversalTime();
            // Only the first schedule item is examined. The left joins keep its row even with no
            // entries, and the second join adds only entries starting from now onward. When the
            // item is open now, the earliest upcoming start wins; otherwise the latest start of
            // any entry is used. If that is null, as with an open item that has no upcoming entry,
            // Coalesce falls back to the later of now and the target start date.
            var schedule = Entities.ScheduleItemWithIsOpenNow(now)
                .Restrict(Fields.ScheduleItemKey == scheduleItemKeys.First())
                .LeftJoin(
                    Entities.ScheduleEntry
                        .DropAllBut(Fields.ScheduleEntryStartUtc, Fields.ScheduleItemKey),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.ScheduleEntryWithinRange(utcNow, new DateTimeRange(utcNow, DateTime.MaxValue.ToUniversalTime()))
                        .DropAllBut(Fields.ScheduleEntryStartUtc, Fields.ScheduleItemKey)
                        .Rename(Fields.ScheduleEntryStartUtc, new Common.DataService.FieldReference("open_schedule_entry_start_utc")),
                    Fields.ScheduleItemKey)
                .SummarizeBy(
                    new[] { Fields.ScheduleItemKey, Fields.TargetStartDateUtc, Fields.IsOpenNow },
                    new Common.DataService.FieldReference("date_we_want").DefinedAs(
                        Common.DataService.Expression.Coalesce(
                            Common.DataService.Expression.IfThenElse(
                                Fields.IsOpenNow == true,
                                Common.DataService.Expression.Min(new Common.DataService.FieldReference("open_schedule_entry_start_utc")),
                                Common.DataService.Expression.Max(Fields.ScheduleEntryStartUtc)
                            ),
                            Common.DataService.Expression.IfThenElse(utcNow > Fields.TargetStartDateUtc, utcNow, Fields.TargetStartDateUtc)
                        )
                    )
                )
                .DropAllBut(new Common.DataService.FieldReference("date_we_want"));

            var result = dataService.QueryScalar(schedule);

            // A result that is not a DateTime, such as a database null, becomes null here.
            return result as DateTime?;
        }

        /// <summary>
        /// Finds the "default" staff that will sort to the top of the staff grid: the staff assigned to the schedule items,
        /// plus the staff matching the first staff qualifications filter that can be found.
        /// </summary>
        private static IEnumerable<int> GetDefaultStaffKeys(IDataService dataService, IEnumerable<int> scheduleItemKeys)
        {
            // This lazy projection is reused by both queries below.
            var scheduleKeyExpressions = scheduleItemKeys.Select(key => new Common.DataService.Expression(key));
            // Keeps the distinct, non-null qualification filter keys on the given schedule items.
            var distinctFilterKeys = Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(scheduleKeyExpressions))
                .Restrict(Fields.StaffQualificationsFilterKey.IsNotNull()).Distinct(Fields.StaffQualificationsFilterKey);
            var firstFilterKeyRow = dataService.QueryTable(distinctFilterKeys);
            Common.DataService.Expression filterKeysCondition = null;

            if (firstFilterKeyRow.Rows.Count > 0)
            {
                var filterProvider = new FilterProvider(dataService);
                var filterDataSet = new Common.TypedDataSets.FilterConfigurationDataSet();
                // The filter list is refreshed once before individual filters are loaded into the
                // same data set.
                filterProvider.RefreshFilter(filterDataSet);

                // Only the first filter on the list that can be found is used.
                foreach (DataRow row in firstFilterKeyRow.Rows)
                {
                    int filterKey = (int)row[0];
                    filterProvider.LoadFilter(filterDataSet, filterKey);

                    // A key that cannot be found after loading is skipped, and the next distinct
                    // key is tried.
                    var filterRow = filterDataSet.Filter.FindByFilterID(filterKey);

                    if (filterRow != null)
                    {
                        // The staff set produced by the filter becomes an IN condition on
                        // StaffKey.
                        filterKeysCondition = Fields.StaffKey.In(dataService.FilterToExpression(filterRow).DropAllBut(Fields.StaffKey));
                        break; // check only the first filter
                    }
                }
            }

            // Staff already assigned to any of the given schedule items.
            var staffKeysInScheduleItems = Entities.ScheduleItem.Join(
                Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey),
                Fields.ScheduleItemKey
                ).Restrict(Fields.ScheduleItemKey.In(scheduleKeyExpressions))
                .DropAllBut(Fields.StaffKey);

            // Casting to object makes this a plain reference null check rather than an overloaded
            // == on Expression.
            if ((object)filterKeysCondition != null)
            {
                // Staff based on qualifications always get sorted to the top.
                staffKeysInScheduleItems = staffKeysInScheduleItems.Union(Entities.Staff.Restrict(filterKeysCondition)
                    .DropAllBut(Fields.StaffKey));
            }

            // A staff member who is both assigned and matched by the filter appears only once.
            staffKeysInScheduleItems = staffKeysInScheduleItems.Distinct(Fields.StaffKey);
            var table = dataService.QueryTable(staffKeysInScheduleItems);

            // Rows are read by the StaffKey column name; the returned sequence is lazy over the
            // already loaded table.
            return table.AsEnumerable().Select(row => (int)row[Fields.StaffKey.Name]);
        }

        /// <summary>
        /// Gets the first date in the calendar we should attempt to display on ScheduleItemView activation.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DateTime? CalendarStartDate
        {
            // Stored on the view itself, so the value must be set before OnLoad refreshes the
            // view.
            get { return _scheduleItemsView.CalendarStartDate; }
            set { _scheduleItemsView.CalendarStartDate = value; }
        }

        /// <summary>
        /// Gets/sets the default staff to show in the staff grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<int> DefaultStaffKeys
        {
            get
            {
                return _scheduleItemsView.DefaultStaffKeys;
            }
            set
            {
                _scheduleItemsView.DefaultStaffKeys = value;
            }
        }

        /// <summary>
        /// The schedule items that will be displayed in the view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<int> ScheduleItemKeys
        {
            get { return _scheduleItemsView.ScheduleItemKeys; }
            set { _scheduleItemsView.ScheduleItemKeys = value; }
        }

        #region Hidden Base Class Methods

        /// <summary>
        /// Texts come from SetupStrings after the base translation runs.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _closeButton.Text = SetupStrings.ScheduleItemsManageStaffOnTheFlyForm_CloseButtonText;
            Text = SetupStrings.ScheduleItemsManageStaffOnTheFlyForm_TitleText;
        }

        #endregion

        #region Disposal/Tear-Down Methods

        /// <summary>
        /// The view's read queue, when present, is asked to cancel its tasks before the view itself
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            if (disposing)
            {
                if (_scheduleItemsView.ReadQueue != null) _scheduleItemsView.ReadQueue.CancelAllTasksAsync();
                _scheduleItemsView.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer

        /// <summary>
        /// The close button returns DialogResult.OK and is the AcceptButton, so Enter closes the
        /// dialog. SetChildIndex leaves the view at index 0 and the panel at index 1. The
        /// bottom-docked panel is therefore laid out first, and the filled view takes the remaining
        /// space.
        /// </summary>
        private void InitializeComponent()
        {
        	this._closeButton = new System.Windows.Forms.Button();
        	this._scheduleItemsView = new global::TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ScheduleItemsView();
        	this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        	this.flowLayoutPanel1.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// _closeButton
        	// 
        	this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        	this._closeButton.AutoSize = true;
        	this._closeButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        	this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        	this._closeButton.Location = new System.Drawing.Point(906, 6);
        	this._closeButton.MinimumSize = new System.Drawing.Size(75, 23);
        	this._closeButton.Name = "_closeButton";
        	this._closeButton.Size = new System.Drawing.Size(75, 23);
        	this._closeButton.TabIndex = 0;
        	this._closeButton.UseVisualStyleBackColor = true;
        	// 
        	// _scheduleItemsView
        	// 
        	this._scheduleItemsView.Dock = System.Windows.Forms.DockStyle.Fill;
        	this._scheduleItemsView.Location = new System.Drawing.Point(0, 0);
        	this._scheduleItemsView.Name = "_scheduleItemsView";
        	this._scheduleItemsView.ScheduleItemGridOptionsVisible = false;
        	this._scheduleItemsView.Size = new System.Drawing.Size(984, 675);
        	this._scheduleItemsView.TabIndex = 0;
        	this._scheduleItemsView.UrgentTabAvailable = false;
        	// 
        	// flowLayoutPanel1
        	// 
        	this.flowLayoutPanel1.AutoSize = true;
        	this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        	this.flowLayoutPanel1.Controls.Add(this._closeButton);
        	this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
        	this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        	this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 675);
        	this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        	this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 4, 6, 4);
        	this.flowLayoutPanel1.Size = new System.Drawing.Size(984, 37);
        	this.flowLayoutPanel1.TabIndex = 5;
        	// 
        	// ScheduleItemsManageStaffOnTheFlyForm
        	// 
        	this.AcceptButton = this._closeButton;
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.ClientSize = new System.Drawing.Size(984, 712);
        	this.Controls.Add(this._scheduleItemsView);
        	this.Controls.Add(this.flowLayoutPanel1);
        	this.MinimizeBox = false;
        	this.MinimumSize = new System.Drawing.Size(700, 500);
        	this.Name = "ScheduleItemsManageStaffOnTheFlyForm";
        	this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
        	this.Controls.SetChildIndex(this._scheduleItemsView, 0);
        	this.flowLayoutPanel1.ResumeLayout(false);
        	this.flowLayoutPanel1.PerformLayout();
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }

        #endregion
    }
}
