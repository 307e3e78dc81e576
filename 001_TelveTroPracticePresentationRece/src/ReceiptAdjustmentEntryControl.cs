/*
 * A WinForms control for entering ledger receipts and adjustments against a single control date
 * chosen in a drop-down calendar. Picking a date loads that date's ledger entries into whichever
 * of the two grid tabs is selected. The calendar highlights in red the days that already have
 * adjustment-type entries, with the query limited by office security. Each tab's grid is bound to
 * its own long-lived facade, and each load rebuilds that facade's contents from a freshly loaded
 * one. Row updates, month scrolls and tab switches re-mark the calendar, and the print journal
 * button builds a report request from the visible rows' entry dates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Reports.Design;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    using Day = Infragistics.Win.UltraWinSchedule.Day;
    using Nullable = System.Nullable;

    public class ReceiptAdjustmentEntryControl : UserControl, ITranslator, IUserPreferencesHandler
    {
        /// <summary>
        /// The control date whose entries were last loaded into a grid; it is set only when the
        /// calendar holds a value, so it keeps the old date after the calendar is cleared.
        /// </summary>
        private DateTime _controlDate;

        /// <summary>
        /// The calendar month whose days were last re-marked; RefreshControlDates skips the query
        /// when asked for this same month without forceRefresh.
        /// </summary>
        private Month _currentMonth;

        /// <summary>
        /// Set after a non-null date is picked and consumed by the next GotFocus of the tab
        /// control, which then moves focus into the selected grid's entry.
        /// </summary>
        private bool _moveFocusToGrid;

        private TabControl _receiptAdjustmentEntryTabControl;

        private TabPage _receiptEntryTabPage;
        private TabPage _adjustmentsEntryTabPage;

        private UltraCalendarInfo _ultraCalendarInfo;
        private UltraCalendarLook _ultraCalendarLook;

        private ReceiptEntryTabPageControl _receiptEntryTabPageControl;
        private AdjustmentEntryTabPageControl _adjustmentEntryTabPageControl;
        private DropDownCalendar _controlDateDropDownCalendar;
        private CaptionLabel _controlDateLabel;

        /// <summary>
        /// Backs the receipt grid; LoadLedgerEntries clears and refills it only while the receipt
        /// tab is selected.
        /// </summary>
        private readonly ReceiptEntryFacade _receiptReceiptEntryFacade;
        /// <summary>
        /// Backs the adjustment grid, refilled only while the adjustments tab is selected.
        /// </summary>
        private readonly ReceiptEntryFacade _adjustmentReceiptEntryFacade;
        private PrintJournalButton _printJournalButton;
        private TableLayoutPanel tableLayoutPanel1;
        private IContainer components;
        /// <summary>
        /// The calendar value seen by the previous ValueChanged, used to ignore repeated events for
        /// the same value.
        /// </summary>
        private DateTime? _lastDate;

        public ReceiptAdjustmentEntryControl()
        {
            InitializeComponent();
            
            // Both facades use the same data set name and the same "Ledger_Entry" member; they
            // differ only in which grid they are bound to.
            _receiptReceiptEntryFacade = new ReceiptEntryFacade {DataSetName = "ReceiptEntry"};
            _adjustmentReceiptEntryFacade = new ReceiptEntryFacade {DataSetName = "ReceiptEntry"};
        }

        public void PerformTranslation()
        {
            _receiptEntryTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentsTab_ReceiptEntryTabPageText;
            _adjustmentsEntryTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentsTab_AdjustmentsEntryTabPageText;

            _printJournalButton.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentsTab_PrintJournalButtonText;

            _controlDateLabel.Text = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", "control_date");
        }

        public void HandleUserPreferences()
        {
            _receiptEntryTabPageControl.HandleUserPreferences();
            _adjustmentEntryTabPageControl.HandleUserPreferences();
        }

        public bool CanLeaveControl()
        {
            // Leaving is allowed only when every child control validates, so an invalid cell or
            // date keeps the user on this control.
            return ValidateChildren();
        }

        public void HandleIncompleteEntry()
        {
            // Delegates to the grid on the visible tab only; the other tab's grid is not checked
            // here.
            SelectedTabsGrid().HandleIncompleteEntry(this, true);
        }

        public void SetFocusToActiveCell()
        {
            SelectedTabsGrid().SetFocusToActiveCell(this);
        }

        public void SetInitialFocus()
        {
            // With the date-skip preference on, focus goes straight into the selected grid's entry
            // instead of the control date calendar.
            if (UserPreferences.Instance.ReceiptEntrySheetDateSkip)
            {
                SelectedTabsGrid().SetFocusToEntry(this);
            }
            else
            {
                _controlDateDropDownCalendar.Focus();
            }
        }

        public void RefreshData()
        {
            // Reloads the button, re-marks the calendar month now shown, then reloads entries for
            // the current date into the selected tab's grid.
            _printJournalButton.Load();
            RefreshControlDates(_controlDateDropDownCalendar.FirstMonth, true, true);
            LoadLedgerEntries();
        }

        public void GetLinkInfo(ReceiptAdjustmentEntryControlLinkInfo linkInfo)
        {
            // The key is always written as -1 here, so a link captured from this control never
            // selects a row on restore; only SetLinkInfo callers that set a positive key do.
            linkInfo.LedgerEntryKey = -1;

            linkInfo.SelectedTabIndex = _receiptAdjustmentEntryTabControl.SelectedIndex;
            linkInfo.ControlDate = _controlDateDropDownCalendar.Value as DateTime?;
        }

        public void SetLinkInfo(ReceiptAdjustmentEntryControlLinkInfo linkInfo)
        {
            // A stored tab index past the last tab falls back to the first tab, e.g. index 2 with
            // two tabs selects index 0.
            if (linkInfo.SelectedTabIndex < _receiptAdjustmentEntryTabControl.TabCount)
            {
                _receiptAdjustmentEntryTabControl.SelectedIndex = linkInfo.SelectedTabIndex;
            }
            else
            {
                _receiptAdjustmentEntryTabControl.SelectedIndex = 0;
            }

            if (linkInfo.ControlDate == null)
            {
                // With no stored date the calendar is cleared and focused so the user is asked for
                // a date first.
                _controlDateDropDownCalendar.Value = null;
                _controlDateDropDownCalendar.Focus();
            }
            else
            {
                _controlDateDropDownCalendar.Value = linkInfo.ControlDate;

                ReceiptAdjustmentEntryGridBase grid = SelectedTabsGrid();
                
                // A pending edit in the add row is abandoned so it is not carried over to the
                // restored date.
                if(grid.ActiveRow != null && grid.ActiveRow.IsAddRow)
                {
                    grid.ActiveRow.CancelUpdate();
                }

                // A positive key focuses the grid and selects that ledger entry's row; otherwise
                // the usual initial focus rules apply.
                if (linkInfo.LedgerEntryKey > 0)
                {
                    grid.SetFocusToEntry(this);
                    PresentationUtility.SelectGridRowByKey(grid, "ledger_entry_KEY", linkInfo.LedgerEntryKey);
                }
                else
                {
                    SetInitialFocus();
                }
            }

            // Enabled is passed true even when the stored date was null; the button still needs
            // more than one visible row in a grid.
            EnablePrintJournalButton(true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the designer none of the data access below runs.
            if (DesignMode)
            {
                return;
            }

            // clean up the submittal requests that are no longer used
            SubmittalManager.CleanupOrphanedSubmittalRequests();

            // The button is tied to the receipt/adjustment journal report definition before any
            // facade is used.
            _printJournalButton.Initialize(PracticeSchema.TableModules.ReportDefinition.ReceiptAdjustmentJournalGuid);

            _receiptReceiptEntryFacade.Initialize();
            _adjustmentReceiptEntryFacade.Initialize();

            ListFacade.Instance.LoadList("Ledger_Entry_Type");

            // The calendar's selectable range is taken from the control_date column's own limits,
            // so dates the column cannot store cannot be picked.
            DateTimeColumnDescriptor controlDateColumn =
                (DateTimeColumnDescriptor)_receiptReceiptEntryFacade.LedgerEntry.ColumnDescriptors["control_date"];

            _ultraCalendarInfo.MinDate = controlDateColumn.MinValue;
            _ultraCalendarInfo.MaxDate = controlDateColumn.MaxValue;

            // The row-update handlers are attached here rather than in InitializeComponent, so
            // they are active only outside design mode.
            _receiptEntryTabPageControl.ReceiptEntryGrid.AfterRowUpdate += ReceiptEntryGrid_AfterRowUpdate;
            _adjustmentEntryTabPageControl.AdjustmentEntryGrid.AfterRowUpdate += AdjustmentEntryGrid_AfterRowUpdate;

            // The first marking pass uses the month containing today.
            RefreshControlDates(_ultraCalendarInfo.GetMonth(DateTime.Today), true, true);
        }

        /// <summary>
        /// The button needs a date and more than one visible row in either grid, so a grid showing
        /// one visible row alone leaves it disabled.
        /// </summary>
        private void EnablePrintJournalButton(bool dateHasValue)
        {
            _printJournalButton.SetEnabled(
                dateHasValue &&
                (_receiptEntryTabPageControl.ReceiptEntryGrid.Rows.VisibleRowCount > 1 ||
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.Rows.VisibleRowCount > 1));
        }

        /// <summary>
        /// Matches RefreshControlDates so the call can be queued through BeginInvoke.
        /// </summary>
        private delegate void RefreshControlDatesHandler(Month nextMonth, bool forceRefresh, bool launch);
        /// <summary>
        /// Re-marks the calendar days for the weeks spanning nextMonth; with launch true it only
        /// queues itself on the message loop with launch false and returns, so the real work runs
        /// after the current calendar event finishes.
        /// </summary>
        private void RefreshControlDates(Month nextMonth, bool forceRefresh, bool launch)
        {
            // get out if it isn't safe to refresh dates on the control date calendar - the user may have logged out
            // or the current user may have had their privilege changed
            if (launch)
            {
                // Prevent a premature toggle of the calendar's Refreshing property
                RefreshControlDatesHandler r = RefreshControlDates;
                BeginInvoke(r, nextMonth, forceRefresh, false);
                return;
            }

            // Without a current authorization nothing is queried or marked.
            AuthorizationToken authorization = ServiceManager.TryGetCurrentAuthorization;
            if (authorization == null)
            {
                return;
            }

            // A new month, or forceRefresh, triggers the query; the same month without
            // forceRefresh skips straight to the button update.
            if (forceRefresh || nextMonth != _currentMonth)
            {
                _currentMonth = nextMonth;

                // The range is widened to whole weeks: if the 1st of the month falls mid-week,
                // firstDate is the start of that week in the previous month, and lastDate likewise
                // runs into the next month, matching the days the calendar shows.
                Day firstDay = _ultraCalendarInfo.GetDay(new DateTime(_currentMonth.Year.YearNumber, _currentMonth.MonthNumber, 1), true);
                DateTime firstDate = firstDay.Week.FirstDate;

                Day lastDay = _ultraCalendarInfo.GetDay(new DateTime(_currentMonth.Year.YearNumber, _currentMonth.MonthNumber, _currentMonth.DaysInMonth), true);
                DateTime lastDate = lastDay.Week.LastDate;

                // Every day in the range is reset first, so days whose entries were removed lose
                // their red mark.
                for (DateTime date = firstDate; date <= lastDate; date = date.AddDays(1))
                {
                    DayLook dayLook = _ultraCalendarLook.GetDayLook(date, false);

                    dayLook?.ResetAppearance();
                }

                // A separate, throwaway facade runs the query so the grids' bound facades are not
                // touched.
                ReceiptEntryFacade facade = new ReceiptEntryFacade();
                facade.Initialize();

                // Matches entries whose control date is in the range and whose type is one of the
                // eleven adjustment types listed, limited to offices the user may enter receipts
                // for, or to clients in those offices.
                Expression dateRestriction = Entities.LedgerEntry.Restrict((Fields.ControlDate.Between(firstDate, lastDate)) & Fields.LedgerEntryTypeKey.In(
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.Adjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.CreditAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.CreditAdjustmentBwp),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.RefundAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.RefundAdjustmentBwp),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.WriteOffAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.AdvanceAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.ClientDrawRegularAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.ClientDrawSpecialAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.ClientDrawApAdjustment),
                    new Expression(PracticeSchema.Enumerations.LedgerEntryType.FirmDrawRegularAdjustment))
                    & Staff.OfficeSecurityRestriction(ServiceManager.CurrentAuthorization, Privileges.CSP_Data_Receipt_Enter_MOSO, Fields.OfficeKey,
                        officeRestriction => Fields.ClientKey.In(Entities.Client.Restrict(officeRestriction).DropAllBut(Fields.ClientKey))));

                // Distinct on control date yields one row per marked day, however many entries
                // share it.
                Expression expression = dateRestriction.Distinct(Fields.ControlDate);

                DataTable dataTable = facade.LoadControlDates(expression);

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    DateTime date = (DateTime)dataRow["control_date"];

                    // GetDayLook with true creates the look when the day has none yet, unlike the
                    // reset loop above which skips missing looks.
                    _ultraCalendarLook.GetDayLook(date, true).Appearance.BackColor = Color.Red;
                }
            }

            // Runs on every non-deferred call, including when the month query is skipped.
            EnablePrintJournalButton(true);
        }

        /// <summary>
        /// Unbinds both grids when the calendar is empty; otherwise loads the date's entries and
        /// binds only the selected tab's grid, leaving the other one unbound until its tab is
        /// selected.
        /// </summary>
        private void LoadLedgerEntries()
        {
            DateTime? dateTime = _controlDateDropDownCalendar.Value as DateTime?;
            if (dateTime == null)
            {
                _receiptEntryTabPageControl.ReceiptEntryGrid.DataFacade = null;
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.DataFacade = null;
            }
            else
            {
                Cursor originalCursor = Cursor;
                Cursor = Cursors.WaitCursor;

                // Both grids are frozen and unbound before loading, so neither repaints against a
                // facade being cleared and merged.
                _receiptEntryTabPageControl.ReceiptEntryGrid.BeginUpdate();
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.BeginUpdate();

                _receiptEntryTabPageControl.ReceiptEntryGrid.DataFacade = null;
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.DataFacade = null;

                _controlDate = dateTime.Value;

                ReceiptEntryFacade facade = new ReceiptEntryFacade();
                facade.Initialize();

                // The date's entries are loaded into a fresh facade and then merged into the bound
                // one, so the bound facade keeps its identity across loads.
                facade.LoadLedgerEntries(_controlDate);

                // Each load restores a fixed add row at the top of both grids.
                _receiptEntryTabPageControl.ReceiptEntryGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;

                ReceiptAdjustmentEntryGridBase grid;

                if (_receiptAdjustmentEntryTabControl.SelectedTab == _receiptEntryTabPage)
                {
                    _receiptReceiptEntryFacade.Clear();
                    _receiptReceiptEntryFacade.Merge(facade);

                    // The grid's own control date is set before binding so rows created in it use
                    // the loaded date.
                    _receiptEntryTabPageControl.ReceiptEntryGrid.ControlDate = _controlDate;

                    _receiptEntryTabPageControl.ReceiptEntryGrid.DataMember = "Ledger_Entry";
                    _receiptEntryTabPageControl.ReceiptEntryGrid.DataFacade = _receiptReceiptEntryFacade;

                    grid = _receiptEntryTabPageControl.ReceiptEntryGrid;
                }
                else
                {
                    _adjustmentReceiptEntryFacade.Clear();
                    _adjustmentReceiptEntryFacade.Merge(facade);

                    _adjustmentEntryTabPageControl.AdjustmentEntryGrid.ControlDate = _controlDate;

                    _adjustmentEntryTabPageControl.AdjustmentEntryGrid.DataMember = "Ledger_Entry";
                    _adjustmentEntryTabPageControl.AdjustmentEntryGrid.DataFacade = _adjustmentReceiptEntryFacade;

                    grid = _adjustmentEntryTabPageControl.AdjustmentEntryGrid;
                }

                // Sometimes all the rows are visible, but the LiveClosedAmount every row is null. Refreshing the row will poke the row's LayoutItemsHaveBeenCreated
                if (grid.Rows.Count > 0)
                {
                    // Only the first row not hidden is checked; if its live_closed_amount cell is
                    // null, all rows are refreshed firing InitializeRow, which fills the cell for
                    // every row.
                    UltraGridRow unhiddenRow = null;
                    foreach (UltraGridRow row in grid.Rows)
                    {
                        if (!row.HiddenResolved)
                        {
                            unhiddenRow = row;
                            break;
                        }
                    }
                    if (unhiddenRow != null)
                    {
                        if ((unhiddenRow.Cells["live_closed_amount"].Value) == null)
                        {
                            grid.Rows.Refresh(RefreshRow.FireInitializeRow, true);
                        }
                    }
                }

                // Both grids are thawed on every load path that froze them, and the saved cursor
                // is restored afterwards.
                _receiptEntryTabPageControl.ReceiptEntryGrid.EndUpdate();
                _adjustmentEntryTabPageControl.AdjustmentEntryGrid.EndUpdate();

                Cursor = originalCursor;
            }
        }

        /// <summary>
        /// Passed as a callback to the report previewer; it adds one request for the chosen format,
        /// spanning the visible entry dates, reported at the control date (DateTime.MinValue if
        /// none) and filtered to that control date under office security.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            DateTime[] dates = FindMinMaxEntryDates();

            UserReportOptions userReportOptions = _printJournalButton.PrintJournalManager.GetReportOptions(dates[0], dates[1]);
            userReportOptions.ReportDate = _controlDateDropDownCalendar.Value as DateTime? ?? DateTime.MinValue;

            ReportSourceData reportSourceData = Reports.PrintScreen.ReportOptionFilterFormulas.GetReportSourceDataForOfficeSecurityForLedgerEntry(Privileges.CSP_Data_Receipt_Enter_MOSO);
            reportSourceData.AddFilterForDate("Ledger Entry control date(Ledger Entry)", _controlDateDropDownCalendar.Value);

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, reportSourceData, userReportOptions);
        }

        /// <summary>
        /// Returns the earliest and latest entry_date over the unhidden rows of both grids,
        /// ignoring rows with no entry date; e.g. dates 3 March and 7 March give [3 March, 7
        /// March].
        /// </summary>
        private DateTime[] FindMinMaxEntryDates()
        {
            // Starting min at the column's maximum and max at its minimum means any real entry
            // date replaces both.
            DateTime minDate = LedgerEntry.EntryDateColumnDescriptor.MaxValue;
            DateTime maxDate = LedgerEntry.EntryDateColumnDescriptor.MinValue;
            foreach (UltraGridRow row in _receiptEntryTabPageControl.ReceiptEntryGrid.Rows)
            {
                if (!row.HiddenResolved)
                {
                    DateTime? dateTime = row.Cells["entry_date"].Value as DateTime?;

                    if (dateTime != null)
                    {
                        DateTime entryDate = dateTime.Value;
                        if (entryDate < minDate)
                        {
                            minDate = entryDate;
                        }

                        if (entryDate > maxDate)
                        {
                            maxDate = entryDate;
                        }
                    }
                }
            }

            foreach (UltraGridRow row in _adjustmentEntryTabPageControl.AdjustmentEntryGrid.Rows)
            {
                if (!row.HiddenResolved)
                {
                    DateTime? dateTime = row.Cells["entry_date"].Value as DateTime?;

                    if (dateTime != null)
                    {
                        DateTime entryDate = dateTime.Value;
                        if (entryDate < minDate)
                        {
                            minDate = entryDate;
                        }

                        if (entryDate > maxDate)
                        {
                            maxDate = entryDate;
                        }
                    }
                }
            }

            // When no date was found, both ends become the control date, or the column's maximum
            // when the calendar is empty too.
            if (minDate == LedgerEntry.EntryDateColumnDescriptor.MaxValue)
            {
                maxDate = (_controlDateDropDownCalendar.Value as DateTime?) ?? minDate;
                minDate = maxDate;
            }

            return new[] {minDate, maxDate};
        }

        private void ControlDate_ValueChanged(object sender, EventArgs e)
        {
            DateTime? dateTime = _controlDateDropDownCalendar.Value as DateTime?;

            // ValueChanged fires twice in various scenarios so on the 2nd call just capture the
            // dateTime value so the next event wont fire extra actions ...
            bool dateChanged = !Nullable.Equals(_lastDate, dateTime);
            // The value is stored before the early return so a repeated event with the same value
            // is ignored.
            this._lastDate = dateTime;
            if (!dateChanged)
            {
                return;
            }

            // show the prior period warning prompt if a date before the current period was entered
            if (dateTime.HasValue)
            {
                // Dates before the firm's period begin date get the prior-period warning; dates
                // after its end get an optional prompt the user can suppress; dates inside the
                // period get neither.
                if (dateTime.Value < FirmSettings.Instance.PeriodBeginDate)
                {
                    PresentationUtility.DisplayPriorPeriodDateWarning(this.FindForm());
                }
                else if (dateTime.Value > FirmSettings.Instance.PeriodEndDate)
                {
                    ConfigurablePromptDialog.ShowOptionalPrompt(
                        ReceiptEntryStrings.ReceiptEntryScreen_CalendarDropDown_DateAfterCurrentPeriodPrompt, "T&EE After Current Period",
                        BrandManager.GetProductName(Formatter.CurrentUICulture), ConfigurablePromptDialogButtons.OK, false);
                }
            }

            // Entries load even when the date was cleared, which unbinds both grids.
            LoadLedgerEntries();

            if (dateTime.HasValue)
            {
                // Focus moves into the grid on the tab control's next GotFocus rather than here.
                _moveFocusToGrid = true;
            }

            EnablePrintJournalButton(dateTime.HasValue);
        }

        private void ControlDate_BeforeDisplayMonthPopup(object sender, BeforeDisplayMonthPopupEventArgs e)
        {
            // Marks are refreshed for the month about to be shown; the refresh is deferred and
            // skipped if that month is already marked.
            RefreshControlDates(e.Month, false, true);
        }

        private void ControlDate_BeforeMonthScroll(object sender, BeforeMonthScrollEventArgs e)
        {
            RefreshControlDates(e.NewFirstMonth, false, true);
        }

        private void ReceiptEntryGrid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            // After each saved receipt row the shared update helper runs with RefreshDates as its
            // callback, so new or moved control dates are re-marked.
            ReceiptEntryGridUtilities.UpdateEntries(this, _receiptEntryTabPageControl.ReceiptEntryGrid, _receiptReceiptEntryFacade, RefreshDates);
        }

        private void AdjustmentEntryGrid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            ReceiptEntryGridUtilities.UpdateEntries(this, _adjustmentEntryTabPageControl.AdjustmentEntryGrid, _adjustmentReceiptEntryFacade, RefreshDates);
        }

        private void RefreshDates()
        {
            // Forces a re-mark of the month currently shown even though it has not changed.
            RefreshControlDates(_controlDateDropDownCalendar.FirstMonth, true, true);
        }

        private void ReceiptAdjustmentEntryTabControl_GotFocus(object sender, EventArgs e)
        {
            if (_moveFocusToGrid)
            {
                SelectedTabsGrid().SetFocusToEntry(this);
            }
            // The flag is cleared on every GotFocus, whether or not it moved focus.
            _moveFocusToGrid = false;
        }

        private void ReceiptAdjustmentEntryTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A tab switch reloads the date's entries into the newly selected tab's facade and
            // grid.
            RefreshData();
        }

        private void PrintJournalButton_Click(object sender, EventArgs e)
        {
            // Without a date in the calendar the click does nothing.
            if (_controlDateDropDownCalendar.Value as DateTime? != null)
            {
               ReportRequestBuilder.DisplayReportPreviewerForScreen(this, PracticeSchema.TableModules.ReportDefinition.ReceiptAdjustmentJournalGuid,
                                                                    _printJournalButton.PrintJournalManager.SelectedReportKey, AddReportRequest);
            }
        }

        private void ControlDateDropDownCalendar_Validated(object sender, EventArgs e)
        {
            DateTime? dateTime = _controlDateDropDownCalendar.Value as DateTime?;

            // After validation the button follows whether the calendar holds a date.
            EnablePrintJournalButton(dateTime != null);
        }

        private ReceiptAdjustmentEntryGridBase SelectedTabsGrid()
        {
            // Any tab other than the receipt tab is treated as the adjustments tab.
            return _receiptAdjustmentEntryTabControl.SelectedTab == _receiptEntryTabPage
                ? _receiptEntryTabPageControl.ReceiptEntryGrid
                : _adjustmentEntryTabPageControl.AdjustmentEntryGrid;
        }

        private void _controlDateDropDownCalendar_TextChanged(object sender, EventArgs e)
        {
            // Text edits also reload entries, so a date change can trigger a load here as well as
            // in ControlDate_ValueChanged.
            LoadLedgerEntries();
        }

        private void tableLayoutPanel1_Resize(object sender, EventArgs e)
        {
            // With the designer sizes (label 94, calendar 112, button 80) the panel must be at
            // least 296 wide; narrower, the button drops to row 1 under the date, and it returns
            // to row 0 once the panel is wide enough.
            if (tableLayoutPanel1.Width < _controlDateLabel.Width + _controlDateDropDownCalendar.Width + _printJournalButton.Width + 10)
            {
                if (tableLayoutPanel1.GetRow(_printJournalButton) == 0)
                {
                    tableLayoutPanel1.Controls.Remove(_printJournalButton);
                    tableLayoutPanel1.Controls.Add(_printJournalButton, 2, 1);
                    tableLayoutPanel1.SetColumnSpan(_printJournalButton, 1);
                }
            }
            else
            {
                if (tableLayoutPanel1.GetRow(_printJournalButton) == 1)
                {
                    tableLayoutPanel1.Controls.Remove(_printJournalButton);
                    tableLayoutPanel1.Controls.Add(_printJournalButton, 2, 0);
                    tableLayoutPanel1.SetColumnSpan(_printJournalButton, 1);
                }
            }
        }

        /// <summary>
        /// Designer layout: label and calendar sit in row 0 with the button at column 2, row 1
        /// stays empty unless the button wraps, and the tab control fills row 2 across all three
        /// columns; the calendar starts empty and the button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._controlDateDropDownCalendar = new DropDownCalendar();
            this._ultraCalendarInfo = new UltraCalendarInfo(this.components);
            this._ultraCalendarLook = new UltraCalendarLook(this.components);
            this._controlDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._receiptAdjustmentEntryTabControl = new System.Windows.Forms.TabControl();
            this._receiptEntryTabPage = new System.Windows.Forms.TabPage();
            this._receiptEntryTabPageControl = new TelveTro.Practice.Presentation.ReceiptEntry.ReceiptEntryTabPageControl();
            this._adjustmentsEntryTabPage = new System.Windows.Forms.TabPage();
            this._adjustmentEntryTabPageControl = new TelveTro.Practice.Presentation.ReceiptEntry.AdjustmentEntryTabPageControl();
            this._printJournalButton = new TelveTro.Practice.Reports.Design.PrintJournalButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._controlDateDropDownCalendar)).BeginInit();
            this._receiptAdjustmentEntryTabControl.SuspendLayout();
            this._receiptEntryTabPage.SuspendLayout();
            this._adjustmentsEntryTabPage.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _controlDateDropDownCalendar
            // 
            this._controlDateDropDownCalendar.CalendarInfo = this._ultraCalendarInfo;
            this._controlDateDropDownCalendar.CalendarLook = this._ultraCalendarLook;
            this._controlDateDropDownCalendar.Location = new System.Drawing.Point(103, 3);
            this._controlDateDropDownCalendar.MinimumSize = new System.Drawing.Size(112, 21);
            this._controlDateDropDownCalendar.Name = "_controlDateDropDownCalendar";
            this._controlDateDropDownCalendar.NonAutoSizeHeight = 23;
            this._controlDateDropDownCalendar.Size = new System.Drawing.Size(112, 21);
            this._controlDateDropDownCalendar.TabIndex = 0;
            this._controlDateDropDownCalendar.TipStyle = Infragistics.Win.UltraWinSchedule.TipStyleDay.Hover;
            this._controlDateDropDownCalendar.Value = "";
            this._controlDateDropDownCalendar.BeforeMonthScroll += new Infragistics.Win.UltraWinSchedule.BeforeMonthScrollEventHandler(this.ControlDate_BeforeMonthScroll);
            this._controlDateDropDownCalendar.BeforeDisplayMonthPopup += new Infragistics.Win.UltraWinSchedule.BeforeDisplayMonthPopupEventHandler(this.ControlDate_BeforeDisplayMonthPopup);
            this._controlDateDropDownCalendar.ValueChanged += new System.EventHandler(this.ControlDate_ValueChanged);
            this._controlDateDropDownCalendar.TextChanged += new System.EventHandler(this._controlDateDropDownCalendar_TextChanged);
            this._controlDateDropDownCalendar.Validated += new System.EventHandler(this.ControlDateDropDownCalendar_Validated);
            // 
            // _controlDateLabel
            // 
            this._controlDateLabel.AutoSize = true;
            this._controlDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._controlDateLabel.Location = new System.Drawing.Point(3, 0);
            this._controlDateLabel.Name = "_controlDateLabel";
            this._controlDateLabel.Size = new System.Drawing.Size(94, 29);
            this._controlDateLabel.TabIndex = 1;
            // 
            // _receiptAdjustmentEntryTabControl
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._receiptAdjustmentEntryTabControl, 3);
            this._receiptAdjustmentEntryTabControl.Controls.Add(this._receiptEntryTabPage);
            this._receiptAdjustmentEntryTabControl.Controls.Add(this._adjustmentsEntryTabPage);
            this._receiptAdjustmentEntryTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptAdjustmentEntryTabControl.Location = new System.Drawing.Point(3, 32);
            this._receiptAdjustmentEntryTabControl.Name = "_receiptAdjustmentEntryTabControl";
            this._receiptAdjustmentEntryTabControl.SelectedIndex = 0;
            this._receiptAdjustmentEntryTabControl.Size = new System.Drawing.Size(650, 349);
            this._receiptAdjustmentEntryTabControl.TabIndex = 3;
            this._receiptAdjustmentEntryTabControl.SelectedIndexChanged += new System.EventHandler(this.ReceiptAdjustmentEntryTabControl_SelectedIndexChanged);
            this._receiptAdjustmentEntryTabControl.GotFocus += new System.EventHandler(this.ReceiptAdjustmentEntryTabControl_GotFocus);
            // 
            // _receiptEntryTabPage
            // 
            this._receiptEntryTabPage.Controls.Add(this._receiptEntryTabPageControl);
            this._receiptEntryTabPage.Location = new System.Drawing.Point(4, 22);
            this._receiptEntryTabPage.Name = "_receiptEntryTabPage";
            this._receiptEntryTabPage.Size = new System.Drawing.Size(642, 323);
            this._receiptEntryTabPage.TabIndex = 1;
            // 
            // _receiptEntryTabPageControl
            // 
            this._receiptEntryTabPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptEntryTabPageControl.Location = new System.Drawing.Point(0, 0);
            this._receiptEntryTabPageControl.Margin = new System.Windows.Forms.Padding(0);
            this._receiptEntryTabPageControl.Name = "_receiptEntryTabPageControl";
            this._receiptEntryTabPageControl.Size = new System.Drawing.Size(642, 323);
            this._receiptEntryTabPageControl.TabIndex = 1;
            // 
            // _adjustmentsEntryTabPage
            // 
            this._adjustmentsEntryTabPage.Controls.Add(this._adjustmentEntryTabPageControl);
            this._adjustmentsEntryTabPage.Location = new System.Drawing.Point(4, 22);
            this._adjustmentsEntryTabPage.Name = "_adjustmentsEntryTabPage";
            this._adjustmentsEntryTabPage.Size = new System.Drawing.Size(642, 323);
            this._adjustmentsEntryTabPage.TabIndex = 2;
            // 
            // _adjustmentEntryTabPageControl
            // 
            this._adjustmentEntryTabPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._adjustmentEntryTabPageControl.Location = new System.Drawing.Point(0, 0);
            this._adjustmentEntryTabPageControl.Name = "_adjustmentEntryTabPageControl";
            this._adjustmentEntryTabPageControl.Size = new System.Drawing.Size(642, 323);
            this._adjustmentEntryTabPageControl.TabIndex = 2;
            // 
            // _printJournalButton
            // 
            this._printJournalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._printJournalButton.BackColorInternal = System.Drawing.Color.Transparent;
            this._printJournalButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            this._printJournalButton.Enabled = false;
            this._printJournalButton.Location = new System.Drawing.Point(571, 3);
            this._printJournalButton.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this._printJournalButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._printJournalButton.Name = "_printJournalButton";
            this._printJournalButton.PopupItemKey = "PrintJournalButton";
            this._printJournalButton.Size = new System.Drawing.Size(80, 23);
            this._printJournalButton.TabIndex = 4;
            this._printJournalButton.Click += new System.EventHandler(this.PrintJournalButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._printJournalButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._receiptAdjustmentEntryTabControl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._controlDateDropDownCalendar, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._controlDateLabel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(656, 384);
            this.tableLayoutPanel1.TabIndex = 10;
            this.tableLayoutPanel1.Resize += new System.EventHandler(this.tableLayoutPanel1_Resize);
            // 
            // ReceiptAdjustmentEntryControl
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ReceiptAdjustmentEntryControl";
            this.Size = new System.Drawing.Size(656, 384);
            ((System.ComponentModel.ISupportInitialize)(this._controlDateDropDownCalendar)).EndInit();
            this._receiptAdjustmentEntryTabControl.ResumeLayout(false);
            this._receiptEntryTabPage.ResumeLayout(false);
            this._adjustmentsEntryTabPage.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Clean Up Any Resources Being Used

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the components container disposed, which owns the
            // calendar info and look created with it.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
