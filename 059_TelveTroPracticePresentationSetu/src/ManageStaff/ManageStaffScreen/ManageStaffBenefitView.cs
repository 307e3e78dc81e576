/*
 * Shows a paged, filterable grid of staff benefit records above a nested benefit entry view, and
 * reports user actions to listeners through its own events. Assigning StaffBenefitDataPager hooks
 * the pager's Initialized and IndexBuilt events: Initialized binds the grid controller to the
 * pager, and IndexBuilt activates the first row once the current message has been handled.
 * Selected and double-clicked grid rows become StaffBenefitModel objects by reading the pager
 * record at the row's ListIndex plus one. Events from the nested entry view are passed on through
 * this control's matching events. Column captions are set when the grid layout is initialized and
 * set again in PerformTranslation, and the context menu only raises add, edit and delete events
 * for subscribers to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ManageStaffBenefitView : UserControl, IBenefitEntryView, ITranslator
    {
        #region Member Variables
        /// <summary>
        /// Supplies the records behind the staff benefit grid; it is replaced only through
        /// StaffBenefitDataPager, which also moves the event handlers to the new pager.
        /// </summary>
        private DataPager _staffBenefitDataPager;
        /// <summary>
        /// Rebuilt on every pager assignment and bound to the pager only when that pager raises
        /// Initialized.
        /// </summary>
        private GridControllerCachedWithDataPagerAndModels _staffBenefitGridController;
        #endregion

        #region Events
        /// <summary>
        /// Raised at the end of the Load handler, after the filter bar has been loaded.
        /// </summary>
        public event EventHandler<EventArgs> LoadView;
        /// <summary>
        /// Raised through OnCurrentBenefitYearOnlyChanged whenever the nested entry view reports a
        /// change of its selection type.
        /// </summary>
        public event EventHandler<EventArgs> BenefitSelectionTypeChanged;
        /// <summary>
        /// Raised only when exactly one grid row is selected and that row has a non-negative
        /// ListIndex.
        /// </summary>
        public event EventHandler<ModelEventArgs> RowSelected;
        public event EventHandler<ModelEventArgs> RowDoubleClicked;
        public event EventHandler<AddingNewEventArgs> AddingNewEntry;
        public event EventHandler<ModelEventArgs> CancelEntryUpdate;
        /// <summary>
        /// Unlike the other forwarded events, this one is raised with the nested entry view as
        /// sender.
        /// </summary>
        public event EventHandler<BeforeRowsDeletedEventArgs> RowsDeleting;
        public event EventHandler<ModelEventArgs> RowUpdated;
        public event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;
        public event EventHandler<InitializeRowEventArgs> InitializeRow;
        public event EventHandler<ApplyFilterEventArgs> FilterApplied;
        
        /// <summary>
        /// These three carry EventArgs.Empty, so subscribers read the selection through
        /// RetrieveSelectedStaffKeys or GetSelectedStaffBenefit.
        /// </summary>
        public event EventHandler AddStaffMenuClicked;
        public event EventHandler EditStaffMenuClicked;
        public event EventHandler DeleteStaffMenuClicked;
        #endregion Events

        #region Constructor

        public ManageStaffBenefitView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the filter bar already has its designer width when
            // its inner controls are placed.
            _filterSingleLine.RepositionControls(150, _filterSingleLine.Width);            
        }

        #endregion

        #region Exposed properties

        public ModelList<StaffBenefitModel> StaffBenefitDataSource
        {
            // Reads and writes the binding source that the designer binds the staff benefit grid
            // to.
            get { return (ModelList<StaffBenefitModel>) staffBenefitBindingSource.DataSource; }
            set { staffBenefitBindingSource.DataSource = value; }
        }

        public ModelList<StaffBenefitEntryModel> BenefitEntryDataSource
        {
            // Passes straight through to the nested entry view, which owns the benefit entry rows.
            get { return benefitEntryView1.BenefitEntryDataSource; }
            set { benefitEntryView1.BenefitEntryDataSource = value; }
        }

        /// <summary>
        /// Gets and sets the data pager used for generating records during display
        /// </summary>
        public DataPager StaffBenefitDataPager
        {
            get { return _staffBenefitDataPager; }
            // The value must not be null, because its events are subscribed without a check. The
            // handlers are attached before Initialize is called, so an Initialized or IndexBuilt
            // raised during that call is not missed.
            set
            {
                // Only an earlier pager has handlers and a controller to release; on the first
                // assignment both fields are still null.
                if (_staffBenefitDataPager != null)
                {
                    _staffBenefitDataPager.Initialized -= _staffBenefitDataPager_Initialized;
                    _staffBenefitDataPager.IndexBuilt -= _staffBenefitDataPager_IndexBuilt;

                    _staffBenefitGridController.Dispose();
                    _staffBenefitGridController = null;
                }
                // The controller must exist before the pager is hooked up, because
                // _staffBenefitDataPager_Initialized calls into it.
                _staffBenefitGridController = new GridControllerCachedWithDataPagerAndModels(staffBenefitUltraGrid, true);

                _staffBenefitDataPager = value;
                _staffBenefitDataPager.Initialized += _staffBenefitDataPager_Initialized;
                _staffBenefitDataPager.IndexBuilt += _staffBenefitDataPager_IndexBuilt;
                _staffBenefitDataPager.Initialize();
            }
        }

        #endregion

        #region Helper functions

        private void _staffBenefitDataPager_IndexBuilt(object sender, EventArgs e)
        {
            // BeginInvoke queues the activation on the control's UI thread to run after this
            // handler returns, so it needs the control's window handle to exist already.
            BeginInvoke(new MethodInvoker(ActivateFirstRecord));
        }

        private void _staffBenefitDataPager_Initialized(object sender, EventArgs e)
        {
            // Uses the same list name, "Staff_Benefit", that the Load handler gives the filter
            // bar.
            _staffBenefitGridController.Initialize(_staffBenefitDataPager, "Staff_Benefit", typeof(StaffBenefitModel));
        }

        public void ActivateFirstRecord()
        {
           // Does nothing on an empty grid. Clearing the selection first leaves row 0 as the only
           // selected row.
           if (staffBenefitUltraGrid.Rows.Count > 0)
           {
               staffBenefitUltraGrid.Selected.Rows.Clear();

               staffBenefitUltraGrid.Rows[0].Activate();
               staffBenefitUltraGrid.ActiveRow.Selected = true;
           }
        }


        /// <summary>
        /// Builds a new dictionary on each access, so labels follow the glossary terms current at
        /// that moment. Keys are matched against grid column keys. Each value pairs a field name
        /// with a label. For example, "StaffName" maps to the field "staff__description" with a
        /// label formatted from the Staff term.
        /// </summary>
        private static Dictionary<string, GridColumnDescriptor> GridSearchColumns
        {
            get
            {
                // Each term is looked up once and reused for every label that needs it.
                string staffDescriptionLabel = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                string benefitDescriptiontLabel = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
                var staffBenefitSearchFields = new Dictionary<string, GridColumnDescriptor>();
                staffBenefitSearchFields.Add("StaffID", GridColumnDescriptor.ForString(Fields.StaffId.Name,
                                                                                     StringFormatter.Format(SetupStrings.ManageStaffBenefitView_StaffId, staffDescriptionLabel)));
                staffBenefitSearchFields.Add("StaffName", GridColumnDescriptor.ForString("staff__description",
                                                                            StringFormatter.Format(SetupStrings.ManageStaffBenefitView_StaffName, staffDescriptionLabel)));
                staffBenefitSearchFields.Add("BenefitType", GridColumnDescriptor.ForString("benefit_type__description",
                                                                                    StringFormatter.Format(SetupStrings.ManageStaffBenefitView_BenefitType, benefitDescriptiontLabel)));
                // The Activity term itself serves as this column's label, with no format string.
                staffBenefitSearchFields.Add("BenefitName", GridColumnDescriptor.ForString("activity__description",
                                                                                            benefitDescriptiontLabel));    
                // The numeric columns are described by entity fields rather than by field names,
                // and their labels come straight from the resource strings.
                staffBenefitSearchFields.Add("BeginningBalance", new GridColumnDescriptor(StaffBenefitEntity.BeginningBalance) { Label = SetupStrings.ManageStaffBenefitView_BeginningBalance });
                staffBenefitSearchFields.Add("EarnedYTD", new GridColumnDescriptor(StaffBenefitEntity.EarnedYtd) { Label = SetupStrings.ManageStaffBenefitView_EarnedYTD });
                staffBenefitSearchFields.Add("UsedYTD", new GridColumnDescriptor(StaffBenefitEntity.UsedYtd) { Label = SetupStrings.ManageStaffBenefitView_UsedYTD });
                staffBenefitSearchFields.Add("BalanceYTD", new GridColumnDescriptor(StaffBenefitEntity.BalanceYtd) { Label = SetupStrings.ManageStaffBenefitView_BalanceYTD });
                staffBenefitSearchFields.Add("Allowance", new GridColumnDescriptor(StaffBenefitEntity.Allowance) { Label = SetupStrings.ManageStaffBenefitView_Allowance });
                return staffBenefitSearchFields;
            }
        }

        #endregion

        private void ManageStaffBenefitView_Load(object sender, EventArgs e)
        {
            // The settings key here differs from the one InitializeGridSettings gives the grid.
            // The descriptor values become extra search fields for the filter bar.
            var filterSettings = new LoadFilterArgs()
            {
                FilterListName = "Staff_Benefit",
                ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                FilterSettings = new CommonFilterSettings(new CommonGridSettings("ManageStaff.StaffBenefitView").Key),
                AdditionalSearchFields = GridSearchColumns.Values
            };
            _filterSingleLine.LoadFilter(filterSettings);
            // Raised after LoadFilter, so LoadView listeners can already read CurrentFilter.
            OnLoadView();
        }

        #region Public members

        public bool AllowAddNew
        {
            // Affects only the nested entry view. The staff benefit grid always has adding turned
            // off in its InitializeLayout handler.
            get { return benefitEntryView1.AllowAddNew; }
            set { benefitEntryView1.AllowAddNew = value; }
        }

        /// <summary>
        /// These three flags are read only when the context menu opens. They default to false, so
        /// the add, edit and delete items stay hidden until a caller sets them.
        /// </summary>
        public bool StaffAllowAddNew { get; set; }

        public bool StaffAllowEdit { get; set; }

        public bool StaffAllowDelete { get; set; }

        public string DialogText { get { return benefitEntryView1.DialogText; } set { benefitEntryView1.DialogText = value; } }

        /// <summary>
        /// Property wraps the corresponding property on the benefit entry view
        /// </summary>
        public BenefitSelectionType BenefitSelectionType
        {
            get { return benefitEntryView1.BenefitSelectionType; }
            set { benefitEntryView1.BenefitSelectionType = value; }
        }

        public StaffBenefitModel GetSelectedStaffBenefit()
        {
            // Returns null when nothing is selected. With several rows selected, only the first in
            // the selected collection is used.
            if (staffBenefitUltraGrid.Selected.Rows.Count == 0) return null;

            var row = staffBenefitUltraGrid.Selected.Rows[0];

            // Pager record numbers are one more than the grid ListIndex: the row at ListIndex 0 is
            // record 1. If the record is not a DataRow, the model wraps null.
            DataRow dataRow = _staffBenefitDataPager.GetRecord(row.ListIndex + 1) as DataRow;

            return new StaffBenefitModel { DataSourceRow = dataRow };
        }

        public ApplyFilterEventArgs CurrentFilter { get { return _filterSingleLine.CurrentFilter; } }

        #endregion

        #region Event firers

        /// <summary>
        /// Shared by the public events below: an event is raised only when it has subscribers.
        /// </summary>
        protected virtual void OnLoadView()
        {
            if (LoadView != null)
            {
                LoadView(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCurrentBenefitYearOnlyChanged()
        {
            if (BenefitSelectionTypeChanged != null)
            {
                // Passes on the nested view's selection-type change under this control's
                // BenefitSelectionTypeChanged event.
                BenefitSelectionTypeChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event handlers

        private void BenefitEntryView1_BenefitSelectionTypeChanged(object sender, EventArgs e)
        {
            OnCurrentBenefitYearOnlyChanged();
        }

        // Initialize the layout
        private void staffBenefitUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Cleared while the layout is set up and reassigned by InitializeGridSettings after
            // this handler has returned.
            staffBenefitUltraGrid.GridSettings = null;  // Turn off grid settings

            // Turn on row selectors
            e.Layout.Override.RowSelectors = DefaultableBoolean.True;

            // Turn on grouping
            e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;

            // Give the grid an inset border
            e.Layout.BorderStyle = UIElementBorderStyle.Inset;
            e.Layout.Appearance.BorderColor = SystemColors.ControlDark;

            // Ensure DataErrorInfo is handled when trying to update a row with bad info
            e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

            // Use the default border styles for cells and rows
            e.Layout.Override.BorderStyleCell = UIElementBorderStyle.Default;
            e.Layout.Override.BorderStyleRow = UIElementBorderStyle.Default;

            e.Layout.Appearance.BackColor = SystemColors.Control;
            // Turn On Flat Mode
            e.Layout.Grid.UseFlatMode = DefaultableBoolean.True;

            // Don't allow new records
            e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;

            // Easier to work with if we can just click on any cell
            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;

            // Allow multi-select of rows
            e.Layout.Override.MaxSelectedRows = 0; // 0 means allow all rows to be selected

            // Fetched once, so the dictionary is not rebuilt for every column in the loop.
            Dictionary<string, GridColumnDescriptor> gridSearchColumns = GridSearchColumns;

            // Setup each of the columns
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                // The named keys are checked first. Any other column takes its caption from a
                // search descriptor with the same key, or is hidden. For example, "BenefitType"
                // gets its descriptor label, while "StaffKey", "MaximumCarryover" and "Error"
                // match nothing and are hidden.
                if (column.Key == "StaffId")
                {
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_ID;
                    column.Width = 50;
                }
                else if (column.Key == "Sort")
                {
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description");
                    column.Width = 150;
                }
                else if (column.Key == "Allowance" || column.Key == "EarnedYTD" || column.Key == "UsedYTD" || column.Key == "BalanceYTD")
                {
                    // Because this branch comes before the descriptor lookup, these four columns
                    // keep their existing captions here. PerformTranslation's default case gives
                    // them descriptor labels later.
                    GridEffects.SetColumnCalculatorHours(column, StaffBenefitEntryEntity.Hours);
                    column.CellActivation = Activation.NoEdit;
                }
                else if (column.Key == "BeginningBalance")
                {
                    GridEffects.SetColumnCalculatorHours(column, StaffBenefitEntryEntity.Hours);
                    column.CellActivation = Activation.NoEdit;
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_BeginningBalance;
                    column.Width = 100;
                }
                else if (column.Key == "RecurrenceRuleText")
                {
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_Accrues;
                    column.Width = 200;
                }
                else if (column.Key == "ActivityDescription")
                {
                    column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
                    column.Width = 100;
                }
                else if (column.Key == "MaximumCarryoverText")
                {
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_CarryoverMaximum;
                    GridEffects.SetColumnCalculatorHours(column, StaffBenefitEntryEntity.Hours);
                    column.CellActivation = Activation.NoEdit;
                }
                else if (column.Key == "RemainingAccrual")
                {
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_RemainingAccruals;
                    GridEffects.SetColumnCalculatorHours(column, StaffBenefitEntryEntity.Hours);
                    column.CellActivation = Activation.NoEdit;
                    column.Width = 100;
                }
                else if (column.Key == "ToUse")
                {
                    column.Header.Caption = SetupStrings.ManageStaffBenefitView_ToUse;
                    GridEffects.SetColumnCalculatorHours(column, StaffBenefitEntryEntity.Hours);
                    column.CellActivation = Activation.NoEdit;
                    column.Width = 100;
                }
                else if (gridSearchColumns.ContainsKey(column.Key))
                {
                    column.Header.Caption = gridSearchColumns[column.Key].Label;
                }
                else
                {
                    column.Hidden = true;
                }
            }

            // turn on the hash totals
            SetupHashTotals(true);

            // set the columns specific column positions
            var columns = e.Layout.Bands[0].Columns;

            // Fixes the order of the twelve visible columns at positions 0 to 11. Hidden columns
            // keep their designer positions. Each indexer lookup throws if the band has no column
            // with that key.
            int position = 0;

            //staff id and staff name
            columns["StaffId"].Header.VisiblePosition = position++;
            columns["Sort"].Header.VisiblePosition = position++;

            //activity name
            columns["ActivityDescription"].Header.VisiblePosition = position++;
            //beginning
            columns["BeginningBalance"].Header.VisiblePosition = position++;
            //earned
            columns["EarnedYTD"].Header.VisiblePosition = position++;
            //used
            columns["UsedYTD"].Header.VisiblePosition = position++;
            //balance
            columns["BalanceYTD"].Header.VisiblePosition = position++;
            //accrues
            columns["RecurrenceRuleText"].Header.VisiblePosition = position++;
            //allowance
            columns["Allowance"].Header.VisiblePosition = position++;
            //maximum carryover
            columns["MaximumCarryoverText"].Header.VisiblePosition = position++;
            //remaining accruals
            columns["RemainingAccrual"].Header.VisiblePosition = position++;
            //to use
            columns["ToUse"].Header.VisiblePosition = position++;

            // Can't do this during LayoutInit; do it as soon as we're out of it
            BeginInvoke(new MethodInvoker(InitializeGridSettings));
        }

        private void InitializeGridSettings ()
        {
            // Assigned through BeginInvoke from the InitializeLayout handler, so it runs only once
            // that handler has finished.
            staffBenefitUltraGrid.GridSettings = new CommonGridSettings("StaffManagement.ManageStaffBenefit");
        }

        /// <summary>
        /// With true, adds an hours summary to each listed column under the key column name plus
        /// "Hash", for example "UsedYTDHash". With false, removes the summaries that exist. It is
        /// called only with true in this class.
        /// </summary>
        private void SetupHashTotals(bool onOff)
        {
            // get the summaries
            SummarySettingsCollection summaries = staffBenefitUltraGrid.DisplayLayout.Bands[0].Summaries;

            // turn off footer caption visibility so that hash numbers can take up entire footer
            staffBenefitUltraGrid.DisplayLayout.Bands[0].Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;

            // loop through specific grid columns
            foreach (UltraGridColumn col in staffBenefitUltraGrid.DisplayLayout.Bands[0].Columns)
            {
                // The key is built for every column but used only by the columns listed in the
                // switch.
                string key = StringFormatter.Format("{0}Hash", col.Key);
                switch (col.Key)
                {
                    case "BeginningBalance":
                    case "EarnedYTD":
                    case "UsedYTD":
                    case "BalanceYTD":
                    case "Allowance":
                    case "MaximumCarryover":
                    case "RemainingAccrual":
                    case "ToUse":
                        if (onOff)
                            GridEffects.AddColumnHashNumeric(col, StaffBenefitEntryEntity.Hours, summaries, key);
                        else
                        {
                            // The existence check lets removal skip columns that never got a
                            // summary.
                            if (summaries.Exists(key))
                                summaries.Remove(summaries[key]);
                        }
                        break;
                }
            }
        }



        private void staffBenefitUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // Selecting several rows, or clearing the selection, raises no RowSelected.
            if (staffBenefitUltraGrid.Selected.Rows.Count == 1)
            {
                OnRowSelected(staffBenefitUltraGrid.Selected.Rows[0]);
            }
        }

        protected virtual void OnRowSelected(UltraGridRow selectedRow)
        {
            // A negative ListIndex has no pager record behind it, so such rows are skipped.
            if (RowSelected != null && selectedRow.ListIndex >= 0)
            {
                DataRow dataRow = _staffBenefitDataPager.GetRecord(selectedRow.ListIndex + 1) as DataRow;

                RowSelected(this, new ModelEventArgs
                {
                    Model = new StaffBenefitModel { DataSourceRow = dataRow },
                    IsAddNewModel = selectedRow.IsAddRow
                });
            }
        }



        private void staffBenefitUltraGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Hit-tests the cursor position, converted to grid client coordinates, because this
            // handler does not use the event's own coordinates.
            UltraGridUIElement element = (UltraGridUIElement)((IUltraControlElement)staffBenefitUltraGrid).MainUIElement;
            UIElement uiElement = element.ElementFromPoint(staffBenefitUltraGrid.PointToClient(Cursor.Position));

            if (uiElement != null)
            {
                // Double-clicks on expansion indicators and column headers are ignored.
                if (uiElement is ExpansionIndicatorUIElement || uiElement is HeaderUIElement)
                {
                    return;
                }

                // GetContext returns the row the hit element belongs to, or null when the click
                // landed outside any row.
                UltraGridRow row = (UltraGridRow)uiElement.GetContext(typeof(UltraGridRow));

                if (row != null && !row.IsGroupByRow)
                {
                    OnRowDoubleClicked(row);
                }
            }
        }

        protected virtual void OnRowDoubleClicked(UltraGridRow selectedRow)
        {
            if (RowDoubleClicked != null)
            {
                // The row's ListIndex is shifted by one to get the one-based pager record.
                DataRow dataRow = _staffBenefitDataPager.GetRecord(selectedRow.ListIndex + 1) as DataRow;

                // IsAddNewModel reports whether the double-clicked row is the grid's add-row.
                RowDoubleClicked(this, new ModelEventArgs
                {
                    Model = new StaffBenefitModel { DataSourceRow = dataRow },
                    IsAddNewModel = selectedRow.IsAddRow
                });
            }
        }

        private void BenefitEntryView1_AddingNewEntry(object sender, AddingNewEventArgs e)
        {
            OnAddingNewEntry(e);
        }

        protected virtual void OnAddingNewEntry(AddingNewEventArgs e)
        {
            if (AddingNewEntry != null)
                AddingNewEntry(this, e);
        }


        protected virtual void OnCancelEntryUpdate(ModelEventArgs e)
        {
            if (CancelEntryUpdate != null)
                CancelEntryUpdate(this, e);
        }

        private void BenefitEntryView1_CancelEntryUpdate(object sender, ModelEventArgs e)
        {
            OnCancelEntryUpdate(e);
        }

        protected virtual void OnRowsDeleting(BeforeRowsDeletedEventArgs e)
        {
            if (RowsDeleting != null)
                RowsDeleting(benefitEntryView1, e);
        }

        private void BenefitEntryView1_RowsDeleting(object sender, BeforeRowsDeletedEventArgs e)
        {
            OnRowsDeleting(e);
        }

        private void BenefitEntryView1_RowUpdated(object sender, ModelEventArgs e)
        {
            // will always be an edit of the staffbenefitentry
            OnRowUpdated((StaffBenefitEntryModel)e.Model);
        }

        protected virtual void OnRowUpdated(StaffBenefitEntryModel staffBenefitEntryModel)
        {
            if (RowUpdated != null)
                RowUpdated(this, new ModelEventArgs { IsAddNewModel = false, Model = staffBenefitEntryModel });
        }

        private void BenefitEntryView1_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            OnInitializeRow(e);
        }

        protected virtual void OnInitializeRow(InitializeRowEventArgs e)
        {
            if (InitializeRow != null)
                InitializeRow(this, e);
        }

        private void BenefitEntryView1_InitializeGridLayout(object sender, InitializeLayoutEventArgs e)
        {
            OnInitializeGridLayout(e);
        }
        protected virtual void OnInitializeGridLayout(InitializeLayoutEventArgs e)
        {
            if (InitializeGridLayout != null)
                InitializeGridLayout(this, e);
        }

        #endregion
        
        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            // The filter bar calls this through the handler registered in the Load handler's
            // LoadFilterArgs.
            OnApplyFilter(e);
        }

        protected virtual void OnApplyFilter(ApplyFilterEventArgs e)
        {
            if (FilterApplied != null)
            {
                FilterApplied(this, e);
            }        
        }

        public void ResetFocus()
        {
            // Same steps as ActivateFirstRecord, except that the grid also takes keyboard focus.
            if (staffBenefitUltraGrid.Rows.Count > 0)
            {
                staffBenefitUltraGrid.Selected.Rows.Clear();
                staffBenefitUltraGrid.Focus();

                staffBenefitUltraGrid.Rows[0].Activate();
                staffBenefitUltraGrid.ActiveRow.Selected = true;
            }
        }

        public void RefreshGrid()
        {
            // Refreshes only the nested entry view's grid, not the staff benefit grid.
            benefitEntryView1.RefreshGrid();
        }

        public  BenefitEntryType? BenefitEntryTypeFilter
        {
            get
            {
                return benefitEntryView1.BenefitEntryTypeFilter;
            }
            set
            {
                benefitEntryView1.BenefitEntryTypeFilter = value;
            }
        }

        private void staffBenefitUltraGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key pressed in the grid moves focus to the filter bar. Only a single
            // alphanumeric character is also seeded as search text, so typing in the grid starts a
            // search.
            _filterSingleLine.Focus();

            if (e.KeyChar.ToString(Formatter.CurrentCulture).Length == 1 && StringTools.IsAlphaNumeric(e.KeyChar))
            {
                _filterSingleLine.DefaultSearchText(e.KeyChar.ToString(Formatter.CurrentCulture));
            }
        }

        private void ManageStaffBenefitView_SizeChanged(object sender, EventArgs e)
        {
            var formParent = FindForm();
            // Skipped while the form is minimized or while the control is not on a form.
            if (formParent != null && formParent.WindowState != FormWindowState.Minimized)
            {
                // This test is true when Height / 2 is below 270. At a height of 442, the split is
                // set to 221, but only if 221 is above Panel1MinSize. At 700 the else branch sets
                // 430, which keeps 270 pixels below the split. At 540, 270 - 270 is 0, so the else
                // branch gives 270.
                if ((Height / 2) - 270 < 0)
                {
                    if (Height / 2 > manageStaffBenefitSplitter.Panel1MinSize)
                    {
                        manageStaffBenefitSplitter.SplitterDistance = Height / 2;
                    }
                }
                else
                {
                    manageStaffBenefitSplitter.SplitterDistance = Height - 270;
                }
            }
        }

        /// <summary>
        /// Select grid element on right-button click
        /// </summary>
        private void staffBenefitUltraGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // Also raises this control's own MouseDown with the grid's event data.
            base.OnMouseDown(e);

            // exit if not right button
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            // Stays null unless the hit test finds a row, so ActiveRow is cleared when no row is
            // under the pointer or the grid has no data source.
            UltraGridRow row = null;

            if (staffBenefitUltraGrid.DataSource != null)
            {
                // The mouse event's coordinates are already relative to the grid, so no conversion
                // is needed here.
                UIElement UIElement = staffBenefitUltraGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

                if (UIElement != null)
                {
                    row = (UltraGridRow)UIElement.GetContext(typeof(UltraGridRow));

                    if (row == null || row.IsGroupByRow)
                    {
                        staffBenefitUltraGrid.Selected.Rows.Clear();
                    }
                    else if (!row.Selected)
                    {
                        staffBenefitUltraGrid.Selected.Rows.Clear();
                        row.Selected = true;
                    }
                }
                else
                {
                    staffBenefitUltraGrid.Selected.Rows.Clear();
                }
            }

            // A group-by row under the pointer still becomes the active row, even though the
            // selection was cleared above.
            staffBenefitUltraGrid.ActiveRow = row;
        }

        private void staffTargetContextMenuStrip_Popup(object sender, EventArgs e)
        {
            // Determine menu item availability by number of rows selected
            // as well as staff type-level and overall access permissions.

            bool rowsSelected = staffBenefitUltraGrid.Selected.Rows.Count > 0;

            // For example, with nothing selected and only StaffAllowAddNew set, the menu shows
            // Add, the separator and Print.
            addStaffMenuItem.Visible = StaffAllowAddNew;
            editStaffMenuItem.Visible = rowsSelected && StaffAllowEdit;
            deleteStaffMenuItem.Visible = rowsSelected && StaffAllowDelete;

            // The separator is hidden when none of the three staff items are shown. Print is
            // always visible.
            menuItem2.Visible = addStaffMenuItem.Visible || editStaffMenuItem.Visible || deleteStaffMenuItem.Visible;

        }

        public IList<int> RetrieveSelectedStaffKeys()
        {
            // Pre-sized to the selection count. A staff member with several selected benefit rows
            // appears once per row.
            List<int> staffKeyList = new List<int>(staffBenefitUltraGrid.Selected.Rows.Count);

            foreach (UltraGridRow row in staffBenefitUltraGrid.Selected.Rows)
            {
                // The record number is the row's list index plus one, the same as in OnRowDoubleClicked.
                DataRow dataRow = _staffBenefitDataPager.GetRecord(row.ListIndex + 1) as DataRow;

                // Records that are not DataRows are skipped. The int cast throws if the StaffKey
                // value is DBNull.
                if (dataRow != null)
                    staffKeyList.Add((int)dataRow[StaffBenefitEntity.StaffKey]);
            }
            return staffKeyList;
        }

        /// <summary>
        /// The methods here are meant to handle the context menu for this grid.
        /// They currently match the context menu used on the manage staff page.
        /// </summary>
        #region Context menu methods

        private void addStaffMenuItem_Click(object sender, EventArgs e)
        {
            OnAddStaffMenuClicked();
        }

        private void OnAddStaffMenuClicked()
        {
            if (AddStaffMenuClicked != null)
            {
                AddStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void editStaffMenuItem_Click(object sender, EventArgs e)
        {
            // Edit and delete require a selection when clicked, while add does not.
            if (staffBenefitUltraGrid.Selected.Rows.Count > 0)
            {
                OnEditStaffMenuClicked();
            }
        }

        private void OnEditStaffMenuClicked()
        {
            if (EditStaffMenuClicked != null)
            {
                EditStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void deleteStaffMenuItem_Click(object sender, EventArgs e)
        {
            if (staffBenefitUltraGrid.Selected.Rows.Count > 0)
            {
                OnDeleteStaffMenuClicked();
            }
        }

        private void OnDeleteStaffMenuClicked()
        {
            if (DeleteStaffMenuClicked != null)
            {
                DeleteStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void printGridMenuItem_Click(object sender, EventArgs e)
        {
            // Shows a print preview of the staff benefit grid, not of the nested entry grid.
            staffBenefitUltraGrid.PrintPreviewSafely();
        }

        #endregion

        /// <summary>
        /// Reapplies menu texts and column captions from the current resources and glossary terms.
        /// Widths, positions and hidden states are left unchanged.
        /// </summary>
        public void PerformTranslation()
        {
            string staffDescriptionLabel = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;

            addStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffBenefitView_AddStaff, staffDescriptionLabel);
            editStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffBenefitView_EditStaff, staffDescriptionLabel);
            deleteStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffBenefitView_DeleteStaff, staffDescriptionLabel);

            printGridMenuItem.Text = SetupStrings.ManageStaffBenefitView_PrintGrid;

            // Fetched once for the whole loop, as in the InitializeLayout handler.
            Dictionary<string, GridColumnDescriptor> gridSearchColumns = GridSearchColumns;

            // Set up each of the columns
            foreach (UltraGridColumn column in staffBenefitUltraGrid.DisplayLayout.Bands[0].Columns)
            {
                switch (column.Key)
                {
                    case "StaffId":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_ID;
                        break;

                    case "Sort":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description");
                        break;

                    case "BeginningBalance":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_BeginningBalance;
                        break;

                    case "RecurrenceRuleText":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_Accrues;
                        break;

                    case "ActivityDescription":
                        column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
                        break;

                    case "MaximumCarryoverText":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_CarryoverMaximum;
                        break;

                    case "RemainingAccrual":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_RemainingAccruals;
                        break;

                    case "ToUse":
                        column.Header.Caption = SetupStrings.ManageStaffBenefitView_ToUse;
                        break;

                    default:
                        // Reached by the hour columns and by other search-field columns such as
                        // "BenefitType". Here their captions do come from the descriptor labels.
                        if (gridSearchColumns.ContainsKey(column.Key))
                        {
                            column.Header.Caption = gridSearchColumns[column.Key].Label;
                        }
                        break;
                }
            }
        }

        public bool RowSelectorsHidden
        {
            // Passes straight through to the nested entry view.
            get { return benefitEntryView1.RowSelectorsHidden; }
            set { benefitEntryView1.RowSelectorsHidden = value; }
        }

        #region Component Designer generated code

        /// <summary>
        /// Holds the binding source, so disposing it in Dispose releases that component.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer manageStaffBenefitSplitter;
        private BenefitEntryView benefitEntryView1;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid staffBenefitUltraGrid;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid commonAccessGrid1;
        private System.Windows.Forms.BindingSource staffBenefitBindingSource;
        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenu staffTargetContextMenuStrip;
        private System.Windows.Forms.MenuItem addStaffMenuItem;
        private System.Windows.Forms.MenuItem editStaffMenuItem;
        private System.Windows.Forms.MenuItem deleteStaffMenuItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem printGridMenuItem;

        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed explicitly. The base call
            // handles the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffBenefitModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffBenefitKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Active");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EffectiveDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Allowance");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BeginningBalance");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EarnedYTD");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UsedYTD");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BalanceYTD");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitTypeKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurrenceRuleText");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UseMaximumCarryover");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MaximumCarryover");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MaximumCarryoverText");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RemainingAccrual");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitTypeDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ToUse");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this.manageStaffBenefitSplitter = new System.Windows.Forms.SplitContainer();
            this.staffBenefitUltraGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.staffTargetContextMenuStrip = new System.Windows.Forms.ContextMenu();
            this.addStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.editStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.printGridMenuItem = new System.Windows.Forms.MenuItem();
            this.staffBenefitBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.benefitEntryView1 = new BenefitEntryView();
            this.commonAccessGrid1 = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            ((System.ComponentModel.ISupportInitialize)(this.manageStaffBenefitSplitter)).BeginInit();
            this.manageStaffBenefitSplitter.Panel1.SuspendLayout();
            this.manageStaffBenefitSplitter.Panel2.SuspendLayout();
            this.manageStaffBenefitSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.staffBenefitUltraGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffBenefitBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonAccessGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // manageStaffBenefitSplitter
            // 
            this.manageStaffBenefitSplitter.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.manageStaffBenefitSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.manageStaffBenefitSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.manageStaffBenefitSplitter.Location = new System.Drawing.Point(0, 0);
            this.manageStaffBenefitSplitter.Name = "manageStaffBenefitSplitter";
            this.manageStaffBenefitSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // manageStaffBenefitSplitter.Panel1
            // 
            this.manageStaffBenefitSplitter.Panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.manageStaffBenefitSplitter.Panel1.Controls.Add(this.staffBenefitUltraGrid);
            this.manageStaffBenefitSplitter.Panel1.Controls.Add(this.panel1);
            // 
            // manageStaffBenefitSplitter.Panel2
            // 
            this.manageStaffBenefitSplitter.Panel2.Controls.Add(this.benefitEntryView1);
            this.manageStaffBenefitSplitter.Size = new System.Drawing.Size(656, 442);
            this.manageStaffBenefitSplitter.SplitterDistance = 270;
            this.manageStaffBenefitSplitter.TabIndex = 0;
            // 
            // staffBenefitUltraGrid
            // 
            this.staffBenefitUltraGrid.ContextMenu = this.staffTargetContextMenuStrip;
            this.staffBenefitUltraGrid.DataSource = this.staffBenefitBindingSource;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn7.Header.VisiblePosition = 6;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridColumn9.Header.VisiblePosition = 8;
            ultraGridColumn10.Header.VisiblePosition = 9;
            ultraGridColumn11.Header.VisiblePosition = 10;
            ultraGridColumn12.Header.VisiblePosition = 11;
            ultraGridColumn13.Header.VisiblePosition = 12;
            ultraGridColumn14.Header.VisiblePosition = 13;
            ultraGridColumn15.Header.VisiblePosition = 14;
            ultraGridColumn16.Header.VisiblePosition = 15;
            ultraGridColumn17.Header.VisiblePosition = 16;
            ultraGridColumn18.Header.VisiblePosition = 17;
            ultraGridColumn19.Header.VisiblePosition = 18;
            ultraGridColumn20.Header.VisiblePosition = 19;
            ultraGridColumn21.Header.VisiblePosition = 20;
            ultraGridColumn22.Header.VisiblePosition = 21;
            ultraGridColumn23.Format = "0.00";
            ultraGridColumn23.Header.VisiblePosition = 22;
            ultraGridColumn24.Header.VisiblePosition = 23;
            ultraGridBand1.Columns.AddRange(new object[] {
                ultraGridColumn1,
                ultraGridColumn2,
                ultraGridColumn3,
                ultraGridColumn4,
                ultraGridColumn5,
                ultraGridColumn6,
                ultraGridColumn7,
                ultraGridColumn8,
                ultraGridColumn9,
                ultraGridColumn10,
                ultraGridColumn11,
                ultraGridColumn12,
                ultraGridColumn13,
                ultraGridColumn14,
                ultraGridColumn15,
                ultraGridColumn16,
                ultraGridColumn17,
                ultraGridColumn18,
                ultraGridColumn19,
                ultraGridColumn20,
                ultraGridColumn21,
                ultraGridColumn22,
                ultraGridColumn23,
                ultraGridColumn24});
            ultraGridBand1.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.staffBenefitUltraGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.staffBenefitUltraGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.staffBenefitUltraGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
            appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this.staffBenefitUltraGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
            appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.staffBenefitUltraGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.staffBenefitUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.staffBenefitUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.staffBenefitUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            this.staffBenefitUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.ExternalSortMulti;
            this.staffBenefitUltraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.staffBenefitUltraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.staffBenefitUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.staffBenefitUltraGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.staffBenefitUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffBenefitUltraGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.staffBenefitUltraGrid.Location = new System.Drawing.Point(0, 52);
            this.staffBenefitUltraGrid.Name = "staffBenefitUltraGrid";
            this.staffBenefitUltraGrid.Size = new System.Drawing.Size(656, 218);
            this.staffBenefitUltraGrid.TabIndex = 1;
            this.staffBenefitUltraGrid.Text = "commonAccessGrid1";
            this.staffBenefitUltraGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.staffBenefitUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.staffBenefitUltraGrid_InitializeLayout);
            this.staffBenefitUltraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.staffBenefitUltraGrid_AfterSelectChange);
            this.staffBenefitUltraGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.staffBenefitUltraGrid_KeyPress);
            this.staffBenefitUltraGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.staffBenefitUltraGrid_MouseDoubleClick);
            this.staffBenefitUltraGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.staffBenefitUltraGrid_MouseDown);
            // 
            // staffTargetContextMenuStrip
            // 
            this.staffTargetContextMenuStrip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.addStaffMenuItem,
                this.editStaffMenuItem,
                this.deleteStaffMenuItem,
                this.menuItem2,
                this.printGridMenuItem});
            this.staffTargetContextMenuStrip.Popup += new System.EventHandler(this.staffTargetContextMenuStrip_Popup);
            // 
            // addStaffMenuItem
            // 
            this.addStaffMenuItem.Index = 0;
            this.addStaffMenuItem.Click += new System.EventHandler(this.addStaffMenuItem_Click);
            // 
            // editStaffMenuItem
            // 
            this.editStaffMenuItem.Index = 1;
            this.editStaffMenuItem.Click += new System.EventHandler(this.editStaffMenuItem_Click);
            // 
            // deleteStaffMenuItem
            // 
            this.deleteStaffMenuItem.Index = 2;
            this.deleteStaffMenuItem.Click += new System.EventHandler(this.deleteStaffMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.Text = "-";
            // 
            // printGridMenuItem
            // 
            this.printGridMenuItem.Index = 4;
            this.printGridMenuItem.Click += new System.EventHandler(this.printGridMenuItem_Click);
            // 
            // staffBenefitBindingSource
            // 
            this.staffBenefitBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.Models.StaffBenefitModel);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this._filterSingleLine);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(656, 52);
            this.panel1.TabIndex = 0;
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._filterSingleLine.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._filterSingleLine.Size = new System.Drawing.Size(656, 49);
            this._filterSingleLine.TabIndex = 4;
            // 
            // benefitEntryView1
            // 
            this.benefitEntryView1.AllowAddNew = false;
            this.benefitEntryView1.DialogText = "";
            this.benefitEntryView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.benefitEntryView1.Location = new System.Drawing.Point(0, 0);
            this.benefitEntryView1.Margin = new System.Windows.Forms.Padding(0);
            this.benefitEntryView1.MinimumSize = new System.Drawing.Size(169, 0);
            this.benefitEntryView1.Name = "benefitEntryView1";
            this.benefitEntryView1.Size = new System.Drawing.Size(656, 168);
            this.benefitEntryView1.TabIndex = 9;
            this.benefitEntryView1.BenefitSelectionTypeChanged += new System.EventHandler<System.EventArgs>(this.BenefitEntryView1_BenefitSelectionTypeChanged);
            this.benefitEntryView1.AddingNewEntry += new System.EventHandler<System.ComponentModel.AddingNewEventArgs>(this.BenefitEntryView1_AddingNewEntry);
            this.benefitEntryView1.CancelEntryUpdate += new System.EventHandler<ModelEventArgs>(this.BenefitEntryView1_CancelEntryUpdate);
            this.benefitEntryView1.RowsDeleting += new System.EventHandler<Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventArgs>(this.BenefitEntryView1_RowsDeleting);
            this.benefitEntryView1.RowUpdated += new System.EventHandler<ModelEventArgs>(this.BenefitEntryView1_RowUpdated);
            this.benefitEntryView1.InitializeGridLayout += new System.EventHandler<Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs>(this.BenefitEntryView1_InitializeGridLayout);
            this.benefitEntryView1.InitializeRow += new System.EventHandler<Infragistics.Win.UltraWinGrid.InitializeRowEventArgs>(this.BenefitEntryView1_InitializeRow);
            // 
            // commonAccessGrid1
            // 
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            appearance4.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.Appearance = appearance4;
            appearance5.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.BandLabelAppearance = appearance5;
            appearance6.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.PromptAppearance = appearance6;
            this.commonAccessGrid1.DisplayLayout.MaxColScrollRegions = 1;
            this.commonAccessGrid1.DisplayLayout.MaxRowScrollRegions = 1;
            this.commonAccessGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.commonAccessGrid1.DisplayLayout.Override.CellPadding = 0;
            this.commonAccessGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.commonAccessGrid1.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.commonAccessGrid1.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.commonAccessGrid1.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.commonAccessGrid1.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            this.commonAccessGrid1.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.commonAccessGrid1.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.commonAccessGrid1.Location = new System.Drawing.Point(0, 34);
            this.commonAccessGrid1.Name = "commonAccessGrid1";
            this.commonAccessGrid1.Size = new System.Drawing.Size(653, 162);
            this.commonAccessGrid1.TabIndex = 2;
            this.commonAccessGrid1.Text = "commonAccessGrid1";
            // 
            // ManageStaffBenefitView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.manageStaffBenefitSplitter);
            this.Name = "ManageStaffBenefitView";
            this.Size = new System.Drawing.Size(656, 442);
            this.Load += new System.EventHandler(this.ManageStaffBenefitView_Load);
            this.SizeChanged += new System.EventHandler(this.ManageStaffBenefitView_SizeChanged);
            this.manageStaffBenefitSplitter.Panel1.ResumeLayout(false);
            this.manageStaffBenefitSplitter.Panel1.PerformLayout();
            this.manageStaffBenefitSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.manageStaffBenefitSplitter)).EndInit();
            this.manageStaffBenefitSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.staffBenefitUltraGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffBenefitBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.commonAccessGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
