/*
 * Shows the billable time and expense tab of detail billing: a grid of summarized sheet entries,
 * three running totals and a context menu of billing actions, built on NonbillableView. The
 * constructor creates the total editors, places them in the shared table layout and fills the grid
 * menu. Later, DoPostponedInitialization binds those editors to the model binding source.
 * SetMenuItemsEnabledState asks the model which actions the current selection allows, and caches
 * the selection kind that EditEntryMenuItem_Click reads. Each bill, unbill or delete action
 * commits pending grid edits or reloads data, then writes its results back through the model and
 * the Invoice object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Model;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class TimeExpenseView : NonbillableView
    {
        /// <summary>
        /// Selection kind returned by Model.InitializeAllowedActions. It is refreshed in
        /// SetMenuItemsEnabledState and reset to None in ClearData, and EditEntryMenuItem_Click
        /// reads it. It is tested both by equality and as bit flags.
        /// </summary>
        private InvoiceModelForTETab.SelectedType _selectedTypes;
        /// <summary>
        /// The three caption labels are built in the constructor rather than in
        /// InitializeComponent. SetControlsInTablelayout places them, and Translate gives them
        /// their text.
        /// </summary>
        private readonly CaptionLabel _totalAdjustedLabel;
        private readonly CaptionLabel _totalBilledLabel;
        private readonly CaptionLabel _totalCarryoverLabel;
        /// <summary>
        /// Editable total adjusted, bound to the model's TotalAdjusted. MoveToDefaultPosition hands
        /// it to Invoice as TotalAdjustedControl.
        /// </summary>
        private readonly SmartCalculatorDropDown _totalAdjustedSmartCalculatorDropDown;
        /// <summary>
        /// Editable total billed, bound to TotalBilled. The save validation and navigation use it
        /// as the target of the error provider.
        /// </summary>
        private readonly SmartCalculatorDropDown _totalBilledSmartCalculatorDropDown;
        /// <summary>
        /// Display of the remaining carryover total. It is read-only, has no drop-down button and
        /// is left out of the tab order.
        /// </summary>
        private readonly SmartCalculatorDropDown _totalCarryover;
        /// <summary>
        /// Owns the error provider so that Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemEditEntry;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemUnbillSelected;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemSmartBillSelected;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemAddProgressEntry;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemDeleteAdjustmentEntry;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemStandardBillSelected;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemPrintGrid;
        /// <summary>
        /// Error provider whose container is this view. Invoice receives it in
        /// MoveToDefaultPosition, and the total billed editor carries its message.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _invoiceErrorProvider;

        /// <summary>
        /// The construction order matters. The activity class is set on the model first.
        /// InitializeComponent then creates the menu items and wires the grid events. Next the
        /// total editors are created and configured before SetControlsInTablelayout adds them to
        /// the layout. The context menu is filled last, from the items made above.
        /// </summary>
        public TimeExpenseView()
        {
            // Marks the model as billable before any component or binding touches it.
            Model.ActivityClass = ActivityClass.Billable;

            InitializeComponent();

            //
            // Initialize the label controls
            //
            _totalAdjustedSmartCalculatorDropDown =
             new SmartCalculatorDropDown {TabIndex = 2};
            _totalBilledSmartCalculatorDropDown =
             new SmartCalculatorDropDown {TabIndex = 3};
            _totalAdjustedLabel = new CaptionLabel();
            _totalBilledLabel = new
                      CaptionLabel();
            _totalCarryoverLabel = new CaptionLabel();
            _totalCarryover = new SmartCalculatorDropDown();


            // AllowDBNull lets the field stay empty, so a model value of null is accepted.
            _totalAdjustedSmartCalculatorDropDown.AllowDBNull = true;
            _totalAdjustedSmartCalculatorDropDown.Appearance.TextHAlignAsString = "Right";
            _totalAdjustedSmartCalculatorDropDown.Appearance.TextVAlignAsString = "Middle";
            _totalAdjustedSmartCalculatorDropDown.CalculatorDropDownStyle = CalculatorDropDownStyle.Calculator;
            _totalAdjustedSmartCalculatorDropDown.Location = new System.Drawing.Point(589, 31);
            _totalAdjustedSmartCalculatorDropDown.MaxLength = 25;
            _totalAdjustedSmartCalculatorDropDown.MaxValue = new decimal(new int[]             {
            -1,
            Int32.MaxValue,
            0,
            262144});
            _totalAdjustedSmartCalculatorDropDown.MinValue = new decimal(new int[]             {
            0,
            Int32.MinValue,
            0,
            -2147221504});
            _totalAdjustedSmartCalculatorDropDown.Name =
             "_totalAdjustedSmartCalculatorDropDown";
            _totalAdjustedSmartCalculatorDropDown.Size = new System.Drawing.Size(21, 21);
            _totalAdjustedSmartCalculatorDropDown.TabIndex = 8;
            // 
            // _totalBilledSmartCalculatorDropDown
            // 
            _totalBilledSmartCalculatorDropDown.AllowDBNull = true;
            _totalBilledSmartCalculatorDropDown.Appearance.TextHAlignAsString = "Right";
            _totalBilledSmartCalculatorDropDown.Appearance.TextVAlignAsString = "Middle";
            _totalBilledSmartCalculatorDropDown.CalculatorDropDownStyle = CalculatorDropDownStyle.Calculator;
            _totalBilledSmartCalculatorDropDown.Dock = DockStyle.Fill;
            _totalBilledSmartCalculatorDropDown.Location = new System.Drawing.Point(589, 59);
            _totalBilledSmartCalculatorDropDown.MaxLength = 25;
            _totalBilledSmartCalculatorDropDown.MaxValue = new decimal(new int[]             {
            -1,
            Int32.MaxValue,
            0,
            262144});
            _totalBilledSmartCalculatorDropDown.MinValue = new decimal(new int[]             {
            0,
            Int32.MinValue,
            0,
            -2147221504});
            _totalBilledSmartCalculatorDropDown.Name =
             "_totalBilledSmartCalculatorDropDown";
            _totalBilledSmartCalculatorDropDown.Size = new System.Drawing.Size(21, 21);
            _totalBilledSmartCalculatorDropDown.TabIndex = 6;

            // Dock Fill lets the editor stretch with its table cell, and the minimum size keeps it
            // at least 75 pixels wide when the column shrinks.
            _totalAdjustedSmartCalculatorDropDown.Dock = DockStyle.Fill;
            _totalAdjustedSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(75, 21);
            _totalBilledSmartCalculatorDropDown.Dock = DockStyle.Fill;
            _totalBilledSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(75, 21);
            // Runs only after both editors are fully configured, because it adds them to the table
            // layout as they are.
            SetControlsInTablelayout();

            //set up the grid context menu
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // The grid menu is filled only when ZenlelixEnvironment.InVisualStudio is false.
                InitializeGridContextMenu();
            }
        }

        /// <summary>
        /// Rearranges the inherited BillingInfoTabTableLayout. The units pair moves to columns 4
        /// and 5 of row 2. Carryover goes to columns 8 and 9 of row 2, and adjusted to columns 10
        /// and 11 of row 2. Billed sits directly above adjusted, in columns 10 and 11 of row 1.
        /// Layout is suspended while cells change, then resumed and performed once.
        /// </summary>
        private void SetControlsInTablelayout()
        {
            //
            // BillingInfoTabTableLayout
            //            
            BillingInfoTabTableLayout.SuspendLayout();

            // SetCellPosition moves the existing units label and value rather than adding new
            // controls.
            this.BillingInfoTabTableLayout.SetCellPosition(this.totalUnitsLabel, new TableLayoutPanelCellPosition(4, 2));
            this.BillingInfoTabTableLayout.SetCellPosition(
                this._totalUnits, new TableLayoutPanelCellPosition(5, 2));
            this.BillingInfoTabTableLayout.Controls.Add(this._totalCarryoverLabel, 8, 2);
            this.BillingInfoTabTableLayout.Controls.Add(this._totalCarryover, 9, 2);
            this.BillingInfoTabTableLayout.Controls.Add(this._totalAdjustedLabel, 10, 2);
            this.BillingInfoTabTableLayout.Controls.Add(this._totalAdjustedSmartCalculatorDropDown, 11, 2);
            this.BillingInfoTabTableLayout.Controls.Add(this._totalBilledLabel, 10, 1);
            this.BillingInfoTabTableLayout.Controls.Add(this._totalBilledSmartCalculatorDropDown, 11, 1);

            // Column 11 takes column 9's width so the billed and adjusted values line up with the
            // carryover value.
            this.BillingInfoTabTableLayout.ColumnStyles[11].Width = this.BillingInfoTabTableLayout.ColumnStyles[9].Width;
            // Column 7 is collapsed to zero width, which hides that column of the layout.
            this.BillingInfoTabTableLayout.ColumnStyles[7].Width = 0;

            // _totalAdjustedLabel
            // 
            this._totalAdjustedLabel.AutoSize = true;
            // Anchoring to all four sides makes the label fill its cell; with MiddleLeft alignment
            // its text centres vertically.
            _totalAdjustedLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
           | AnchorStyles.Left)
           | AnchorStyles.Right;
            this._totalAdjustedLabel.Location = new System.Drawing.Point(548, 28);
            this._totalAdjustedLabel.Name = "totalAdjustedLabel";
            this._totalAdjustedLabel.Size = new System.Drawing.Size(25, 28);
            this._totalAdjustedLabel.TabIndex = 7;
            this._totalAdjustedLabel.TextAlign =
             System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _totalBilledLabel
            // 
            this._totalBilledLabel.AutoSize = true;
            _totalBilledLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
           | AnchorStyles.Left)
           | AnchorStyles.Right;
            this._totalBilledLabel.Location = new System.Drawing.Point(548, 56);
            this._totalBilledLabel.Name = "totalBilledLabel";
            this._totalBilledLabel.Size = new System.Drawing.Size(25, 28);
            this._totalBilledLabel.TabIndex = 5;
            this._totalBilledLabel.TextAlign =
             System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _totalCarryoverLabel
            // 
            this._totalCarryoverLabel.AutoSize = true;
            _totalCarryoverLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                                   | AnchorStyles.Left)
                                  | AnchorStyles.Right;
            this._totalCarryoverLabel.Location = new System.Drawing.Point(445, 56);
            this._totalCarryoverLabel.Name = "totalCarryoverLabel";
            this._totalCarryoverLabel.Size = new System.Drawing.Size(20, 28);
            this._totalCarryoverLabel.TabIndex = 9;
            this._totalCarryoverLabel.TextAlign =
             System.Drawing.ContentAlignment.MiddleLeft;

            // _totalCarryover
            // 
            this._totalCarryover.AutoSize = true;
            // The carryover box fills its cell like the labels, but it cannot be edited or reached
            // with Tab.
            this._totalCarryover.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                                                        | AnchorStyles.Left)
                                                       | AnchorStyles.Right;
            this._totalCarryover.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._totalCarryover.Location = new System.Drawing.Point(511, 56);
            this._totalCarryover.Name = "_totalCarryover";
            this._totalCarryover.ReadOnly = true;
            this._totalCarryover.Size = new System.Drawing.Size(31, 28);
            this._totalCarryover.TabIndex = 10;
            this._totalCarryover.Text = "";
            this._totalCarryover.TabStop = false;



            // PerformLayout after ResumeLayout applies all the cell changes in a single pass.
            BillingInfoTabTableLayout.ResumeLayout();
            BillingInfoTabTableLayout.PerformLayout();
        }

        /// <summary>
        /// Base texts are translated first through DoTranslation(false), then the labels and menu
        /// items that belong only to this view.
        /// </summary>
        public override void PerformTranslation()
        {
            DoTranslation(false);
            Translate();
        }

        /// <summary>
        /// Sets the localized texts while layout is suspended. Afterwards, auto scroll is based on
        /// the layout's preferred size, so longer translated captions can be scrolled to instead of
        /// clipped.
        /// </summary>
        private void Translate()
        {
            BillingInfoTabTableLayout.SuspendLayout();
            _totalAdjustedLabel.Text = BillingStrings.Billing_DetailBilling_TimeExpenseTab_AdjustmentLabelText;
            _totalBilledLabel.Text = BillingStrings.Billing_DetailBilling_TimeExpenseTab_BilledLabelText;
            _totalCarryoverLabel.Text = BillingStrings.Billing_DetailBilling_TimeExpenseTab_RemainingLabelText;

            _toolStripMenuItemEditEntry.Text = BillingStrings.TimeExpenseView_ToolStripMenuItemEditEntryText;
            _toolStripMenuItemUnbillSelected.Text =
             BillingStrings.TimeExpenseView_ToolStripMenuItemUnbillSelectedText;
            _toolStripMenuItemSmartBillSelected.Text =
             BillingStrings.TimeExpenseView_ToolStripMenuItemSmartBillSelectedText;
            _toolStripMenuItemAddProgressEntry.Text =
             BillingStrings.TimeExpenseView_ToolStripMenuItemAddProgressEntryText;
            _toolStripMenuItemDeleteAdjustmentEntry.Text =
             BillingStrings.TimeExpenseView_ToolStripMenuItemDeleteAdjustmentEntryText;
            _toolStripMenuItemStandardBillSelected.Text =
             BillingStrings.TimeExpenseView_ToolStripMenuItemStandardBillSelectedText;
            _toolStripMenuItemPrintGrid.Text = Strings.PrintGrid;
            BillingInfoTabTableLayout.ResumeLayout();
            TelveTro.Common.Controls.Tools.SetAutoScroll(BillingInfoTabTableLayout, BillingInfoTabTableLayout.PreferredSize);
        }

        /// <summary>
        /// Each time it runs, Invoice is given this tab's error provider and both editable total
        /// controls, before the base positioning logic runs.
        /// </summary>
        internal override void MoveToDefaultPosition()
        {
            Invoice.ErrorProvider = _invoiceErrorProvider;
            Invoice.TotalAdjustedControl = _totalAdjustedSmartCalculatorDropDown;
            Invoice.TotalBilledControl = _totalBilledSmartCalculatorDropDown;

            base.MoveToDefaultPosition();
        }

        /// <summary>
        /// Resets the cached selection kind so that Edit Entry does nothing until the allowed
        /// actions are computed again.
        /// </summary>
        internal override void ClearData()
        {
            _selectedTypes = InvoiceModelForTETab.SelectedType.None;
            base.ClearData();
        }

        /// <summary>
        /// Removes any total billed error message before the base navigation runs.
        /// </summary>
        internal override void HandleNavigateEvent()
        {
            _invoiceErrorProvider.SetError(_totalBilledSmartCalculatorDropDown, "");
            base.HandleNavigateEvent();
        }

        /// <summary>
        /// Save check called with the caller's CancelEventArgs. Any old error is cleared first. If
        /// Invoice reports the total billed as invalid, this tab is activated, the error is set,
        /// the billed editor gets focus, and e.Cancel is set along with returning false. Otherwise
        /// e is left unchanged and true is returned.
        /// </summary>
        internal bool ValidateInvoiceBeforeSave(System.ComponentModel.CancelEventArgs e)
        {
            _invoiceErrorProvider.SetError(_totalBilledSmartCalculatorDropDown, "");
            if (Invoice.IsTotalBilledInvalid)
            {
                // Activation comes before the error is set, so the message shows on a visible tab.
                ActivateView();
                Invoice.SetTotalBilledError();
                _totalBilledSmartCalculatorDropDown.Focus();
                e.Cancel = true;
                return false;
            }
            return true;
        }

        protected override void HandleAddAdjustmentEntry_Click(object sender, EventArgs e)
        {
            // Passes null instead of a selection, and the data is reloaded only when the dialog
            // reports a change.
            ShowAdjustmentEntryDialogForSheet(null);
        }

        protected override void HandleAllocateAdjustmentToDifferentStaff_Click(object sender, EventArgs e)
        {
            // Data is reloaded only when the dialog returns true.
            if(ShowAllocateAdjustmentToDifferentStaffDialog())
            {
                ReloadData();
            }
        }

        #region Overrides of BillingViewBase

        /// <summary>
        /// Bindings are added after the base initialization, while the model binding source is
        /// suspended. The finally block resumes binding even if adding a binding throws, so the
        /// source is not left suspended.
        /// </summary>
        protected override void DoPostponedInitialization()
        {
            base.DoPostponedInitialization();

            _modelBindingSource.SuspendBinding();
            try
            {
                AddDataBindings();
            }
            finally
            {
                _modelBindingSource.ResumeBinding();
            }
        }

        /// <summary>
        /// Commits any value still being edited in the grid before the model computes allowed
        /// actions, so the decision uses current amounts. The result is cached in _selectedTypes.
        /// Add Progress and Add Adjustment depend only on whether the invoice is editable, and
        /// every other item on its own model flag.
        /// </summary>
        protected override void SetMenuItemsEnabledState()
        {
            _grid.UpdateData();

            _selectedTypes = Model.InitializeAllowedActions();

            var isEditableInvoice = Model.Invoice.IsEditableInvoice;
            _toolStripMenuItemAddProgressEntry.Enabled = isEditableInvoice;
            MenuItemAddAdjustmentEntry.Enabled = isEditableInvoice;

            _toolStripMenuItemSmartBillSelected.Enabled = Model.AllowSmartBill;
            _toolStripMenuItemStandardBillSelected.Enabled = Model.AllowStandardBill;
            _toolStripMenuItemUnbillSelected.Enabled = Model.AllowUnbillSelected;

            _toolStripMenuItemEditEntry.Enabled = Model.AllowEditEntry;
            _toolStripMenuItemDeleteAdjustmentEntry.Enabled = Model.AllowDeleteAdjustment;
            MenuItemAllocateAdjustmentToDifferentStaff.Enabled = Model.AllowAllocateAdjustmentToDifferentStaff;
        }

        /// <summary>
        /// Keys of the selected sheet entries, taken from summaries that are checked or partly
        /// checked. Example: summary A is checked and holds entries 11 (selected) and 12 (not
        /// selected); summary B is unchecked and holds entry 13 (selected). The result is [11],
        /// because B's summary filter removes 13.
        /// </summary>
        protected override List<int> SheetEntryKeysToAdjust
        {
            get
            {
                var result = Model.SummarizedSheets
                                  .Where(summary => summary.Selected != CheckState.Unchecked)
                                  .SelectMany(
                                      summary => summary.Sheets,
                                      (summary, sheetEntry) => new {summary, sheetEntry})
                                  .Where(a => a.sheetEntry.Selected)
                                  .Select(a => a.sheetEntry.SheetEntry.SheetEntryKEY)
                                  .ToList();

                return result;
            }
        }

        /// <summary>
        /// The grid is initialized before the summarize-by setting is applied to it.
        /// </summary>
        protected override void GridInitializeLayout()
        {
            InitializeGrid();
            UpdateSummarizeBy();
        }

        #endregion

        /// <summary>
        /// Items appear in this order, with separators grouping add and edit, bill and unbill, and
        /// staff allocation apart from printing. ResumeLayout(false) skips an immediate layout pass
        /// for the menu.
        /// </summary>
        private void InitializeGridContextMenu()
        {
            _gridMenu.SuspendLayout();
            try
            {
                _gridMenu.Items.AddRange(new ToolStripItem[]
                                             {
                                                 _toolStripSeparator1,
                                                 MenuItemAddAdjustmentEntry,
                                                 _toolStripMenuItemAddProgressEntry,
                                                 _toolStripMenuItemEditEntry,
                                                 _toolStripMenuItemDeleteAdjustmentEntry,
                                                 _toolStripSeparator2,
                                                 _toolStripMenuItemSmartBillSelected,
                                                 _toolStripMenuItemStandardBillSelected,
                                                 _toolStripMenuItemUnbillSelected,
                                                 _toolStripSeparator3,
                                                 MenuItemAllocateAdjustmentToDifferentStaff,
                                                 _toolStripSeparator4,
                                                 _toolStripMenuItemPrintGrid
                                             });
            }
            finally
            {
                _gridMenu.ResumeLayout(false);
            }
        }



        /// <summary>
        /// ReadOnly is bound to NotHaveEditableBillingDecisions and TabStop to
        /// HaveEditableBillingDecisions. So when no decision is editable, both totals become
        /// read-only and are skipped by Tab. Formatting is enabled on every binding. The carryover
        /// binding writes back only on validation, although its box is read-only.
        /// </summary>
        private void AddDataBindings()
        {
            _totalAdjustedSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("Text", _modelBindingSource,
                                   "TotalAdjusted", true));
            _totalAdjustedSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("ReadOnly", _modelBindingSource,
                                   "NotHaveEditableBillingDecisions", true));
            _totalAdjustedSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("TabStop", _modelBindingSource,
                                                              "HaveEditableBillingDecisions", true));
            _totalBilledSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("Text", _modelBindingSource,
                                   "TotalBilled", true));
            _totalBilledSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("ReadOnly", _modelBindingSource,
                                   "NotHaveEditableBillingDecisions", true));
            _totalBilledSmartCalculatorDropDown.DataBindings.Add(
             new System.Windows.Forms.Binding("TabStop", _modelBindingSource,
                                                              "HaveEditableBillingDecisions", true));
            _totalCarryover.DataBindings.Add(
             new System.Windows.Forms.Binding("Text", _modelBindingSource, "TotalCarryover",
                                   true,
                                   DataSourceUpdateMode.OnValidation));
        }

        /// <summary>
        /// Casts the workspace registered as "detailWorkspace" to TabWorkspace; this throws if that
        /// workspace is missing or of another type.
        /// </summary>
        private void ActivateView()
        {
            //activate this view so the error provider will show the error
            ((TabWorkspace) WorkItem.Workspaces["detailWorkspace"]).Activate(this);
        }

        /// <summary>
        /// The data is reloaded only when the progress dialog returns true. A null sheets argument
        /// comes from Add Progress Entry, and a list comes from Edit Entry.
        /// </summary>
        private void ShowProgressDialogForSheet(IEnumerable<SheetEntryModel> sheets)
        {
            //show the progress bill dialog
            if (ShowProgressDialog(sheets))
            {
                //reload the data
                ReloadData();
            }
        }

        /// <summary>
        /// Same pattern as the progress dialog: a null argument for a new adjustment, the selected
        /// sheets when editing, and a reload only on a true result.
        /// </summary>
        private void ShowAdjustmentEntryDialogForSheet(IEnumerable<SheetEntryModel> sheets)
        {
            //show the adjustment entry dialog
            if (ShowAddAdjustmentEntryDialog(sheets))
            {
                //reload the data
                ReloadData();
            }
        }

        /// <summary>
        /// Validates a grid cell as editing ends; setting e.Cancel keeps the cell in edit mode with
        /// a message. Only the Adjustment and BillAmount columns are checked. Rows whose ListObject
        /// is not a DetailBillingSheetEntryBase are checked as non-progress entries. Rows whose
        /// data row is detached are not checked at all. A FormatException from reading or comparing
        /// amounts cancels the edit with the invalid amount prompt.
        /// </summary>
        private void Grid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            try
            {
                UltraGridCell activeCell = _grid.ActiveCell;
                UltraGridRow activeRow = _grid.ActiveRow;

                // With no active cell or row there is nothing to validate.
                if (activeCell == null || activeRow == null) return;

                // The open amount is read before the cancel check; it is null when the cell value
                // is not a decimal.
                var remaining = activeRow.Cells["LiveOpenAmount"].Value as decimal?;

                // When the user abandons the edit, the old value returns, so no validation is
                // needed.
                if (e.CancellingEditOperation) return;

                var sheetEntry = activeRow.ListObject as DetailBillingSheetEntryBase;
                var progressBill = false;
                if (sheetEntry != null)
                {
                    // A detached data row is no longer part of the table, so its edit is let
                    // through unchecked.
                    if (sheetEntry.SheetEntry.DataSourceRow.RowState == DataRowState.Detached) return;
                    progressBill = sheetEntry.SheetEntry.IsProgressBill;
                }
                // Progress bill entries skip adjustment validation. For other entries,
                // BillingFormat checks the bill amount, adjustment and open amount texts in the
                // current data service language, and any non-empty message rejects the edit.
                if (activeCell.Column.Key == "Adjustment")
                {
                    if (!progressBill)
                    {
                        string errorMessage =
                         BillingFormat.ValidateAdjustedAmount(activeRow.Cells["BillAmount"].Text,
                           activeRow.Cells["Adjustment"].Text,
                           activeRow.Cells["LiveOpenAmount"].Text,
                           PracticeSchema.ServiceManager.CurrentDataService.LanguageProvider.Language);

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            e.Cancel = true;
                            MessageBox.Show(this,
                                errorMessage,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                else if (activeCell.Column.Key == "BillAmount")
                {
                    // A bill amount is rejected only when four conditions hold together: the open
                    // amount is a negative decimal, the model has standard billing decisions, the
                    // entry is a progress bill, and BillingFormat.IsGreater reports the typed text
                    // as greater than the open amount.
                    if (remaining != null && remaining < 0 && Model.HaveStandardBillingDecisions)
                    {
                        if (progressBill && activeCell.Text != null &&
                         BillingFormat.IsGreater(activeCell.Text, activeRow.Cells["LiveOpenAmount"].Text))
                        {
                            e.Cancel = true;
                            MessageBox.Show(this,
                                BillingStrings.TimeExpenseView_BillAmountNotGreaterThanWipPrompt,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show(this,
                                BillingStrings.DetailBilling_InvalidAmountPrompt,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The grid's own data error event is turned off; amount problems are reported only by
        /// Grid_BeforeExitEditMode.
        /// </summary>
        private void Grid_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            //Exception is thrown when a negative ammount is entered
            //We perfom all the money format validation in grid before exit edit handler
            //so we can ignore this error
            e.RaiseErrorEvent = false;
        }

        /// <summary>
        /// Edits the selected entries according to the cached _selectedTypes, which is None until
        /// SetMenuItemsEnabledState runs. New progress and adjustment entries reopen their dialogs.
        /// Standard entries go to the time and expense editor: several at once through the
        /// presenter, or a single one by linking to its screen. Any other kind only shows a message
        /// explaining why it cannot be edited.
        /// </summary>
        private void EditEntryMenuItem_Click(object sender, EventArgs e)
        {
            if (_selectedTypes == InvoiceModelForTETab.SelectedType.None) return;
            // Same selection rule as SheetEntryKeysToAdjust, but it keeps the sheet entry models
            // instead of their keys.
            var sheets = Model.SummarizedSheets
                              .Where(summary => summary.Selected != CheckState.Unchecked)
                              .SelectMany(
                                  summary => summary.Sheets,
                                  (summary, sheetEntry) => new {summary, sheetEntry})
                              .Where(a => a.sheetEntry.Selected)
                              .Select(a => a.sheetEntry.SheetEntry)
                              .ToList();
            if (sheets.Count == 0) return;

            switch (_selectedTypes)
            {
                case InvoiceModelForTETab.SelectedType.NewProgress:
                    ShowProgressDialogForSheet(sheets);
                    break;
                case InvoiceModelForTETab.SelectedType.Adjustment:
                    ShowAdjustmentEntryDialogForSheet(sheets);
                    break;
                case InvoiceModelForTETab.SelectedType.Standard:
                    // With several standard entries, a dirty invoice must be saved first. Editing
                    // continues only when the invoice is clean, or when DetailBillingScreen.Saving
                    // returns true.
                    if (sheets.Count > 1)
                    {
                        var sheetEntryKeys = sheets.Select(sheetEntry => sheetEntry.SheetEntryKEY).ToArray();
                        var myDetailBillingWorkItem = (DetailBillingWorkItem) WorkItem;
                        var isDirty = Invoice.IsDirty;

                        if (!isDirty || DetailBillingScreen.Saving(this, myDetailBillingWorkItem))
                        {
                            var shouldClearInvoice =
                             TimeAndExpenseBasePresenter.EditSelectedTimeAndExpenseEntries(FindForm(),
                                                                    sheetEntryKeys, true);
                            // The invoice is cleared and the list reloaded when the presenter asks
                            // for it, or when the invoice was dirty before and is clean now
                            // because it was saved.
                            if (shouldClearInvoice || (isDirty && !Invoice.IsDirty))
                            {
                                myDetailBillingWorkItem.ClearInvoice();
                                myDetailBillingWorkItem.ReloadInvoices();
                            }
                        }
                    }
                    else
                    {
                        var sheetEntry = sheets[0];
                        // Keys below 1 are not looked up; the method returns without opening an
                        // editor.
                        if (sheetEntry.SheetEntryKEY < 1) return;

                        // An entry already partly billed elsewhere has an open amount different
                        // from its full amount. Example: amount 200 with 150 still open. Such an
                        // entry is not opened; a prompt is shown instead.
                        if (sheetEntry.Amount != sheetEntry.LiveOpenAmount)
                        {
                            MessageBox.Show(this,
                                            BillingStrings.DetailBilling_PriorPartiallyBilledPrompt,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture));
                            return;
                        }

                        // The nested initializer has no new, so it sets the key and staff on the
                        // TimeExpenseControlLinkInfo that already exists inside the link info
                        // object.
                        var timeExpenseEntryLinkInfo = new TimeExpenseEntryLinkInfo
                                                       {
                                                           TimeExpenseControlLinkInfo
                                                                        =
                                                                        {
                                                                            SheetEntryKey
                                                                                        =
                                                                                        sheetEntry.
                                                                                        SheetEntryKEY,
                                                                            StaffKey
                                                                                        =
                                                                                        sheetEntry.
                                                                                        Staff.
                                                                                        StaffKEY
                                                                        }
                                                       };
                        // The date is copied only when present; otherwise the link info keeps its
                        // own value.
                        if (sheetEntry.SheetDate != null)
                        {
                            timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.
                             SheetDate = sheetEntry.SheetDate.Value;
                        }

                        // The outer tab index is 0. Expense entries switch the inner tab to index
                        // 1, and other entries leave the inner index as it is.
                        timeExpenseEntryLinkInfo.TabSelectedIndex = 0;
                        if (sheetEntry.ActivityMethod == ActivityMethod.Expense)
                        {
                            timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.TabSelectedIndex = 1;
                        }
                        timeExpenseEntryLinkInfo.DoLink(ScreenContainerPanel.GetMyScreenContainer(this));
                    }
                    break;
                default:
                    // Treats SelectedType as flags. Any selection that includes OldProgress gets
                    // the outstanding progress bill message, even when combined with other kinds.
                    if ((_selectedTypes & InvoiceModelForTETab.SelectedType.OldProgress) ==
                     InvoiceModelForTETab.SelectedType.OldProgress)
                    {
                        MessageBox.Show(this,
                                        BillingStrings.
                                         DetailBilling_OutstandingProgressBillNotEditablePrompt,
                                        BrandManager.GetProductName(Formatter.CurrentUICulture));
                    }
                    else
                    {
                        MessageBox.Show(this,
                                        BillingStrings.DetailBilling_EditSelectEntriesNotAllowedPrompt,
                                        BrandManager.GetProductName(Formatter.CurrentUICulture));
                    }
                    break;
            }
        }

        private void UnbillSelectedMenuItem_Click(object sender, EventArgs e)
        {
            // Pending grid edits are committed before the selection is read.
            _grid.UpdateData();

            //For the expand all bug, keep track if active row is deselected.
            //Because the Invoice control will be expanded if a deselected row is selected
            //after the bill area is deselected.
            var activeRowDeselected = false;
            // Before bill amounts are cleared, this checks whether the active row loses a standard
            // (non-adjustment) selection. For a summary row this means any selected entry that is
            // not a billing adjustment; for an entry row, a selected entry of type Standard. If
            // so, focus moves to the client box, and MoveToDefaultPosition runs at the end.
            if (_grid.ActiveRow != null)
            {
                var summary = _grid.ActiveRow.ListObject as DetailBillingSheetEntrySummary;
                if (summary != null)
                {
                    if (summary.Selected != CheckState.Unchecked)
                    {
                        if (summary.Sheets.Where(sheetEntry => sheetEntry.Selected &&
                                                               !sheetEntry.IsBillingAdjustment).Any())
                        {
                            activeRowDeselected = true;
                        }
                    }
                }
                else
                {
                    var sheetEntry = _grid.ActiveRow.ListObject as DetailBillingSheetEntry;
                    if (sheetEntry != null)
                    {
                        if (sheetEntry.Selected && sheetEntry.SheetEntryType == SheetEntryType.Standard)
                        {
                            activeRowDeselected = true;
                        }
                    }
                }
                if (activeRowDeselected)
                {
                    _clientCbx.Focus();
                }
            }

            //use a flag to see if we need to update the UI
            var needToUpdateUI = false;
            // Notifications are suspended for the whole batch of changes, and the finally block
            // always resumes them, even after an exception.
            Invoice.SuspendNotfication();
            try
            {
                var adjustment = new List<DetailBillingSheetEntry>();
                foreach (var detailBillingSheetEntrySummary in Model.SummarizedSheets)
                {
                    if (detailBillingSheetEntrySummary.Selected != CheckState.Unchecked)
                    {
                        foreach (var detailBillingSheetEntry in detailBillingSheetEntrySummary.Sheets)
                        {
                            if (detailBillingSheetEntry.Selected)
                            {
                                // Clearing BillAmount unbills the entry. Billing adjustments and
                                // new progress bills are also collected so their underlying rows
                                // can be deleted afterwards.
                                detailBillingSheetEntry.BillAmount = null;
                                if (detailBillingSheetEntry.IsBillingAdjustment ||
                                 detailBillingSheetEntry.IsNewProgressBill)
                                {
                                    adjustment.Add(detailBillingSheetEntry);
                                }
                                needToUpdateUI = true;
                            }
                        }
                        // Totals are recomputed for each summary that was checked or partly
                        // checked, even if none of its entries was selected.
                        detailBillingSheetEntrySummary.UpdateAmountTotals(false);
                    }
                }

                // The query is lazy. It runs in the loop below, after the adjustment rows have
                // been deleted, and Distinct updates each parent summary only once.
                var deleteAdjustmentParents =
                 adjustment.Select(sheetEntry => sheetEntry.Parent).Distinct();
                foreach (IBillingDecision detailBillingSheetEntry in adjustment)
                {
                    detailBillingSheetEntry.DeleteUnderlyingAdjustmentRow(Invoice);
                }
                foreach (var detailBillingSheetEntrySummary in deleteAdjustmentParents)
                {
                    detailBillingSheetEntrySummary.UpdateSelected();
                }
                // Cached invoice values are cleared so later reads are recomputed from the changed
                // entries.
                Invoice.CachedValues.Clear();
            }
            finally
            {
                Invoice.ResumeNotfication();
            }

            // Bindings are refreshed and the dirty state announced only when at least one entry
            // was actually unbilled.
            if (needToUpdateUI)
            {
                //update the UI
                _modelBindingSource.ResetBindings(false);
                Invoice.NotifyIsDirtyChanged();
            }

            //If the active row, which isn't currently being edited, is deselected move to default position.
            if (activeRowDeselected)
            {
                // Runs after the bindings are refreshed, so the default position reflects the
                // unbilled data.
                MoveToDefaultPosition();
            }
        }

        /// <summary>
        /// Deletes selected adjustment and new progress entries after a Yes/No confirmation. With
        /// nothing selected, no prompt appears. Each entry is removed through a
        /// ProgressAdjustmentEntryModel. Surcharge and taxes are recalculated once after all
        /// deletions, and then the data is reloaded.
        /// </summary>
        private void DeleteAdjustmentEntryMenuItem_Click(object sender, EventArgs e)
        {
            // This filter uses IsAdjustment, while the unbill and bill actions test
            // IsBillingAdjustment.
            var sheets = Model.SummarizedSheets
                              .Where(summary => summary.Selected != CheckState.Unchecked)
                              .SelectMany(
                                  summary => summary.Sheets,
                                  (summary, sheetEntry) => new {summary, sheetEntry})
                              .Where(a => a.sheetEntry.Selected && (a.sheetEntry.IsAdjustment || a.sheetEntry.IsNewProgressBill))
                              .Select(a => a.sheetEntry.SheetEntry)
                              .ToList();

            //make sure there are sheets to delete
            if (sheets.Count == 0) return;

            var result = MessageBox.Show(this,
                                         BillingStrings.ProgressAdjustmentEntryForm_DeletePrompt,
                                         BrandManager.GetProductName(Formatter.CurrentUICulture),
                                         MessageBoxButtons.YesNo);
            // Only an explicit No stops the deletion.
            if (result == DialogResult.No) return;

            foreach (var sheet in sheets)
            {
                var progressAdjustmentEntry = new ProgressAdjustmentEntryModel(sheet);
                progressAdjustmentEntry.DeleteFromInvoice(Invoice);
            }
            // Recalculated once for the whole batch, before the reload, so the reloaded view shows
            // the new surcharge and tax amounts.
            Invoice.CalculateSurchargeAndTaxes();

            //reload the data
            ReloadData();
        }

        private void AddProgressEntryMenuItem_Click(object sender, EventArgs e)
        {
            //show the progress entry dialog
            ShowProgressDialogForSheet(null);
        }

        private void SmartBillSelectedMenuItem_Click(object sender, EventArgs e)
        {
            //create decision list
            var billingDecisions = new List<IBillingDecision>();

            // The open amounts of the selected entries are summed, leaving out billing adjustments
            // and new progress bills. Example: open amounts 120 and 80 plus a new progress bill of
            // 50 give 200, and the form starts from that total. A selection of only excluded
            // entries gives 0.
            var carryOverTotal = default(decimal);

            // Commits grid edits first, so LiveOpenAmount and the selection reflect what is on
            // screen.
            _grid.UpdateData();

            var sheetsToBill = Model.SummarizedSheets
                              .Where(summary => summary.Selected != CheckState.Unchecked)
                              .SelectMany(
                                  summary => summary.Sheets,
                                  (summary, sheetEntry) => new { summary, sheetEntry })
                              .Where(a => a.sheetEntry.Selected && !a.sheetEntry.IsBillingAdjustment )
                              .Select(a => a.sheetEntry);

            foreach (var sheetToBill in sheetsToBill)
            {
                if (sheetToBill.IsNewProgressBill == false)
                {
                    billingDecisions.Add(sheetToBill);
                    carryOverTotal += sheetToBill.LiveOpenAmount;
                }
            }

            //show the form
            var smartBillForm = new SmartBillForm(carryOverTotal);
            // Nothing changes unless the form returns OK.
            var result = smartBillForm.ShowDialog(this);

            //check the if they clicked apply
            if (result == DialogResult.OK)
            {
                try
                {
                    // The delegate returns the same list on every call, so both distributions
                    // below cover the same decisions. The billed amount from the form is spread as
                    // a total. A non-zero carryover is then spread separately, with the invoice's
                    // ledger entry subtype and the extra true argument.
                    var invoiceAmountProcessor =
                      new InvoiceAmountProcessor(delegate
                                                 {
                                                     return billingDecisions;
                                                 })
                      {
                          MethodType = InvoiceMethodType.Total,
                          AmountType = InvoiceAmountType.Billed,
                          Amount = smartBillForm.Billed
                      };
                    invoiceAmountProcessor.DistributeAmount(Model);
                    if (smartBillForm.CarryOver != decimal.Zero)
                    {
                        invoiceAmountProcessor.AmountType = InvoiceAmountType.Carryover;
                        invoiceAmountProcessor.Amount = smartBillForm.CarryOver;
                        invoiceAmountProcessor.LedgerEntrySubtype = this.Model.Invoice.LedgerEntrySubtype;
                        invoiceAmountProcessor.DistributeAmount(Model, true);
                    }
                }
                catch (FormatException)
                {
                }
            }
        }

        /// <summary>
        /// Bills every selected entry that is not a billing adjustment; unlike smart bill, new
        /// progress bills are included. No dialog appears: the sum of their open amounts, rounded
        /// by BillingSelectionPresenter.ApplyRoundingMethod, is distributed as the billed total.
        /// Example: open amounts 120.40 and 79.60 give a total of 200.00 before rounding.
        /// </summary>
        private void StandardBillSelectedMenuItem_Click(object sender, EventArgs e)
        {
            var carryOverTotal = default(decimal);
            var billingDecisions = new List<IBillingDecision>();

            //update model with values
            _grid.UpdateData();

            var sheetsToBill = Model.SummarizedSheets
                              .Where(summary => summary.Selected != CheckState.Unchecked)
                              .SelectMany(
                                  summary => summary.Sheets,
                                  (summary, sheetEntry) => new { summary, sheetEntry })
                              .Where(a => a.sheetEntry.Selected && !a.sheetEntry.IsBillingAdjustment)
                              .Select(a => a.sheetEntry);

            // The decision list and the total are built in the same pass, so every amount in the
            // total belongs to an entry that receives part of it.
            foreach (var sheetToBill in sheetsToBill)
            {
                carryOverTotal += sheetToBill.LiveOpenAmount;
                billingDecisions.Add(sheetToBill);
            }

            //set bill amount
            try
            {
                var invoiceAmountProcessor =
                  new InvoiceAmountProcessor(delegate
                                             {
                                                 return billingDecisions;
                                             })
                  {
                      MethodType = InvoiceMethodType.Total,
                      AmountType = InvoiceAmountType.Billed,
                      Amount = BillingSelectionPresenter.ApplyRoundingMethod(carryOverTotal)
                  };
                invoiceAmountProcessor.DistributeAmount(Model);
            }
            catch (FormatException)
            {
            }
        }

        /// <summary>
        /// Print preview of the grid through the PrintPreviewSafely extension.
        /// </summary>
        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely();
        }

        /// <summary>
        /// Releases the container, and with it the error provider, before the base view disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the menu items and the error provider, and configures the inherited grid. The
        /// grid allows no adding or deleting rows, sorts on several columns by header clicks, uses
        /// fixed row heights and right-aligned text, and alternates row colours. This is also where
        /// the edit validation and data error handlers and the click handlers of this view's menu
        /// items are attached. The BeginInit and EndInit calls around the binding sources, grid and
        /// error provider delay their initialization until all properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMenuItemEditEntry = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemUnbillSelected = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemSmartBillSelected = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemAddProgressEntry = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemDeleteAdjustmentEntry = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripMenuItemStandardBillSelected = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripMenuItemPrintGrid = new System.Windows.Forms.ToolStripMenuItem();
            this._invoiceErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._invoiceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._modelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.TextHAlignAsString = "Right";
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            appearance2.TextHAlignAsString = "Right";
            this._grid.DisplayLayout.Override.RowAppearance = appearance2;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this._grid.Size = new System.Drawing.Size(537, 221);
            this._grid.BeforeExitEditMode += new BeforeExitEditModeEventHandler(this.Grid_BeforeExitEditMode);
            this._grid.CellDataError += new CellDataErrorEventHandler(this.Grid_CellDataError);
            // 
            // _detailPanel
            // 
            this._detailPanel.Size = new System.Drawing.Size(526, 94);
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.Size = new System.Drawing.Size(538, 381);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            this._toolStripSeparator1.Size = new System.Drawing.Size(160, 6);
            // 
            // _toolStripMenuItemEditEntry
            // 
            this._toolStripMenuItemEditEntry.Name = "_toolStripMenuItemEditEntry";
            this._toolStripMenuItemEditEntry.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemEditEntry.Click += new System.EventHandler(this.EditEntryMenuItem_Click);
            // 
            // _toolStripMenuItemUnbillSelected
            // 
            this._toolStripMenuItemUnbillSelected.Name = "_toolStripMenuItemUnbillSelected";
            this._toolStripMenuItemUnbillSelected.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemUnbillSelected.Click += new System.EventHandler(this.UnbillSelectedMenuItem_Click);
            // 
            // _toolStripMenuItemSmartBillSelected
            // 
            this._toolStripMenuItemSmartBillSelected.Name = "_toolStripMenuItemSmartBillSelected";
            this._toolStripMenuItemSmartBillSelected.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemSmartBillSelected.Click += new System.EventHandler(this.SmartBillSelectedMenuItem_Click);
            // 
            // _toolStripMenuItemAddProgressEntry
            // 
            this._toolStripMenuItemAddProgressEntry.Name = "_toolStripMenuItemAddProgressEntry";
            this._toolStripMenuItemAddProgressEntry.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemAddProgressEntry.Click += new System.EventHandler(this.AddProgressEntryMenuItem_Click);
            // 
            // _toolStripMenuItemDeleteAdjustmentEntry
            // 
            this._toolStripMenuItemDeleteAdjustmentEntry.Name = "_toolStripMenuItemDeleteAdjustmentEntry";
            this._toolStripMenuItemDeleteAdjustmentEntry.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemDeleteAdjustmentEntry.Click += new System.EventHandler(this.DeleteAdjustmentEntryMenuItem_Click);
            // 
            // _toolStripMenuItemStandardBillSelected
            // 
            this._toolStripMenuItemStandardBillSelected.Name = "_toolStripMenuItemStandardBillSelected";
            this._toolStripMenuItemStandardBillSelected.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemStandardBillSelected.Click += new System.EventHandler(this.StandardBillSelectedMenuItem_Click);
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            this._toolStripSeparator2.Size = new System.Drawing.Size(160, 6);
            // 
            // _toolStripSeparator3
            // 
            this._toolStripSeparator3.Name = "_toolStripSeparator3";
            this._toolStripSeparator3.Size = new System.Drawing.Size(160, 6);
            // 
            // _toolStripSeparator4
            // 
            this._toolStripSeparator4.Name = "_toolStripSeparator4";
            this._toolStripSeparator4.Size = new System.Drawing.Size(160, 6);
            // 
            // _toolStripMenuItemPrintGrid
            // 
            this._toolStripMenuItemPrintGrid.Name = "_toolStripMenuItemPrintGrid";
            this._toolStripMenuItemPrintGrid.Size = new System.Drawing.Size(163, 22);
            this._toolStripMenuItemPrintGrid.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _invoiceErrorProvider
            // 
            this._invoiceErrorProvider.ContainerControl = this;
            // 
            // TimeExpenseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "TimeExpenseView";
            this.Size = new System.Drawing.Size(538, 381);
            this.Controls.SetChildIndex(this.smartPanelControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this._invoiceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._modelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
