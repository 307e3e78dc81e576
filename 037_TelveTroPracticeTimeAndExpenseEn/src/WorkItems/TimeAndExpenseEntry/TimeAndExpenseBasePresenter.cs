/*
 * Loads, edits, saves, deletes and reverts time and expense sheet entries for a grid view, in one
 * shared DataSet that also holds custom field, custom value and link tables. Setting
 * SelectedStaffKey or SelectedSheetDate reloads only when both are set. A refreshing load fills a
 * schema-only clone on a BackgroundWorker and swaps it in on completion, while single-key reloads
 * merge synchronously into the live data. Saves copy the edited row and its dependents into a
 * fresh DataSet, update directly or through a modal-wait queue, then merge back and accept changes
 * or report errors. DataUpdated fires when a background load is applied and after each row save
 * completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using static TelveTro.Common.BackgroundTaskQueue;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.SmartParts;
using Image_Loader = TelveTro.Practice.Images.Loader;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Subclasses choose the activity method through Activity, which filters single-key reloads,
    /// post-save refreshes and the task selection dialog. The presenter keeps one long-lived model
    /// for the current grid row and creates short-lived models for any other row it has to inspect
    /// or change.
    /// </summary>
    public abstract class TimeAndExpenseBasePresenter : PresenterBase
    {
        #region Constructors and Fields

        /// <summary>
        /// Backing fields for the selected staff and sheet date; the property setters compare
        /// against these to decide whether to reload, and LoadSheetEntryDataWork reads them through
        /// the properties to build its restriction.
        /// </summary>
        protected int? _selectedStaffKey;
        protected DateTime? _selectedSheetDate;
        private ITimeAndExpenseEntryView _timeAndExpenseEntryView;
        /// <summary>
        /// The DataSet bound to the grid. A completed background load replaces it as a whole
        /// through the SheetEntryData setter, so a reference held from before a refresh no longer
        /// points at the rows the grid shows.
        /// </summary>
        private DataSet _timeAndExpenseEntryData;
        /// <summary>
        /// Row with the highest sheet_entry_KEY, recomputed by GetLastEnteredRow after loads,
        /// before saves and when cell defaults are set. It supplies the source for auto-fill and
        /// the most-recent default sheet date, and can be detached or null, which its readers
        /// check.
        /// </summary>
        private DataRow _lastUpdatedDataRow;
        /// <summary>
        /// Shared model whose DataSourceRow is the grid's current row; GetSheetEntryModel returns
        /// it for that exact row so the field-change registration set in the constructor applies
        /// there. It also receives the custom field query reference whenever that property is
        /// assigned.
        /// </summary>
        private readonly TimeEntry_SheetEntryModel _sheetEntryModel;
        /// <summary>
        /// Runs refreshing loads off the UI thread. Only one load can run at a time:
        /// LoadSheetEntryData returns without queuing when the worker is busy, so a request made
        /// during a load is dropped rather than deferred.
        /// </summary>
        private readonly BackgroundWorker backgroundWorker;
        /// <summary>
        /// Holds asynchronous saves from UpdateRow. WaitForAllTasksToComplete blocks behind a modal
        /// wait on this queue, and deletes and AllowRefresh call it first so pending saves finish
        /// before rows are removed or data is discarded.
        /// </summary>
        private readonly BackgroundTaskQueueWithModalWait _saveTaskQueue;
        /// <summary>
        /// Cached view over Sheet_Entry sorted by key descending; GetLastEnteredRow rebuilds it
        /// only when the bound table instance changes, which happens after each background load
        /// replaces the DataSet.
        /// </summary>
        private DataView _sheetEntryDataView;
        /// <summary>
        /// Re-entrancy flags for the education course, custom fields and task dialogs. Each is set
        /// before the dialog is posted with BeginInvoke and cleared inside the posted delegate, so
        /// a second request arriving before the first dialog closes is ignored.
        /// </summary>
        private bool _showingEducationCourseDialog;
        /// <summary>
        /// Describes which custom field value columns are joined into the grid. A refreshing load
        /// builds a new instance and the completion handler installs it; non-refresh loads and
        /// post-save refreshes reuse the installed one and require it to be non-null.
        /// </summary>
        private CustomFieldValueQueryReference _customFieldValueQueryReference;
        private bool _loadEnabled = true;
        private bool _showingCustomFieldsDialog;
        private bool _showingTaskSelectionDialog;

        /// <summary>
        /// Activity method this entry screen shows; null means no activity-method restriction is
        /// applied when it is passed to LoadSheetEntryDataWork.
        /// </summary>
        protected abstract ActivityMethod? Activity { get; }

        /// <summary>
        /// Raised with refreshDataOnly false when background load results are applied and with true
        /// after a row save completes.
        /// </summary>
        public event EventHandler<DataUpdatedEventArgs> DataUpdated;

        /// <summary>
        /// Builds the grid DataSet schema before any data arrives: the sheet entry tables from the
        /// model, then the link entities, custom field and custom value tables. The SheetEntryData
        /// setter repeats the last three steps for every DataSet assigned later.
        /// </summary>
        protected TimeAndExpenseBasePresenter()
        {
            // BackgroundWorker runs DoWork on a thread-pool thread and raises RunWorkerCompleted
            // on the thread that started it when that thread has a WinForms synchronization
            // context, so the completion handler can touch the view.
            backgroundWorker = new BackgroundWorker {WorkerReportsProgress = true};
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;

            _saveTaskQueue = new BackgroundTaskQueueWithModalWait();

            _timeAndExpenseEntryData = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
            EntityBase.BuildSchema(_timeAndExpenseEntryData, LinksControlData.RequiredEntities);
            CustomFieldEntity.Instance.FillSchema(_timeAndExpenseEntryData, false);
            CustomValueEntity.Instance.FillSchema(_timeAndExpenseEntryData, false);

            // The shared model talks to the current data service and raises NoRatesAvailableEvent,
            // which the handler below turns into a message box on the view's parent form.
            _sheetEntryModel = new TimeEntry_SheetEntryModel
                                   {
                                       RegisterForFieldChanges = true,
                                       DataService = ServiceManager.CurrentDataService
                                   };
            _sheetEntryModel.NoRatesAvailableEvent += _sheetEntryModel_NoRatesAvailableEvent;
        }

        /// <summary>
        /// Shows a prompt built from the glossary's singular staff, client and engagement terms, so
        /// the wording follows the firm's custom terminology rather than fixed text.
        /// </summary>
        private void _sheetEntryModel_NoRatesAvailableEvent(object sender, EventArgs e)
        {
            MessageBox.Show(_timeAndExpenseEntryView.FindParentForm(),
                            StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_NoRateAvailablePrompt,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_SchedulingStaff).
                                                       Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_Client).Singular,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_Engagement).Singular));
        }

        #endregion

        #region Public properties

        public virtual ITimeAndExpenseEntryView TimeAndExpenseEntryView
        {
            get
            {
                return _timeAndExpenseEntryView;
            }

            set
            {
                _timeAndExpenseEntryView = value;
            }
        }

        /// <summary>
        /// Setting a new value pushes it to the time recap and then either reloads or clears.
        /// Example: with a sheet date already selected, setting staff 5 reloads and enables entry;
        /// with no date selected, the same assignment clears the rows and disables entry. Assigning
        /// the current value does nothing.
        /// </summary>
        public virtual int? SelectedStaffKey
        {
            get
            {
                return _selectedStaffKey;
            }

            set
            {
                if (value != _selectedStaffKey)
                {
                    _selectedStaffKey = value;
                    TimeAndExpenseEntryView.TimeRecapStaff = value;

                    if (_selectedStaffKey != null && SelectedSheetDate != null && SheetEntryData != null)
                    {
                        LoadSheetEntryData(SheetEntryData);
                        TimeAndExpenseEntryView.AllowEntry = true;
                    }
                    else
                    {
                        if (SheetEntryData != null) SheetEntryData.Clear();
                        TimeAndExpenseEntryView.AllowEntry = false;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SelectedStaffKey: a changed date updates the recap, then reloads and allows
        /// entry only when a staff key is also set, otherwise clears the rows and blocks entry.
        /// </summary>
        public virtual DateTime? SelectedSheetDate
        {
            get
            {
                return _selectedSheetDate;
            }

            set
            {
                if (_selectedSheetDate != value)
                {
                    _selectedSheetDate = value;
                    TimeAndExpenseEntryView.TimeRecapSheetDate = value;

                    if (_selectedSheetDate != null && SelectedStaffKey != null && SheetEntryData != null)
                    {
                        LoadSheetEntryData(SheetEntryData);
                        TimeAndExpenseEntryView.AllowEntry = true;
                    }
                    else
                    {
                        if (SheetEntryData != null) SheetEntryData.Clear();
                        TimeAndExpenseEntryView.AllowEntry = false;
                    }
                }
            }
        }

        /// <summary>
        /// The private setter re-applies link, custom field and custom value schema to whatever
        /// DataSet is assigned, mirroring the constructor, so the grid's data always carries those
        /// tables after a background load swaps it in.
        /// </summary>
        public DataSet SheetEntryData
        {
            get
            {
                return _timeAndExpenseEntryData;
            }

            private set
            {
                _timeAndExpenseEntryData = value;
                EntityBase.BuildSchema(_timeAndExpenseEntryData, LinksControlData.RequiredEntities);
                CustomFieldEntity.Instance.FillSchema(_timeAndExpenseEntryData, false);
                CustomValueEntity.Instance.FillSchema(_timeAndExpenseEntryData, false);
            }
        }

        public DataRowView CurrentDataRowView
        {
            get
            {
                return _timeAndExpenseEntryView.CurrentDataRowView(false);
            }
        }

        /// <summary>
        /// When false, refreshing loads return immediately and nothing is queued; synchronous
        /// single-key reloads still run because they bypass this check.
        /// </summary>
        public bool LoadEnabled
        {
            get
            {
                return _loadEnabled;
            }
            set
            {
                _loadEnabled = value;
            }
        }

        public TimeEntry_SheetEntryModel CurrentSheetEntryModel
        {
            get
            {
                return _sheetEntryModel;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Pushes one row's status, descriptions and button states to the view using a fresh model
        /// for that row. Status flags follow a precedence: billed wins over transmitted, which wins
        /// over posted or approved, the last two reported only when the firm requires sheet
        /// approval. Editability is then narrowed by the approval rule, the posting period and the
        /// staff privileges, and the education course button is refreshed last.
        /// </summary>
        public virtual void InitializeDataRow(DataRow dataRowView)
        {
            AuthorizationToken authorization = ServiceManager.CurrentAuthorization;
            PrivilegesBase privs = authorization.Privileges;
            TimeEntry_SheetEntryModel sheetEntryModel = new TimeEntry_SheetEntryModel(dataRowView, ServiceManager.CurrentDataService);

            RefreshCustomFieldsButton(sheetEntryModel);

            // With sheet approval required, a posted row is read-only regardless of privileges;
            // this runs before the privilege checks below, which are skipped once RecordEnabled is
            // false.
            if (FirmSettings.Instance.RequireSheetApproval && sheetEntryModel.IsPosted)
            {
                TimeAndExpenseEntryView.RecordEnabled = false;
            }
            if (sheetEntryModel.IsBilled)
            {
                TimeAndExpenseEntryView.Billed = sheetEntryModel.IsBilled;
            }
            else if (sheetEntryModel.SheetEntryTypeKEY == (int)SheetEntryType.ExportedRemoteStandard)
            {
                TimeAndExpenseEntryView.Transmitted = true;
            }
            else if (FirmSettings.Instance.RequireSheetApproval)
            {
                if (sheetEntryModel.IsPosted)
                {
                    TimeAndExpenseEntryView.Posted = sheetEntryModel.IsPosted;
                }
                else
                {
                    TimeAndExpenseEntryView.Approved = sheetEntryModel.IsApproved;
                }
            }

            TimeAndExpenseEntryView.SetAmountOverriddenAndToolTip(sheetEntryModel.AmountIsOverridden, sheetEntryModel.CalculatedAmount);


            TimeAndExpenseEntryView.GalsaVelscription = sheetEntryModel.GalsaVelscription;
            // The client's class filters which activities the view offers; a row without a client
            // clears the filter so no class restriction applies.
            if (sheetEntryModel.ClientView != null)
            {
                TimeAndExpenseEntryView.ClientActivityClassTypeFilter = sheetEntryModel.ClientView.ClientClass;
            }
            else
            {
                TimeAndExpenseEntryView.ClientActivityClassTypeFilter = null;
            }

            if (sheetEntryModel.EngagementView != null)
                TimeAndExpenseEntryView.EngagementDescription = sheetEntryModel.EngagementDescription;
            else
                TimeAndExpenseEntryView.EngagementDescription = string.Empty;


            if (sheetEntryModel.ActivityView != null)
                TimeAndExpenseEntryView.ActivityDescription = sheetEntryModel.ActivityDescription;
            else
                TimeAndExpenseEntryView.ActivityDescription = string.Empty;


            // ProjectTaskButtonActive is tri-state: null when the row has no project, true when a
            // task is chosen, false when a project exists but no task does.
            if (sheetEntryModel.ProjectView != null)
            {
                TimeAndExpenseEntryView.ProjectDescription = sheetEntryModel.ProjectDescription;
                TimeAndExpenseEntryView.ProjectTaskButtonActive = (sheetEntryModel.TaskKEY != null);
            }
            else
            {
                TimeAndExpenseEntryView.ProjectDescription = string.Empty;
                TimeAndExpenseEntryView.ProjectTaskButtonActive = null;
            }
            // Only pristine rows are checked: a row with pending edits, errors or a proposed
            // version skips these locks, and so does a row already made read-only above.
            if (dataRowView.RowState == DataRowState.Unchanged && !dataRowView.HasErrors && !dataRowView.HasVersion(DataRowVersion.Proposed) && TimeAndExpenseEntryView.RecordEnabled)
            {
                // Example: an entry dated before FirmSettings.PeriodBeginDate is locked unless the
                // user holds EditPrior. Otherwise ownership decides: the user's own rows need
                // EnterTE_ForSelf and other staff's rows need EnterTE_ForOthers. A row with no
                // entry date or no staff key passes these checks unchanged.
                if (sheetEntryModel.EntryDate != null && !privs.HasRole(Privileges.CSP_Data_TEEntry_EditPrior) && sheetEntryModel.EntryDate.Value < FirmSettings.Instance.PeriodBeginDate)
                {
                    TimeAndExpenseEntryView.RecordEnabled = false;
                }
                else if (sheetEntryModel.StaffKEY != null)
                {
                    if (sheetEntryModel.StaffKEY == authorization.StaffKey)
                    {
                        if (!privs.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
                        {
                            TimeAndExpenseEntryView.RecordEnabled = false;
                        }
                    }
                    else if (!privs.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))
                    {
                        TimeAndExpenseEntryView.RecordEnabled = false;
                    }
                }
            }

            // Rows still queued in the save task queue keep their saving icon when they are
            // reinitialized.
            if (_timeAndExpenseEntryView.IsSavingRow())
            {
                _timeAndExpenseEntryView.RowSavingIcon = true;
            }

            RefreshEducationCourseButton(sheetEntryModel);
        }

        /// <summary>
        /// Prepares the row becoming active. For activity-driven rows with an entry date and
        /// engagement it loads the staff billing rates; it sets the client class filter from the
        /// local Client table, falling back to a database query that fetches only the class key;
        /// then it runs InitializeDataRow and, for rows with a positive key, binds the links panel.
        /// </summary>
        public virtual void InitializeActiveDataRow(DataRowView dataRowView)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            TimeEntry_SheetEntryModel sheetEntryModel = new TimeEntry_SheetEntryModel(dataRowView.Row, dataService);
            DataSet timeAndExpenseEntryData = dataRowView.Row.Table.DataSet;
            // ActivityView is read whenever ActivityKEY is set, so the model is expected to
            // resolve the activity for any non-null key.
            if (sheetEntryModel.ActivityKEY != null && sheetEntryModel.ActivityView.ActivityMethodKEY == (int)ActivityMethod.ActivityDriven)
            {
                if (sheetEntryModel.EntryDate != null)
                    if (sheetEntryModel.EngagementKEY != null)
                    {
                        SetBillingRateTableData(sheetEntryModel);
                    }
            }
            if (dataRowView["client_KEY"] is int)
            {
                DataRow clientRow = _timeAndExpenseEntryData.Tables["Client"].Rows.Find(dataRowView["client_KEY"]) ??
                                    dataService.QueryRow(Entities.Client.Restrict(Fields.ClientKey == (int)dataRowView["client_KEY"]).
                                                        DropAllBut(Fields.ClientClassKey));
                if(clientRow!=null)
                _timeAndExpenseEntryView.ClientActivityClassTypeFilter = (ClientClass)clientRow["client_class_KEY"];
            }

            InitializeDataRow(dataRowView.Row);

            // The Link schema is built on demand here because rows can come from a DataSet that
            // was never given the link tables; UpdateLinksReadOnly needs them present.
            if (sheetEntryModel.SheetEntryKEY > 0)
            {
                if (dataRowView.Row.Table.DataSet.Tables["Link"] == null)
                {
                    EntityBase.BuildSchema(timeAndExpenseEntryData, LinksControlData.RequiredEntities);
                }
                _timeAndExpenseEntryView.SheetEntryKey = sheetEntryModel.SheetEntryKEY;
                _timeAndExpenseEntryView.UpdateLinksReadOnly();
            }
        }

        /// <summary>
        /// Configures the view's billing rate choices for the row's staff as of its entry date. It
        /// does nothing unless staff, entry date and a non-administrative activity are all set.
        /// When the staff has no rate table or an empty one, it warns only if both engagement and
        /// activity exist and neither has rate type 3.
        /// </summary>
        public void SetBillingRateTableData(TimeEntry_SheetEntryModel sheetEntryModel)
        {
            if (sheetEntryModel.StaffKEY != null)
            {
                if (sheetEntryModel.EntryDate != null)
                {
                    if (sheetEntryModel.ActivityKEY != null && sheetEntryModel.ActivityView.ActivityMethodKEY != (int)ActivityMethod.AdministrativeActivity)
                    {
                        TimeEntry_StaffRateTableModel staffRateTableModel = sheetEntryModel.GetBillingRateTableData(sheetEntryModel.EntryDate.Value);

                        if (staffRateTableModel == null)
                        {
                            // With no rate table, DateTime.MaxValue stands in as the effective
                            // date and only the engagement's rate type feeds the flag; with a
                            // table, rate type 3 on either the engagement or the activity sets it.
                            TimeAndExpenseEntryView.SetUpStaffBillingRates((int)sheetEntryModel.StaffKEY, DateTime.MaxValue, sheetEntryModel.EngagementView.RateTypeKEY == 3);
                        }
                        else
                        {
                            TimeAndExpenseEntryView.SetUpStaffBillingRates((int)sheetEntryModel.StaffKEY, staffRateTableModel.EffectiveDate, (sheetEntryModel.EngagementView != null && sheetEntryModel.EngagementView.RateTypeKEY == 3) || (sheetEntryModel.ActivityView != null && sheetEntryModel.ActivityView.RateTypeKEY == 3));
                        }
                        if (staffRateTableModel == null || staffRateTableModel.StaffBillingRateView.Count == 0)
                        {
                            if (sheetEntryModel.EngagementView != null && (sheetEntryModel.ActivityView != null && (sheetEntryModel.EngagementView.RateTypeKEY != 3 && sheetEntryModel.ActivityView.RateTypeKEY != 3)))
                            {
                                MessageBox.Show(TimeAndExpenseEntryView.FindParentForm(), StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_StaffHasNoRatesPrompt,
                                                                                                                 GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_SchedulingStaff).Singular),
                                                BrandManager.GetProductName(Formatter.CurrentUICulture));
                            }
                        }
                    }
                }
            }
        }

        #region LoadSheetEntryData

        /// <summary>
        /// Builds a restriction on SheetEntryKey from the filter panel's arguments and runs a
        /// refreshing load with no activity-method restriction.
        /// </summary>
        public virtual void LoadSheetEntryData(DataSet sheetEntryData, ApplyFilterEventArgs e)
        {
            Expression singleFilterExpression = FilterTools.BuildSearchFilterRestriction(DataService, Fields.SheetEntryKey, e);
            LoadSheetEntryData(sheetEntryData, null, singleFilterExpression);
        }

        /// <summary>
        /// Reloads one entry synchronously into the existing data using the subclass's Activity.
        /// Because refreshData is false, CustomFieldValueQueryReference must already be set, or
        /// LoadSheetEntryDataWork throws InvalidOperationException.
        /// </summary>
        public void LoadSheetEntryData(DataSet sheetEntryData, int sheetEntryKey)
        {
            Expression singleFilterExpression = new FieldReference("sheet_entry_KEY") == sheetEntryKey;
            LoadSheetEntryData(sheetEntryData, Activity, singleFilterExpression, false);
        }

        public virtual void LoadSheetEntryData(DataSet sheetEntryData)
        {
            LoadSheetEntryData(sheetEntryData, null, null);
        }

        public virtual void LoadSheetEntryData(DataSet sheetEntryData, ActivityMethod? activityMethod, Expression singleFilterExpression)
        {
            LoadSheetEntryData(sheetEntryData, activityMethod, singleFilterExpression, true);
        }

        /// <summary>
        /// Captures the grid result limit and sort order, then either loads in the background or
        /// merges synchronously. Sort elements are gathered only when a limit exists, since they
        /// serve only as the ordering for the limited query. A refreshing request is dropped, not
        /// queued, while loading is disabled or the worker is busy.
        /// </summary>
        public virtual void LoadSheetEntryData(DataSet sheetEntryData, ActivityMethod? activityMethod, Expression singleFilterExpression, bool refreshData)
        {
            int? gridResultLimit = TimeAndExpenseEntryView.GridResultLimit;
            List<SortElement> sortColumns = null;
            if (gridResultLimit != null && TimeAndExpenseEntryView.SortedColumns != null)
                sortColumns = TimeAndExpenseEntryView.SortedColumns.GetSortElements(null, sheetEntryData.Tables["Sheet_Entry"], "sheet_entry_KEY").ToList();

            if (refreshData)
            {
                if (!_loadEnabled || backgroundWorker.IsBusy)
                {

                    return;
                }

                // Clone copies schema but no rows, so the worker fills a separate DataSet while
                // the grid keeps showing the old rows until the completion handler swaps them.
                DataSet temp = sheetEntryData.Clone();

                backgroundWorker.RunWorkerAsync(new LoadSheetEntryDataArguments(temp, activityMethod, singleFilterExpression, CustomFieldValueQueryReference, gridResultLimit, sortColumns, refreshData));
                
                TimeAndExpenseEntryView.ShowThrobber();
            }
            else
            {
                // The synchronous path merges into the live DataSet and rebinds the grid to its
                // Sheet_Entry table without raising DataUpdated.
                LoadSheetEntryDataWork(sheetEntryData, activityMethod, singleFilterExpression, CustomFieldValueQueryReference, gridResultLimit, sortColumns, refreshData);
                TimeAndExpenseEntryView.BindingSource.DataSource = SheetEntryData.Tables["Sheet_Entry"];
                TimeAndExpenseEntryView.RefreshScreen();
            }
        }

        /// <summary>
        /// Runs on the worker thread; the LoadResults it returns becomes e.Result for the
        /// completion handler, and any other argument type leaves the result null.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LoadSheetEntryDataArguments arguments = e.Argument as LoadSheetEntryDataArguments;
            if (arguments != null)
            {
                e.Result = LoadSheetEntryDataWork(arguments.SheetEntryData, arguments.ActivityMethod, arguments.SingleFilterExpression, arguments.CustomFieldValueQueryReference, arguments.GridResultLimit, arguments.SortColumns, arguments.RefreshData);
            }
        }

        /// <summary>
        /// Applies background load results on the UI thread. If the detail workspace, or the inner
        /// workspace of an entry tab view shown there, has a different active smart part, the
        /// results are discarded. Otherwise the loaded DataSet and custom field query replace the
        /// current ones, the grid is rebound, columns are rebuilt only if custom columns changed,
        /// and listeners are notified.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Check to see if the owning workspace has activated a different view since we started this - if so, do nothing with results
            if (base.WorkItem != null)
            {
                IWorkspace activeWorkspace = base.WorkItem.Workspaces["_detailWorkspace"];
                TimeEntryEntryTabView view = activeWorkspace.ActiveSmartPart as TimeEntryEntryTabView;
                if (view != null)
                    activeWorkspace = view.Workspace;
                if (activeWorkspace.ActiveSmartPart != _timeAndExpenseEntryView)
                    return;
            }

            LoadResults loader = (LoadResults)e.Result;
            SheetEntryData = loader.DataSet;

            CustomFieldValueColumnCollection oldCustomFieldColumns;
            // Old columns are captured only when a query reference exists and the grid was already
            // bound; on the first load this stays null, which makes customColumnsChanged false.
            if (CustomFieldValueQueryReference != null && TimeAndExpenseEntryView.BindingSource.DataSource != null)
                oldCustomFieldColumns = CustomFieldValueQueryReference.Columns;
            else
                oldCustomFieldColumns = null;

            CustomFieldValueQueryReference = loader.CustomFieldValueQueryReference;
            // Columns are rebuilt when any visible new column is missing from the old set or
            // differs in custom field type, length or scale, or when user visibility preferences
            // no longer match the grid. Example: a text field whose length grew from 20 to 40
            // yields true and triggers InitializeColumns after rebinding.
            bool customColumnsChanged = oldCustomFieldColumns != null && (loader.CustomFieldValueQueryReference.Columns.VisibleColumns.Any(column =>
                                                                                                                                           {
                                                                                                                                               CustomFieldValueColumn oldColumn = oldCustomFieldColumns[column.ColumnName, true];
                                                                                                                                               return oldColumn == null ||
                                                                                                                                                      oldColumn.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) != column.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) ||
                                                                                                                                                      oldColumn.CustomFieldRow.Field<int>(CustomFieldEntity.Length) != column.CustomFieldRow.Field<int>(CustomFieldEntity.Length) ||
                                                                                                                                                      oldColumn.CustomFieldRow.Field<int>(CustomFieldEntity.Scale) != column.CustomFieldRow.Field<int>(CustomFieldEntity.Scale);
                                                                                                                                           }) || IsAnyVisibleColumnsChanged());
            TimeAndExpenseEntryView.BottomTabsDataSet = SheetEntryData;

            TimeAndExpenseEntryView.BindingSource.DataSource = SheetEntryData.Tables["Sheet_Entry"];
            if (customColumnsChanged)
            {
                TimeAndExpenseEntryView.InitializeColumns();
            }

            TimeAndExpenseEntryView.HideThrobber();
            // Recomputed from the newly bound table so auto-fill and default sheet dates use the
            // freshly loaded rows.
            _lastUpdatedDataRow = GetLastEnteredRow(SheetEntryData);
            OnDataUpdated(false);

            TimeAndExpenseEntryView.RefreshScreen();
        }

        /// <summary>
        /// Builds the restriction from sheet entry type, staff or security scope, sheet date,
        /// activity method, billed preference and any extra filter, then fills a scratch DataSet
        /// and merges it into sheetEntryData. A refresh clears the target first and rebuilds the
        /// custom field query; a partial load reuses the given query and leaves other rows
        /// untouched.
        /// </summary>
        public virtual LoadResults LoadSheetEntryDataWork(DataSet sheetEntryData, ActivityMethod? activityMethod, Expression singleFilterExpression, CustomFieldValueQueryReference customFieldValueQuery, int? gridResultLimit, ICollection<SortElement> sortElements, bool refreshData)
        {
            if (!refreshData && customFieldValueQuery==null)
            {
                throw new InvalidOperationException("CustomFieldValueQuery must be non-null if you are not doing a full data refresh");
            }

            if(refreshData)
                sheetEntryData.Clear();

            DataSet dataSetMod = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
            if (dataSetMod.Relations.Contains("FK_Project__Task"))
                dataSetMod.Relations.Remove("FK_Project__Task");
            if (dataSetMod.Relations.Contains("FK_Sheet_Entry__Timer"))
                dataSetMod.Relations.Remove("FK_Sheet_Entry__Timer");

            int i = 0;
            FieldReference[] columns = new FieldReference[dataSetMod.Tables["Sheet_Entry"].Columns.Count];
            foreach (DataColumn column in dataSetMod.Tables["Sheet_Entry"].Columns)
            {
                columns[i++] = new FieldReference(column.ColumnName);
            }

            ICommonDataService dataService = ServiceManager.CurrentDataService;
            // Virtual so subclasses can supply a different adapter for the same scratch DataSet
            // and Sheet_Entry table.
            ICommonDataAdapter adapter = CreateDataAdapterForLoad(dataService, dataSetMod);

            Expression sheetEntryTypeRestriction;

            // A disconnected database sees remote standard and exported remote entries; a
            // connected one sees only standard entries.
            if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase())
            {
                sheetEntryTypeRestriction = Expression.Or((Fields.SheetEntryTypeKey == (int)SheetEntryType.RemoteStandard), (Fields.SheetEntryTypeKey == (int)SheetEntryType.ExportedRemoteStandard));
            }
            else
            {
                sheetEntryTypeRestriction = (Fields.SheetEntryTypeKey == (int)SheetEntryType.Standard);
            }
            Expression singleRestriction = sheetEntryTypeRestriction;

            // A selected staff key restricts to that staff directly; otherwise the user's view
            // privileges decide, and GetSecurityRestriction returns null when all three view
            // privileges are held or false when none are.
            if (SelectedStaffKey != null)
            {
                singleRestriction = singleRestriction & new FieldReference("staff_KEY") == new Expression(SelectedStaffKey);
            }
            else
            {
                singleRestriction = singleRestriction & GetSecurityRestriction(dataService, Privileges.CSP_Data_TEEntry_View_ForSelf, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO);
            }

            if (SelectedSheetDate != null)
            {
                Expression selectedSheetDateRestriction = new FieldReference("sheet_date") == new Expression(SelectedSheetDate);
                singleRestriction = Expression.And(singleRestriction, selectedSheetDateRestriction);
            }
            
            if (activityMethod != null)
            {
                // For the activity-driven method, rows whose activity method is null also match,
                // so entries without an activity appear on that screen.
                Expression activityMethodRestriction = new FieldReference("activity__activity_method_KEY") == activityMethod.Value;
                if (activityMethod == ActivityMethod.ActivityDriven)
                {
                    activityMethodRestriction |= Expression.IsNull(new FieldReference("activity__activity_method_KEY"));
                }
                singleRestriction = Expression.And(singleRestriction, activityMethodRestriction);
            }

            if (!UserPreferences.Instance.DisplayBilledEntries)
            {
                singleRestriction = Expression.And(singleRestriction, new FieldReference("billed") == 0);
            }

            // The cast makes this a reference null test, since the Expression type overloads the
            // equality operators to build query expressions.
            if ((object)singleFilterExpression != null)
            {
                singleRestriction = Expression.And(singleRestriction, singleFilterExpression);
            }

            // A refresh reloads the sheet entry custom field definitions with only the columns the
            // target table holds, maps each to its user-preference visibility, and merges them so
            // Custom_Field is current before columns are joined.
            if(refreshData)
            {
                DataTable customFieldDataTable = dataService.QueryTable("Custom_Field", Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey).DropAllBut(FieldReference.FromDataTable(sheetEntryData.Tables["Custom_Field"])));

                Dictionary<DataRow, bool> customFieldsVisbible = customFieldDataTable.AsEnumerable().ToDictionary(r => r, IsCustomFieldShownInUserPreferences);
                
                customFieldValueQuery = new CustomFieldValueQueryReference(TableInfo.SheetEntry, Fields.SheetEntryKey, customFieldsVisbible, Privileges.CSP_Data_TEEntry_CustFields_View, dataService.Authorization, dataService.LanguageProvider.Language, "Custom_Value");
                sheetEntryData.Merge(customFieldDataTable);
            }
            Expression query = Entities.SheetEntry.Restrict(singleRestriction).DropAllBut(FieldReference.FromDataTable(dataSetMod.Tables["Sheet_Entry"]))
                                       .LeftJoinCustomFieldValues(customFieldValueQuery, Fields.SheetEntryKey);
            if (gridResultLimit != null)
            {
                // With a limit, ordering defaults to SheetEntryKey; otherwise it uses the grid's
                // sort elements, dropping custom-value columns the current query does not join so
                // the limited query orders only by columns it selects.
                OrderingListElement[] sortingColumns = (sortElements == null) ? new OrderingListElement[] { Fields.SheetEntryKey } : sortElements.Where(c => !CustomFieldValueQueryReference.IsCustomFieldValueColumn(c.Key) || customFieldValueQuery.Columns[c.Key, true] != null).Select(c => c.ToOrderingListElement()).ToArray();
                query = query.Limit(gridResultLimit.Value, sortingColumns);
            }
            adapter.FillFromQuery(dataSetMod, query);

            DataTable table = sheetEntryData.Tables["Sheet_Entry"];
            if (refreshData)
            {
                // Old custom-value columns are removed on refresh so the merge below, with
                // MissingSchemaAction.Add, recreates exactly the columns the new query returned.
                foreach (DataColumn customFieldValueColumn in table.Columns.Cast<DataColumn>().Where(column => CustomFieldValueQueryReference.IsCustomFieldValueColumn(column.ColumnName)).ToArray())
                {
                    table.Columns.Remove(customFieldValueColumn);
                }
            }
            // With preserveChanges false, loaded values overwrite matching rows' current values in
            // the target.
            sheetEntryData.Merge(dataSetMod, false, MissingSchemaAction.Add);

            if (refreshData)
            {
                // Runs only on refresh, after the merge has added the new custom-value columns to
                // the table.
                customFieldValueQuery.FixResultsTableForWrite(table);
            }

            return new LoadResults(sheetEntryData, customFieldValueQuery);
        }

        /// <summary>
        /// A custom field counts as shown unless both its value column and its description column
        /// are hidden. Example: HideColumn true with HideDescriptionColumn false still returns
        /// true.
        /// </summary>
        public static bool IsCustomFieldShownInUserPreferences(DataRow customFieldRow)
        {
            UserPreferenceCustomField preference = UserPreferences.Instance.GetCustomFieldDataRow(customFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey));
            return !preference.HideColumn || !preference.HideDescriptionColumn;
        }

        protected virtual ICommonDataAdapter CreateDataAdapterForLoad(ICommonDataService dataService, DataSet dataSet)
        {
            return dataService.CreateDataAdapter(dataSet, "Sheet_Entry");
        }
        #endregion

        /// <summary>
        /// Treats the row with the highest sheet_entry_KEY as the last entered one. The sorted view
        /// is rebuilt only when the table instance changes; CurrentRows excludes deleted rows, and
        /// an empty table gives null.
        /// </summary>
        private DataRow GetLastEnteredRow(DataSet sheetEntryData)
        {

            if (_sheetEntryDataView == null || !Equals(_sheetEntryDataView.Table, sheetEntryData.Tables["Sheet_Entry"]))
            {
                _sheetEntryDataView = new DataView(sheetEntryData.Tables["Sheet_Entry"], string.Empty,
                                         StringFormatter.Format("{0} DESC", "sheet_entry_KEY"),
                                         DataViewRowState.CurrentRows);
            }

            return _sheetEntryDataView.Count > 0 ? _sheetEntryDataView[0].Row : null;
        }

        /// <summary>
        /// Returns the shared model when the row is the one it wraps, compared by reference; any
        /// other row gets a new model bound to the current data service.
        /// </summary>
        [NotNull]
        protected TimeEntry_SheetEntryModel GetSheetEntryModel([NotNull] DataRow sheetEntryRow)
        {
            if (ReferenceEquals(sheetEntryRow, CurrentSheetEntryModel.DataSourceRow))
                return CurrentSheetEntryModel;
            else
            {
                return new TimeEntry_SheetEntryModel(sheetEntryRow, ServiceManager.CurrentDataService);
            }

        }

        /// <summary>
        /// Commits and saves one row. It returns true when the row stays invalid or a synchronous
        /// save fails, and false when the row is already saving, has no changes, or was queued for
        /// asynchronous saving. Validation can be skipped by the caller.
        /// </summary>
        public virtual bool UpdateRow(DataRowView sheetEntryDataRow, bool asyncSave, bool skipValidation=false)
        {
            TimeEntry_SheetEntryModel model = GetSheetEntryModel(sheetEntryDataRow.Row);
            
            sheetEntryDataRow.Row.ClearErrors();

            if (TimeAndExpenseEntryView.IsSavingRow(model.SheetEntryKEY))
            {
                return false;
            }

            sheetEntryDataRow.EndEdit();

            // A validation failure keeps the row's edits and returns true; the parent tab
            // presenter refreshes its buttons to reflect the invalid row.
            if (!skipValidation && !model.Validate())
            {
                if (base.ParentPresenter != null)
                {
                    ((TimeEntryEntryTabPresenter)ParentPresenter).RefreshButtons();
                }
                return true;
            }

            sheetEntryDataRow.EndEdit();

            bool hasChanges = false;
            // A modified row counts as changed only if a column other than
            // billing_rate_type__description differs from its original. Example: changing only
            // that description skips the save and returns false. A modified row that already has
            // errors returns true without saving.
            if (sheetEntryDataRow.Row.RowState == DataRowState.Modified)
            {
                if (sheetEntryDataRow.Row.HasErrors) return true;
                foreach (DataColumn column in sheetEntryDataRow.Row.Table.Columns)
                {
                    if (column.ColumnName != "billing_rate_type__description" && !sheetEntryDataRow.Row[column, DataRowVersion.Original].Equals(sheetEntryDataRow.Row[column, DataRowVersion.Current]))
                    {
                        hasChanges = true;
                        break;
                    }
                }
            }
            else if (sheetEntryDataRow.Row.RowState == DataRowState.Added)
            {
                hasChanges = true;
            }

            if (!hasChanges)
            {
                return false;
            }

            // The save works on a fresh DataSet in the invariant culture carrying sheet entry,
            // custom value and link schemas, so the live grid data is not touched until the
            // results are merged back.
            DataSet sheetEntryDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            CultureInfo culture = Formatter.CurrentUICulture;
            SheetEntryEntity workingEntity = SheetEntryEntity.Instance;
            workingEntity.FillSchema(sheetEntryDataSet, false);
            CustomValueEntity.Instance.FillSchema(sheetEntryDataSet, false);
            EntityBase.BuildSchema(sheetEntryDataSet, LinkGroupEntity.Instance, LinkEntity.Instance, InteractionLinkEntity.Instance);
            culture.SetCaptions(sheetEntryDataSet, workingEntity);

            // The copied rows are the live rows themselves; they are kept so SaveOperationComplete
            // can accept their changes once the save succeeds.
            IEnumerable<DataRow> originalRows = CopySheetEntryRow(sheetEntryDataRow.Row, model.SheetEntryKEY, sheetEntryDataRow.Row.Table.DataSet, sheetEntryDataSet);

            _lastUpdatedDataRow = GetLastEnteredRow(SheetEntryData);
            // When the task column is hidden, task assignments are not updated during the save.
            bool skipTaskWork = _timeAndExpenseEntryView.HideTask;

            // The queued save assigns its result to the captured variable and the completion
            // callback reads it, so the two lambdas share one SaveResults; the row is marked as
            // saving until SaveOperationComplete clears it.
            if (asyncSave)
            {
                _timeAndExpenseEntryView.UpdateRowSaving(model.SheetEntryKEY, true);
                SaveResults results = new SaveResults();
                _saveTaskQueue.EnqueueTask(canceled => results = SaveOperation(sheetEntryDataSet, skipTaskWork, true),
                                                             canceled => SaveOperationComplete(results, sheetEntryDataSet, originalRows));
                return false;
            }
            SaveResults saveResults = SaveOperation(sheetEntryDataSet, skipTaskWork, true);
            SaveOperationComplete(saveResults, sheetEntryDataSet, originalRows);
            return !saveResults.Success;
        }

        /// <summary>
        /// Gathers the sheet entry row, if attached, with its custom values in any state including
        /// deleted, its link groups, their links and those links' interaction links, then merges
        /// them into the destination. Matching uses most-recent values so deleted rows, whose
        /// current values are unreadable, are still found.
        /// </summary>
        private static IEnumerable<DataRow> CopySheetEntryRow([CanBeNull]DataRow sheetEntryRow, int sheetEntryKey, DataSet sourceDataSet, DataSet destinationDataSet)
        {
            List<DataRow> copyRows = new List<DataRow>();
            if (sheetEntryRow != null && sheetEntryRow.RowState != DataRowState.Detached)
                copyRows.Add(sheetEntryRow);

            copyRows.AddRange(sourceDataSet.Tables["Custom_Value"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", CustomValueEntity.RowKey, sheetEntryKey, CustomValueEntity.TableInformationKey, TableInfo.SheetEntry.TableInformationKey), string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent));

            DataRow[] linkGroupRows = LinksControlData.GetExistingLinkGroupRows(sourceDataSet, "Sheet_Entry", sheetEntryKey);
            copyRows.AddRange(linkGroupRows);
            foreach (DataRow linkGroupRow in linkGroupRows)
            {
                DataRow[] linkRows = sourceDataSet.Tables["Link"].Rows.Cast<DataRow>().Where(r => r.GetMostRecentValue<int>(LinkEntity.LinkGroupKey) == linkGroupRow.GetMostRecentValue<int>(LinkGroupEntity.LinkGroupKey)).ToArray();
                copyRows.AddRange(linkRows);
                foreach (var linkRow in linkRows)
                {
                    DataRow closureRow = linkRow;
                    IEnumerable<DataRow> interactionLinkRows = sourceDataSet.Tables["Interaction_Link"].Rows.Cast<DataRow>().Where(r => r.GetMostRecentValue<int>(InteractionLinkEntity.LinkKey) == closureRow.GetMostRecentValue<int>(LinkEntity.LinkKey));
                    copyRows.AddRange(interactionLinkRows);
                }

            }
            
            destinationDataSet.Merge(copyRows.ToArray());
            return copyRows;
        }

        /// <summary>
        /// Updates the time entries in the given DataSet and reports success. Task changes are
        /// prepared before the update but saved only when it succeeds, and a task failure becomes a
        /// warning rather than a failure. On failure, deleted rows are restored with their error
        /// text, and child-table errors are moved onto the sheet entry rows and their display
        /// columns.
        /// </summary>
        [NotNull]
        private SaveResults SaveOperation(DataSet dataSet, bool skipTaskChanges, bool refresh)
        {
            // Read once at the start so every later step of this save uses the same query
            // reference.
            CustomFieldValueQueryReference queryReference = CustomFieldValueQueryReference;

            string warnings = null;
            dataSet.ClearErrors();

            IDataService dataService = ServiceManager.CurrentDataService;
            var entryKeys = new List<int>();
            
            TaskSetupFacade taskFacade = null;
            if(!skipTaskChanges)
                taskFacade = BuildChangesForTaskSelection(dataService, dataSet.Tables["Sheet_Entry"].Rows.Cast<DataRow>(), entryKeys);
                
            dataService.UpdateTimeEntry(dataSet);
            if (!dataSet.HasErrors)
            {
                if (taskFacade != null && !taskFacade.Save())
                {
                    warnings = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_ErrorSavingTaskWarningMessage, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeExpenseSetupUI_Task).Singular, taskFacade.GetFirstError());
                }

                // Deletes pass refresh false, so only updates reload the saved rows from the
                // database.
                if (entryKeys.Count > 0 & refresh)
                {
                    this.RefreshRowsAfterSave(dataService, dataSet, entryKeys, queryReference);
                }

                return new SaveResults {Success = true, Warnings = warnings};
            }
            else
            {
                // Deleted rows that failed are rejected so they reappear in the grid, with their
                // error restored because RejectChanges clears it; constraints are off while
                // parents and children are restored in no particular order.
                dataSet.EnforceConstraints = false;
                foreach (DataTable table in dataSet.Tables)
                {
                    foreach (DataRow row in table.Select(string.Empty, string.Empty, DataViewRowState.Deleted))
                    {
                        string originalError = row.RowError;
                        row.RejectChanges();
                        row.RowError = originalError;
                    }
                }
                dataSet.EnforceConstraints = true;

                BubbleErrorsToSheetEntry(dataSet, queryReference);

                FixSheetEntryErrorColumns(dataSet, queryReference);

                return new SaveResults {Success = false, Warnings = warnings};
            }
        }

        /// <summary>
        /// Reloads just-saved entries through a partial load with an IN clause on their keys, then
        /// for each key replaces its custom value rows with fresh ones when any existed and columns
        /// are joined, and replaces its link groups when any existed.
        /// </summary>
        private void RefreshRowsAfterSave(IDataService dataService, DataSet dataSet, IList<int> sheetEntryKeys, CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            Expression whereClause = new FieldReference("sheet_entry_KEY").In(sheetEntryKeys.Select(k => new Expression(k)));
            CustomFieldValueQueryReference reference = LoadSheetEntryDataWork(dataSet, Activity, whereClause, customFieldValueQueryReference, null, null, false).CustomFieldValueQueryReference;
            foreach (int key in sheetEntryKeys)
            {
                DataTable customValueTable = dataSet.Tables["Custom_Value"];
                DataRow[] rows = customValueTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomValueEntity.RowKey, key));
                if (rows.Length != 0 && reference.Columns.Any())
                {
                    foreach (DataRow row in rows)
                        customValueTable.Rows.Remove(row);
                    PopulateCustomValueData(dataService, reference, dataSet, key);
                }

                string linkGroupFilter = string.Format(new DataSetExpressionFormatter(),
                                                       "{0:@} = {1} AND {2:@} = {3}",
                                                       LinkGroupEntity.TableInformationKey,
                                                       TableInfo.SheetEntry.TableInformationKey,
                                                       LinkGroupEntity.RowKey,
                                                       key);

                DataRow[] linkRows = dataSet.Tables["Link_Group"].Select(linkGroupFilter);
                if (linkRows.Length != 0)
                {
                    foreach (DataRow linkRow in linkRows)
                        dataSet.Tables["Link_Group"].Rows.Remove(linkRow);
                    LinksControlData.Get(dataService, dataSet, "Sheet_Entry", key);
                }
            }
        }

        /// <summary>
        /// Prepares task updates for rows with a task and staff, when the task changed or when
        /// forced. One facade loads every affected task; skill-set assignment becomes
        /// project-assigned staff, a task with no staff gets the row's staff, a missing actual
        /// start date becomes today, and a not-applicable tracking state becomes not started.
        /// Returns null when no row qualifies.
        /// </summary>
        [CanBeNull]
        public static TaskSetupFacade BuildChangesForTaskSelection(IDataService dataService, IEnumerable<DataRow> rows, [CanBeNull] List<int> sheetEntryKeys=null, bool forceUpdateWithoutTaskModification=false)
        {
            TaskSetupFacade taskFacade = null;
            foreach (DataRow row in rows)
            {
                if (sheetEntryKeys != null)
                    sheetEntryKeys.Add(row.GetMostRecentValue<int>("sheet_entry_KEY"));
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached && !row.IsNull("task_KEY") && !row.IsNull("staff_KEY"))
                {
                    if (forceUpdateWithoutTaskModification || row.IsModified("task_KEY"))
                    {
                        int taskKey = row.Field<int>("task_KEY");
                        if (taskFacade == null)
                        {
                            taskFacade = new TaskSetupFacade();
                            taskFacade.Initialize();
                        }

                        taskFacade.Load(Fields.TaskKey == taskKey);
                        DataRow taskRow = taskFacade.Tables["Task"].Rows.Find(taskKey);
                        if (taskRow != null)
                        {
                            using (TaskModel model = new TaskModel(dataService) { DataSourceRow = taskRow })
                            {
                                if (model.StaffAssignmentMethod == StaffAssignmentMethod.BySkillset)
                                {
                                    model.StaffAssignmentMethod = StaffAssignmentMethod.ProjectAssignedStaff;
                                }

                                if (model.ScheduleItemModel.StaffAssignments.Count == 0)
                                {
                                    model.ScheduleItemModel.AddStaffAssignment(row.Field<int>("staff_KEY"));
                                }

                                DateTime today = DateTime.Today;
                                if (model.ActualStartDate == null)
                                {
                                    model.ActualStartDate = today;
                                }
                                if(model.TrackingDescriptionKey == (int)PracticeSchema.Enumerations.TrackingDescription.NotApplicable)
                                {
                                    model.TrackingDescriptionKey = (int)PracticeSchema.Enumerations.TrackingDescription.NotStarted;
                                }
                            }
                        }
                    }
                }
            }

            return taskFacade;
        }

        /// <summary>
        /// Merges saved results back into the grid data without adding schema, overwriting values
        /// with what the update returned. On success the original rows are accepted so they stop
        /// counting as pending changes; on failure they stay modified and carry the merged errors.
        /// Saving markers are cleared for every saved row either way.
        /// </summary>
        private void SaveOperationComplete(SaveResults results, DataSet dataSet, IEnumerable<DataRow> originalRows)
        {
            SheetEntryData.Merge(dataSet, false, MissingSchemaAction.Ignore);
           
            if (results.Success)
            {
                foreach (DataRow copyRow in originalRows)
                {
                    copyRow.AcceptChanges();
                }
            }

            foreach (DataRow row in dataSet.Tables["Sheet_Entry"].Rows)
            {
                this._timeAndExpenseEntryView.UpdateRowSaving(row.GetMostRecentValue<int>("sheet_entry_KEY"), false);
            }

            if (!string.IsNullOrEmpty(results.Warnings))
            {
                MessageBox.Show(this._timeAndExpenseEntryView.FindParentForm(), GlossaryTerms.Instance.Translate(results.Warnings), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
            TimeAndExpenseEntryView.RefreshTimeRecapGrid();
            OnDataUpdated(true);
        }
        
        /// <summary>
        /// Copies errors set on key columns to the id columns the grid displays. Example: an error
        /// on client_KEY is repeated on client__client_id. Visible non-persisted custom field
        /// columns get the error from their persisted column.
        /// </summary>
        private static void FixSheetEntryErrorColumns(DataSet dataSet, CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            List<KeyValuePair<string, string>> columnErrorsToTranslate = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("activity_KEY", "activity__activity_id"),
                    new KeyValuePair<string, string>("client_KEY", "client__client_id"),
                    new KeyValuePair<string, string>("engagement_KEY", "engagement__engagement_template__engagement_template_id"),
                    new KeyValuePair<string, string>("project_KEY", "project_template__project_template_id"),
                    new KeyValuePair<string, string>("staff_KEY", "staff__staff_id"),
                };

            foreach (CustomFieldValueColumn customFieldValueColumn in customFieldValueQueryReference.Columns.VisibleColumns)
            {
                if (!customFieldValueColumn.Invisible && !customFieldValueColumn.IsPersisted)
                {
                    columnErrorsToTranslate.Add(new KeyValuePair<string, string>(customFieldValueColumn.PersistedColumnName, customFieldValueColumn.ColumnName));
                }
            }

            foreach (DataRow row in dataSet.Tables["Sheet_Entry"].Rows)
            {
                foreach (KeyValuePair<string, string> error in columnErrorsToTranslate)
                {
                    string columnError = row.GetColumnError(error.Key);
                    if (!string.IsNullOrEmpty(columnError))
                    {
                        row.SetColumnError(error.Value, columnError);
                    }
                }
            }
        }

        /// <summary>
        /// Moves errors from child tables up to the sheet entry rows. Interaction link keys are
        /// resolved through their link and link group to the sheet entry key, link rows through
        /// their group, and link groups use their row key directly. Custom value errors land on the
        /// matching custom field column and set a row error if none exists.
        /// </summary>
        private static void BubbleErrorsToSheetEntry(DataSet sheetEntryDataSet, CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            DataTable sheetEntryTable = sheetEntryDataSet.Tables["Sheet_Entry"];
            Func<object, object> linkGroupKeyToSheetEntryKey = key => sheetEntryDataSet.Tables["Link_Group"].Rows.Find(key)[LinkGroupEntity.RowKey];
            Func<object, object> linkKeyToSheetEntryKey = key =>
            {
                DataRow link = sheetEntryDataSet.Tables["Link"].Rows.Find(key);
                return linkGroupKeyToSheetEntryKey(link[LinkEntity.LinkGroupKey]);
            };

            BubbleErrors(sheetEntryTable, sheetEntryDataSet.Tables["Interaction_Link"], InteractionLinkEntity.LinkKey, linkKeyToSheetEntryKey);
            BubbleErrors(sheetEntryTable, sheetEntryDataSet.Tables["Link"], LinkEntity.LinkGroupKey, linkGroupKeyToSheetEntryKey);
            BubbleErrors(sheetEntryTable, sheetEntryDataSet.Tables["Link_Group"], LinkGroupEntity.RowKey, null);

            foreach (DataRow row in sheetEntryDataSet.Tables["Custom_Value"].GetErrors())
            {
                int customFieldKey = row.Field<int>(CustomValueEntity.CustomFieldKey);
                CustomFieldValueColumn customFieldValueColumn = customFieldValueQueryReference.Columns.GetPersistedColumnFromCustomField(customFieldKey);
                if (customFieldValueColumn != null)
                {
                    DataRow sheetEntryRow = sheetEntryTable.Rows.Find(row[CustomValueEntity.RowKey]);
                    string error = row.RowError;
                    // When a custom value row has no row error, its first column error is used.
                    if (string.IsNullOrEmpty(error))
                    {
                        DataColumn[] columsInError = row.GetColumnsInError();
                        if (columsInError.Length > 0)
                        {
                            error = row.GetColumnError(columsInError[0]);
                        }
                    }

                    sheetEntryRow.SetColumnError(customFieldValueColumn.ColumnName, error);
                    
                    if (string.IsNullOrEmpty(sheetEntryRow.RowError))
                    { sheetEntryRow.RowError = 
                        StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_CustomFieldRowError, error);
                    }
                }
            }
        }

        /// <summary>
        /// Marks each parent sheet entry row of an erroring child row with a message naming the
        /// child table's caption, but only if that row has no error yet, so the first recorded
        /// error wins.
        /// </summary>
        private static void BubbleErrors(DataTable sheetEntryTable, DataTable table, string keyColumn, Func<object, object> translate)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.HasErrors)
                {
                    object key = row[keyColumn];
                    if (translate != null)
                    {
                        key=translate(key);
                    }
                    DataRow sheetEntryRow = sheetEntryTable.Rows.Find(key);
                    if (!sheetEntryRow.HasErrors)
                    {
                        sheetEntryRow.RowError =
                            StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_TableHasErrors, Formatter.CurrentUICulture.GetCaption(row.Table.TableName));
                    }
                }
            }
        }

        public void PopulateClientEngagementFromProject([NotNull]DataRowView dataRowView)
        {
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
            sheetEntryModel.PopulateClientEngagementFromProject();
        }

        public void PopulateClientEngagementProjectActivityFromTask([NotNull]DataRowView dataRowView)
        {
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
            sheetEntryModel.PopulateClientEngagementProjectActivityFromTask();
        }

        /// <summary>
        /// Opens the education course dialog only for CPE activities with a staff key. It is posted
        /// with BeginInvoke so it opens after the current event finishes; on OK the row is marked
        /// dirty before the chosen schedule item is stored and the button refreshed.
        /// </summary>
        public void PromptEducationCourseDialog([NotNull]DataRowView dataRowView)
        {
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
            if (!IsEducationCourseActive(sheetEntryModel))
                return;
            if (_showingEducationCourseDialog)
                return;
            _showingEducationCourseDialog = true;
            _timeAndExpenseEntryView.FindParentForm().BeginInvoke((MethodInvoker)(() =>
                                                                      {
                                                                          using (EducationCourseSelectionForm educationCourseSelectionForm = new EducationCourseSelectionForm())
                                                                          {
                                                                              EducationCourseSelectionPresenter educationCourseSelectionPresenter =
                                                                                  new EducationCourseSelectionPresenter(sheetEntryModel.EducationCourseScheduleItemKey, sheetEntryModel.StaffKEY.Value);
                                                                              educationCourseSelectionPresenter.EducationCourseSelectionView = educationCourseSelectionForm;
                                                                              if (educationCourseSelectionForm.ShowDialog(_timeAndExpenseEntryView.FindParentForm()) == DialogResult.OK)
                                                                              {
                                                                                  _timeAndExpenseEntryView.SetActiveRowDirty();
                                                                                  sheetEntryModel.EducationCourseScheduleItemKey = educationCourseSelectionForm.SelectedScheduleItemKey;
                                                                                  RefreshEducationCourseButton(sheetEntryModel);
                                                                              }
                                                                          }
                                                                          _showingEducationCourseDialog = false;
                                                                      }));
        }

        /// <summary>
        /// The setter also hands the reference to the shared model so both use the same column set.
        /// </summary>
        public CustomFieldValueQueryReference CustomFieldValueQueryReference
        {
            get
            {
                return _customFieldValueQueryReference;
            }
            set
            {
                _customFieldValueQueryReference = value;
                _sheetEntryModel.CustomFieldValueQueryReference = value;
            }
        }

        /// <summary>
        /// Loads the row's custom values from the database, then posts the custom fields dialog,
        /// opened read-only without the edit privilege. On OK the row is marked dirty, the values
        /// are copied back into the row's columns, and the tab, grid and button are refreshed.
        /// </summary>
        public void PromptCustomFieldsDialog([NotNull]DataRowView dataRowView)
        {

            if (_showingCustomFieldsDialog)
            {
                return;
            }

            
            _showingCustomFieldsDialog = true;
            DataSet sheetEntryData = dataRowView.Row.Table.DataSet;
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
            PopulateCustomValueData(dataRowView);

            Form parentForm = _timeAndExpenseEntryView.FindParentForm();
            parentForm.BeginInvoke((MethodInvoker)(() =>
                                                                      {
                                                                          if (CustomFieldsForm.Show(parentForm, sheetEntryData, "Sheet_Entry",
                                                                                                    string.Empty, sheetEntryModel.SheetEntryKEY,
                                                                                                    !DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_Edit),
                                                                                                    false,
                                                                                                    UserPreferences.Instance.EntryAutoCheckSpelling) == DialogResult.OK)
                                                                          {
                                                                              TimeAndExpenseEntryView.SetActiveRowDirty();
                                                                              sheetEntryModel.ReverseFillCustomValues(CustomFieldValueQueryReference);
                                                                              TimeAndExpenseEntryView.RefreshCustomFieldsTab(true);
                                                                              TimeAndExpenseEntryView.ForceRepaint();
                                                                              sheetEntryModel.UpdateHasCustomValues();
                                                                              RefreshCustomFieldsButton(sheetEntryModel);
                                                                          }
                                                                          _showingCustomFieldsDialog = false;
                                                                      }));
        }

        /// <summary>
        /// Does nothing without a project or while the dialog is open. The posted dialog starts
        /// from the row's project, task, staff and Activity; on OK it stores the chosen task, or
        /// DBNull when none, and fills client, engagement, project and activity from it. The row is
        /// reinitialized and focus moves on even after Cancel.
        /// </summary>
        public void PromptTaskDialog(DataRowView sheetEntryRowView, bool isTabbingToPreviousCell = false)
        {
            if (_showingTaskSelectionDialog || sheetEntryRowView["project_KEY"].Equals(DBNull.Value))
                return;
            _showingTaskSelectionDialog = true;
            _timeAndExpenseEntryView.FindParentForm().BeginInvoke((MethodInvoker)(() =>
            {
                using (TaskSelectionForm taskSelectionForm = new TaskSelectionForm())
                {
                    ProjectSetupFacade projectSetupFacade = new ProjectSetupFacade();
                    projectSetupFacade.Initialize();

                    taskSelectionForm.ProjectKey = sheetEntryRowView["project_KEY"] as int?;
                    taskSelectionForm.TaskKey = sheetEntryRowView["task_KEY"] as int?;
                    taskSelectionForm.StaffKey = sheetEntryRowView["staff_KEY"] as int?;
                    taskSelectionForm.ActivityMethodKey = Activity;
                    taskSelectionForm.DataSource = projectSetupFacade;
                    if (taskSelectionForm.ShowDialog(_timeAndExpenseEntryView as Control) ==
                        DialogResult.OK)
                    {
                        _timeAndExpenseEntryView.SetActiveRowDirty();
                        sheetEntryRowView["task_KEY"] = (object)taskSelectionForm.TaskKey ?? DBNull.Value;
                        PopulateClientEngagementProjectActivityFromTask(sheetEntryRowView);
                    }
                }

                InitializeDataRow(sheetEntryRowView.Row);
                _showingTaskSelectionDialog = false;
                _timeAndExpenseEntryView.TabToNextCell(isTabbingToPreviousCell);
            }));
        }
        #endregion

        #region Abstract and Virtual Methods

        /// <summary>
        /// Fills a new row from preferences and the current selections. Without EnterTE_ForOthers
        /// the staff is the user, otherwise the selected staff. Sheet date, entry date, client,
        /// engagement, activity, comment and biller note follow user preferences, and persisted
        /// custom fields with a preferred default get it written into the grid column or into a new
        /// Custom_Value row.
        /// </summary>
        public virtual void SetDefaultValues(DataRowView dataRowView)
        {
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
            sheetEntryModel.ResetDataSourceRow();

            ICommonDataService dataService = DataService;
            
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))
            {
                sheetEntryModel.StaffKEY = dataService.Authorization.StaffKey;
            }
            else
            {
                sheetEntryModel.StaffKEY = SelectedStaffKey;
            }

            DateTime dateTimeToday = DateTime.Today;
            // Example: with no selected date and the MostRecent preference, the last entered row's
            // sheet date is used if that row is attached and dated; otherwise the latest standard
            // sheet date for the logged-in user is queried, whichever staff the row has.
            if (SelectedSheetDate == null)
            {
                switch (UserPreferences.Instance.EntrySheetDate)
                {
                    case UserPreferenceDefaultSheetDate.MostRecent:
                        if (_lastUpdatedDataRow != null && _lastUpdatedDataRow.RowState != DataRowState.Detached && !_lastUpdatedDataRow["sheet_date"].Equals(DBNull.Value))
                        {
                            sheetEntryModel.SheetDate = (DateTime?)_lastUpdatedDataRow["sheet_date"];
                        }
                        else
                        {
                            //Try to get from database
                            sheetEntryModel.SheetDate = PracticeSchema.TableModules.SheetEntry.GetLatestStandardSheetDate(dataService, dataService.Authorization.StaffKey);
                        }
                        break;
                    case UserPreferenceDefaultSheetDate.Today:
                        sheetEntryModel.SheetDate = dateTimeToday;
                        break;
                    default:
                        sheetEntryModel.SheetDate = null;
                        break;
                }
            }
            else
            {
                sheetEntryModel.SheetDate = SelectedSheetDate;
            }

            switch (UserPreferences.Instance.EntryDate)
            {
                case UserPreferenceDefaultEntryDate.SheetDate:
                    sheetEntryModel.EntryDate = sheetEntryModel.SheetDate;
                    break;
                case UserPreferenceDefaultEntryDate.Today:
                    sheetEntryModel.EntryDate = dateTimeToday;
                    break;
                default:
                    sheetEntryModel.EntryDate = null;
                    break;
            }

            if (UserPreferences.Instance.EntryClient != DBNull.Value)
            {
                sheetEntryModel.ClientKEY = (int?)UserPreferences.Instance.EntryClient;
            }

            if (UserPreferences.Instance.EntryEngagement != DBNull.Value)
            {
                // GetDefaultEngagement reads client_KEY from the row itself, not from the model.
                sheetEntryModel.EngagementKEY = GetDefaultEngagement(dataRowView.Row);
            }

            if (UserPreferences.Instance.EntryTimeActivity != DBNull.Value)
            {
                sheetEntryModel.ActivityKEY = (int?)UserPreferences.Instance.EntryTimeActivity;
            }

            sheetEntryModel.Comment = UserPreferences.Instance.EntryComment;
            sheetEntryModel.BillerNote = UserPreferences.Instance.EntryBillerNote;

            // Custom values are loaded only for rows that exist in the data and only when custom
            // columns are joined.
            if (dataRowView.Row.RowState != DataRowState.Added && dataRowView.Row.RowState != DataRowState.Detached &&_customFieldValueQueryReference.Columns.Any())
            {
                PopulateCustomValueData(dataRowView);                
            }

            foreach (CustomFieldValueColumn column in this._customFieldValueQueryReference.Columns)
            {
                if(column.IsPersisted)
                {
                    var userPreferenceCustomField = UserPreferences.Instance.GetCustomFieldDataRow(column.CustomFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey));
                    CustomFieldType customFieldType = column.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);
                    if (!string.IsNullOrEmpty(userPreferenceCustomField.DefaultValue))
                    {
                        if(dataRowView.Row.Table.Columns.Contains(column.ColumnName))
                        {
                            dataRowView[column.ColumnName] =
                                ModelBaseWithCustomFields.ToEditorObject(userPreferenceCustomField.DefaultValue, customFieldType);

                            sheetEntryModel.FillIdsAndDescriptions(column.ColumnName, customFieldType);
                        }
                        else
                        {
                            // When the grid has no column for the field, the default is stored as
                            // a Custom_Value row with a newly allocated key, linked to this entry
                            // by its sheet entry key.
                            DataTable customValueTable = dataRowView.Row.Table.DataSet.Tables["Custom_Value"];
                            DataRow customValueRow = customValueTable.NewRow();

                            customValueRow[CustomValueEntity.CustomValueKey] =
                                dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
                            customValueRow[CustomValueEntity.CustomFieldKey] = column.CustomFieldKey;
                            customValueRow[CustomValueEntity.RowKey] = sheetEntryModel.SheetEntryKEY;
                            customValueRow[CustomValueEntity.TableInformationKey] = TableInfo.SheetEntry.TableInformationKey;
                            customValueRow[CustomValueEntity.CustomValue] = userPreferenceCustomField.DefaultValue;
                            customValueTable.Rows.Add(customValueRow);
                        }
                    }
                }
            }
        }

        public virtual void ForceRepaint()
        {
            _timeAndExpenseEntryView.ForceRepaint();
        }

        /// <summary>
        /// True only for CPE administrative activities with a staff key; both the prompt and the
        /// button state depend on it.
        /// </summary>
        private static bool IsEducationCourseActive(TimeEntry_SheetEntryModel sheetEntryModel)
        {
            return sheetEntryModel.ActivityView != null && sheetEntryModel.ActivityView.AdministrativeActivityType == AdministrativeActivityType.CPE && sheetEntryModel.StaffKEY != null;
        }

        /// <summary>
        /// Refreshes the last entered row, then on new rows with auto-fill enabled copies the field
        /// from it. Engagement and project lists are always reset so they reflect the row's current
        /// client and engagement.
        /// </summary>
        public virtual void SetDefaultCellValues(DataRowView currentDataRowView, string fieldName, bool newRow, bool tabClicked)
        {
            if (currentDataRowView == null)
            {
                Logger.Error("currentDataRowView in TimeAndExpenseBasePresenter.SetDefaultCellValues should not be null.");
                return;
            }

            DataSet dataSet = currentDataRowView.Row.Table.DataSet;
            if (dataSet != null)
                _lastUpdatedDataRow = GetLastEnteredRow(dataSet);
            else
            {
                Logger.Warning("_lastUpdatedDataRow could not be found in the current data set.");
                return;
            }

            if (newRow && UserPreferences.Instance.EntryAutoFillFromLast)
            {
                PopulateCellValueFromSource(_lastUpdatedDataRow, currentDataRowView, fieldName, false, tabClicked);
            }

            TimeAndExpenseEntryView.ResetCurrentEngagementList();
            TimeAndExpenseEntryView.ResetCurrentProjectList();
        }

        /// <summary>
        /// Copies one field from a source row into the current row, by default only when the target
        /// is null or an empty string. The rate description field is redirected to the rate key.
        /// Key fields go through Populate helpers that check compatibility and activity; other
        /// fields copy only when overwriting is requested.
        /// </summary>
        internal void PopulateCellValueFromSource(DataRow sourceDataRow, DataRowView currentDataRowView, string fieldName, bool overwriteExistingValues, bool tabClicked)
        {
            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(currentDataRowView.Row);
            if (fieldName == "billing_rate_type__description")
                fieldName = "staff_billing_rate_KEY";

            // Because && binds tighter than ||, staff id and sheet date skip the null-source and
            // column checks; their cases handle a null source themselves.
            if (sourceDataRow != null && currentDataRowView.Row.Table.Columns.Contains(fieldName) && sourceDataRow.Table.Columns.Contains(fieldName) || fieldName == "staff__staff_id" || fieldName == "sheet_date")
            {
                if (overwriteExistingValues || currentDataRowView.Row.IsNull(fieldName) || currentDataRowView[fieldName] is string && currentDataRowView[fieldName].Equals(string.Empty))
                {
                    switch (fieldName)
                    {
                        case "billing_rate_type__description":
                            break;
                        case "entry_date":
                            if (sourceDataRow != null)
                                currentDataRowView[fieldName] = sourceDataRow[fieldName];
                            break;
                        case "sheet_date":
                            if (sourceDataRow != null)
                                currentDataRowView[fieldName] = sourceDataRow[fieldName];
                            TimeAndExpenseEntryView.UpdateTimeRecap(currentDataRowView.Row);
                            break;
                        case "staff__staff_id":
                            PopulatePreviousStaffKey(sourceDataRow, currentDataRowView);
                            break;
                        case "activity__activity_id":
                            PopulatePreviousActivityKey(sourceDataRow, currentDataRowView.Row);
                            if (sheetEntryModel.EntryDate != null)
                                SetBillingRateTableData(sheetEntryModel);
                            break;
                        case "project_template__project_template_id":
                            PopulatePreviousProjectKey(sourceDataRow, currentDataRowView.Row, tabClicked);
                            break;
                        case "task__task_order_description":
                            PopulatePreviousTaskKey(sourceDataRow, currentDataRowView.Row);
                            break;
                        case "client__client_id":
                            PopulatePreviousClient(sourceDataRow, currentDataRowView.Row);
                            break;
                        case "engagement__engagement_template__engagement_template_id":
                            PopulatePreviousEngagement(sourceDataRow, currentDataRowView.Row);
                            break;
                        case "staff_billing_rate_KEY":
                            PopulatePreviousBillingRate(sourceDataRow, currentDataRowView.Row);
                            break;
                        // For a custom field column, the row's custom values are loaded first and,
                        // when the field is a display column, its persisted column is copied and
                        // ids and descriptions refilled; the field itself is then copied only if
                        // it differs.
                        default:
                            if (overwriteExistingValues && sourceDataRow != null)
                            {
                                CustomFieldValueColumn customFieldValueColumn = CustomFieldValueQueryReference.Columns[fieldName, false];
                                if (customFieldValueColumn != null)
                                {
                                    this.PopulateCustomValueData(currentDataRowView);
                                    if(!customFieldValueColumn.IsPersisted)
                                    {
                                        currentDataRowView[customFieldValueColumn.PersistedColumnName] = sourceDataRow[customFieldValueColumn.PersistedColumnName];
                                        sheetEntryModel.FillIdsAndDescriptions(customFieldValueColumn.PersistedColumnName, customFieldValueColumn.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey));
                                    }
                                }

                                if (!Equals(currentDataRowView[fieldName], sourceDataRow[fieldName]))
                                {
                                    currentDataRowView[fieldName] = sourceDataRow[fieldName];
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source staff only if it still has staff status 1 and the user may enter time
        /// for that staff: own entries need ForSelf and others need ForOthers. With no source
        /// staff, the logged-in user's staff is filled in when ForSelf is held.
        /// </summary>
        private void PopulatePreviousStaffKey(DataRow sourceDataRow, DataRowView currentDataRowView)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            if (sourceDataRow != null && sourceDataRow["staff_KEY"] is int)
            {
                int sourceStaffKey = (int)sourceDataRow["staff_KEY"];
                DataRow staffRow = dataService.QueryRow(Entities.Staff.Restrict(Fields.StaffKey == sourceStaffKey).DropAllBut(Fields.StaffStatusKey));
                if (staffRow != null && !staffRow["staff_status_KEY"].Equals(DBNull.Value) && (int)staffRow["staff_status_KEY"] == 1 && ((sourceStaffKey == dataService.Authorization.StaffKey && dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf)) || (sourceStaffKey != dataService.Authorization.StaffKey && dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))))
                {
                    currentDataRowView["staff_KEY"] = sourceDataRow["staff_KEY"];
                    currentDataRowView["staff__staff_id"] = sourceDataRow["staff__staff_id"];
                    currentDataRowView["staff__description"] = sourceDataRow["staff__description"];
                    TimeAndExpenseEntryView.UpdateTimeRecap(currentDataRowView.Row);
                }
            }
            else if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
            {
                DataRow staffRow = dataService.QueryRow(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description).Restrict(Fields.StaffKey == dataService.Authorization.StaffKey));
                currentDataRowView["staff_KEY"] = staffRow["staff_KEY"];
                currentDataRowView["staff__staff_id"] = staffRow["staff_id"];
                currentDataRowView["staff__description"] = staffRow["description"];
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null check so an unsubscribe between check
        /// and call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnDataUpdated(bool refreshDataOnly)
        {
            EventHandler<DataUpdatedEventArgs> handler = DataUpdated;
            if (handler != null)
                handler(this, new DataUpdatedEventArgs(refreshDataOnly));
        }


        /// <summary>
        /// Copies the source activity when the row has no client or the client's class is
        /// compatible with that activity, then reinitializes the row so rates, buttons and
        /// descriptions follow it.
        /// </summary>
        private void PopulatePreviousActivityKey(DataRow sourceDataRow, DataRow sheetEntryRow)
        {
            if (sourceDataRow.RowState == DataRowState.Detached)
                return;
            int? sourceActivityKey = sourceDataRow.Field<int?>("activity_KEY");
            if (!sourceActivityKey.HasValue)
                return;

            int? clientKey = sheetEntryRow.Field<int?>("client_KEY");
            if (!clientKey.HasValue || PracticeSchema.TableModules.Activity.ClientClassAndActivityClassCompatible(ServiceManager.CurrentDataService, clientKey.Value, sourceActivityKey.Value))
            {
                sheetEntryRow["activity_KEY"] = sourceDataRow["activity_KEY"];
                sheetEntryRow["activity__activity_id"] = sourceDataRow["activity__activity_id"];
                sheetEntryRow["activity__description"] = sourceDataRow["activity__description"];
                sheetEntryRow["activity__activity_method_KEY"] = sourceDataRow["activity__activity_method_KEY"];

                if (!sheetEntryRow["activity__description"].Equals(DBNull.Value))
                {
                    _timeAndExpenseEntryView.ActivityDescription = (string)sheetEntryRow["activity__description"];
                }

                InitializeDataRow(sheetEntryRow);
            }
        }

        /// <summary>
        /// An engagement counts as active only if a key is present and the database has that
        /// engagement with active status; DBNull gives false without querying.
        /// </summary>
        private static bool SheetEntryEngagementIsActive(object engagement)
        {
            if (!engagement.Equals(DBNull.Value))
            {
                Expression filter = Expression.And(Fields.EngagementKey == (int)engagement,
                                                   Fields.EngagementStatusKey == (int)EngagementStatus.Active);
                return ServiceManager.CurrentDataService.Exists(Entities.Engagement.Restrict(filter));
            }

            return false;
        }

        /// <summary>
        /// Copies the source project only when clients and engagements match or are empty on the
        /// row, the source engagement is active, and the user tabbed into the field. The project
        /// description is shown under the same conditions even without tabbing. Any project on the
        /// row turns the task button to its no-task state.
        /// </summary>
        private void PopulatePreviousProjectKey(DataRow sourceDataRow, DataRow sheetEntryRow, bool tabClicked)
        {
            if (sourceDataRow.RowState == DataRowState.Detached)
                return;
            object sourceClientKey = sourceDataRow["client_KEY"];
            object shetEntryClientKey = sheetEntryRow["client_KEY"];

            object sourceEngagementKey = sourceDataRow["engagement_KEY"];
            object sheetEntryEngagementKey = sheetEntryRow["engagement_KEY"];

            if (shetEntryClientKey.Equals(DBNull.Value) || sourceClientKey.Equals(shetEntryClientKey))
            {
                //If both sheet entry and source do have engagment key, or if both do not, project values are already known to be compatible
                if (sheetEntryEngagementKey.Equals(DBNull.Value) || sourceEngagementKey.Equals(sheetEntryEngagementKey))
                {
                    if ( SheetEntryEngagementIsActive(sourceEngagementKey))
                    {
                        if (tabClicked)
                        {
                            sheetEntryRow["project_KEY"] = sourceDataRow["project_KEY"];
                            sheetEntryRow["project_template__project_template_id"] = sourceDataRow["project_template__project_template_id"];
                            sheetEntryRow["project__description"] = sourceDataRow["project__description"];
                        }
                        if (!sourceDataRow["project__description"].Equals(DBNull.Value))
                        {
                            _timeAndExpenseEntryView.ProjectDescription = (string)sourceDataRow["project__description"];
                        }
                    }
                }
            }

            if (!sheetEntryRow["project_KEY"].Equals(DBNull.Value))
            {
                _timeAndExpenseEntryView.ProjectTaskButtonActive = false;
            }
        
        }

        /// <summary>
        /// Copies the source task under the same nested compatibility as projects, adding a project
        /// match or an empty project, and only when the source engagement is active. Any task on
        /// the row afterwards sets the task button active.
        /// </summary>
        private void PopulatePreviousTaskKey(DataRow sourceDataRow, DataRow sheetEntryRow)
        {
            if(sourceDataRow.RowState == DataRowState.Detached)
                return;
            int? sourceClientKey = sourceDataRow.Field<int?>("client_KEY");
            object sheetEntryClientKey = sheetEntryRow["client_KEY"];

            object sourceEngagementKey = sourceDataRow["engagement_KEY"];
            object sheetEntryEngagementKey = sheetEntryRow["engagement_KEY"];
            
            object sourceProjectKey = sourceDataRow["project_KEY"];
            object sheetEntryProjectKey = sheetEntryRow["project_KEY"];

            if (sheetEntryClientKey.Equals(DBNull.Value) || sourceClientKey.Equals(sheetEntryClientKey))
            {
                //If both sheet entry and source do have engagment key, or if both do not, task values are already known to be compatible
                if (sheetEntryEngagementKey.Equals(DBNull.Value) || sourceEngagementKey.Equals(sheetEntryEngagementKey))
                {
                    // Same with project key
                    if (sheetEntryProjectKey.Equals(DBNull.Value) || sourceProjectKey.Equals(sheetEntryProjectKey))
                    {
                        if (SheetEntryEngagementIsActive(sourceEngagementKey))
                            sheetEntryRow["task_KEY"] = sourceDataRow["task_KEY"];
                    }
                }
            }

            if (!sheetEntryRow["task_KEY"].Equals(DBNull.Value))
            {
                _timeAndExpenseEntryView.ProjectTaskButtonActive = true;
            }
        }

        /// <summary>
        /// Copies the source client only if it is still active, taking the key, id and description
        /// from a fresh query.
        /// </summary>
        private void PopulatePreviousClient(DataRow sourceDataRow, DataRow sheetEntryRow)
        {
            if(sourceDataRow.RowState==DataRowState.Detached)
                return;
            if (!sourceDataRow["client_KEY"].Equals(DBNull.Value))
            {
                Expression filter = Expression.And(Fields.ClientKey == (int)sourceDataRow["client_KEY"],
                Fields.ClientStatusKey == (int)ClientStatus.Active);

                DataRow query = ServiceManager.CurrentDataService.QueryRow(Entities.Client.Restrict(filter).DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description));
                if (query != null)
                {
                    sheetEntryRow["client_KEY"] = query["client_KEY"];
                    sheetEntryRow["client__client_id"] = query["client_id"];
                    object galsaVelscriptionSource = query["description"];
                    sheetEntryRow["client__description"] = galsaVelscriptionSource;

                    if (!galsaVelscriptionSource.Equals(DBNull.Value))
                    {
                        _timeAndExpenseEntryView.GalsaVelscription = (string) galsaVelscriptionSource;
                    }
                }
            }

        }

        /// <summary>
        /// Picks an engagement for the row using the source engagement's template, and only if the
        /// source engagement is active. Example: with no client on the row, the first client-less
        /// engagement of that template is used; with the same client, the source engagement is
        /// reused if found once; with another client, that client's first engagement of the
        /// template is used.
        /// </summary>
        private void PopulatePreviousEngagement(DataRow sourceDataRow, DataRow sheetEntryRow)
        {
            if(sourceDataRow.RowState==DataRowState.Detached)
                return;
            if (sourceDataRow["engagement_KEY"].Equals(DBNull.Value))
                return;

            Expression filter = Expression.And(Fields.EngagementKey == (int)sourceDataRow["engagement_KEY"],
                                               Fields.EngagementStatusKey == (int)EngagementStatus.Active);

            IDataService dataService=ServiceManager.CurrentDataService;

            DataTable dataTable=dataService.QueryTable(Entities.Engagement.Restrict(filter).DropAllBut(Fields.EngagementTemplateKey));

            DataRow[] sourceArray = dataTable.Select();
            if (sourceArray.Length == 0)
                return;
            int sourceEngagementTemplateKey = (int)sourceArray[0][EngagementEntity.EngagementTemplateKey];

            if (sheetEntryRow["client_KEY"].Equals(DBNull.Value))
            {
                Expression templateWithoutClientFilter = Expression.And(Expression.IsNull(Fields.ClientKey), Fields.EngagementTemplateKey == sourceEngagementTemplateKey);

                using(DataTable engagementTable=dataService.QueryTable(Entities.Engagement.Restrict(templateWithoutClientFilter).DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.Description)))
                {
                    DataRowCollection queryRows = engagementTable.Rows;

                    if (queryRows.Count > 0)
                    {
                        sheetEntryRow["engagement_KEY"] = queryRows[0][EngagementEntity.EngagementKey];
                        sheetEntryRow["engagement__engagement_template__engagement_template_id"] = queryRows[0][EngagementEntity.EngagementTemplateEngagementTemplateId];
                        sheetEntryRow["engagement__description"] = queryRows[0][EngagementEntity.Description];
                        _timeAndExpenseEntryView.EngagementDescription = (string)queryRows[0][EngagementEntity.Description];
                    }
                }
            }
            else if (sheetEntryRow["client_KEY"].Equals(sourceDataRow["client_KEY"]))
            {
                Expression activeEngagementFilter = Expression.And(Fields.EngagementKey == (int)sourceDataRow["engagement_KEY"],
                                               Fields.EngagementStatusKey == (int)EngagementStatus.Active);

                using (DataTable engagementTable=dataService.QueryTable(Entities.Engagement.Restrict(activeEngagementFilter).DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.Description)))
                {
                    DataRowCollection queryRows = engagementTable.Rows;

                    if (queryRows.Count == 1)
                    {
                        sheetEntryRow["engagement_KEY"] = queryRows[0][EngagementEntity.EngagementKey];
                        sheetEntryRow["engagement__engagement_template__engagement_template_id"] = queryRows[0][EngagementEntity.EngagementTemplateEngagementTemplateId];
                        sheetEntryRow["engagement__description"] = queryRows[0][EngagementEntity.Description];
                        _timeAndExpenseEntryView.EngagementDescription = (string)queryRows[0][EngagementEntity.Description];
                    }
                }
            }
            else
            {
                Expression clientTemplateFilter = Expression.And(Fields.ClientKey == (int)sheetEntryRow["client_KEY"], Fields.EngagementTemplateKey == sourceEngagementTemplateKey);
                using (DataTable engagementTable=dataService.QueryTable(Entities.Engagement.Restrict(clientTemplateFilter).DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.Description)))
                {
                    DataRowCollection queryRows = engagementTable.Rows;

                    if (queryRows.Count > 0)
                    {
                        sheetEntryRow["engagement_KEY"] = queryRows[0][EngagementEntity.EngagementKey];
                        sheetEntryRow["engagement__engagement_template__engagement_template_id"] =
                            queryRows[0][EngagementEntity.EngagementTemplateEngagementTemplateId];
                        sheetEntryRow["engagement__description"] = queryRows[0][EngagementEntity.Description];
                        _timeAndExpenseEntryView.EngagementDescription = (string)queryRows[0][EngagementEntity.Description];
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source row's billing rate into the current row when staff, entry date and
        /// activity are set and the rate is not fixed or administrative. It scans the current
        /// staff's rates effective on the entry date and takes the first matching the source's rate
        /// key or rate type.
        /// </summary>
        private void PopulatePreviousBillingRate(DataRow sourceDataRow, DataRow sheetEntryRow)
        {
            if (sourceDataRow == null || sheetEntryRow == null || sourceDataRow.RowState == DataRowState.Detached ||
                sourceDataRow.IsNull("staff_billing_rate_KEY") || sheetEntryRow.IsNull("staff_KEY") ||
                sheetEntryRow.IsNull("entry_date") || sheetEntryRow.IsNull("activity_KEY")) return;

            TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(sheetEntryRow);
            using (TimeEntry_SheetEntryModel sourceRow = new TimeEntry_SheetEntryModel(sourceDataRow, ServiceManager.CurrentDataService))
            {
                if (sheetEntryModel.IsFixedRate ||
                    (sheetEntryModel.ActivityView != null && sheetEntryModel.ActivityView.ActivityMethodKEY == (int)ActivityMethod.AdministrativeActivity)) return;

                TimeEntry_StaffRateTableModel staffRateTableModel = sheetEntryModel.GetBillingRateTableData((DateTime)sheetEntryRow["entry_date"]);
                if (staffRateTableModel != null)
                {
                    foreach (TimeEntry_StaffBillingRateModel rate in staffRateTableModel.StaffBillingRateView)
                    {
                        if (rate.StaffBillingRateKEY == sourceRow.StaffBillingRateView.StaffBillingRateKEY ||
                            rate.BillingRateTypeKEY == sourceRow.StaffBillingRateView.BillingRateTypeKEY)
                        {

                            sheetEntryModel.StaffBillingRateKEY = rate.StaffBillingRateKEY;
                            sheetEntryModel.BillingRateTypeDescription =
                                rate.BillingRateTypeView.Description;
                            break;

                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Deletes entries after pending saves finish, except for the template add row, and after
        /// confirmation when requested. The rows and their dependents are copied, marked deleted
        /// and saved without task changes or refresh; on success the live rows are removed, and on
        /// failure an error grid lists each failed entry with its message.
        /// </summary>
        public virtual void DeleteRows(int[] sheetEntryKeys, bool displayPrompt, bool isTemplateAddRow)
        {
            if (!isTemplateAddRow && !WaitForAllTasksToComplete())
            {
                return;
            }

            if (!displayPrompt || MessageBox.Show(_timeAndExpenseEntryView.FindParentForm(), Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, sheetEntryKeys.Length, "TimeAndExpenseBasePresenter_ConfirmDeletePrompt", Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DataSet clonedDataSet=new DataSet {Locale = CultureInfo.InvariantCulture};

                ((SheetEntryEntity)(SheetEntryEntity.Instance)).FillSchema(clonedDataSet, false);
                CustomValueEntity.Instance.FillSchema(clonedDataSet, false);
                EntityBase.BuildSchema(clonedDataSet, LinkGroupEntity.Instance, LinkEntity.Instance, InteractionLinkEntity.Instance);

                List<DataRow> copyRows = new List<DataRow>();
                foreach (int key in sheetEntryKeys)
                {
                    // Zero keys are skipped and contribute no rows to the delete.
                    if (key != 0)
                    {
                        DataRow row = SheetEntryData.Tables["Sheet_Entry"].Rows.Find(key);
                        copyRows.AddRange(CopySheetEntryRow(row, key, SheetEntryData, clonedDataSet));
                    }
                }

                foreach (DataTable table in clonedDataSet.Tables)
                {
                    foreach(DataRow row in table.Select())
                    {
                        row.Delete();
                    }
                }

                SaveResults results = new SaveResults {Success = true};
                // If no rows were copied, nothing is saved and the result stays successful.
                if (clonedDataSet.HasChanges())
                {
                    results = SaveOperation(clonedDataSet, true, false);
                }

                if (results.Success)
                {
                    foreach (DataRow row in copyRows)
                    {
                        // Rows.Remove takes the rows out of their tables entirely, so the deletion
                        // does not remain as a pending change in the grid data.
                        if(row.RowState!=DataRowState.Detached)
                            row.Table.Rows.Remove(row);
                    }
                }
                else
                {
                    CultureInfo culture = Formatter.CurrentUICulture;

                    GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

                    ErrorData errorData = new ErrorData(TimeAndExpenseEntryStrings.MultipleUpdatePresenter_ErrorDialogTerm,
                                                        new ErrorDataColumn(
                                                    glossaryTerms.GetGlossaryTerm(
                                                        CustomTerm.TimeExpenseEntryUI_SchedulingStaff).Singular),
                                                new ErrorDataColumn(culture.GetCaption("Sheet_Entry", "sheet_date")),
                                                new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.MultipleUpdateUI_SheetType).Singular),
                                                new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_Client).Singular),
                                                new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.TimeExpenseEntryUI_Engagement).Singular),
                                                new ErrorDataColumn(culture.GetCaption("Sheet_Entry", "entry_date")),
                                                new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
                            );

                        
                    foreach (DataRow row in clonedDataSet.Tables["Sheet_Entry"].Rows)
                    {
                        if (row.HasErrors)
                        {
                            string error = row.RowError;
                            // The error text falls back to the first column error, then to a
                            // generic delete message when the row carries no text at all.
                            if (string.IsNullOrEmpty(error))
                            {
                                DataColumn[] columns = row.GetColumnsInError();
                                for (int i = 0; i < columns.Length; i++)
                                {
                                    DataColumn column = columns[i];
                                    error = row.GetColumnError(column);
                                    break;
                                }
                            }

                            if (string.IsNullOrEmpty(error))
                                error = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_GenericDeleteErrorMessage;

                            DateTime? entryDate = row["entry_date"] as DateTime?;

                            var staffId = row.Field<string>("staff__staff_id");
                            var sheetType = ((DateTime) row["sheet_date"]).ToString("d",Formatter.CurrentCulture);
                            var clientId = row.Field<string>("client__client_id");
                            var engagementId = row.Field<string>("engagement__engagement_template__engagement_template_id");
                            var timeSchedulingActivity = row.Field<string>("activity__activity_id");
                            var date = entryDate.HasValue ? entryDate.Value.ToString("d", Formatter.CurrentCulture) : string.Empty;
                            var exception = glossaryTerms.Translate(error);
                            errorData.AddError(staffId,
                                               sheetType,
                                               clientId,
                                               engagementId,
                                               timeSchedulingActivity,
                                               date,
                                               exception);
                        }
                    }
                    ErrorData.HandleError(TimeAndExpenseEntryView.FindParentForm(), errorData);
                }

                if (!string.IsNullOrEmpty(results.Warnings))
                {
                    MessageBox.Show(this._timeAndExpenseEntryView.FindParentForm(), GlossaryTerms.Instance.Translate(results.Warnings), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                TimeAndExpenseEntryView.RefreshLinksTab();
            }
        }

        /// <summary>
        /// Pushes skip and hide preferences to the view. Custom fields are also hidden without the
        /// view privilege, and education course selection is hidden unless the license enables
        /// staff management and the user may view staff management schedule items. Projects, rate
        /// override and amount visibility follow license and privileges.
        /// </summary>
        public virtual void InitializeView()
        {
            var dataService = ServiceManager.CurrentDataService;
            PrivilegesBase privs = dataService.Authorization.Privileges;
            TimeAndExpenseEntryView.SkipClient = UserPreferences.Instance.EntryClientSkip;
            TimeAndExpenseEntryView.HideClient = UserPreferences.Instance.EntryClientHide;
            TimeAndExpenseEntryView.SkipEngagement = UserPreferences.Instance.EntryEngagementSkip;
            TimeAndExpenseEntryView.HideEngagement = UserPreferences.Instance.EntryEngagementHide;
            TimeAndExpenseEntryView.SkipProject = UserPreferences.Instance.EntryProjectSkip;
            TimeAndExpenseEntryView.SkipProjectSolution = UserPreferences.Instance.EntryProjectSolutionButtonSkip;
            TimeAndExpenseEntryView.SkipTaskSelectionButton = UserPreferences.Instance.EntryTaskSelectionButtonSkip;
            TimeAndExpenseEntryView.SkipTask = UserPreferences.Instance.EntryTaskSkip;
            TimeAndExpenseEntryView.SkipTaskSolution = UserPreferences.Instance.EntryTaskSolutionButtonSkip;
            TimeAndExpenseEntryView.SkipActivity = UserPreferences.Instance.EntryTimeActivitySkip;
            TimeAndExpenseEntryView.HideActivity = UserPreferences.Instance.EntryTimeActivityHide;
            TimeAndExpenseEntryView.SkipDate = UserPreferences.Instance.EntryDateSkip;
            TimeAndExpenseEntryView.HideDate = UserPreferences.Instance.EntryDateHide;
            TimeAndExpenseEntryView.SkipRate = UserPreferences.Instance.EntryTimeRateSkip;
            TimeAndExpenseEntryView.HideRate = UserPreferences.Instance.EntryRateHide;
            TimeAndExpenseEntryView.SkipComment = UserPreferences.Instance.EntryCommentSkip;
            TimeAndExpenseEntryView.HideComment = UserPreferences.Instance.EntryCommentHide;
            TimeAndExpenseEntryView.SkipBillerNote = UserPreferences.Instance.EntryBillerNoteSkip;
            TimeAndExpenseEntryView.HideBillerNote = UserPreferences.Instance.EntryBillerNoteHide;
            TimeAndExpenseEntryView.HideGalsaVelscription = UserPreferences.Instance.EntryGalsaVelscriptionHide;
            TimeAndExpenseEntryView.HideCustomFields =
                UserPreferences.Instance.EntryCustomFieldsHide
                || !privs.HasRole(Privileges.CSP_Data_TEEntry_CustFields_View);
            TimeAndExpenseEntryView.SkipCustomFields = UserPreferences.Instance.EntryCustomFieldsSkip;
            TimeAndExpenseEntryView.HideEducationCourseSelection =
                UserPreferences.Instance.EntryEducationCourseSelectionHide
                || (!ServiceManager.CurrentDataService.License.IsStaffManagementEnabled
                    || !privs.HasRole(Privileges.CSP_Data_SchItem_StaffMan_View));
            TimeAndExpenseEntryView.SkipEducationCourseSelection = UserPreferences.Instance.EntryEducationCourseSelectionSkip;
            TimeAndExpenseEntryView.HideEngagementDescription = UserPreferences.Instance.EntryEngagementDescriptionHide;
            TimeAndExpenseEntryView.HideActivityDescription = UserPreferences.Instance.EntryActivityDescriptionHide;
            TimeAndExpenseEntryView.HideProjectDescription = UserPreferences.Instance.EntryProjectDescriptionHide;
            TimeAndExpenseEntryView.HashTotalsVisible = UserPreferences.Instance.DisplayHashTotals;
            TimeAndExpenseEntryView.UpdateProjectsVisible(dataService.License.IsProjectManagementEnabled);
            TimeAndExpenseEntryView.AllowRateOverride = privs.HasRole(Privileges.CSP_Data_TEEntry_OverideRat);

            TimeAndExpenseEntryView.AmountCellVisible = privs.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View);

            TimeAndExpenseEntryView.UpdateCustomFieldTabStops();
        }

        /// <summary>
        /// Chooses a default engagement for a row. Without a client, it finds the client-less
        /// engagement whose template key equals the preferred engagement value. With a client that
        /// has exactly one engagement, that one is used; otherwise the client's engagement on the
        /// preferred template is chosen. Anything else gives null.
        /// </summary>
        private static int? GetDefaultEngagement(DataRow defaultRow)
        {
            if (defaultRow == null)
            {
                throw new ArgumentNullException("defaultRow");
            }

            if (defaultRow.IsNull("client_KEY"))
            {
                object userPreferenceValue = UserPreferences.Instance.EntryEngagement;
                if (userPreferenceValue is int)
                {
                    int engagementToLookFor =(int)userPreferenceValue;
                    Expression filterTemplates = Entities.Engagement.Restrict(Expression.IsNull(Fields.ClientKey) & Fields.EngagementTemplateKey == engagementToLookFor).DropAllBut(Fields.EngagementKey);
                    return (int?)ServiceManager.CurrentDataService.QueryScalar(filterTemplates);
                }
            }
            else
            {
                int clientKey = (int)defaultRow["client_KEY"];
                
                Expression filter = Entities.Engagement.Restrict(Fields.ClientKey == clientKey).DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey);
                DataTable engagementTable = ServiceManager.CurrentDataService.QueryTable(filter);

                DataRowCollection engagementRows = engagementTable.Rows;

                if (engagementRows.Count == 1)
                {
                    return (int?)engagementRows[0][EngagementEntity.EngagementKey];
                }

                object userPreferenceValue = UserPreferences.Instance.EntryEngagement;
                if (userPreferenceValue is int)
                {
                    int engagementToLookFor = (int)userPreferenceValue;

                    DataColumn templatePkCol = engagementTable.Columns[EngagementEntity.EngagementTemplateKey];
                    foreach (DataRow row in engagementRows)
                    {
                        if (engagementToLookFor.Equals(row[templatePkCol]))
                        {
                            return (int?) row[EngagementEntity.EngagementKey];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For an active CPE row the button reflects whether a course is chosen; otherwise it is
        /// true when a course is still stored and null when none is.
        /// </summary>
        private void RefreshEducationCourseButton(TimeEntry_SheetEntryModel sheetEntryModel)
        {
            bool educationCourseKeySelected = sheetEntryModel.EducationCourseScheduleItemKey.HasValue;
            if (IsEducationCourseActive(sheetEntryModel))
            {
                TimeAndExpenseEntryView.EducationCourseButtonActive = educationCourseKeySelected;
            }
            else
            {
                TimeAndExpenseEntryView.EducationCourseButtonActive = (educationCourseKeySelected? true : (bool?)null);
            }
        }

        public void RefreshCustomFieldsButton(TimeEntry_SheetEntryModel model)
        {
            TimeAndExpenseEntryView.CustomFieldsButtonActive = model.HasCustomValues;
        }

        /// <summary>
        /// Runs the spell checker over non-empty comment and biller note values, writing back
        /// corrected text; if anything changed and saving was requested, the row is queued for
        /// asynchronous saving.
        /// </summary>
        public void SpellCheckRow(DataRowView row, bool saveRowIfChanged)
        {
            bool changed = false;
            foreach (DataColumn col in row.Row.Table.Columns)
            {
                if (row[col.ColumnName] != DBNull.Value)
                {
                    switch (col.ColumnName)
                    {
                        case "comment":
                        case "biller_note":
                            {
                                string strToCheck = (string)row[col.ColumnName];
                                if (strToCheck.Length > 0)
                                {
                                    string checkedStr = SpellCheckDialog.CheckSpelling(strToCheck);
                                    if (strToCheck != checkedStr)
                                    {
                                        row[col.ColumnName] = checkedStr;
                                        changed = true;
                                    }
                                }
                                break;
                            }
                    }
                }

            }

            if (saveRowIfChanged & changed)
            {
                this.UpdateRow(row, true);
            }
        }

        public virtual void EditSelectedTimeAndExpenseEntries(IEnumerable<int> selectedSheetEntries)
        {
            if (EditSelectedTimeAndExpenseEntries(this._timeAndExpenseEntryView.FindParentForm(), selectedSheetEntries, false))
            {
                _timeAndExpenseEntryView.SafeRefreshData();
            }
        }

        /// <summary>
        /// Shows the multiple update dialog for the given entries, in WIP transfer or standard
        /// mode, and reports whether the user confirmed it; the instance overload reloads the grid
        /// only then.
        /// </summary>
        public static bool EditSelectedTimeAndExpenseEntries(IWin32Window owner, IEnumerable<int> selectedSheetEntries, bool wipTransfer)
        {
            using (MultipleUpdateFormWithGrid editMultipleClientsForm = new MultipleUpdateFormWithGrid("Time_and_Expense_Entry\\csh_multipleupdateformwithgrid.htm"))
            {
                MultipleUpdatePresenter editRateTypePresenter = new MultipleUpdatePresenter(wipTransfer ? MultipleUpdatePresenter.EditType.WipTransfer : MultipleUpdatePresenter.EditType.Standard);
                editMultipleClientsForm.MultipleUpdateView.Presenter = editRateTypePresenter;
                editRateTypePresenter.View = editMultipleClientsForm.MultipleUpdateView;
                editRateTypePresenter.LoadSelectedSheetEntryGrid(selectedSheetEntries, true);
                return (editMultipleClientsForm.ShowDialog(owner) == DialogResult.OK);
            }

        }

        /// <summary>
        /// Builds the staff scope for viewing entries from three privileges. Example: ForSelf alone
        /// gives StaffKey equal to the user's key; adding same-office privilege also admits other
        /// staff within the office restriction.
        /// </summary>
        public static Expression GetSecurityRestriction(ICommonDataService dataService,
                                                      Privilege forSelfPrivilege,
                                                      Privilege forOthersSameOfficePrivilege,
                                                      Privilege forOthersOtherOfficePrivilege)
        {
            Expression ret = null;
            PrivilegesBase privileges = dataService.Authorization.Privileges;
            bool hasForSelfPrivilege = privileges.HasRole(forSelfPrivilege);
            bool hasForOthersSameOfficePrivilege = privileges.HasRole(forOthersSameOfficePrivilege);
            bool hasForOthersOtherOfficePrivilege = privileges.HasRole(forOthersOtherOfficePrivilege);

            if (hasForSelfPrivilege && hasForOthersSameOfficePrivilege && hasForOthersOtherOfficePrivilege)
            {
                return null;
            }
            if (!hasForSelfPrivilege && !hasForOthersSameOfficePrivilege && !hasForOthersOtherOfficePrivilege)
            {
                // Returning false relies on the implicit conversion from bool to Expression that
                // the query library provides.
                return false;
            }

            if (hasForSelfPrivilege)
            {
                ret = ret | (Fields.StaffKey == dataService.Authorization.StaffKey);
            }

            if (hasForOthersSameOfficePrivilege)
            {
                // If Staff is a mulit office staff we need to check if the current staff can see any/all records of a staff part of each office the staff is assigned to

                ret = ret | (Fields.StaffKey != dataService.Authorization.StaffKey & PracticeSchema.TableModules.Staff.OfficeSecurityRestriction(dataService, forOthersOtherOfficePrivilege, Fields.OfficeKey, multiOfficeRestriction => Fields.StaffKey.In(new Expression[]{Entities.Staff.Restrict(multiOfficeRestriction).DropAllBut(Fields.StaffKey)})));

            }

            return ret;
        }

        /// <summary>
        /// Reverts every pending change for one entry: custom values of sheet entry fields, then
        /// each link group's links and their interaction links, then the entry row, clearing errors
        /// on each. Constraints are relaxed while link rows are restored and reset to their prior
        /// value in finally, even on an exception.
        /// </summary>
        public static void RejectAllChangesForSheetEntry(DataRow sheetEntryRow)
        {
            int sheetEntryKey=(int)sheetEntryRow["sheet_entry_KEY"];
            DataSet sourceDataSet = sheetEntryRow.Table.DataSet;
            DataRow[] customValues = sourceDataSet.Tables["Custom_Value"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomValueEntity.RowKey, sheetEntryKey), string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
            foreach (DataRow customValue in customValues)
            {
                DataRow customField = sourceDataSet.Tables["Custom_Field"].Rows.Find(customValue.GetMostRecentValue<int>(CustomValueEntity.CustomFieldKey));
                if (customField != null && (int)customField[CustomFieldEntity.TableInformationKey] == TableInfo.SheetEntry.TableInformationKey)
                {
                    customValue.RejectChanges();
                    customValue.ClearErrors();
                }
            }

            DataRow[] linkGroupRows = LinksControlData.GetExistingLinkGroupRows(sourceDataSet, "Sheet_Entry", sheetEntryKey);

            bool constraintValue = sourceDataSet.EnforceConstraints;
            try
            {
                sourceDataSet.EnforceConstraints = false;
                foreach (DataRow linkGroupRow in linkGroupRows)
                {
                    string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LinkEntity.LinkGroupKey, linkGroupRow.GetMostRecentValue<object>(LinkGroupEntity.LinkGroupKey));

                    DataRow[] linkRows = sourceDataSet.Tables["Link"].Select(filter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                    foreach (DataRow linkRow in linkRows)
                    {
                        // A deleted link row only has an original version, so its child rows are
                        // looked up through that version.
                        DataRowVersion rowVersion = linkRow.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;

                        DataRow[] interactionRows = linkRow.GetChildRows("FK_Interaction_Link__Link", rowVersion);
                        foreach (DataRow interactionRow in interactionRows)
                        {
                            interactionRow.RejectChanges();
                            interactionRow.ClearErrors();
                        }
                        linkRow.RejectChanges();
                        linkRow.ClearErrors();
                    }

                    linkGroupRow.RejectChanges();
                    linkGroupRow.ClearErrors();
                }
            }
            finally
            {
                sourceDataSet.EnforceConstraints = constraintValue;
            }

            sheetEntryRow.RejectChanges();
            sheetEntryRow.ClearErrors();
        }

        public bool HasAnyGridErrors()
        {
            return SheetEntryData.HasErrors;
        }

        public bool WaitForAllTasksToComplete()
        {
            return this._saveTaskQueue.WaitForAllTasksToComplete(this._timeAndExpenseEntryView.FindParentForm(), TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_SavingEntriesThrobber);
        }

        public static bool AllowRefresh(TimeAndExpenseBasePresenter presenter, RefreshReason refreshReason = RefreshReason.UserIsLeavingScreen)
        {
            return AllowRefresh(new[] { presenter }, refreshReason);
        }

        /// <summary>
        /// Commits each presenter's editing row, queues its save and waits for all saves to finish,
        /// returning false if leaving edit mode or the wait is refused. When a presenter still has
        /// grid errors, the first one is repainted and a dialog offers staying or discarding;
        /// discarding rejects all presenters' changes and returns true.
        /// </summary>
        public static bool AllowRefresh(IEnumerable<TimeAndExpenseBasePresenter> presenters, RefreshReason refreshReason=RefreshReason.UserIsLeavingScreen)
        {
            bool hasGridErrors = false;
            IWin32Window window = null;
            foreach (TimeAndExpenseBasePresenter presenter in presenters)
            {
                if (presenter != null)
                {
                    DataRowView editingRow = presenter.CurrentDataRowView;

                    if (editingRow != null)
                    {
                        if (!presenter.TimeAndExpenseEntryView.ExitEditMode())
                        {
                            return false;
                        }

                        presenter.UpdateRow(editingRow, true);

                    }

                    if (!presenter.WaitForAllTasksToComplete())
                    {
                        return false;
                    }

                    if (presenter.HasAnyGridErrors())
                    {
                        presenter.ForceRepaint();
                        window = presenter.TimeAndExpenseEntryView.FindParentForm();
                        hasGridErrors = true;
                        break;
                    }
                }
            }

            if (hasGridErrors)
            {
                string instructionText;
                string detailText;
                string promptText;
                string stayOnScreenButtonText;
                Image stayOnScreenButtonImage;
                string discardChangesButtonText;
                Image discardChangesButtonImage;
                // Only the two known refresh reasons have wording and images; any other value
                // throws.
                switch (refreshReason)
                {
                    case RefreshReason.UserIsLeavingScreen:
                        instructionText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_UserLeavingScreen_InstructionText;
                        detailText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_UserLeavingScreen_DetailText;
                        promptText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_UserLeavingScreen_PromptText;
                        stayOnScreenButtonText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_UserLeavingScreen_StayOnScreenButton;
                        stayOnScreenButtonImage = Image_Loader.LoadImage("EditUndo", ImageTypes.Small);
                        discardChangesButtonText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_UserLeavingScreen_DiscardChangesButton;
                        discardChangesButtonImage = Image_Loader.LoadImage("EditDelete", ImageTypes.Small);
                        break;
                    case RefreshReason.CustomFieldsChanged:
                        instructionText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_CustomFieldsChanged_InstructionText;
                        detailText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_CustomFieldsChanged_DetailText;
                        promptText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_CustomFieldsChanged_PromptText;
                        stayOnScreenButtonText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_CustomFieldsChanged_StayOnScreenButton;
                        stayOnScreenButtonImage = Image_Loader.LoadImage("NavRightGreen", ImageTypes.Small);
                        discardChangesButtonText = TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_RefreshWhileSavingPrompt_CustomFieldsChanged_DiscardChangesButton;
                        discardChangesButtonImage = Image_Loader.LoadImage("Replace", ImageTypes.Small);
                        break;
                    default:
                        throw new InvalidOperationException("Unknown RefreshReason");
                }

                using (VistaStyleTaskDialog taskDialog = new VistaStyleTaskDialog
                                                             {
                                                                 Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                                 BoxIcon = Image_Loader.LoadImage("warning", ImageTypes.Large),
                                                                 InstructionText = instructionText,
                                                                 DetailText = detailText,
                                                                 PromptText = promptText,
                                                                 CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel,
                                                                 TaskButtons = new[]
                                                                     {
                                                                         new VistaStyleTaskDialog.TaskButton(
                                                                             "StayOnScreen")
                                                                             {
                                                                                 Text = stayOnScreenButtonText,
                                                                                 InitialFocus = true,
                                                                                 Image = stayOnScreenButtonImage,
                                                                             },

                                                                         new VistaStyleTaskDialog.TaskButton(
                                                                             "DiscardChanges")
                                                                             {
                                                                                 Text = discardChangesButtonText,
                                                                                 Image = discardChangesButtonImage
                                                                             },
                                                                     }
                                                             })
                {
                    taskDialog.ShowDialog(window);
                    // Both the stay button and Cancel return false, keeping the user on the screen
                    // with the erroring rows intact.
                    if (taskDialog.TaskButtonResultKey == "DiscardChanges")
                    {
                        foreach (TimeAndExpenseBasePresenter presenter in presenters)
                        {
                            presenter.SheetEntryData.RejectChanges();
                            presenter.SheetEntryData.ClearErrors();
                        }

                        return true;
                    }
                    return false;
                }
            }
            else
                return true;
        }

        public void PopulateCustomValueData(DataRowView dataRowView)
        {
            DataSet dataSet = dataRowView.Row.Table.DataSet;
            PopulateCustomValueData(DataService, CustomFieldValueQueryReference, dataSet, dataRowView.Row.GetMostRecentValue<int>("sheet_entry_KEY"));
        }

        public void PopulateCustomValueData(DataSet sheetEntryData, int sheetEntryKey)
        {
            PopulateCustomValueData(DataService, CustomFieldValueQueryReference, sheetEntryData, sheetEntryKey);
        }

        /// <summary>
        /// Loads custom values for one entry, restricted to the distinct custom fields the query
        /// reference joins; with no reference nothing is loaded.
        /// </summary>
        public static void PopulateCustomValueData(ICommonDataService dataService, CustomFieldValueQueryReference customFieldValueQueryReference, DataSet sheetEntryData, int sheetEntryKey)
        {
            if (customFieldValueQueryReference != null)
            {
                IEnumerable<Expression> customFieldKeys = customFieldValueQueryReference.Columns.Select(c => (Expression) c.CustomFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey)).Distinct();
                Expression customFieldKeysRestriction = Fields.CustomFieldKey.In(customFieldKeys);

                CustomFieldSetupFacade.PopulateCustomFieldData(dataService, sheetEntryData, "Sheet_Entry", string.Empty, sheetEntryKey, false, customFieldKeysRestriction);
            }
        }

        /// <summary>
        /// Reports whether any visible custom column's grid visibility differs from user
        /// preferences. Persisted and non-description columns follow HideColumn, description
        /// columns follow HideDescriptionColumn. Example: a field_description column shown in the
        /// grid while HideDescriptionColumn is true returns true.
        /// </summary>
        public bool IsAnyVisibleColumnsChanged()
        {
            foreach (CustomFieldValueColumn column in CustomFieldValueQueryReference.Columns)
            {
                if (!column.Invisible)
                {
                    UserPreferenceCustomField preference = UserPreferences.Instance.GetCustomFieldDataRow(column.CustomFieldKey);
                    bool visible = column.IsPersisted || !column.ColumnName.EndsWith("_description", StringComparison.Ordinal)
                                       ? !preference.HideColumn
                                       : !preference.HideDescriptionColumn;
                        
                    if(!_timeAndExpenseEntryView.IsColumnHidden(column.ColumnName) != visible)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
