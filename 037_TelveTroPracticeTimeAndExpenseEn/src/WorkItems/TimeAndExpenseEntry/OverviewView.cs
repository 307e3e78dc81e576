/*
 * Shows time and expense sheet entries in a grouped, sortable grid bound through a BindingSource
 * to the "Sheet_Entry" table that the presenter loads, with an info panel and bottom tabs
 * describing the active row. OnLoad hands the presenter to the grid, loads the data and binds it,
 * sets up the single-line filter, and shows the projects box and WIP transfer button by license
 * and role. Grid events pass the affected DataRow to the presenter and keep _currentGridRow
 * pointing at the row that the per-row visibility properties act on. Filter and result-limit
 * reloads go through AllowRefresh, as do sort changes (checked in BeforeSortChange), while
 * UnsafeRefreshData and InitializeData reload without that check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public partial class OverviewView : TimeAndExpenseBaseView, ITimeAndExpenseEntryView
    {
        public OverviewView()
        {
            InitializeComponent();

            BottomInfoTabs = _bottomInfoTabs;
            // The filter control's layout is recomputed against its designer width before anything
            // is loaded into it.
            _filterSingleLine.RepositionControls(150, _filterSingleLine.Width);
            // This handler is attached here in code rather than in InitializeComponent, alongside
            // the designer-wired grid events.
            overviewGrid.BeforeRowCancelUpdate += overviewGrid_BeforeRowCancelUpdate;

            // Members here (and in the base view) reach the grid through SheetEntryGrid, so it
            // must be assigned before OnLoad, the properties or Refresh use it.
            SheetEntryGrid = overviewGrid;
        }

        /// <summary>
        /// A row edit the user cancels is reported to OnUpdateCanceling with the grid row, before
        /// the grid reverts its values.
        /// </summary>
        void overviewGrid_BeforeRowCancelUpdate(object sender, CancelableRowEventArgs e)
        {
            OnUpdateCanceling(e.Row);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // don't do stuff that may cause DataGrid to be uninitialized
            // in design mode, so you can open in designer without having to load staff key
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this)) return;

            var presenter = Presenter;

            // The grid receives the presenter before DataSource is set below.
            SheetEntryGrid.Presenter = presenter;

            // The returned CustomFieldValueQueryReference is stored back on the presenter, so the
            // next load is passed the updated reference.
            LoadResults results = presenter.LoadSheetEntryDataWork(presenter.SheetEntryData, null, false,
                                                                   presenter.CustomFieldValueQueryReference, null, null, true);
            presenter.CustomFieldValueQueryReference = results.CustomFieldValueQueryReference;

            // The table is bound to the BindingSource first and the grid to the BindingSource
            // second. Binding raises InitializeRow per row, which sets _currentGridRow and calls
            // Presenter.InitializeDataRow.
            BindingSource.DataSource = results.DataSet.Tables["Sheet_Entry"];
            SheetEntryGrid.DataSource = BindingSource;

            // The bottom tabs get the whole loaded DataSet, not only the Sheet_Entry table.
            BottomTabsDataSet = results.DataSet;

            // Applying a filter later calls FilterSingleLine_ApplyFilter, which reloads through
            // the presenter. Filter choices persist under the given settings key, and the
            // default-filter ids are passed unchanged.
            _filterSingleLine.LoadFilter(new LoadFilterArgs
                                         {
                                             FilterListName = "Sheet_Entry",
                                             ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                                             FilterSettings = new CommonFilterSettings("TimeEntry.TimeExpenseOverviewGrid.1"),
                                             DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
                                                                 {
                                                                     FilterBaseTypeId = 33,
                                                                     FilterRangeTypeId = 25
                                                                 }
                                         });

            IDataService service = ServiceManager.CurrentDataService;

            //Display Project Date Range Panel if PM Enabled
            if (service.License.IsProjectManagementEnabled)
            {
                _infoPanel.ShowProjectsBox();
            }
            // The WIP transfer button is visible only for users holding the WIP transfer role;
            // otherwise it is hidden.
            _wipTransferButton.Visible = service.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPTrans);

            // The view is initialized only after data, bindings and the filter are in place.
            presenter.InitializeView();
        }

        /// <summary>
        /// Reads true when the rate column is not a tab stop, so tabbing skips it. The setter does
        /// nothing until the Sheet_Entry band exists, but the getter has no such check.
        /// </summary>
        public override bool SkipRate
        {
            get => !SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["billing_rate_type__description"].TabStop;
            set
            {
                if (SheetEntryGrid.DisplayLayout is not null
                    && SheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["billing_rate_type__description"].TabStop = !value;
                }
            }
        }

        /// <summary>
        /// Acts on the single row in _currentGridRow, not the whole column. With no current row it
        /// reads as visible, and the setter does nothing when there is no row or no "amount"
        /// column.
        /// </summary>
        public override bool AmountCellVisible
        {
            get =>
                _currentGridRow is null
                    ? true
                    : !_currentGridRow.Cells["amount"].Hidden;

            set
            {
                if (_currentGridRow is not null
                    && _currentGridRow.Band.Columns.Exists("amount"))
                {
                    _currentGridRow.Cells["amount"].Hidden = !value;
                }
            }
        }

        /// <summary>
        /// Same per-row pattern as AmountCellVisible, for the rate cell of _currentGridRow.
        /// </summary>
        public bool RateCellVisible
        {
            get =>
                _currentGridRow is null
                    ? true
                    : !_currentGridRow.Cells["billing_rate_type__description"].Hidden;

            set
            {
                if (_currentGridRow is not null
                    && _currentGridRow.Band.Columns.Exists("billing_rate_type__description"))
                {
                    _currentGridRow.Cells["billing_rate_type__description"].Hidden = !value;
                }
            }
        }
        
        /// <summary>
        /// Same per-row pattern as AmountCellVisible, for the unit price cell of _currentGridRow.
        /// </summary>
        public bool UnitPriceCellVisible
        {
            get =>
                _currentGridRow is null
                    ? true
                    : !_currentGridRow.Cells["unit_price"].Hidden;

            set
            {
                if (_currentGridRow is not null
                    && _currentGridRow.Band.Columns.Exists("unit_price"))
                {
                    _currentGridRow.Cells["unit_price"].Hidden = !value;
                }
            }
        }

        public int? GridResultLimit => _resultLimitIndicatorPanel.ResultLimit;

        public void SetUpStaffBillingRates(int staffKey, DateTime effectiveDate, bool hasFixed)
        {
            overviewGrid.SetUpStaffBillingRates(staffKey, effectiveDate, hasFixed);
        }

        /// <summary>
        /// Returns true only when the presenter allows leaving the screen and the reload was
        /// started; otherwise nothing is reloaded and false is returned.
        /// </summary>
        public bool SafeRefreshData()
        {
             if (TimeAndExpenseBasePresenter.AllowRefresh(Presenter, RefreshReason.UserIsLeavingScreen))
             {
                 UnsafeRefreshData();
                 return true;
             }

             return false;
        }

        /// <summary>
        /// Reloads with the filter currently shown in the filter line, without asking AllowRefresh
        /// first.
        /// </summary>
        public void UnsafeRefreshData()
        {
            OverviewPresenter presenter = Presenter;

            presenter.LoadSheetEntryData(presenter.SheetEntryData, _filterSingleLine.CurrentFilter);
        }

        /// <summary>
        /// The filter is re-applied first, then Refresh re-initializes every grid row against the
        /// presenter.
        /// </summary>
        public override void RefreshScreen()
        {
            _filterSingleLine.RefreshFilter();
            Refresh();
        }

        /// <summary>
        /// Performs the same unchecked reload as UnsafeRefreshData.
        /// </summary>
        public void InitializeData()
        {
            UnsafeRefreshData();
        }

        public BindingSource BindingSource => bindingSource;

        /// <summary>
        /// Entry for other staff is allowed when the staff id column is editable; when false the
        /// column is only activatable, so the cell can be focused but not changed.
        /// </summary>
        public bool AllowEntryForOthers
        {
            get
            {
                return  SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__staff_id"].CellActivation == Activation.AllowEdit;
            }

            set
            {
                if (SheetEntryGrid.DisplayLayout != null &&
                    SheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    if (value)
                    {
                        SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__staff_id"].CellActivation = Activation.AllowEdit;
                    }
                    else
                    {
                        SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__staff_id"].CellActivation = Activation.ActivateOnly;
                    }
                }
            }
        }

        private void TimeExpenseEntrySmartGridBase1_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Rows with a negative index and group-by rows are skipped, so _currentGridRow only
            // ever points at a data row.
            if (e.Row.Index >= 0 && !e.Row.IsGroupByRow)
            {
                _currentGridRow = e.Row;

                if (e.Row.ListObject is DataRowView row)
                {
                    Presenter.InitializeDataRow(row.Row);
                }
            }
        }

        private void overviewGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // A changed activity re-initializes the active row through the presenter, a changed
            // staff or sheet date updates the time recap, and edits to any other column are
            // ignored here.
            switch (e.Cell.Column.Key)
            {
                case "activity_KEY":
                    Presenter.InitializeActiveDataRow((DataRowView)e.Cell.Row.ListObject);
                    break;

                case "staff_KEY":
                case "sheet_date":
                    UpdateTimeRecap(((DataRowView)e.Cell.Row.ListObject).Row);
                    break;

            }
        }

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            OverviewPresenter presenter = Presenter;

            // If the presenter refuses the refresh, the applied filter is ignored and the grid
            // keeps its current rows.
            if (TimeAndExpenseBasePresenter.AllowRefresh(presenter, RefreshReason.UserIsLeavingScreen))
            {
                presenter.LoadSheetEntryData(presenter.SheetEntryData, e);
            }
            
        }

        private void overviewGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // This code reads ActiveRow directly, with no null check before IsGroupByRow.
            if (!overviewGrid.ActiveRow.IsGroupByRow)
            {
                _currentGridRow = overviewGrid.ActiveRow;

                if (_currentGridRow.ListObject is DataRowView row)
                {
                    Presenter.InitializeActiveDataRow(row);

                    UpdateTimeRecap(row.Row);
                }
            }
            else
            {
                // Activating a group heading clears the bottom tabs' entry key and refreshes link
                // read-only state, as no single entry is selected.
                BottomInfoTabs.SheetEntryKey = null;
                UpdateLinksReadOnly();
            }
        }

        private void overviewGrid_AfterRowInsert(object sender, RowEventArgs e)
        {
            UltraGridRow row = e.Row;

            // Defaults are written before the engagement and project lists are reset and before
            // the row is initialized and recapped, so those later steps read the defaulted values.
            if (row.ListObject is DataRowView dataRow)
            {
                Presenter.SetDefaultValues(dataRow);
                SheetEntryGrid.ResetEngagementList(row);
                SheetEntryGrid.ResetProjectList(row);
                Presenter.InitializeActiveDataRow(dataRow);
                UpdateTimeRecap(dataRow.Row);
            }
        }

        /// <summary>
        /// This description and the three that follow are write-only and are passed straight to the
        /// info panel.
        /// </summary>
        public override string GalsaVelscription
        {
            set => _infoPanel.GalsaVelscription = value;
        }

        public override string EngagementDescription
        {
            set => _infoPanel.EngagementDescription = value;
        }

        public override string ProjectDescription
        {
            set => _infoPanel.ProjectDescription = value;
        }

        public override string ActivityDescription
        {
            set => _infoPanel.ActivityDescription = value;
        }

        public string StaffDescription
        {
            get => _infoPanel.StaffDescription;

            set => _infoPanel.StaffDescription = value;
        }

        public string StaffDescriptionCaption
        {
            get
            {
                // In design mode the caption reads as empty instead of reaching into the grid
                // layout.
                return !DesignMode
                           ? SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__description"].Header.Caption
                           : string.Empty;
            }

            set
            {
                if (SheetEntryGrid.DisplayLayout != null &&
                    SheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__description"].Header.Caption =
                        value;
                }
            }
        }

        public bool HideStaffDescription
        {
            get { return SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__description"].Hidden; }

            set
            {
                if (SheetEntryGrid.DisplayLayout != null &&
                    SheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["staff__description"].Hidden =
                        value;
                }
            }
        }

        /// <summary>
        /// Rows are refreshed with InitializeRow fired, then grouped rows are walked so data rows
        /// under group headings are initialized too. The whole pass runs inside
        /// PerformActionPreservingCurrentRow.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            PerformActionPreservingCurrentRow(() =>
                                                  {
                                                      SheetEntryGrid.Rows.Refresh(RefreshRow.FireInitializeRow);

                                                      foreach (UltraGridRow rootGridRow in SheetEntryGrid.Rows)
                                                      {
                                                          InitializeGridRow(rootGridRow);
                                                      }
                                                  });
        }

        /// <summary>
        /// Acts only on group-by rows and recurses through nested groups. For example, with
        /// grouping by staff then date, a staff heading recurses into its date headings, whose data
        /// rows are initialized. Ungrouped root data rows are left to the FireInitializeRow pass.
        /// </summary>
        private void InitializeGridRow(UltraGridRow gridRow)
        {
            if (gridRow.IsGroupByRow)
            {
                foreach (UltraGridRow childRow in gridRow.ChildBands[0].Rows)
                {
                    if (!childRow.IsGroupByRow && childRow.ListObject is not null)
                    {
                        // _currentGridRow is set before InitializeDataRow so the per-row
                        // visibility properties the presenter may set act on this row.
                        _currentGridRow = childRow;
                        Presenter.InitializeDataRow(((DataRowView)childRow.ListObject).Row);
                        // Commits any cell changes the presenter made to the row.
                        childRow.Update();
                    }
                    else
                    {
                        InitializeGridRow(childRow);
                    }
                }
            }
        }

        public override void ShowThrobber()
        {
            // The result-limit banner is hidden while loading and reconsidered in HideThrobber.
            _resultLimitIndicatorPanel.Visible = false;
            base.ShowThrobber();
        }

        public override void HideThrobber()
        {
            _resultLimitIndicatorPanel.Visible = IsGridResultLimitReached();
            base.HideThrobber();
        }

        public override void PerformTranslation()
        {
            _wipTransferButton.Text = TimeAndExpenseEntryStrings.TimeEntryEntryTabView_WIPTransferButtonText;
            base.PerformTranslation();
        }

        public void UpdateUnitCaption()
        {
            if(overviewGrid.DisplayLayout is not null && overviewGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
            {
                // The units header reads as minutes or hours depending on the user's time entry
                // method preference.
                overviewGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["units"].Header.Caption = TelveTro.PracticeSchema.Settings.UserPreferences.Instance.TimeEntryMethod == TelveTro.PracticeSchema.Enumerations.TimeStyle.Minutes ? TimeAndExpenseEntryStrings.DisconnectedImportView_MinutesUnitsColumnHeader : TimeAndExpenseEntryStrings.DisconnectedExportView_HoursUnitsColumnHeader;
            }
        }

        private void overviewGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            // Sort changes the grid marks as ignored skip both the refresh check here and the
            // reload in AfterSortChange.
            if (overviewGrid.IgnoreSortChanges) { return; }

            if (!TimeAndExpenseBasePresenter.AllowRefresh(Presenter, RefreshReason.UserIsLeavingScreen))
            {
                // Cancelling keeps the old sort when the presenter refuses to leave the screen.
                e.Cancel = true;
            }
        }

        private void overviewGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            if (overviewGrid.IgnoreSortChanges) { return; }

            // The reload is queued with BeginInvoke, so it runs after the sort-change event has
            // finished rather than inside it.
            BeginInvoke(new Action(UnsafeRefreshData));
        }

        private bool IsGridResultLimitReached()
        {
            var rowCount = Presenter.SheetEntryData.Tables["Sheet_Entry"].Rows.Count;

            // With a null limit the lifted comparison is false. With a limit of 500, exactly 500
            // loaded rows counts as reached and shows the banner.
            return rowCount >= GridResultLimit;
        }
        public void LoadSplitterSize()
        {
            _splitContainer.LoadSplitSize();
        }
        public void ResetResultLimit()
        {
            _resultLimitIndicatorPanel.ResetResultLimit();
        }

        public void RestoreResultLimit(int value)
        {
            _resultLimitIndicatorPanel.RestoreResultLimit(value);
        }

        private void _resultLimitIndicatorPanel_ResultLimitIncreased(object sender, EventArgs e)
        {
            ((TimeAndExpenseWorkItem)Presenter.WorkItem).LinkInfo.OverviewResultLimit = GridResultLimit;
            SafeRefreshData();
        }
        private void _wipTransferButton_Click(object sender, EventArgs e)
        {
            // The WIP transfer button only opens the transfer screen; its visibility is set by
            // role in OnLoad.
            ShowWipTransferScreen();
        }
    }
}
