/*
 * Drives a review grid of time-entry sheet summaries, one row per staff member and sheet date,
 * with their individual entries loaded on demand, and lets the user approve, post, unapprove or
 * unpost them in bulk. The constructor gives a shared reviewData data set its schema, and the
 * ReviewView setter hands that data set to the view's bottom tabs. LoadSheetEntryData reloads
 * custom field definitions, rebuilds the custom field query reference and merges summary rows into
 * reviewData. Row expansion and the bulk update reuse that reference to fetch detail entries into
 * the same data set. The bulk update saves entries one at a time on a busy-indicator worker and
 * collects errors. ReviewView must be set before InitializeView or any load, because those methods
 * use the view directly.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.WebService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.TimeAndExpenseEntry.TypedDataSets;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class ReviewPresenter : PresenterBase
    {
        /// <summary>
        /// The view this presenter drives. It is assigned through the ReviewView property so that
        /// its event handlers are attached and detached together.
        /// </summary>
        private ReviewView _reviewView;

        /// <summary>
        /// Holds the reference to the custom fields that were used when querying the custom fields.
        /// </summary>
        private CustomFieldValueQueryReference _customFieldQueryReference;

        /// <summary>
        /// Dataset used in the bottom tabs.
        /// </summary>
        private readonly DataSet reviewData = InvariantCulture.NewDataSet();

        /// <summary>
        /// Builds the Sheet_Entry, custom field, custom value and links schemas into reviewData up
        /// front, so later Merge and Clear calls and the view's bottom tabs work against tables
        /// that already exist before any data is loaded.
        /// </summary>
        public ReviewPresenter()
        {
            SheetEntryEntity.Instance.FillSchema(reviewData);
            CustomFieldEntity.Instance.FillSchema(reviewData);
            CustomValueEntity.Instance.FillSchema(reviewData);
            EntityBase.BuildSchema(reviewData, LinksControlData.RequiredEntities);
        }

        /// <summary>
        /// Gets an instance of the CustomFieldValueQueryReference
        /// </summary>
        public CustomFieldValueQueryReference CustomFieldValueQueryReference
        {
            // Null until LoadSheetEntryData has run once; each later call replaces it, so callers
            // should read it after a load.
            get { return _customFieldQueryReference; }
        }

        /// <summary>
        /// Worker body run under the modal busy indicator. For each summary it updates progress,
        /// polls for cancellation, loads the entries if needed, applies the flags to each entry and
        /// saves each entry alone. A null flag leaves that state untouched, true sets it and false
        /// clears it; e.g. approveSelected true with postSelected null approves and leaves posting
        /// alone. It returns null when no error rows were added.
        /// </summary>
        [CanBeNull]
        private ErrorData UpdateSelectedEntriesWithProgress([NotNull] ReportProgress reportProgress, [NotNull] WaitHandle cancelRequest, [NotNull] ICollection<TimeEntry_SheetEntrySummaryModel> sheetEntrySummaries, bool? approveSelected, bool? postSelected)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            SheetEntryDataSet sheetEntryDataSet = new SheetEntryDataSet();

            // Captured once so every entry changed in one run gets the same approved or posted
            // date, even if the run crosses midnight.
            DateTime today = DateTime.Today;

            var errorData = new ErrorData(
                TimeAndExpenseEntryStrings.ReviewPresenter_UpdatingEntries_SheetDatesErrorData,
                new ErrorDataColumn(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Date).Singular),
                new ErrorDataColumn(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Sheet_Entry", "sheet_date"), typeof(DateTime)),
                new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader))
            {
                // ExpectedCount and ProcessedCount together let progress be reported as processed
                // out of total; for example, the third of 10 summaries reports 3 of 10.
                ExpectedCount = sheetEntrySummaries.Count,
                ProcessedCount = 0
            };

            foreach (TimeEntry_SheetEntrySummaryModel sheetEntrySummaryModel in sheetEntrySummaries)
            {
                // Created per summary, so an error text repeated across entries of one sheet is
                // logged once for that sheet but logged again for the next sheet.
                HashSet<string> alreadyLoggedMessages = new HashSet<string>();

                string currentSheetDate = sheetEntrySummaryModel.SheetDate.ToString("d", Formatter.CurrentCulture);
                // FirstId is taken only from the first summary while LastId follows each one, so
                // the report shows the range of sheet dates reached.
                if (string.IsNullOrEmpty(errorData.FirstId))
                {
                    errorData.FirstId = currentSheetDate;
                }
                errorData.LastId = currentSheetDate;
                // The count and progress are updated before the cancel check, so a summary reached
                // at cancellation counts as processed and gets a cancel row, which also makes the
                // method return non-null.
                errorData.ProcessedCount++;
                errorData.ReportProgress(reportProgress);
                // WaitOne with a zero timeout only polls the event without blocking; the event is
                // set by the cancel callback in UpdateSelectedEntries, and cancellation is checked
                // once per summary, not once per entry.
                if (cancelRequest.WaitOne(0, exitContext: false))
                {
                    errorData.AddError(sheetEntrySummaryModel.StaffId, sheetEntrySummaryModel.SheetDate, Strings.EditMultipleClientsScreen_UserCanceledGeneration);
                    break;
                }

                if (sheetEntrySummaryModel.SheetEntryBindingList.Count == 0)
                {
                    // Uses the view's current filter line expression so that the entries changed
                    // are the same ones the grid would show for this summary.
                    LoadSheetEntryDetail(sheetEntrySummaryModel, dataService, _reviewView.FilterLineExpression, _customFieldQueryReference);
                }
                var changedEntries = sheetEntrySummaryModel.SheetEntryBindingList;
                foreach (var sheetEntryModel in changedEntries)
                {
                    if (approveSelected.HasValue)
                    {
                        SetSheetEntryApproved(approveSelected.Value, sheetEntryModel, today, dataService.Authorization);
                    }
                    if (postSelected.HasValue)
                    {
                        SetSheetEntryPosted(postSelected.Value, sheetEntryModel, today, dataService.Authorization);
                    }

                    // Commits pending edits on the model into its DataSourceRow before the row is
                    // copied for saving.
                    sheetEntryModel.EndEdit();

                    // The single-row data set means each entry is saved by its own Update2 call,
                    // so one failing entry does not block the others.
                    sheetEntryDataSet.Sheet_Entry.ImportRow(sheetEntryModel.DataSourceRow);
                    dataService.Update2(sheetEntryDataSet);

                    // On failure the source row is rolled back so the grid shows no unsaved
                    // approve or post change. On success AcceptChanges marks the row unchanged, so
                    // it no longer counts as pending.
                    if (sheetEntryDataSet.HasErrors)
                    {
                        var singleError = DataSetTools.GetFirstError(sheetEntryDataSet);

                        if (alreadyLoggedMessages.Add(singleError))
                        {
                            // The first error text is translated through the glossary before
                            // logging, and progress is reported again so the new error row reaches
                            // the indicator.
                            errorData.AddError(sheetEntrySummaryModel.StaffId, sheetEntrySummaryModel.SheetDate, GlossaryTerms.Instance.Translate(singleError));
                            errorData.ReportProgress(reportProgress);
                        }

                        sheetEntryModel.DataSourceRow.RejectChanges();
                    }
                    else
                    {
                        sheetEntryModel.DataSourceRow.AcceptChanges();
                    }
                    // Empties the working data set so the next Update2 call sees only the next
                    // entry.
                    sheetEntryDataSet.Clear();
                }

                // Recomputes the summary's approved and posted state from its entries after the
                // changes and rollbacks above.
                sheetEntrySummaryModel.RefreshApprovedPostedState();
            }

            // Returning null signals a clean run to ErrorData.HandleError in
            // UpdateSelectedEntries.
            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// Posting stamps the current staff key, staff id and date only when the entry has no
        /// poster yet, so an entry that is already posted keeps its original poster and date.
        /// Unposting clears all three, with the staff id set to an empty string rather than null.
        /// </summary>
        private static void SetSheetEntryPosted(bool postSelected, TimeEntry_SheetEntryModel sheetEntryModel, DateTime today, AuthorizationToken authorization)
        {
            if (postSelected)
            {
                if (sheetEntryModel.Posted_staffKEY == null)
                {
                    sheetEntryModel.Posted_staffKEY = authorization.StaffKey;
                    sheetEntryModel.PostedStaffId = authorization.StaffId;
                    sheetEntryModel.PostedDate = today;
                }
            }
            else
            {
                sheetEntryModel.Posted_staffKEY = null;
                sheetEntryModel.PostedDate = null;
                sheetEntryModel.PostedStaffId = string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as posting. Approval is stamped only when no approver is set, and
        /// unapproval clears the date, key and staff id, with the id set to an empty string.
        /// </summary>
        private static void SetSheetEntryApproved(bool approveSelected, TimeEntry_SheetEntryModel sheetEntryModel, DateTime today, AuthorizationToken authorization)
        {
            if (approveSelected)
            {
                if (sheetEntryModel.Approved_staffKEY == null)
                {
                    sheetEntryModel.Approved_staffKEY = authorization.StaffKey;
                    sheetEntryModel.ApprovedStaffId = authorization.StaffId;
                    sheetEntryModel.ApprovedDate = today;
                }
            }
            else
            {
                sheetEntryModel.ApprovedDate = null;
                sheetEntryModel.Approved_staffKEY = null;
                sheetEntryModel.ApprovedStaffId = string.Empty;
            }
        }

        /// <summary>
        /// The setter detaches both handlers from the old view before attaching them to the new
        /// one, so a replaced view stops raising events into this presenter. Setting null only
        /// detaches. The shared reviewData is handed to each new view.
        /// </summary>
        public ReviewView ReviewView
        {
            get { return _reviewView; }
            set
            {
                if (_reviewView != null)
                {
                    _reviewView.CompTimeButtonClicked -= _reviewView_CompTimeButtonClicked;
                    _reviewView.RowExpanding -= _reviewView_RowExpanding;
                    _reviewView = null;
                }

                _reviewView = value;

                if (_reviewView != null)
                {
                    _reviewView.CompTimeButtonClicked += _reviewView_CompTimeButtonClicked;
                    _reviewView.RowExpanding += _reviewView_RowExpanding;

                    _reviewView.BottomTabsDataSet = reviewData;
                }
            }
        }

        /// <summary>
        /// Loads a summary's entries the first time it is expanded, under a wait cursor. An empty
        /// entry list is taken to mean the entries are not loaded yet, so later expansions reuse
        /// what is already there.
        /// </summary>
        private void _reviewView_RowExpanding(object sender, ModelEventArgs<TimeEntry_SheetEntrySummaryModel> e)
        {
            if (e.Model.SheetEntryBindingList.Count == 0)
            {
                using (new TemporaryWaitCursor())
                {
                    LoadSheetEntryDetail(e.Model, DataService, _reviewView.FilterLineExpression, _customFieldQueryReference);   
                }
            }
        }

        /// <summary>
        /// Comp time applies only to summaries with a staff key. When the office security
        /// restriction is non-null, that staff member must match it or a message is shown and
        /// nothing opens; a null restriction skips the check. Afterwards the grid is refreshed with
        /// focus on the first record, and focus is set both before and after Refresh.
        /// </summary>
        private void _reviewView_CompTimeButtonClicked(object sender, ModelEventArgs<TimeEntry_SheetEntrySummaryModel> e)
        {
            if (e.Model.StaffKey.HasValue)
            {
                IDataService dataService = ServiceManager.CurrentDataService;
                Expression multiOfficeRestriction = Staff.OfficeSecurityForSelfAndOthersRestriction(dataService, Privileges.CSP_Data_Staff_Benefits_View_Self,
                    Fields.StaffKey, Privileges.CSP_Data_Staff_Benefits_View_Others_MOSS,
                    Privileges.CSP_Data_Staff_Benefits_View_Others_MOSO, Fields.OfficeKey);
                // In this code == and & between fields build query expressions, so the cast to
                // object makes this a plain reference null test.
                if ((object)multiOfficeRestriction != null
                    && !dataService.Exists(Entities.Staff.Restrict((Fields.StaffKey == e.Model.StaffKey.Value) & multiOfficeRestriction)))
                {
                    MessageBox.Show(_reviewView.FindForm(), StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewPresenter_InsufficientMultiOfficePrivilegesForCompTime,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Date).Singular,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural),
                        BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                StaffBenefitEntryPresenter.CreateOnTheFlyForCompTime(_reviewView.FindForm(), e.Model.StaffKey.Value, e.Model.SheetDate);
                ReviewView.SetFocusToFirstRecord();
                ReviewView.Refresh(true);
                ReviewView.SetFocusToFirstRecord();
            }
        }

        /// <summary>
        /// Resets all four approve and post menu states to off and applies the saved
        /// description-hiding preferences. It then shows project, approve, post and comp time
        /// features according to license and privileges. Comp time needs staff management to be
        /// both enabled and not expired.
        /// </summary>
        public void InitializeView()
        {
            var dataService = ServiceManager.CurrentDataService;

            ReviewView.UnpostSelectedState = false;
            ReviewView.UnapproveSelectedState = false;
            ReviewView.PostSelectedState = false;
            ReviewView.ApproveSelectedState = false;

            ReviewView.HideGalsaVelscription = UserPreferences.Instance.EntryGalsaVelscriptionHide;
            ReviewView.HideEngagementDescription = UserPreferences.Instance.EntryEngagementDescriptionHide;
            ReviewView.HideActivityDescription = UserPreferences.Instance.EntryActivityDescriptionHide;
            ReviewView.HideProjectDescription = UserPreferences.Instance.EntryProjectDescriptionHide;

            ReviewView.ProjectVisible = dataService.License.IsProjectManagementEnabled;

            ReviewView.AllowApprove = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE);
            ReviewView.AllowPost = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_PostTE);

            ReviewView.CompTimeVisible = dataService.License.IsStaffManagementEnabled && !dataService.License.IsStaffManagementExpired;
        }

        /// <summary>
        /// Rebuilds the filter, clears reviewData, reloads the sheet-entry custom field definitions
        /// and rebuilds the custom field query reference. Before the view is initialized it returns
        /// a list built from a schema-only data set, without querying summaries. Otherwise it
        /// strips old custom value columns, queries limited and sorted summaries, merges them and
        /// returns models bound to reviewData.
        /// </summary>
        public BindingList<TimeEntry_SheetEntrySummaryModel> LoadSheetEntryData(ApplyFilterEventArgs e)
        {
            DataSet sheetEntrySummaryDS = InvariantCulture.NewDataSet();
            SheetEntryEntity.Instance.FillSchema(sheetEntrySummaryDS);
            CustomFieldEntity.Instance.FillSchema(sheetEntrySummaryDS);
            CustomValueEntity.Instance.FillSchema(sheetEntrySummaryDS);

            ICommonDataService dataService = DataService;

            // Build filter restriction based on SingleFilterPanel criteria.
            Expression singleFilterExpression = FilterTools.BuildSearchFilterRestriction(dataService,
                Fields.SheetEntryKey, e);

            // Clear removes rows but keeps the tables and columns set up in the constructor, so
            // the merges below line up with an existing schema.
            reviewData.Clear();

            // Only fields defined for sheet entries are read, trimmed to the columns reviewData's
            // Custom_Field table already has.
            DataTable customFieldTable = dataService.QueryTable("Custom_Field",
                Entities.CustomField.Restrict(Fields.TableInformationKey ==
                                              TableInfo.SheetEntry.TableInformationKey).
                    DropAllBut(FieldReference.FromDataTable(reviewData.Tables["Custom_Field"])));

            // Store the ones to show and discard
            var columnMap = customFieldTable.AsEnumerable().ToDictionary(r => r, TimeAndExpenseBasePresenter.IsCustomFieldShownInUserPreferences);

            // Rebuilt on each load from columnMap, so changes to which custom fields the user
            // preferences show take effect on the next load.
            _customFieldQueryReference = new CustomFieldValueQueryReference(TableInfo.SheetEntry, Fields.SheetEntryKey,
                                                                            columnMap, Privileges.CSP_Data_TEEntry_CustFields_View,
                                                                            dataService.Authorization, dataService.LanguageProvider.Language,
                                                                            "Custom_Value");

            reviewData.Merge(customFieldTable);

            // While the view is not initialized, the summary query is skipped and the empty
            // schema-only data set yields an empty list.
            if (!_reviewView.IsInitialized)
            {
                return TimeEntry_SheetEntrySummaryModel.GenerateSummaryBindingList(sheetEntrySummaryDS, _customFieldQueryReference);
            }

            // We will recycle the main detail table between summary refreshes, but might as well remove the clutter
            DataTable sheetEntryTable = reviewData.Tables["Sheet_Entry"];
            // ReSharper disable once RemoveToList.2
            foreach (var column in sheetEntryTable.Columns.Cast<DataColumn>().Where(column => CustomFieldValueQueryReference.IsCustomFieldValueColumn(column.ColumnName)).ToArray())
            {
                // Detail merges add custom value columns to Sheet_Entry (MissingSchemaAction.Add),
                // so they are dropped here to keep columns for fields no longer shown from piling
                // up. The list was copied with ToArray first because removing from Columns while
                // enumerating it would throw.
                sheetEntryTable.Columns.Remove(column);
            }

            // Turns the grid's sorted columns into field-name sort elements through
            // TranslateFromPropertyToFieldName, with sheet_date and staff__staff_id passed as
            // extra elements.
            var sortedColumns = ReviewView.SortedColumns.GetSortElements(TimeEntry_SheetEntrySummaryModel.TranslateFromPropertyToFieldName,
                null, new[] { "sheet_date", "staff__staff_id" });

            // Replaces the schema-only data set with the real query result.
            sheetEntrySummaryDS = LoadSheetEntryData(dataService, singleFilterExpression,
                this.ReviewView.UnapprovedOnly, this.ReviewView.UnpostedOnly, sortedColumns, _reviewView.GridResultLimit);

            // Summaries go into reviewData, which already holds Sheet_Entry, so
            // LoadSheetEntryDetail can later reach it through the summary row's DataSet. The limit
            // notice is shown when the row count reaches the limit; for example, a limit of 500
            // with 500 rows returned shows it, since more rows may exist.
            reviewData.Merge(sheetEntrySummaryDS);

            // Show limit if space is full
            this.ReviewView.SetResultLimitVisible(reviewData.Tables["Sheet_Entry_Summary"].Rows.Count >= _reviewView.GridResultLimit);

            return TimeEntry_SheetEntrySummaryModel.GenerateSummaryBindingList(reviewData, _customFieldQueryReference);
        }

        /// <summary>
        /// Combines the time-entry type, the caller's filter and the view security restriction with
        /// &amp;. It then applies the default summary expression with the unapproved-only and
        /// unposted-only toggles and limits it to gridResultLimit rows. The same sort orders go to
        /// both Limit and the TableQuery, so the rows that are cut and the returned order agree.
        /// </summary>
        public static DataSet LoadSheetEntryData(ICommonDataService dataService, Expression singleFilterExpression,
            bool unapprovedOnly, bool unpostedOnly, IEnumerable<SortElement> sortedColumns, int gridResultLimit)
        {
            Expression sheetEntryRestriction = Fields.SheetEntryTypeKey == Expression.Constant(SheetEntryType.TimeEntry) &
                                         singleFilterExpression & TimeAndExpenseBasePresenter.GetSecurityRestriction(dataService,
                Privileges.CSP_Data_TEEntry_View_ForSelf, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS,
                Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO);

            ICollection<OrderingListElement> sortOrders = sortedColumns.ToOrderingListElements();
            Expression sheetEntrySummaryQuery = TimeEntry_SheetEntrySummaryModel.GetDefaultExpression(sheetEntryRestriction,
                unapprovedOnly, unpostedOnly).Limit(gridResultLimit, sortOrders);

            DataSet result = dataService.QueryTables(new[] { new TableQuery("Sheet_Entry_Summary", sheetEntrySummaryQuery, sortOrders) });

            // Set to invariant culture to match the invariant-culture reviewData it is merged
            // into.
            result.Locale = CultureInfo.InvariantCulture;

            // Cleared ReadOnly so the summary's posted and approved columns can be written after
            // load.
            result.Tables["Sheet_Entry_Summary"].Columns["posted"].ReadOnly = false;
            result.Tables["Sheet_Entry_Summary"].Columns["approved"].ReadOnly = false;

            return result;
        }

        /// <summary>
        /// Fills the description panel and bottom tabs from the active row when it is a sheet entry
        /// model. Any other object, including a summary row or null, clears the descriptions and
        /// sets the bottom tabs key to null.
        /// </summary>
        public void InitializeActiveRow(object rowModel)
        {
            TimeEntry_SheetEntryModel summaryRow = rowModel as TimeEntry_SheetEntryModel;

            if (summaryRow != null)
            {
                _reviewView.StaffDescription = summaryRow.StaffDescription;
                _reviewView.GalsaVelscription = summaryRow.GalsaVelscription;
                _reviewView.EngagementDescription = summaryRow.EngagementDescription;
                _reviewView.ProjectDescription = summaryRow.ProjectDescription;
                _reviewView.ActivityDescription = summaryRow.ActivityDescription;

                ReviewView.BottomTabsSheetEntryKey = summaryRow.SheetEntryKEY;
            }
            else
            {
                _reviewView.StaffDescription = string.Empty;
                _reviewView.GalsaVelscription = string.Empty;
                _reviewView.EngagementDescription = string.Empty;
                _reviewView.ProjectDescription = string.Empty;
                _reviewView.ActivityDescription = string.Empty;

                ReviewView.BottomTabsSheetEntryKey = null;
            }
        }

        /// <summary>
        /// Queries one staff member's time entries for one sheet date, narrowed further by the grid
        /// filter, and joins custom field values when a reference exists. The rows are merged into
        /// the data set that holds the summary row. StaffKey.Value throws when the summary has no
        /// staff key.
        /// </summary>
        private static void LoadSheetEntryDetail(TimeEntry_SheetEntrySummaryModel summaryModel, ICommonDataService dataService, Expression filterExpression, [CanBeNull] CustomFieldValueQueryReference customFieldQueryReference)
        {
            DataSet allSheetEntryDS = summaryModel.DataSourceRow.Table.DataSet;

            //Fill main SheetEntry record
            var fieldReferences = FieldReference.FromDataTable(SheetEntryEntity.Instance.GetEmpty().Tables["Sheet_Entry"]);

            // DropAllBut keeps only the columns of an empty Sheet_Entry table, and the custom
            // value join below adds its own columns.
            Expression sheetEntryExpression = Entities.SheetEntry.Restrict(
                Fields.SheetDate == summaryModel.SheetDate &
                Fields.StaffKey == summaryModel.StaffKey.Value &
                Fields.SheetEntryTypeKey == SheetEntryType.TimeEntry).
                Restrict(filterExpression).DropAllBut(fieldReferences);

            if (customFieldQueryReference != null)
            {
                sheetEntryExpression = sheetEntryExpression.LeftJoinCustomFieldValues(customFieldQueryReference, Fields.SheetEntryKey);
            }
            // With preserveChanges false, incoming values overwrite existing rows with the same
            // key, and MissingSchemaAction.Add creates any new custom value columns.
            allSheetEntryDS.Merge(dataService.QueryTable("Sheet_Entry", sheetEntryExpression),
                false, MissingSchemaAction.Add);

            // The entry models are built from the whole merged Sheet_Entry table, which can also
            // hold rows loaded for other summaries.
            TimeEntry_SheetEntrySummaryModel.PopulateSheetEntryModelList(summaryModel,
                allSheetEntryDS.Tables["Sheet_Entry"]);
        }

        /// <summary>
        /// Runs the worker under a modal busy indicator owned by the view's form. Closing that
        /// dialog sets the cancel event, which the worker polls between summaries. The event is
        /// disposed only after the call returns, and errorData is assigned inside the worker
        /// lambda. The grid is refreshed only when HandleError returns true.
        /// </summary>
        public void UpdateSelectedEntries(ICollection<TimeEntry_SheetEntrySummaryModel> sheetEntrySummaries, bool? approveSelected, bool? postSelected)
        {
            Form form = _reviewView.FindForm();

            ErrorData errorData = null;

            using (ManualResetEvent cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools.CallWithModalBusyIndicator(reportProgress => errorData = UpdateSelectedEntriesWithProgress(reportProgress, cancelRequested,
                    sheetEntrySummaries, approveSelected, postSelected), // Worker
                    cancel: () => cancelRequested.Set(), owner: form); // Cancelled since closing the busy dialog
            }

            if (ErrorData.HandleError(form, errorData))
            {
                ReviewView.Refresh(true);
            }
        }

        /// <summary>
        /// Editing is enabled only when the user can enter time and at least one selected entry
        /// passes the owner check. Posted entries need both approve and post privilege for the
        /// entry's owner, approved entries need approve privilege, and other entries always pass.
        /// The first passing entry stops the loop.
        /// </summary>
        public void UpdateContextMenu(IEnumerable<TimeEntry_SheetEntrySummaryModel> markedSheetEntrySummaryRows, IEnumerable<TimeEntry_SheetEntryModel> selectedSheetEntryRows)
        {
            bool state = false;

            PrivilegesBase privileges = DataService.Authorization.Privileges;

            if (privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE))
            {
                bool approveForSelfPrivilege = privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf);
                bool approveForOthersPrivilege = privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers);
                bool postForSelfPrivilege = privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf);
                bool postForOthersPrivilege = privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers);

                foreach (var sheetEntryModel in selectedSheetEntryRows)
                {
                    // Check if the user has privileges...if not, move to next entry..
                    if (sheetEntryModel.IsPosted)
                    {
                        if ((!HasApprovePostPrivileges(sheetEntryModel, approveForSelfPrivilege, approveForOthersPrivilege)) ||
                            (!HasApprovePostPrivileges(sheetEntryModel, postForSelfPrivilege, postForOthersPrivilege)))
                        {
                            continue;
                        }
                    }
                    else if (sheetEntryModel.IsApproved)
                    {
                        if (!HasApprovePostPrivileges(sheetEntryModel, approveForSelfPrivilege, approveForOthersPrivilege))
                        {
                            continue;
                        }
                    }

                    state = true;
                    break;
                }
            }

            ReviewView.EditSelectedEntriesState = state;

            // Set the approve/post states in the context menu
            UpdateApprovedPostedEnabled(markedSheetEntrySummaryRows);
        }

        /// <summary>
        /// An entry with no staff key passes with either privilege. Otherwise the self privilege
        /// covers the signed-in staff member's own entries and the others privilege covers everyone
        /// else's. For example, signed-in key 12, entry key 12 and only the others privilege gives
        /// false.
        /// </summary>
        private bool HasApprovePostPrivileges(TimeEntry_SheetEntryModel sheetEntryModel, bool hasPrivilegeForSelf,
            bool hasPrivilegeForOthers)
        {
            if (!sheetEntryModel.StaffKEY.HasValue)
            {
                return (hasPrivilegeForOthers || hasPrivilegeForSelf);
            }
            int authenticatedStaffKey = DataService.Authorization.StaffKey;
            if ((hasPrivilegeForSelf && sheetEntryModel.StaffKEY.Value == authenticatedStaffKey) ||
                (hasPrivilegeForOthers && sheetEntryModel.StaffKEY.Value != authenticatedStaffKey))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each menu state is true if any marked summary allows it, and the loop stops early once
        /// all four are true. An empty sequence leaves all four disabled. A summary that allows
        /// unposting also enables unapprove.
        /// </summary>
        public void UpdateApprovedPostedEnabled(IEnumerable<TimeEntry_SheetEntrySummaryModel> markedSheetEntrySummaryRows)
        {
            bool allowsApprove = false;
            bool allowsPost = false;
            bool allowsUnapprove = false;
            bool allowsUnpost = false;

            foreach (var sheetEntryModel in markedSheetEntrySummaryRows)
            {
                if (!allowsPost && sheetEntryModel.AllowsPost)
                {
                    allowsPost = true;
                }
                if (!allowsUnpost && sheetEntryModel.AllowsUnpost)
                {
                    allowsUnpost = true;
                    // Unapprove is same condition as unpost..
                    allowsUnapprove = true;
                }
                if (!allowsApprove && sheetEntryModel.AllowsApprove)
                {
                    allowsApprove = true;
                }
                if (!allowsUnapprove && sheetEntryModel.AllowsUnapprove)
                {
                    allowsUnapprove = true;
                }
                if (allowsApprove && allowsUnapprove && allowsPost && allowsUnpost)
                {
                    break;
                }
            }

            ReviewView.ApproveSelectedState = allowsApprove;
            ReviewView.PostSelectedState = allowsPost;
            ReviewView.UnapproveSelectedState = allowsUnapprove;
            ReviewView.UnpostSelectedState = allowsUnpost;
        }

        /// <summary>
        /// Sets the flag on every summary in the list; the view is not refreshed here.
        /// </summary>
        public void ModifySelectState(BindingList<TimeEntry_SheetEntrySummaryModel> sheetEntrySummaries, bool selected)
        {
            foreach (TimeEntry_SheetEntrySummaryModel entry in sheetEntrySummaries)
            {
                entry.Selected = selected;
            }
        }

        /// <summary>
        /// Any() short-circuits, so an empty selection returns false without opening the edit
        /// screen; the edit screen is opened with wipTransfer false.
        /// </summary>
        public bool EditSelectedEntries(IEnumerable<int> selectedEntries)
        {
            return selectedEntries.Any() && TimeAndExpenseBasePresenter.EditSelectedTimeAndExpenseEntries(ReviewView.FindForm(), selectedEntries, wipTransfer: false);
        }
    }
}
