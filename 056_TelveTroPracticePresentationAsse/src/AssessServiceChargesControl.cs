/*
 * Lists the service charges to assess up to a chosen through date in a two-level grid, where the
 * user can select, post, unpost or reset overridden amounts and preview a journal report. Changing
 * the through date or applying the filter calls RefreshData, which rebinds the grid to a
 * BindingList of summary models from AssessServiceChargesFacade. Most other methods read those
 * models back through GetModels, so the grid must be bound before they run. Posting and unposting
 * build a DataSet from the selected models, send it through the current data service, report any
 * errored rows and then rebind. The drop-down calendar paints red the days in the shown weeks that
 * have charge ledger entries; that query is deferred with BeginInvoke and skipped when the month
 * is unchanged, unless forced.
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
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Day = Infragistics.Win.UltraWinSchedule.Day;
using ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle;

namespace TelveTro.Practice.Presentation.AssessServiceCharges
{
    /// <summary>
    /// User control behind the assess-service-charges screen. Grid layout and per-row edit rules
    /// come from the grid's InitializeLayout and InitializeRow events. Button and menu state comes
    /// from UpdateActions.
    /// </summary>
    public class AssessServiceChargesControl : UserControl, ITranslator
    {
        #region Private Members

        /// <summary>
        /// Has the same signature as RefreshControlDates, so that method can be queued on the
        /// control's message loop through BeginInvoke.
        /// </summary>
        private delegate void RefreshControlDatesHandler(Month nextMonth, bool forceRefresh);
        /// <summary>
        /// Shared by the filter settings in OnLoad and the grid settings in
        /// AssessServiceCharges_InitializeLayout, so both are saved under one key.
        /// </summary>
        private const string GridSettingsKey = "AssessServiceChargesGrid";
        /// <summary>
        /// Key of the parent band, which is bound to IServiceChargeSummaryModel rows. Band lookups,
        /// InitializeRow and the sort handler test against this key.
        /// </summary>
        private readonly string _summaryBandKey = "IServiceChargeSummaryModel";
        /// <summary>
        /// Key of the child band of detail rows under each summary row. The default sort and the
        /// adjustment rules apply only to this band.
        /// </summary>
        private readonly string _detailBandKey = "ServiceChargeDetails";
        /// <summary>
        /// Month the calendar colours were last computed for. RefreshControlDates compares it with
        /// the requested month to skip repeated queries.
        /// </summary>
        private Month _currentMonth;
        private Button _postButton;
        private MenuItem _menuItem1;
        private ContextMenu _contextMenu;
        private MenuItem _postMenuItem;
        private MenuItem _unpostMenuItem;
        private MenuItem _actionSelectionSeparatorMenuItem;
        private MenuItem _selectAllMenuItem;
        private MenuItem _deselectAllMenuItem;
        private MenuItem _selectionPrintSeparatorMenuItem;
        private MenuItem _printGridMenuItem;
        private CommonAccessGrid _serviceChargesPracticeAccessGrid;
        private FilterSingleLine _filterSingleLine;
        private CaptionLabel _throughDateLabel;
        private DropDownCalendar _throughDateDropDownCalendar;
        private PrintJournalButton _printJournalButton;
        private UltraCalendarLook _ultraCalendarLook;
        private UltraCalendarInfo _ultraCalendarInfo;
        private TableLayoutPanel _tableLayoutPanelAssessServiceCharges;
        private MenuItem _deleteMenuItem;
        private MenuItem _deleteOverrideSeperatorMenuItem;
        private FlowLayoutPanel _flowLayoutPanelPostSelected;

        #endregion

        /// <summary>
        /// Creates a new <see cref="AssessServiceChargesControl"/> instance.
        /// </summary>
        public AssessServiceChargesControl()
        {
            // The designer must create the child controls before the handlers below can be
            // attached to them. The designer method wires the remaining events.
            InitializeComponent();
            _tableLayoutPanelAssessServiceCharges.Resize += _tableLayoutPanel_Resize;

            // Only Amount cell errors are handled in the Error handler; other grid data errors get
            // the grid's default handling.
            _serviceChargesPracticeAccessGrid.Error += ServiceChargesPracticeAccessGridError;

            _serviceChargesPracticeAccessGrid.KeyDown += ServiceChargesPracticeAccessGridKeyDown;

            // Lets the detail band fall back to its default sort when the user clears sorting.
            _serviceChargesPracticeAccessGrid.AfterSortChange += ServiceChargesPracticeAccessGridAfterSortChange;
        }

        #region ITranslator Implementation

        /// <summary>
        /// This function translates the non-grid elements of the form.
        /// </summary>
        public void PerformTranslation()
        {
            _postMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_PostSelectedButtonAndContextMenuText;
            _unpostMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_UnpostSelectedContextMenuText;
            _deleteMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_DeleteOverrideContextMenuText;
            _selectAllMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_SelectAllContextMenuText;
            _deselectAllMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_DeSelectAllContextMenuText;
            _printGridMenuItem.Text = AssessServiceChargesStrings.AssessServiceChargesControl_PrintGridContextMenuText;
            _throughDateLabel.Text = StringFormatter.Format(AssessServiceChargesStrings.AssessServiceChargesControl_ThroughDateLabelText,
                                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Plural);
            _printJournalButton.Text = AssessServiceChargesStrings.AssessServiceChargesControl_JournalButtonText;
            _postButton.Text = AssessServiceChargesStrings.AssessServiceChargesControl_PostSelectedButtonAndContextMenuText;

            // Before the grid is first bound, the bands may not exist yet. Indexing a missing key
            // would fail, so column captions are translated only when both bands are present.
            if (_serviceChargesPracticeAccessGrid.DisplayLayout.Bands.IndexOf(_summaryBandKey) >= 0
                && _serviceChargesPracticeAccessGrid.DisplayLayout.Bands.IndexOf(_detailBandKey) >= 0)
            {
                UltraGridBand ServiceChargeBand = _serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_summaryBandKey];
                UltraGridBand LedgerEntryBand = _serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_detailBandKey];

                TranslateGridColumns(ServiceChargeBand, LedgerEntryBand);
            }
            // The true argument re-runs InitializeRow for every row, so the calculated-amount
            // tooltips are rebuilt with the current strings and currency formatting.
            _serviceChargesPracticeAccessGrid.Rows.Refresh(RefreshRow.RefreshDisplay, true);
        }

        #endregion ITranslator Implementation

        /// <summary>
        /// This function is called whenever the data is to be refreshed.
        /// </summary>
        public void RefreshData()
        {
            // Forced, so the calendar colours are recomputed even when the shown month has not
            // changed, for example after posting.
            LaunchRefreshControlDates(_throughDateDropDownCalendar.FirstMonth, true);

            _serviceChargesPracticeAccessGrid.BeginUpdate();

            // The grid is unbound before the new source is built, so the old layout is not kept
            // against a list that is about to be replaced.
            _serviceChargesPracticeAccessGrid.DataSource = null;

            DateTime? throughDateTime = _throughDateDropDownCalendar.Value as DateTime?;
            // Without a through date, an empty list is bound so that GetModels still finds a
            // BindingList. Otherwise the facade gets the day after the chosen date: choosing the
            // last day of a month passes the first day of the next month.
            BindingList<IServiceChargeSummaryModel> models = throughDateTime == null
                ? new BindingList<IServiceChargeSummaryModel>()
                : AssessServiceChargesFacade.GetModels(throughDateTime.Value.AddDays(1), _filterSingleLine.CurrentFilter);

            _serviceChargesPracticeAccessGrid.DataSource = new BindingSource
            {
                DataSource = models
            };

            _serviceChargesPracticeAccessGrid.EndUpdate();

            // The journal button is enabled only when the rebound grid has visible rows.
            EnablePrintJournalButton();
            _printJournalButton.Load();
        }

        /// <summary>
        /// Gets the link information for a selected service charge.
        /// </summary>
        /// <param name="assessServiceChargesLinkInfo">The <see cref="AssessServiceChargesLinkInfo"/>.</param>
        public void GetLinkInfo(AssessServiceChargesLinkInfo assessServiceChargesLinkInfo)
        {
            // The through date is always copied, even when no row is active.
            assessServiceChargesLinkInfo.ThroughDate = _throughDateDropDownCalendar.Value;

            // A summary row has no ledger_entry_KEY cell, so only an active row that has one
            // supplies a key. Otherwise -1 is stored as the no-selection value.
            if (null != _serviceChargesPracticeAccessGrid.ActiveRow && _serviceChargesPracticeAccessGrid.ActiveRow.Cells.Contains("ledger_entry_KEY"))
            {
                assessServiceChargesLinkInfo.LedgerEntryKey = (int)_serviceChargesPracticeAccessGrid.ActiveRow.Cells["ledger_entry_KEY"].Value;
            }
            else
            {
                assessServiceChargesLinkInfo.LedgerEntryKey = -1;
            }
        }

        /// <summary>
        /// Sets the link information for a selected service charge on the grid.
        /// </summary>
        /// <param name="assessServiceChargesLinkInfo">The <see cref="AssessServiceChargesLinkInfo"/>.</param>
        public void SetLinkInfo(AssessServiceChargesLinkInfo assessServiceChargesLinkInfo)
        {
            // When the assigned date differs, ValueChanged fires and its handler calls
            // RefreshData, so the grid follows the restored date.
            _throughDateDropDownCalendar.Value = assessServiceChargesLinkInfo.ThroughDate;

            EnablePrintJournalButton();
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The journal button and the filter load from the data layer, so they are set up only
            // at run time and not in the designer.
            if (!DesignMode)
            {
                _printJournalButton.Initialize(TableModules.ReportDefinition.ServiceChargeJournalGuid);

                // The filter callback calls RefreshData, so applying a filter rebinds the grid
                // with the filter's CurrentFilter.
                LoadFilterArgs loadFilterArgs = new LoadFilterArgs
                {
                    FilterListName = "Ledger_Entry_SC",
                    ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                    FilterSettings = new Common.Settings.Client.CommonFilterSettings(GridSettingsKey)
                };

                _filterSingleLine.LoadFilter(loadFilterArgs);
            }

            _throughDateDropDownCalendar.Focus();
        }

        #region Event Handlers

        /// <summary>
        /// Passing the staff key, which is an int, makes Save select the selected unposted rows and
        /// post them under the current user.
        /// </summary>
        private void Post_Click(object sender, EventArgs e)
        {
            Save(ServiceManager.CurrentAuthorization.StaffKey);
        }

        /// <summary>
        /// DBNull is not an int, so Save selects the selected posted rows and clears their posted
        /// staff.
        /// </summary>
        private void Unpost_Click(object sender, EventArgs e)
        {
            Save(DBNull.Value);
        }

        private void SelectAll_Click(object sender, EventArgs e)
        {
            // Changes the models directly and not the cells. UpdateActions then rescans the list
            // to enable Post and Unpost.
            foreach (IServiceChargeSummaryModel serviceChargeModel in GetModels())
            {
                serviceChargeModel.Selected = true;
            }
            UpdateActions();
        }

        private void DeselectAll_Click(object sender, EventArgs e)
        {
            foreach (IServiceChargeSummaryModel serviceChargeModel in GetModels())
            {
                serviceChargeModel.Selected = false;
            }
            UpdateActions();
        }

        private void PrintGrid_Click(object sender, EventArgs e)
        {
            _serviceChargesPracticeAccessGrid.PrintPreviewSafely();
        }

        private void ServiceChargesPracticeAccessGridError(object sender, ErrorEventArgs e)
        {
            // Only errors on an Amount cell show the exception text in a message box. Setting
            // Cancel stops the grid's own error display; other errors are left to the grid.
            if (e.DataErrorInfo.Cell != null && e.DataErrorInfo.Cell.Column.Key == "Amount")
            {
                MessageBox.Show(this, e.DataErrorInfo.Exception.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs when the grid binds. It fixes the band view, column visibility, order, widths and
        /// sorting, and only then re-attaches the saved grid settings.
        /// </summary>
        private void AssessServiceCharges_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _serviceChargesPracticeAccessGrid.GridSettings = null; // This is needed to prevent the call to reset the grid from firing twice.

            e.Layout.ViewStyle = ViewStyle.MultiBand;
            e.Layout.Override.AllowAddNew = AllowAddNew.No;
            e.Layout.Override.AllowColSizing = AllowColSizing.Free;
            e.Layout.Override.AllowDelete = DefaultableBoolean.False;
            e.Layout.Override.RowSelectors = DefaultableBoolean.False;
            e.Layout.Override.HeaderClickAction = HeaderClickAction.SortSingle;

            // The summary band always shows an expansion indicator, and the detail band never
            // does. Only the summary rows can be opened.
            UltraGridBand serviceChargeBand = e.Layout.Bands[_summaryBandKey];
            serviceChargeBand.Override.ExpansionIndicator = ShowExpansionIndicator.Always;

            UltraGridBand ledgerEntryBand = e.Layout.Bands[_detailBandKey];
            // The detail band is filtered across all its rows and is sorted by single header
            // clicks.
            ledgerEntryBand.Override.RowFilterMode = RowFilterMode.AllRowsInBand;
            ledgerEntryBand.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            ledgerEntryBand.Override.ExpansionIndicator = ShowExpansionIndicator.Never;

            InitializeGridColumns(serviceChargeBand, ledgerEntryBand);

            ColumnsCollection serviceChargeColumns = serviceChargeBand.Columns;
            // Visible positions are set after InitializeGridColumns has hidden and shown the
            // columns. Selected comes first and PostedStaffId last.
            serviceChargeColumns["Selected"].Header.VisiblePosition = 0;
            serviceChargeColumns["ClientId"].Header.VisiblePosition = 1;
            serviceChargeColumns["GalsaVelscription"].Header.VisiblePosition = 2;
            serviceChargeColumns["ClientOfficeId"].Header.VisiblePosition = 3;
            serviceChargeColumns["ClientPartnerStaffId"].Header.VisiblePosition = 4;
            serviceChargeColumns["ClientManagerStaffId"].Header.VisiblePosition = 5;
            serviceChargeColumns["PostedOpenAmount"].Header.VisiblePosition = 6;
            serviceChargeColumns["Amount"].Header.VisiblePosition = 7;
            serviceChargeColumns["PostedStaffId"].Header.VisiblePosition = 8;

            ColumnsCollection ledgerEntryColumns = ledgerEntryBand.Columns;
            ledgerEntryColumns["Reference"].Header.VisiblePosition = 0;
            ledgerEntryColumns["Description"].Header.VisiblePosition = 1;
            ledgerEntryColumns["EntryDate"].Header.VisiblePosition = 2;
            ledgerEntryColumns["DueDate"].Header.VisiblePosition = 3;
            ledgerEntryColumns["PostedOpenAmount"].Header.VisiblePosition = 4;
            ledgerEntryColumns["Amount"].Header.VisiblePosition = 5;
            // The ServiceChargeDetailModelComparer orders this column. AddDefaultSortColumn sorts
            // by it whenever the detail band has no other sort.
            ledgerEntryColumns["PastDueLedgerEntryKey"].SortComparer = new ServiceChargeDetailModelComparer();

            // Widths are set before the saved grid settings are attached, so any stored widths can
            // be applied over these defaults.
            AdjustColumnWidths();
            
            _serviceChargesPracticeAccessGrid.GridSettings = new Common.Settings.Client.CommonGridSettings(GridSettingsKey);

            AddDefaultSortColumn();
        }

        /// <summary>
        /// Runs for each row when it is created or refreshed. It decides whether Amount can be
        /// edited and colours it by whether it differs from the calculated amount.
        /// </summary>
        private void AssessServiceCharges_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Apply formatting to the Amount cell.
            if (e.Row.Band.Key == _summaryBandKey)
            {
                IServiceChargeSummaryModel rowObject = (IServiceChargeSummaryModel)e.Row.ListObject;
                // A summary Amount can be edited only while the row is unposted (no posted staff
                // key) and the user holds the edit-amount privilege. In every other case the cell
                // can be activated but not edited.
                if (rowObject.PostedStaffKey == null && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Assess_EditAmount))
                {
                    e.Row.Cells["amount"].Activation = Activation.AllowEdit;
                }
                else
                {
                    e.Row.Cells["amount"].Activation = Activation.ActivateOnly;
                }
                // An overridden amount is shown in red when it can still be edited and in salmon
                // when it cannot. The tooltip shows the calculated amount in the current currency
                // format; matching amounts get plain or grey text and no tooltip.
                if (rowObject.Amount != rowObject.CalculatedAmount)
                {
                    if (e.Row.Cells["amount"].Activation == Activation.AllowEdit)
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = Color.Red;
                    }
                    else
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = Color.Salmon;
                    }
                    e.Row.Cells["amount"].ToolTipText = StringFormatter.Format(
                        AssessServiceChargesStrings.AssessServiceCharges_GridToolTip_CalculatedAmountCell,
                        rowObject.CalculatedAmount.FormatCurrency(Formatter.CurrentCulture));
                }
                else
                {
                    if (e.Row.Cells["amount"].Activation == Activation.AllowEdit)
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = SystemColors.GrayText;
                    }
                    e.Row.Cells["amount"].ToolTipText = string.Empty;
                }

            }
            else if (e.Row.Band.Key == _detailBandKey)
            {
                IServiceChargeDetailModel ledgerEntryModel = (IServiceChargeDetailModel)e.Row.ListObject;
                var isAdjustment = ledgerEntryModel.IsAdjustment;
                var parent = ledgerEntryModel.Parent;

                // A detail row without a parent keeps whatever activation it already has. With a
                // parent, the row can be edited only if the parent is unposted, the user holds the
                // privilege, and the row is not an adjustment.
                if (parent != null)
                {
                    if (parent.PostedStaffKey == null && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Assess_EditAmount)
                    && !isAdjustment)
                    {
                        e.Row.Cells["amount"].Activation = Activation.AllowEdit;
                    }
                    else
                    {
                        e.Row.Cells["amount"].Activation = Activation.ActivateOnly;
                    }
                }

                // Adjustments are marked like overrides when their amount is exactly zero, even if
                // IsOverridden is false.
                if (ledgerEntryModel.IsOverridden || (isAdjustment && ledgerEntryModel.Amount == 0M))
                {
                    if (e.Row.Cells["amount"].Activation == Activation.AllowEdit)
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = Color.Red;
                    }
                    else
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = Color.Salmon;
                    }
                    e.Row.Cells["amount"].ToolTipText = StringFormatter.Format(
                        AssessServiceChargesStrings.AssessServiceCharges_GridToolTip_CalculatedAmountCell,
                        ledgerEntryModel.CalculatedAmount.FormatCurrency(Formatter.CurrentCulture));
                }
                else
                {
                    if (e.Row.Cells["amount"].Activation == Activation.AllowEdit)
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        e.Row.Cells["amount"].Appearance.ForeColor = SystemColors.GrayText;
                    }
                    e.Row.Cells["amount"].ToolTipText = string.Empty;
                }
            }
        }

        private void AssessServiceCharges_CellChange(object sender, CellEventArgs e)
        {
            string key = e.Cell.Column.Key;

            // Row.Update commits the checkbox edit to the model right away. Without it,
            // UpdateActions would read the old Selected value and enable the wrong buttons.
            if (key == "Selected")
            {
                e.Cell.Row.Update();
                UpdateActions();
            }
        }

        private void ServiceChargesPracticeAccessGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape first tries to reset the active row's amount. The key press is swallowed
                // only when a reset happened; otherwise the grid handles Escape as usual.
                bool resetAmount = ResetAmountToCalculatedAmount();
                if (resetAmount)
                {
                    e.SuppressKeyPress = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when it wrote CalculatedAmount into Amount. Both Escape and the
        /// delete-override menu item use it.
        /// </summary>
        private bool ResetAmountToCalculatedAmount()
        {
            UltraGridRow row = _serviceChargesPracticeAccessGrid.ActiveRow;
            if (null != row)
            {
                // Reloading from the list object first drops any uncommitted edit in the row. The
                // comparison below then uses the stored Amount.
                row.Refresh(RefreshRow.ReloadData, true);
                row.Refresh(RefreshRow.RefreshDisplay);

                bool isPosted;
                if (row.Band.Key == _detailBandKey)
                {
                    // Detail adjustment rows are never reset.
                    if ((bool)row.Cells["IsAdjustment"].Value)
                    {
                        return false;
                    }
                    // A row counts as posted when the PostedStaffKey cell holds an int. For detail
                    // rows the parent's cell is used; null and DBNull both count as unposted.
                    isPosted = row.ParentRow.Cells["PostedStaffKey"].Value is int;
                }
                else
                {
                    isPosted = row.Cells["PostedStaffKey"].Value is int;
                }

                // Posted rows, and rows whose amount already equals the calculated amount, are
                // left unchanged and report false.
                if (isPosted || row.Cells["Amount"].Value.Equals(row.Cells["CalculatedAmount"].Value))
                {
                    return false;
                }
                else
                {
                    row.Cells["Amount"].Value = row.Cells["CalculatedAmount"].Value;
                    row.Refresh(RefreshRow.RefreshDisplay);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            RefreshData();
        }

        private void _throughDateDropDownCalendar_ValueChanged(object sender, System.EventArgs e)
        {
            RefreshData();
        }

        private void _throughDateDropDownCalendar_BeforeMonthScroll(object sender, BeforeMonthScrollEventArgs e)
        {
            LaunchRefreshControlDates(e.NewFirstMonth, false);
        }

        private void _throughDateDropDownCalendar_AfterDropDown(object sender, EventArgs e)
        {
            LaunchRefreshControlDates(_throughDateDropDownCalendar.FirstMonth, false);
        }

        private void PrintJournalButton_Click(object sender, System.EventArgs e)
        {
            DateTime? throughDateTime = _throughDateDropDownCalendar.Value as DateTime?;
            if (throughDateTime != null)
            {
                // ugly hack for Bug #2389
                // in order to display the correct data in the unposted report, we need to modify the dataset. When we show the report the 
                //  second time, the data needs to be same row for row as the first time or it won't update and the data will be missing and/or wrong.

                DataSet saveDs = AssessServiceChargesFacade.GetDataSetForSave(ServiceManager.CurrentDataService, GetModelsForReport(),
                                                                              ServiceManager.CurrentAuthorization.StaffKey);

                DateTime reportDate = DateTime.Today;
                DateTime chargeDate = Convert.ToDateTime(throughDateTime.Value);
                int staffKey = ServiceManager.CurrentAuthorization.StaffKey;
                // Rows with a negative ledger_entry_KEY are the ones this dataset adds. Each gets
                // the through date as its control and entry date, and today's date and the current
                // staff as approver and poster.
                foreach (DataRow ledgerEntry in saveDs.Tables["Ledger_Entry"].Rows)
                {
                    if ((int)ledgerEntry["ledger_entry_KEY"] < 0)
                    {
                        ledgerEntry["control_date"] = chargeDate;
                        ledgerEntry["entry_date"] = chargeDate;

                        ledgerEntry["approved_date"] = reportDate;
                        ledgerEntry["approved__staff_KEY"] = staffKey;

                        ledgerEntry["posted_date"] = reportDate;
                        ledgerEntry["posted__staff_KEY"] = staffKey;
                    }
                }
                DataTable serviceChargeEntryTable = saveDs.Tables["Ledger_Entry_Service_Charge"];
                // Rows whose past-due key equals their own service-charge key are removed. The
                // loop runs from the end because deleting an added row removes it from the
                // collection, which would shift the indices still to be visited.
                for (int i = serviceChargeEntryTable.Rows.Count - 1; i >= 0; --i)
                {
                    DataRow ledgerEntryServiceChargeRow = serviceChargeEntryTable.Rows[i];
                    int serviceChargeLedgerEntryKey = (int)ledgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey];
                    int pastDueLedgerEntryKey = (int)ledgerEntryServiceChargeRow[LedgerEntryServiceChargeEntity.PastDueLedgerEntryKey];
                    if (pastDueLedgerEntryKey == serviceChargeLedgerEntryKey)
                    {
                        ledgerEntryServiceChargeRow.Delete();
                    }
                }
                // Constraints are switched on again after the edits, so a broken relation fails
                // here and not inside the report.
                saveDs.EnforceConstraints = true;

                // The report previewer gets the edited dataset, a callback that builds the report
                // request, and a handler for failed data updates.
                ReportRequestBuilder.DisplayReportPreviewerForScreen(this,
                                                                     TableModules.ReportDefinition.ServiceChargeJournalGuid,
                                                                     _printJournalButton.PrintJournalManager.SelectedReportKey,
                                                                     AddReportRequest,
                                                                     saveDs,
                                                                     ReportUpdateDataExceptionHandler);
            }
        }

        private IEnumerable<IServiceChargeSummaryModel> GetModelsForReport()
        {
            // Only unposted models go into the preview dataset; rows that already carry a posted
            // staff key are left out.
            return GetModels().Where((model) => !model.PostedStaffKey.HasValue);
        }

        /// <summary>
        /// Reuses the save error reporting, so a failed report update lists the affected clients in
        /// the same way as a failed post.
        /// </summary>
        private static void ReportUpdateDataExceptionHandler(object sender, ReportUpdateDataExceptionEventArgs e)
        {
            HandleFailedSave(e.ReportUpdateDataException.UpdateDataWithErrors);
        }

        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                // Switches between one and two header rows. With the designer's 540-pixel filter
                // minimum and an 86-pixel button, widths below 636 move the journal button under
                // the filter; wider widths put it back beside the filter.
                if (_tableLayoutPanelAssessServiceCharges.Width < _filterSingleLine.MinimumSize.Width + _printJournalButton.Width + 10)
                {
                    // The column check stops the controls from being re-added on every resize
                    // event once they are already in place.
                    if (_tableLayoutPanelAssessServiceCharges.GetColumn(_printJournalButton) != 0)
                    {
                        _tableLayoutPanelAssessServiceCharges.Controls.Remove(_printJournalButton);
                        _tableLayoutPanelAssessServiceCharges.Controls.Add(_printJournalButton, 0, 2);
                        // In the narrow layout, both the filter and the button span all three
                        // columns. The button's top margin drops to zero so it sits close under
                        // the filter.
                        _tableLayoutPanelAssessServiceCharges.SetColumnSpan(_filterSingleLine, _tableLayoutPanelAssessServiceCharges.ColumnCount);
                        _tableLayoutPanelAssessServiceCharges.SetColumnSpan(_printJournalButton, _tableLayoutPanelAssessServiceCharges.ColumnCount);
                        _printJournalButton.Margin = new Padding(3, 0, 3, 3);
                    }
                }
                else
                {
                    if (_tableLayoutPanelAssessServiceCharges.GetColumn(_printJournalButton) != 2)
                    {
                        _tableLayoutPanelAssessServiceCharges.Controls.Remove(_printJournalButton);
                        _tableLayoutPanelAssessServiceCharges.Controls.Add(_printJournalButton, 2, 1);
                        // In the wide layout, the filter spans the first two columns and the
                        // button sits alone in the third, back at its designer margin.
                        _tableLayoutPanelAssessServiceCharges.SetColumnSpan(_filterSingleLine, 2);
                        _tableLayoutPanelAssessServiceCharges.SetColumnSpan(_printJournalButton, 1);
                        _printJournalButton.Margin = new Padding(3, 2, 3, 3);
                    }
                }
            }
        }

        private void ServiceChargesPracticeAccessGridAfterSortChange(object sender, BandEventArgs e)
        {
            // Only sort changes on the detail band matter here. Summary band sorting is left as
            // the user set it.
            if (e.Band.Key != _detailBandKey)
            {
                return;
            }

            AddDefaultSortColumn();
        }

        private void DeleteMenuItemClick(object sender, EventArgs e)
        {
            // The menu item is enabled only for overridden, unposted amounts. Removing the
            // override means putting back the calculated amount on the active row.
            ResetAmountToCalculatedAmount();
        }

        private void ContextMenuPopup(object sender, EventArgs e)
        {
            // When the cursor is not over any grid element, the menu opens with the delete item
            // still in its last state.
            UltraGridCell cell = GetCellFromPoint();
            if (null == cell)
            {
                return;
            }
            UltraGridRow activeRow = cell.Row;
            // The right-clicked cell is activated because ResetAmountToCalculatedAmount works on
            // the active row. Without this, the delete item could act on a different row.
            cell.Activate();
            var enableDelete = false;
            // Delete is offered for an unposted, overridden summary row, or for an overridden
            // detail row that is not an adjustment and whose parent is unposted.
            if (activeRow.ListObject is IServiceChargeSummaryModel rowObject)
            {
                if (rowObject.PostedStaffKey == null && rowObject.IsOverridden)
                {
                    enableDelete = true;
                }
            }
            else if (activeRow.ListObject is IServiceChargeDetailModel ledgerEntryObject)
            {
                if (ledgerEntryObject.Parent.PostedStaffKey == null &&
                    !ledgerEntryObject.IsAdjustment &&
                    ledgerEntryObject.IsOverridden)
                {
                    enableDelete = true;
                }
            }
            _deleteMenuItem.Enabled = enableDelete;
        }

        #endregion

        #region Non Event Handlers

        private UltraGridCell GetCellFromPoint()
        {
            CommonAccessGrid grid = _serviceChargesPracticeAccessGrid;

            // Cursor.Position is in screen coordinates, so it is converted to grid client
            // coordinates before the hit test.
            Point cursorPosition = grid.PointToClient(Cursor.Position);
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(cursorPosition);
            if (null != element)
            {
                UltraGridCell cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));
                // A point over a non-cell element, such as a header or empty space, falls back to
                // the grid's active cell, which may itself be null.
                return (cell == null) ? grid.ActiveCell : cell;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Enables Post when any selected row is unposted and Unpost when any selected row is
        /// posted. Both can be on at once, and both are off when nothing is selected.
        /// </summary>
        private void UpdateActions()
        {
            bool anyUnposted = false;
            bool anyPosted = false;
            
            BindingList<IServiceChargeSummaryModel> models = GetModels();

            foreach (IServiceChargeSummaryModel iservicechargemodel in models)
            {
                // The check uses the concrete model's PostedStaffId text: an empty or null id
                // counts as unposted.
                ServiceChargeSummaryModel servicecharge = (ServiceChargeSummaryModel)iservicechargemodel;

                if (servicecharge.Selected)
                {
                    if (String.IsNullOrEmpty(servicecharge.PostedStaffId))
                    {
                        anyUnposted = true;
                    }
                    else
                    {
                        anyPosted = true;
                    }

                    // Once both kinds have been found, scanning further cannot change the result.
                    if (anyUnposted && anyPosted)
                    {
                        break;
                    }
                }
            }

            _postButton.Enabled = anyUnposted;
            _postMenuItem.Enabled = anyUnposted;
            _unpostMenuItem.Enabled = anyPosted;
        }

        /// <summary>
        /// Posts when given an int staff key and unposts otherwise. Either way the grid is rebound,
        /// and the cursor is restored at the end.
        /// </summary>
        private void Save(object postedStaffKey)
        {
            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // For example, Post_Click passes an int, so only selected rows with no posted staff
            // key are sent. Unpost_Click passes DBNull, so only selected posted rows are sent.
            IEnumerable<IServiceChargeSummaryModel> models = GetSelectedServiceChargeSummaryModels(postedStaffKey is int);

            // get the dataset
            IDataService dataService = ServiceManager.CurrentDataService;
            DataSet ds = AssessServiceChargesFacade.GetDataSetForSave(dataService, models, postedStaffKey);

            // The data service returns a result DataSet, and errors are read from it rather than
            // caught as exceptions.
            DataSet result = dataService.Update(ds);
            if (!result.HasErrors)
            {
                // update actions
                UpdateActions();

                // A successful post adds or removes control dates, so the calendar colours are
                // forced to recompute.
                LaunchRefreshControlDates(_throughDateDropDownCalendar.FirstMonth, true);
            }
            else
            {
                HandleFailedSave(result);
            }

            // The grid is rebound after both success and failure, so rows always show what the
            // data service now holds.
            RefreshData();
            Cursor.Current = previousCursor;
        }

        /// <summary>
        /// Lists the client id of each errored Ledger_Entry row under the first row's translated
        /// error. A dataset with no errored rows is treated as an invalid state and throws.
        /// </summary>
        private static void HandleFailedSave(DataSet ds)
        {
            DataRow[] failedRowArray = ds.Tables["Ledger_Entry"].GetErrors();
            if (failedRowArray.Length == 0)
            {
                throw new InvalidOperationException("Error information not available.");
            }

            string clientList = String.Empty;
            foreach (DataRow failedRow in failedRowArray)
            {
                // Each client id is followed by a line break and two tabs, so the list lines up
                // under the message.
                clientList += Convert.ToString(DataSetTools.GetMostRecentValue(failedRow, "client__client_id"))
                              + "\r\n\t\t";
            }

            string lockMessage = GlossaryTerms.Instance.Translate(failedRowArray[0].RowError);
            MessageBox.Show(lockMessage + "\r\n\r\n\t\t" + clientList,
                            BrandManager.GetProductName(Formatter.CurrentUICulture));
        }

        /// <summary>
        /// Calls RefreshControlDates later through BeginInvoke, after the current calendar or grid
        /// event has finished. BeginInvoke needs the control's window handle to exist.
        /// </summary>
        private void LaunchRefreshControlDates(Month nextMonth, bool forceRefresh)
        {
            RefreshControlDatesHandler invoker = RefreshControlDates;
            BeginInvoke(invoker, nextMonth, forceRefresh);
        }

        private void RefreshControlDates(Month nextMonth, bool forceRefresh)
        {
            // With no current data service, nothing is reset or queried.
            if (ServiceManager.IsCurrentDataServiceNull())
            {
                return;
            }
            IDataService dataService = ServiceManager.CurrentDataService;

            // Unless forced, only a month different from the last one computed triggers the reset
            // and the query.
            if (forceRefresh || nextMonth != _currentMonth)
            {
                _currentMonth = nextMonth;

                // The range is widened to whole weeks. It runs from the first date of the week
                // holding the 1st to the last date of the week holding the last day, so days of
                // the neighbouring months shown in the calendar are covered too.
                Day firstDay = _ultraCalendarInfo.GetDay(new DateTime(_currentMonth.Year.YearNumber, _currentMonth.MonthNumber, 1), true);
                DateTime firstDayOfMonth = firstDay.Week.FirstDate;
                Day lastDay = _ultraCalendarInfo.GetDay(new DateTime(_currentMonth.Year.YearNumber, _currentMonth.MonthNumber, _currentMonth.DaysInMonth), true);
                DateTime lastDayOfMonth = lastDay.Week.LastDate;

                // set appearance for all days in month to default
                for (DateTime c = firstDayOfMonth; c <= lastDayOfMonth; c = c.AddDays(1))
                {
                    // Passing false only fetches existing day looks, so days never coloured return
                    // null and are skipped.
                    DayLook dayLook = _ultraCalendarLook.GetDayLook(c, false);
                    if (dayLook != null)
                    {
                        dayLook.ResetAppearance();
                    }
                }

                // Bug #16509: Invalid value for DateTime throws an illegal query exception
                if (firstDayOfMonth < new DateTime(1953, 1, 1))
                {
                    return;
                }

                // get an unique set of dates that are ledger entry control dates
                Expression queryExpression = Entities.LedgerEntry.Restrict(Fields.ControlDate.Between(firstDayOfMonth, lastDayOfMonth) &
                                                                  Fields.LedgerEntryTypeKey == LedgerEntryType.Charge &
                                                                  TableModules.Staff.OfficeSecurityRestriction(dataService.Authorization, //Bug #33506 Office Security Filtering
                       Privileges.CSP_Data_Assess_Assess_MOSO, Fields.OfficeKey, officeRestriction => Fields.ClientKey.In(Entities.Client.Restrict(officeRestriction).DropAllBut(Fields.ClientKey))))
                                                                  .Distinct(Fields.ControlDate);
                // The query returns distinct control dates of charge ledger entries in the range,
                // limited by office security for the assess privilege.
                DataTable resultTable = dataService.QueryTable("Ledger_Entry", queryExpression);
                foreach (DataRow row in resultTable.Rows)
                {
                    // Passing true creates a day look when none exists, so every returned date can
                    // be painted red.
                    DayLook dayLook = _ultraCalendarLook.GetDayLook((DateTime)row["control_date"], true);
                    dayLook.Appearance.BackColor = Color.Red;
                }
            }
        }

        private void EnablePrintJournalButton()
        {
            // Enabled only while the grid has at least one visible row. A filtered-out or empty
            // grid disables the journal.
            _printJournalButton.SetEnabled(0 < _serviceChargesPracticeAccessGrid.Rows.VisibleRowCount);
        }

        /// <summary>
        /// Report-request callback for the previewer. With no through date it adds nothing;
        /// otherwise the report covers the single through date, shows past-due amounts, and carries
        /// the screen filter when that filter is ready.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            var throughDateTime = _throughDateDropDownCalendar.Value as DateTime?;
            if (throughDateTime == null)
            {
                return;
            }

            UserReportOptions reportOptions = _printJournalButton.PrintJournalManager.GetReportOptions(throughDateTime.Value, throughDateTime.Value);
            reportOptions.CustomOptions["DisplayARPastDue"].SetValue(true);
            if (_filterSingleLine.IsFilterReadyForUse)
            {
                reportOptions.SetFilterData(_filterSingleLine.CurrentFilterID, _filterSingleLine.CurrentFilterDataSet);
            }

            // The report's source data is limited by the same office-security privilege that the
            // calendar query uses.
            ReportSourceData reportSourceData = ReportOptionFilterFormulas.GetReportSourceDataForOfficeSecurityForLedgerEntry(Privileges.CSP_Data_Assess_Assess_MOSO);

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, reportSourceData, reportOptions);
        }

        private void AdjustColumnWidths()
        {
            // Summary columns with no width cap (MaxWidth 0), or a cap above 83, get width 83. The
            // Selected column, capped at 26, keeps its 26-pixel width.
            foreach (UltraGridColumn column in _serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_summaryBandKey].Columns)
            {
                if (column.MaxWidth == 0
                    || column.MaxWidth > 83)
                {
                    column.Width = 83;
                }
            }

            // Detail columns follow the same rule with 111 as the width.
            foreach (UltraGridColumn column in _serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_detailBandKey].Columns)
            {
                if (column.MaxWidth == 0
                    || column.MaxWidth > 111)
                {
                    column.Width = 111;
                }
            }
        }

        private void AddDefaultSortColumn()
        {
            // The detail band falls back to ascending PastDueLedgerEntryKey only when no sort
            // column remains. The second argument is false, meaning not descending.
            if (_serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_detailBandKey].SortedColumns.Count == 0)
            {
                _serviceChargesPracticeAccessGrid.DisplayLayout.Bands[_detailBandKey].SortedColumns.Add("PastDueLedgerEntryKey", false);
            }
        }

        /// <summary>
        /// A true argument returns selected rows with no posted staff key, and false returns
        /// selected rows that have one. The query is lazy and runs against the current bound list
        /// when enumerated.
        /// </summary>
        private IEnumerable<IServiceChargeSummaryModel> GetSelectedServiceChargeSummaryModels(bool getUnposted)
        {
            Func<IServiceChargeSummaryModel, bool> predicate;
            if (getUnposted)
            {
                predicate = (x) => x.Selected && !x.PostedStaffKey.HasValue;
            }
            else
            {
                predicate = (x) => x.Selected && x.PostedStaffKey.HasValue;
            }

            return GetModels().Where(predicate).Select((x) => x);
        }

        private BindingList<IServiceChargeSummaryModel> GetModels()
        {
            // Relies on RefreshData having bound a BindingSource around a BindingList of summary
            // models. Before the first bind there is no source to read.
            BindingSource bindingSource = (BindingSource)_serviceChargesPracticeAccessGrid.DataSource;

            return (BindingList<IServiceChargeSummaryModel>)bindingSource.DataSource;
        }

        /// <summary>
        /// Sets header captions from the screen strings, glossary terms and entity captions. Both
        /// bands' Amount header is the singular glossary term for a service charge, and columns not
        /// listed keep their current caption.
        /// </summary>
        private static void TranslateGridColumns(UltraGridBand serviceChargeBand, UltraGridBand ledgerEntryBand)
        {
            CultureInfo culture = Formatter.CurrentUICulture;
            GlossaryTerms glossary = GlossaryTerms.Instance;
            string amountHeader = glossary.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular;

            foreach (UltraGridColumn column in serviceChargeBand.Columns)
            {
                switch (column.Key)
                {
                    case "Selected":
                        column.Header.Caption = AssessServiceChargesStrings.AssessServiceChargeScreen_GridColumnCaption_Selected;
                        break;

                    case "ClientId":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Ledger_Entry", "client__client_id");
                        break;

                    case "GalsaVelscription":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Ledger_Entry", "client__description");
                        break;

                    case "ClientOfficeId":
                        column.Header.Caption = glossary.GetGlossaryTerm(CustomTerm.ClientOffice).Singular;
                        break;

                    case "ClientPartnerStaffId":
                        column.Header.Caption = glossary.GetGlossaryTerm(CustomTerm.ClientPartner).Singular;
                        break;

                    case "ClientManagerStaffId":
                        column.Header.Caption = glossary.GetGlossaryTerm(CustomTerm.ClientManager).Singular;
                        break;

                    case "PostedOpenAmount":
                        column.Header.Caption = AssessServiceChargesStrings.AssessServiceChargeScreen_GridColumnCaption_PastDue;
                        break;

                    case "Amount":
                        column.Header.Caption = amountHeader;
                        break;

                    case "PostedStaffId":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Ledger_Entry", "posted__staff__staff_id");
                        break;
                }
            }

            foreach (UltraGridColumn column in ledgerEntryBand.Columns)
            {
                switch (column.Key)
                {
                    case "Reference":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Ledger_Entry", "reference");
                        break;

                    case "Description":
                        column.Header.Caption = AssessServiceChargesStrings.AssessServiceChargeScreen_GridColumnCaption_Description;
                        break;

                    case "EntryDate":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Ledger_Entry", "entry_date");
                        break;

                    case "DueDate":
                        column.Header.Caption = AssessServiceChargesStrings.AssessServiceChargeScreen_GridColumnCaption_DueDate;
                        break;

                    case "PostedOpenAmount":
                        column.Header.Caption = AssessServiceChargesStrings.AssessServiceChargeScreen_GridColumnCaption_PastDue;
                        break;

                    case "Amount":
                        column.Header.Caption = amountHeader;
                        break;
                }
            }
        }

        private static void InitializeGridColumns(UltraGridBand serviceChargeBand, UltraGridBand ledgerEntryBand)
        {
            // Pairs each band with the model interface its rows are bound to, so one loop can read
            // each column's member attributes.
            var items = new[]
                        {
                            new {ModelType = typeof(IServiceChargeSummaryModel), Band = serviceChargeBand},
                            new {ModelType = typeof(IServiceChargeDetailModel), Band = ledgerEntryBand}
                        };

            foreach (var item in items)
            {
                UltraGridBand band = item.Band;
                foreach (UltraGridColumn column in band.Columns)
                {
                    // Every column starts hidden and is shown only if the matching model member
                    // has a DisplayNameAttribute. Every column key must name a member of the model
                    // type, or members[0] has nothing to index.
                    column.Hidden = true;
                    var members = item.ModelType.GetMember(column.Key);
                    var name = Attribute.GetCustomAttribute(members[0], typeof(DisplayNameAttribute)) as DisplayNameAttribute;
                    if (name != null)
                    {
                        column.Hidden = false;
                    }
                    // Every decimal column gets a column calculator. Amount gets one again below
                    // with a drop-down that allows all entries.
                    if (column.DataType == typeof(decimal))
                    {
                        column.SetColumnCalculator(ImpliedDecimalType.Rate); 
                    }

                    // Amount, Selected and ClientId skip the default below. Every other column is
                    // set to NoEdit, so cell-level edit rules from InitializeRow apply only to
                    // these three.
                    switch (column.Key)
                    {
                        case "ClientId":
                            column.SortIndicator = SortIndicator.Ascending;
                            break;

                        case "Amount":
                            {
                                column.SetColumnCalculator(ImpliedDecimalType.Rate)
                                    .CalculatorDropDownStyle = CalculatorDropDownStyle.AllowAll;
                                break;
                            }

                        // Selected gets a fixed 26-pixel width through equal minimum and maximum
                        // values. AdjustColumnWidths then leaves it alone.
                        case "Selected":
                            column.Width = 26;
                            column.MinWidth = 26;
                            column.MaxWidth = 26;
                            break;

                        default:
                            column.CellActivation = Activation.NoEdit;
                            break;
                    }
                }
            }
            // Captions are set here as well as in PerformTranslation, so a freshly bound grid
            // shows translated headers right away.
            TranslateGridColumns(serviceChargeBand, ledgerEntryBand);
        }

        #endregion

        #region Initialize Components

        private System.ComponentModel.IContainer components;

        #region Designer generated code

        /// <summary>
        /// Builds a three-column, five-row table: the through-date label and calendar in row 0, the
        /// filter and journal button in row 1, the grid in row 3 and the Post button in row 4. It
        /// also wires the calendar, grid, button and context menu events not attached in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssessServiceChargesControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._printJournalButton = new TelveTro.Practice.Reports.Design.PrintJournalButton();
            this._throughDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._ultraCalendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this._ultraCalendarLook = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
            this._throughDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._postButton = new System.Windows.Forms.Button();
            this._serviceChargesPracticeAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._contextMenu = new System.Windows.Forms.ContextMenu();
            this._postMenuItem = new System.Windows.Forms.MenuItem();
            this._menuItem1 = new System.Windows.Forms.MenuItem();
            this._unpostMenuItem = new System.Windows.Forms.MenuItem();
            this._actionSelectionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteOverrideSeperatorMenuItem = new System.Windows.Forms.MenuItem();
            this._selectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._selectionPrintSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this._printGridMenuItem = new System.Windows.Forms.MenuItem();
            this._tableLayoutPanelAssessServiceCharges = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanelPostSelected = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._throughDateDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargesPracticeAccessGrid)).BeginInit();
            this._tableLayoutPanelAssessServiceCharges.SuspendLayout();
            this._flowLayoutPanelPostSelected.SuspendLayout();
            this.SuspendLayout();
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.AutoSize = true;
            this._filterSingleLine.BackColor = System.Drawing.SystemColors.Control;
            this._tableLayoutPanelAssessServiceCharges.SetColumnSpan(this._filterSingleLine, 2);
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 31);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(540, 0);
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(652, 26);
            this._filterSingleLine.TabIndex = 2;
            // 
            // _printJournalButton
            // 
            this._printJournalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._printJournalButton.AutoSize = true;
            this._printJournalButton.BackColorInternal = System.Drawing.Color.Transparent;
            this._printJournalButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsVista;
            this._printJournalButton.Enabled = false;
            this._printJournalButton.Location = new System.Drawing.Point(655, 30);
            this._printJournalButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this._printJournalButton.MinimumSize = new System.Drawing.Size(86, 23);
            this._printJournalButton.Name = "_printJournalButton";
            this._printJournalButton.PopupItemKey = "PrintJournalButton";
            this._printJournalButton.Size = new System.Drawing.Size(86, 24);
            this._printJournalButton.TabIndex = 3;
            this._printJournalButton.Click += new System.EventHandler(this.PrintJournalButton_Click);
            // 
            // _throughDateDropDownCalendar
            // 
            this._throughDateDropDownCalendar.CalendarInfo = this._ultraCalendarInfo;
            this._throughDateDropDownCalendar.CalendarLook = this._ultraCalendarLook;
            this._throughDateDropDownCalendar.Location = new System.Drawing.Point(180, 3);
            this._throughDateDropDownCalendar.MinimumSize = new System.Drawing.Size(110, 21);
            this._throughDateDropDownCalendar.Name = "_throughDateDropDownCalendar";
            this._throughDateDropDownCalendar.NonAutoSizeHeight = 23;
            this._throughDateDropDownCalendar.Size = new System.Drawing.Size(110, 21);
            this._throughDateDropDownCalendar.TabIndex = 1;
            this._throughDateDropDownCalendar.TipStyle = Infragistics.Win.UltraWinSchedule.TipStyleDay.DayOfWeek;
            this._throughDateDropDownCalendar.Value = ((object)(resources.GetObject("_throughDateDropDownCalendar.Value")));
            this._throughDateDropDownCalendar.BeforeMonthScroll += new Infragistics.Win.UltraWinSchedule.BeforeMonthScrollEventHandler(this._throughDateDropDownCalendar_BeforeMonthScroll);
            this._throughDateDropDownCalendar.AfterDropDown += new System.EventHandler(this._throughDateDropDownCalendar_AfterDropDown);
            this._throughDateDropDownCalendar.ValueChanged += new System.EventHandler(this._throughDateDropDownCalendar_ValueChanged);
            // 
            // _throughDateLabel
            // 
            this._throughDateLabel.AutoSize = true;
            this._throughDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._throughDateLabel.Location = new System.Drawing.Point(0, 3);
            this._throughDateLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._throughDateLabel.Name = "_throughDateLabel";
            this._throughDateLabel.Size = new System.Drawing.Size(174, 22);
            this._throughDateLabel.TabIndex = 4;
            this._throughDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _postButton
            // 
            this._postButton.AutoSize = true;
            this._postButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._postButton.Enabled = false;
            this._postButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._postButton.Location = new System.Drawing.Point(655, 3);
            this._postButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._postButton.MinimumSize = new System.Drawing.Size(87, 23);
            this._postButton.Name = "_postButton";
            this._postButton.Size = new System.Drawing.Size(87, 23);
            this._postButton.TabIndex = 5;
            this._postButton.Click += new System.EventHandler(this.Post_Click);
            // 
            // _serviceChargesPracticeAccessGrid
            // 
            this._tableLayoutPanelAssessServiceCharges.SetColumnSpan(this._serviceChargesPracticeAccessGrid, 3);
            this._serviceChargesPracticeAccessGrid.ContextMenu = this._contextMenu;
            this._serviceChargesPracticeAccessGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._serviceChargesPracticeAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._serviceChargesPracticeAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._serviceChargesPracticeAccessGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._serviceChargesPracticeAccessGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._serviceChargesPracticeAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargesPracticeAccessGrid.Location = new System.Drawing.Point(0, 60);
            this._serviceChargesPracticeAccessGrid.Margin = new System.Windows.Forms.Padding(0, 3, 3, 1);
            this._serviceChargesPracticeAccessGrid.Name = "_serviceChargesPracticeAccessGrid";
            this._serviceChargesPracticeAccessGrid.Size = new System.Drawing.Size(741, 287);
            this._serviceChargesPracticeAccessGrid.TabIndex = 4;
            this._serviceChargesPracticeAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.AssessServiceCharges_InitializeLayout);
            this._serviceChargesPracticeAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.AssessServiceCharges_InitializeRow);
            this._serviceChargesPracticeAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.AssessServiceCharges_CellChange);
            // 
            // _contextMenu
            // 
            this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._postMenuItem,
            this._menuItem1,
            this._unpostMenuItem,
            this._actionSelectionSeparatorMenuItem,
            this._deleteMenuItem,
            this._deleteOverrideSeperatorMenuItem,
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this._selectionPrintSeparatorMenuItem,
            this._printGridMenuItem});
            this._contextMenu.Popup += new System.EventHandler(this.ContextMenuPopup);
            // 
            // _postMenuItem
            // 
            this._postMenuItem.Enabled = false;
            this._postMenuItem.Index = 0;
            this._postMenuItem.Click += new System.EventHandler(this.Post_Click);
            // 
            // _menuItem1
            // 
            this._menuItem1.Enabled = false;
            this._menuItem1.Index = 1;
            this._menuItem1.Text = "-";
            // 
            // _unpostMenuItem
            // 
            this._unpostMenuItem.Enabled = false;
            this._unpostMenuItem.Index = 2;
            this._unpostMenuItem.Click += new System.EventHandler(this.Unpost_Click);
            // 
            // _actionSelectionSeparatorMenuItem
            // 
            this._actionSelectionSeparatorMenuItem.Index = 3;
            this._actionSelectionSeparatorMenuItem.Text = "-";
            // 
            // _deleteMenuItem
            // 
            this._deleteMenuItem.Enabled = false;
            this._deleteMenuItem.Index = 4;
            this._deleteMenuItem.Click += new System.EventHandler(this.DeleteMenuItemClick);
            // 
            // _deleteOverrideSeperatorMenuItem
            // 
            this._deleteOverrideSeperatorMenuItem.Index = 5;
            this._deleteOverrideSeperatorMenuItem.Text = "-";
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Index = 6;
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAll_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Index = 7;
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAll_Click);
            // 
            // _selectionPrintSeparatorMenuItem
            // 
            this._selectionPrintSeparatorMenuItem.Index = 8;
            this._selectionPrintSeparatorMenuItem.Text = "-";
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Index = 9;
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGrid_Click);
            // 
            // _tableLayoutPanelAssessServiceCharges
            // 
            this._tableLayoutPanelAssessServiceCharges.ColumnCount = 3;
            this._tableLayoutPanelAssessServiceCharges.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelAssessServiceCharges.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelAssessServiceCharges.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._serviceChargesPracticeAccessGrid, 0, 3);
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._flowLayoutPanelPostSelected, 0, 4);
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._printJournalButton, 2, 1);
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._throughDateLabel, 0, 0);
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._throughDateDropDownCalendar, 1, 0);
            this._tableLayoutPanelAssessServiceCharges.Controls.Add(this._filterSingleLine, 0, 1);
            this._tableLayoutPanelAssessServiceCharges.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelAssessServiceCharges.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelAssessServiceCharges.Name = "_tableLayoutPanelAssessServiceCharges";
            this._tableLayoutPanelAssessServiceCharges.RowCount = 5;
            this._tableLayoutPanelAssessServiceCharges.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelAssessServiceCharges.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelAssessServiceCharges.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelAssessServiceCharges.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelAssessServiceCharges.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this._tableLayoutPanelAssessServiceCharges.Size = new System.Drawing.Size(744, 384);
            this._tableLayoutPanelAssessServiceCharges.TabIndex = 3;
            // 
            // _flowLayoutPanelPostSelected
            // 
            this._flowLayoutPanelPostSelected.AutoSize = true;
            this._flowLayoutPanelPostSelected.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelAssessServiceCharges.SetColumnSpan(this._flowLayoutPanelPostSelected, 3);
            this._flowLayoutPanelPostSelected.Controls.Add(this._postButton);
            this._flowLayoutPanelPostSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelPostSelected.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelPostSelected.Location = new System.Drawing.Point(0, 351);
            this._flowLayoutPanelPostSelected.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._flowLayoutPanelPostSelected.Name = "_flowLayoutPanelPostSelected";
            this._flowLayoutPanelPostSelected.Size = new System.Drawing.Size(744, 30);
            this._flowLayoutPanelPostSelected.TabIndex = 5;
            this._flowLayoutPanelPostSelected.WrapContents = false;
            // 
            // AssessServiceChargesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanelAssessServiceCharges);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AssessServiceChargesControl";
            this.Size = new System.Drawing.Size(744, 384);
            ((System.ComponentModel.ISupportInitialize)(this._throughDateDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargesPracticeAccessGrid)).EndInit();
            this._tableLayoutPanelAssessServiceCharges.ResumeLayout(false);
            this._tableLayoutPanelAssessServiceCharges.PerformLayout();
            this._flowLayoutPanelPostSelected.ResumeLayout(false);
            this._flowLayoutPanelPostSelected.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Designer generated code

        /// <summary>
        /// Disposes the designer's component container, which holds the calendar info and look
        /// objects, before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Initialize Components
    }
}
