/*
 * Presents per-staff target figures, with a summary grid and a detail grid, and keeps the view's
 * date range, filters and detail grouping between sessions. The view's events drive the presenter.
 * LoadView captures the data service and restores the saved settings while the _loading flag
 * suppresses the change handlers. A later change to the date range or a filter is saved and then
 * calls RefreshData. RefreshData asks the view to apply its filter, which raises FilterApplied and
 * reloads the summaries. Selecting a row loads that staff member's detail rows, grouped by the
 * chosen detail view. The staff menu and double-click actions open the staff setup screen for the
 * first selected staff key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using CommonFields = TelveTro.PracticeSchema.Fields;
using Entities = TelveTro.PracticeSchema.Entities;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ManageStaffTargetsPresenter
    {
        /// <summary>
        /// True only while LoadView pushes saved values into the view. Those assignments raise the
        /// view's change events, and each handler returns early on this flag, so restoring a value
        /// neither writes it back to settings nor starts a query.
        /// </summary>
        private readonly DynamicallyBindable<bool> _loading = new DynamicallyBindable<bool>(false);
        private ManageStaffTargetsView _manageStaffTargetsView;
        public ManageStaffTargetsView ManageStaffTargetsView
        {
            get { return _manageStaffTargetsView; }
            // Replacing the view first takes the handlers removed below off the old view, then
            // attaches every handler to the new one. The add-staff permission is read once here
            // from the current authorization, not on each click.
            set
            {
                if (_manageStaffTargetsView != null)
                {
                    _manageStaffTargetsView.LoadView -= _manageStaffTargetsView_LoadView;
                    _manageStaffTargetsView.FilterApplied -= _manageStaffTargetsView_FilterApplied;
                    _manageStaffTargetsView.InitializeGridLayout -= _manageStaffTargetsView_InitializeGridLayout;
                    _manageStaffTargetsView.RowSelected -=  _manageStaffTargetsView_RowSelected;
                    _manageStaffTargetsView.InitializeDetailGridLayout -= _manageStaffTargetsView_InitializeDetailGridLayout;
                }

                _manageStaffTargetsView = value;

                if (_manageStaffTargetsView != null)
                {
                    _manageStaffTargetsView.LoadView += _manageStaffTargetsView_LoadView;
                    _manageStaffTargetsView.FilterApplied += _manageStaffTargetsView_FilterApplied;
                    _manageStaffTargetsView.DateRangeChanged += _manageStaffTargetsView_DateRangeChanged;
                    _manageStaffTargetsView.InitializeGridLayout += _manageStaffTargetsView_InitializeGridLayout;
                    _manageStaffTargetsView.RowSelected += _manageStaffTargetsView_RowSelected;
                    _manageStaffTargetsView.RowDoubleClicked += _manageStaffTargetsView_RowDoubleClicked;
                    _manageStaffTargetsView.InitializeDetailGridLayout += _manageStaffTargetsView_InitializeDetailGridLayout;
                    _manageStaffTargetsView.UnderTargetWorkHoursFilterChanged += _manageStaffTargetsView_UnderTargetWorkHoursFilterChanged;
                    _manageStaffTargetsView.UnderTargetBillableHoursFilterChanged += _manageStaffTargetsView_UnderTargetBillableHoursFilterChanged;
                    _manageStaffTargetsView.DetailViewChanged += _manageStaffTargetsView_DetailViewChanged;
                    _manageStaffTargetsView.AddStaffMenuClicked += _manageStaffTargetsView_AddStaffMenuClicked;
                    _manageStaffTargetsView.EditStaffMenuClicked += _manageStaffTargetsView_EditStaffMenuClicked;
                    _manageStaffTargetsView.DeleteStaffMenuClicked += _manageStaffTargetsView_DeleteStaffMenuClicked;
                    _manageStaffTargetsView.AllowAddStaff = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
                }
            }
        }

        /// <summary>
        /// Rejects any model that is not a StaffTargetModel. The access check depends on whose row
        /// it is: the user's own row needs the view privilege, another staff member's row needs the
        /// view-others privilege. For example, a user holding only view-others who double-clicks
        /// their own row gets no editor. The row check uses the model's key, but the editor opens
        /// for the first key from the view's selection.
        /// </summary>
        private void _manageStaffTargetsView_RowDoubleClicked(object sender, ModelEventArgs e)
        {
            var staffTargetModel = e.Model as StaffTargetModel;
            if (staffTargetModel == null)
            {
                throw new ArgumentException("The Model passed in must be a StaffTargetModel");
            }
            if ((staffTargetModel.StaffKey == ServiceManager.CurrentAuthorization.StaffKey && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View))
	            || (staffTargetModel.StaffKey != ServiceManager.CurrentAuthorization.StaffKey && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View_Others)))
            {
                IList<int> staffKeys = _manageStaffTargetsView.RetrieveSelectedStaffKeys();
                var onTheFlyStarter = new OnTheFlyStarter(obj =>
                    new StaffSetupScreen());
                onTheFlyStarter.EditOnTheFly(_manageStaffTargetsView, "staff_KEY", staffKeys[0]);
            }
        }

        /// <summary>
        /// Opens the staff setup screen in delete mode for the first selected staff key, passing
        /// the key under the field name staff_KEY.
        /// </summary>
        private void _manageStaffTargetsView_DeleteStaffMenuClicked(object sender, EventArgs e)
        {
            IList<int> staffKeys = _manageStaffTargetsView.RetrieveSelectedStaffKeys();
            var onTheFlyStarter = new OnTheFlyStarter(obj =>
                 new StaffSetupScreen());
            onTheFlyStarter.DeleteOnTheFly(_manageStaffTargetsView, "staff_KEY", staffKeys[0]);
        }

        /// <summary>
        /// Same path as the double-click handler but without the privilege check here; the menu is
        /// enabled or disabled by RowSelected.
        /// </summary>
        private void _manageStaffTargetsView_EditStaffMenuClicked(object sender, EventArgs e)
        {
            IList<int> staffKeys = _manageStaffTargetsView.RetrieveSelectedStaffKeys();
            var onTheFlyStarter = new OnTheFlyStarter(obj =>
                new StaffSetupScreen());
            onTheFlyStarter.EditOnTheFly(_manageStaffTargetsView, "staff_KEY", staffKeys[0]);
        }

        /// <summary>
        /// Opens the staff setup screen in add mode with an empty key value, since no existing
        /// staff row is targeted.
        /// </summary>
        private void _manageStaffTargetsView_AddStaffMenuClicked(object sender, EventArgs e)
        {
            var onTheFlyStarter = new OnTheFlyStarter(obj =>
                new StaffSetupScreen());
            onTheFlyStarter.AddOnTheFly(_manageStaffTargetsView, "staff_KEY", string.Empty);
        }

        /// <summary>
        /// Setting keys stored under the section given to _stringSettings below. The same keys are
        /// read back in LoadView and written by the change handlers, so renaming one orphans
        /// previously saved values.
        /// </summary>
        private const string UnderTargetWorkHoursFilterKey = "UnderTargetWorkHoursFilter";
        private const string UnderTargetBillableHoursFilterKey = "UnderTargetBillableHoursFilter";
        private const string DetailViewKey = "DetailView";

        /// <summary>
        /// Shared store for the date range, both filters and the detail view name. All reads and
        /// writes in this presenter go through this one section.
        /// </summary>
        private readonly CommonStringKeyValueSettings _stringSettings = new CommonStringKeyValueSettings("Actions.ManageStaff.StaffTargets");

        /// <summary>
        /// Saves the new detail view name, then reloads detail only when a summary row is current.
        /// It uses the date range's WeekEndsOn as it stands, unlike RowSelected, which falls back
        /// to Saturday for ranges that are not week based.
        /// </summary>
        void _manageStaffTargetsView_DetailViewChanged(object sender, EventArgs e)
        {
            if (_loading.Value)
            {
                return;
            }
            _stringSettings.SetString(DetailViewKey, _manageStaffTargetsView.DetailView);
            if (_manageStaffTargetsView.CurrentStaffTarget != null)
            {
                _manageStaffTargetsView.StaffTargetDetailDataSource = LoadStaffTargetDetail(
                    _manageStaffTargetsView.CurrentStaffTarget.StaffKey, 
                    _manageStaffTargetsView.DateRange.BeginDate,
                    _manageStaffTargetsView.DateRange.EndDate,
                    _manageStaffTargetsView.DateRange.WeekEndsOn,
                    _currentDataService, 
                    _manageStaffTargetsView.DetailView);
                }
        }

        void _manageStaffTargetsView_UnderTargetBillableHoursFilterChanged(object sender, EventArgs e)
        {
            if (_loading.Value)
            {
                return;
            }
            // The filter value is saved before the refresh, so it is already stored when the query
            // runs.
            _stringSettings.SetBoolean(UnderTargetBillableHoursFilterKey, _manageStaffTargetsView.UnderTargetBillableHoursOnlyFilter);
            RefreshData();
        }

        void _manageStaffTargetsView_UnderTargetWorkHoursFilterChanged(object sender, EventArgs e)
        {
            if (_loading.Value)
            {
                return;
            }
            _stringSettings.SetBoolean(UnderTargetWorkHoursFilterKey, _manageStaffTargetsView.UnderTargetWorkHoursOnlyFilter);
            RefreshData();
        }

        /// <summary>
        /// The whole date range (named range, bounds and week end) is saved through the range's own
        /// SaveSettings before re-querying.
        /// </summary>
        void _manageStaffTargetsView_DateRangeChanged(object sender, EventArgs e)
        {
            if (_loading.Value)
            {
                return;
            }
            _manageStaffTargetsView.DateRange.SaveSettings(_stringSettings, null);
            RefreshData();
        }

        /// <summary>
        /// Detail rows cannot be deleted from the grid, and both variance columns are hidden.
        /// TargetDate is widened and made activate-only, so its cells can be selected but not
        /// edited. The null check returns before those two settings when the column lookup yields
        /// nothing.
        /// </summary>
        private static void _manageStaffTargetsView_InitializeDetailGridLayout(object sender, InitializeLayoutEventArgs e)
        {
            var columns = e.Layout.Bands[0].Columns;
            e.Layout.Bands["StaffTargetModel"].Override.AllowDelete = DefaultableBoolean.False;
            columns["VarianceAmount"].Hidden = true;
            columns["VarianceHours"].Hidden = true;
            var targetDateProperty = columns["TargetDate"];
            if (targetDateProperty == null)
            {
                return;
            }
            targetDateProperty.Width = 150;
            targetDateProperty.CellActivation = Activation.ActivateOnly;
        }

        /// <summary>
        /// Loads the selected staff member's detail rows and sets the edit and delete permissions
        /// for the menus.
        /// </summary>
        private void _manageStaffTargetsView_RowSelected(object sender, ModelEventArgs e)
        {
            var staffTargetModel = e.Model as StaffTargetModel;
            if (staffTargetModel == null)
            {
                throw new ArgumentException("The select row must be of type StaffTargetModel");
            }
            // Weeks end on Saturday unless the named range is week based. For example, a range
            // that is not week based with WeekEndsOn set to Monday still groups weekly detail into
            // weeks ending Saturday.
            var weekEnds = DayOfWeek.Saturday;
            if (_manageStaffTargetsView.DateRange.NamedDateRange.IsWeekBased())
            {
                weekEnds = _manageStaffTargetsView.DateRange.WeekEndsOn;
            }
            _manageStaffTargetsView.StaffTargetDetailDataSource = LoadStaffTargetDetail(staffTargetModel.StaffKey, _manageStaffTargetsView.DateRange.BeginDate, _manageStaffTargetsView.DateRange.EndDate, weekEnds, _currentDataService, _manageStaffTargetsView.DetailView);
            _manageStaffTargetsView.StaffDetailDescription = staffTargetModel.StaffDescription;
            // Editing one's own record needs only the view privilege; editing someone else's needs
            // edit-others. Delete uses the same privilege in both branches.
            if (staffTargetModel.StaffKey == ServiceManager.CurrentAuthorization.StaffKey)
            {
                _manageStaffTargetsView.AllowEditStaff = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View);
                _manageStaffTargetsView.AllowDeleteStaff = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
            }
            else
            {
                _manageStaffTargetsView.AllowEditStaff = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others);
                _manageStaffTargetsView.AllowDeleteStaff = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
            }
        }

        /// <summary>
        /// Adds an ascending StaffId sort (the false argument is the descending flag) only when the
        /// band has no sort yet, so an existing sort order is kept.
        /// </summary>
        private static void _manageStaffTargetsView_InitializeGridLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (e.Layout.Bands[0].SortedColumns.Count == 0)
            {
                e.Layout.Bands[0].SortedColumns.Add("StaffId", false);
            }
        }

        /// <summary>
        /// Set in LoadView and used by every load below. Handlers that query before LoadView runs
        /// would receive null here.
        /// </summary>
        private IDataService _currentDataService;
        private void _manageStaffTargetsView_LoadView(object sender, EventArgs e)
        {
            _currentDataService = ServiceManager.CurrentDataService;
            // Holding Shift while the view loads skips restoring saved settings, leaving the
            // view's defaults. The data service is captured before this return, so later queries
            // still work.
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                return;
            }
            // The using block holds _loading at true while saved values are assigned, so the
            // resulting change events are ignored by the handlers.
            using (_loading.BoundTo(true))
            {
                // A null result means nothing usable was saved, and the view keeps its current
                // date range. Each later setting is applied only when present, so a missing value
                // never overwrites the view's default.
                var dateRangeControlData = DateRangeControlData.RestoreFrom(_stringSettings, null);
                if (dateRangeControlData != null)
                {
                    _manageStaffTargetsView.DateRange = dateRangeControlData;
                }
                var underTargetBillableHoursFilter = _stringSettings.GetBoolean(UnderTargetBillableHoursFilterKey);
                if (underTargetBillableHoursFilter != null)
                {
                    _manageStaffTargetsView.UnderTargetBillableHoursOnlyFilter = (bool)underTargetBillableHoursFilter;
                }
                var underTargetWorkHoursFilter = _stringSettings.GetBoolean(UnderTargetWorkHoursFilterKey);
                if (underTargetWorkHoursFilter != null)
                {
                    _manageStaffTargetsView.UnderTargetWorkHoursOnlyFilter = (bool)underTargetWorkHoursFilter;
                }
                var detailView = _stringSettings.GetString(DetailViewKey);
                if (!string.IsNullOrEmpty(detailView))
                {
                    _manageStaffTargetsView.DetailView = detailView;
                }
            }
        }

        void _manageStaffTargetsView_FilterApplied(object sender, ApplyFilterEventArgs e)
        {
            // The arguments go high date first, then low, matching LoadStaffTargets' parameter
            // order.
            _manageStaffTargetsView.StaffTargetDataSource = LoadStaffTargets(
                e
                , _manageStaffTargetsView.DateRange.EndDate
                , _manageStaffTargetsView.DateRange.BeginDate
                , _manageStaffTargetsView.UnderTargetBillableHoursOnlyFilter
                , _manageStaffTargetsView.UnderTargetWorkHoursOnlyFilter
                , _currentDataService);
            // When no summary rows match, the detail grid and description are cleared so they do
            // not keep showing an earlier selection.
            if (_manageStaffTargetsView.StaffTargetDataSource.Count == 0)
            {
                _manageStaffTargetsView.StaffTargetDetailDataSource = new ModelList<StaffTargetModel>();
                _manageStaffTargetsView.StaffDetailDescription = string.Empty;
            }
        }

        /// <summary>
        /// Builds one query expression step by step. It starts from the summary expression over
        /// TargetDate between the two bounds, then adds the staff search filter from the event
        /// args. Each optional flag adds a further restriction, and when both are set both
        /// restrictions apply together.
        /// </summary>
        private static ModelList<StaffTargetModel> LoadStaffTargets(ApplyFilterEventArgs filterEventArgs, DateTime highDateRange, DateTime lowDateRange, bool underTargetBillableHoursOnly, bool underTargetWorkHoursOnly, ICommonDataService dataService)
        {
            var collection = new ModelList<StaffTargetModel>();
            var rowSource = StaffTargetModel.FillSchema();
            // Constraints are turned off before Merge, so the merged rows are not checked against
            // the schema's constraints.
            rowSource.EnforceConstraints = false;
            var staffTargetExpression = StaffTargetModel.GetSummaryExpression(
                CommonFields.TargetDate.Between(
                lowDateRange
                , highDateRange)
                , false);
            var staffKeyExpression = FilterTools.BuildSearchFilterRestriction(dataService, CommonFields.StaffKey, filterEventArgs);
            staffTargetExpression = staffTargetExpression.Restrict(staffKeyExpression);
            if (underTargetWorkHoursOnly)
            {
                // Work hours are billable plus non-billable plus administrative. For example, 10 +
                // 5 + 3 = 18 against a target of 20 keeps the row.
                staffTargetExpression = staffTargetExpression.Restrict((CommonFields.ActualBillableHours + CommonFields.ActualNonbillableHours + CommonFields.ActualAdministrativeHours)  < CommonFields.TargetHours);
            }
            if (underTargetBillableHoursOnly)
            {
                staffTargetExpression = staffTargetExpression.Restrict(CommonFields.ActualBillableHours < CommonFields.TargetBillableHours);
            }
            rowSource.Merge(dataService.QueryTable("Staff_Target", staffTargetExpression));
            foreach (DataRow staffTargetRow in rowSource.Tables["Staff_Target"].Rows)
            {
                collection.Add(new StaffTargetModel{ DataService = dataService, DataSourceRow = staffTargetRow });
            }

            return collection;
        }

        /// <summary>
        /// The view string chooses the query. A null or empty view, or Daily, gives raw rows for
        /// the staff key within inclusive date bounds. Weekly, Monthly and Annually use their
        /// summary expressions, with Weekly also taking weekEndsOn. Period uses its summary
        /// expression and also loads firm dates of type Period for labelling. Any other string
        /// returns an empty list without querying.
        /// </summary>
        [NotNull]
        public static ModelList<StaffTargetModel> LoadStaffTargetDetail([NotNull]int staffKey, DateTime lowDateRange, DateTime highDateRange, DayOfWeek weekEndsOn, ICommonDataService dataService,
            string view, OrderingListElement[] order = null)
        {
            var collection = new ModelList<StaffTargetModel>();
            var rowSource = StaffTargetModel.FillSchema();
            rowSource.EnforceConstraints = false;
            Expression staffTargetExpression = StaffTargetModel.GetDefaultExpression();
            DataTable firmDateTable = null;
            if (string.IsNullOrEmpty(view) || view == "Daily")
            {
                staffTargetExpression = staffTargetExpression.Restrict(
                    (staffKey == CommonFields.StaffKey) & (lowDateRange <= CommonFields.TargetDate) & (CommonFields.TargetDate <= highDateRange));
            }
            else
            {
                if (view == "Weekly")
                {
                    staffTargetExpression = StaffTargetModel.GetWeeklySummaryExpression(lowDateRange, highDateRange, weekEndsOn).Restrict(staffKey ==
                                                                                                                                         CommonFields.StaffKey);
                }
                else
                {
                    if (view == "Annually")
                    {
                        staffTargetExpression = StaffTargetModel.GetAnnualSummaryExpression(lowDateRange, highDateRange).Restrict(staffKey ==
                                                                                                                                   CommonFields.StaffKey);
                    }
                    else
                    {
                        if (view == "Period")
                        {
                            staffTargetExpression = StaffTargetModel.GetPeriodSummaryExpression(lowDateRange, highDateRange).Restrict(staffKey ==
                                                                                                                                      CommonFields.StaffKey);
                            firmDateTable = dataService
                                .QueryTable(
                                    Entities.FirmDate.Restrict(
                                        CommonFields.FirmDateTypeKey ==
                                        FirmDateType.Period));
                        }
                        else
                        {
                            if (view == "Monthly")
                            {
                                staffTargetExpression = StaffTargetModel.GetMonthlySummaryExpression(lowDateRange, highDateRange).Restrict(staffKey == CommonFields.StaffKey);
                            }
                            else
                            {
                                return collection;
                            }
                        }
                    }
                }
            }

            // The optional order is passed straight to the query; null means no ordering is
            // requested here.
            rowSource.Merge(dataService.QueryTable("Staff_Target", staffTargetExpression, order));
            foreach (DataRow staffTargetRow in rowSource.Tables["Staff_Target"].Rows)
            {
                var staffTargetModel = new StaffTargetModel { DataService = dataService, DataSourceRow = staffTargetRow };
                // The same string comparisons are repeated per row to tag each model with its
                // grouping, so a view name handled above must also be handled here to get its
                // setting.
                if (string.IsNullOrEmpty(view) || view == "Daily")
                {
                    staffTargetModel.DetailSummarySetting = DetailSummaryView.Daily;
                }
                else
                {
                    if (view == "Weekly")
                    {
                        staffTargetModel.DetailSummarySetting = DetailSummaryView.Weekly;
                    }
                    else
                    {
                        if (view == "Annually")
                        {
                            staffTargetModel.DetailSummarySetting = DetailSummaryView.Annually;
                        }
                        else
                        {
                            if (view == "Period")
                            {
                                staffTargetModel.DetailSummarySetting = DetailSummaryView.Period;
                                // The period label is built only when firm dates were loaded,
                                // which happens only in the Period branch above.
                                if (firmDateTable != null)
                                {
                                    // Finds the firm date whose inclusive lower date equals the
                                    // row's TargetDate, then takes its ending date. The label
                                    // joins both dates in short date format for the current
                                    // culture, through the presenter's date range string.
                                    var firmDateRow = firmDateTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FirmDateEntity.LowerDateInclusive, staffTargetModel.TargetDate));
                                    var highDate = (DateTime)firmDateRow[0][FirmDateEntity.EndingDate];
                                    staffTargetModel.TargetSummaryDate =
                                        SetupStrings.ManageStaffTargetsPresenter_DateRange.Format(
                                            staffTargetModel.TargetDate.ToString("d", Formatter.CurrentCulture),
                                            highDate.ToString("d",
                                                             Formatter.CurrentCulture));
                                }
                            }
                            else
                            {
                                if (view == "Monthly")
                                {
                                    staffTargetModel.DetailSummarySetting = DetailSummaryView.Monthly;
                                }
                            }
                        }
                    }
                }

                collection.Add(staffTargetModel);
            }
            return collection;
        }

        /// <summary>
        /// Does not query directly: the view applies its filter, which raises FilterApplied, and
        /// that handler runs the load.
        /// </summary>
        public void RefreshData()
        {
            _manageStaffTargetsView.ApplyFilter();
        }

        /// <summary>
        /// Copies the current date range and both filter flags into a new object, replacing any
        /// earlier TargetsLinkInfo on the argument. A null argument throws before anything is read.
        /// </summary>
        public void GetLinkInfo([NotNull]ManageStaffLinkInfo linkInfo)
        {
            if (linkInfo == null)
            {
                throw new ArgumentNullException("linkInfo");
            }
            linkInfo.TargetsLinkInfo = new ManageStaffTargetsLinkInfo
                                           {
                                               NamedDateRange = _manageStaffTargetsView.DateRange.NamedDateRange,
                                               WeekEndsOn = _manageStaffTargetsView.DateRange.WeekEndsOn,
                                               BeginDate = _manageStaffTargetsView.DateRange.BeginDate,
                                               EndDate = _manageStaffTargetsView.DateRange.EndDate,
                                               UnderTargetBillableHoursOnlyFilter = _manageStaffTargetsView.UnderTargetBillableHoursOnlyFilter,
                                               UnderTargetWorkHoursOnlyFilter = _manageStaffTargetsView.UnderTargetWorkHoursOnlyFilter
                                           };
        }
    }
}
