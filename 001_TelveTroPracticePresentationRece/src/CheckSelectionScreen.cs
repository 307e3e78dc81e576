namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Common;
    using Common.Controls;
    using Common.Controls.Grid;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;

    using Practice.Controls.Grid;
    using Core.Facade;

    using PracticeSchema;
    using PracticeSchema.Enumerations;

    using Resources;

    /// <summary>
    /// A screen used to select the receipt to which an NSF entry applies
    /// </summary>
    public class CheckSelectionScreen : ApplicationScreenBase
    {
        /// <summary>
        /// The reference to the form that is displaying this screen
        /// </summary>
        private Form _parentForm;

        /// <summary>
        /// The originating data row to copy
        /// </summary>
        private DataRow _EntryToApply;

        /// <summary>
        /// The type of the entry to apply.
        /// </summary>
        private LedgerEntryType _EntryToApplyType;

        /// <summary>
        /// Indicator to allow row selection; used during BeforeSelectChanged event.
        /// </summary>
        private bool _allowRowSelect;

        /// <summary>
        /// Indicates that the grid data source should not be persisted to the grid settings.
        /// </summary>
        private bool _settingGridDataSource;

        private bool _addingSortedColumns;

        private Hashtable _cachedColumnSortOrder;

        /// <summary>
        /// Indicates if the dialog result has been set on the parent window.
        /// </summary>
        private bool _dialogResultSet;

        private CaptionHeaderLabel _entryInformationHeaderLabel;

        private CaptionLabel _clientLabel;

        private CaptionLabel _typeLabel;

        private CaptionLabel _amountLabel;

        private Button _okButton;

        private Button _cancelButton;

        private Infragistics.Win.UltraWinEditors.UltraTextEditor _clientUltraTextEditor;

        private Infragistics.Win.UltraWinEditors.UltraTextEditor _typeUltraTextEditor;

        private Common.Controls.SmartControls.SmartCalculatorDropDown _amountSmartCalculatorDropDown;

        private CommonAccessGrid _applicationsPracticeAccessGrid;

        /// <summary>
        /// The reference to a new receipt entry facade to edit
        /// </summary>
        private readonly ReceiptEntryFacade _receiptEntryFacade;

        private TableLayoutPanel tableLayoutPanel1;

        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// The reference to the initial (or unedited version) of the receipt entry facade
        /// </summary>
        private readonly ReceiptEntryFacade _originalReceiptEntryFacade;

        /// <summary>
        /// The entry receipt id for an associated NSF or -1 if there isn't one.
        /// </summary>
        private int _nsfReceipt = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckSelectionScreen"/> class.
        /// </summary>
        public CheckSelectionScreen()
        {
            this.InitializeComponent();
            this._receiptEntryFacade = new ReceiptEntryFacade();
            this._receiptEntryFacade.DataSetName = "ReceiptEntry";

            this._originalReceiptEntryFacade = new ReceiptEntryFacade();
            this._originalReceiptEntryFacade.DataSetName = "ReceiptEntry";
        }

        /// <summary>
        ///     When implemented in a derived class, perform
        ///     translation functionality for the application fragments
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            this._cancelButton.Text = Strings.Cancel;
            this._okButton.Text = Strings.OK;

            this._amountLabel.Text = Strings.AppliedAmountsForm_Amount;

            this._typeLabel.Text = Formatter.CurrentUICulture.GetCaption("Ledger_Entry","ledger_entry_type_KEY");
            this._clientLabel.Text = Formatter.CurrentUICulture.GetCaption("Ledger_Entry","client_KEY");

            this._entryInformationHeaderLabel.Text = Strings.AppliedAmountsForm_EntryInformation;

            // Translate the grid column headers
            foreach(UltraGridColumn m in from UltraGridBand band in this._applicationsPracticeAccessGrid.DisplayLayout.Bands from UltraGridColumn col in band.Columns select col)
            {
                m.Header.Caption = GetGridColumnCaption(m.Key);
            }

            // Allow the screen to be resized based on column widths.
            this.MinimumSize = new Size(this.tableLayoutPanel1.PreferredSize.Width, this.MinimumSize.Height);
        }

        /// <summary>
        /// Assigns the originating (original) entry.
        /// </summary>
        /// <value>The originating (original) entry.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRow OriginatingEntry
        {
            get
            {
                return this._EntryToApply;
            }

            set
            {
                // The ledger entry key is read before the facade is reinitialized and is used both
                // to load applications and to find the entry again.
                var moveClientKey = value["ledger_entry_KEY"];

                this._originalReceiptEntryFacade.Initialize();
                this._originalReceiptEntryFacade.LoadLedgerEntries((int)value["client_KEY"]);
                this._originalReceiptEntryFacade.LoadLedgerEntryApplications((int)moveClientKey);
                // Rows.Find looks up by primary key; when the entry is not among the client's
                // loaded entries, the row passed in is used, and it then has no child applications
                // to scan.
                this._EntryToApply = this._originalReceiptEntryFacade.LedgerEntryTable.Rows.Find(moveClientKey)
                    ?? value;

                this._EntryToApplyType = (LedgerEntryType)this._EntryToApply["ledger_entry_type_KEY"];
                
                // for the selection grid, we only need the credits
                var applications = this._EntryToApply.GetChildRows(
                    "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY");
                // The first application whose target is a Receipt or NsfResolved entry sets
                // _nsfReceipt; later matches are ignored. With no match it stays -1, meaning no
                // linked receipt.
                if (applications.Length > 0)
                {
                    // look for a receipt with either an NSF or an Unapply NSF
                    foreach (var application in applications)
                    {
                        var debit = application.GetParentRow(
                                                "FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY");

                        var debitType = (LedgerEntryType)debit["ledger_entry_type_KEY"];

                        // find an NSF-related receipt
                        if (debitType == LedgerEntryType.Receipt
                            || debitType == LedgerEntryType.NsfResolved)
                        {
                            this._nsfReceipt = (int)debit["ledger_entry_KEY"];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        private Form GetParentForm
        {
            get
            {
                // The form is looked up once and cached; the screen must be hosted on a form
                // before this is used, otherwise an exception is thrown.
                if (this._parentForm == null)
                {
                    // Locate the form
                    this._parentForm = this.FindForm();

                    // If the form is null, throw an exception
                    if (this._parentForm == null)
                    {
                        throw new InvalidOperationException();
                    }
                }

                return this._parentForm;
            }
        }

        /// <summary>
        /// Parents the form closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        public void ParentFormClosing(object sender, CancelEventArgs e)
        {
            // Only do the form closing event if the prior event's action was not canceled
            if (e.Cancel)
            {
                return;
            }

            // When pressing the top right-corner close button on the form, or pressing alt+F4 key combination (not from ok or cancel)
            // prompt to check for unsaved data
            if (!this._dialogResultSet)
            {
                var result = DialogResult.No;

                // Only ask if the data has changed
                if (this._applicationsPracticeAccessGrid.Rows.Any(row => row.DataChanged))
                {
                    result = MessageBox.Show(this,
                                             Strings.CheckSelectionScreen_SaveChanges,
                                             BrandManager.GetProductName(Formatter.CurrentUICulture),
                                             MessageBoxButtons.YesNoCancel,
                                             MessageBoxIcon.Question);
                }
                
                switch (result)
                {
                    // User wants to apply changes; apply changes and close the form, supplying DialogResult.OK value
                    case DialogResult.Yes:
                        // end any edits in-progress
                        this._applicationsPracticeAccessGrid.PerformAction(UltraGridAction.ExitEditMode);

                        // verify that the NSFs can be applied
                        if (this.ApplyNsf())
                        {
                            this._dialogResultSet = true;
                            this.GetParentForm.DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            this._applicationsPracticeAccessGrid.PerformAction(UltraGridAction.UndoRow);
                            e.Cancel = true;
                        }

                        break;

                    // User does not want to apply changes; close the form, supplying DialogResult.Cancel value
                    case DialogResult.No:
                        // Undo reverts any changes made to the original facade while the screen
                        // was open.
                        this._originalReceiptEntryFacade.Undo();
                        this._dialogResultSet = true;
                        this.GetParentForm.DialogResult = DialogResult.Cancel;
                        break;

                    // Choosing Cancel in the prompt keeps the form open.
                    default:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.HelpRequested" /> event.
        /// </summary>
        /// <param name="hevent">A <see cref="HelpEventArgs" /> that contains the event data.</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ZenlelixHelp.Default.RequestHelp();
            hevent.Handled = true;
        }

        /// <summary>
        /// Called when the screen loads.
        /// </summary>
        /// <param name="e"><c>EventArgs</c> object containing information related to this event..</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            {
                // Load the information
                this._clientUltraTextEditor.Text = (string)this._EntryToApply["client__description"];
                this._typeUltraTextEditor.Text = Practice.Controls.EnumCache.GetTranslatedEnumDescription(this._EntryToApply.Field<LedgerEntryType>("ledger_entry_type_KEY"));
                this._amountSmartCalculatorDropDown.Value = this._EntryToApply.Field<decimal>("amount");

                // Load the original receipt
                this._receiptEntryFacade.Initialize();
                // The grid binds to a copy merged from the original facade; the apply and undo
                // calls always go to the original facade, not this copy.
                this._receiptEntryFacade.Merge(this._originalReceiptEntryFacade);

                this._applicationsPracticeAccessGrid.DataMember = "Ledger_Entry";
                // While the data source is assigned, GridSettingsSaving is cancelled so the
                // binding does not overwrite saved grid settings.
                this._settingGridDataSource = true;
                this._applicationsPracticeAccessGrid.DataSource = this._receiptEntryFacade;
                this._settingGridDataSource = false;
                // Commit the changes here, so that we can identify new rows when APPLYING the changes
                this._receiptEntryFacade.AcceptChanges();
                this._applicationsPracticeAccessGrid.UpdateData();
            }
        }

        /// <summary>
        /// Applies the NSF adjustment and receipt unapply, if necessary.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the apply was successful; otherwise, <see langword="false" />.
        /// </returns>
        private bool ApplyNsf()
        {
            var selectedRows = this._applicationsPracticeAccessGrid.Selected.Rows;

            // Validate the selection.
            if (selectedRows.Count > 1)
            {
                MessageBox.Show(
                    this.GetParentForm,
                    Strings.CheckSelectionScreen_SelectOneReceipt,
                    BrandManager.GetProductName(Formatter.CurrentUICulture));

                return false;
            }

            if (selectedRows.Count == 0)
            {
                // Unselecting a receipt.
                if (this._nsfReceipt > 0)
                {
                    return this._originalReceiptEntryFacade.UnapplyNsf(this._EntryToApply);
                }

                return true;
            }

            var selectedRow = (DataRowView)selectedRows[0].ListObject;

            // If this is a different receipt, unapply the old one and apply the new one.
            if ((int)selectedRow["ledger_entry_KEY"] != this._nsfReceipt)
            {
                var applied = this._originalReceiptEntryFacade.UnapplyNsf(this._EntryToApply);

                if (!applied)
                {
                    return false;
                }

                return this._originalReceiptEntryFacade.ApplyNsf(this._EntryToApply, selectedRow.Row);
            }

            return true;
        }

        /// <summary>
        /// Handle the selecting/unselecting of a row
        /// Used by the MouseUp event so that it occurs AFTER the checkbox/row is checked/unchecked
        /// </summary>
        /// <param name="row">the row being selected/unselected</param>
        /// <param name="selected">indicates whether the row is selected or not</param>
        private void SelectedRowHandler(UltraGridRow row, bool selected)
        {
            // The flag is raised only around this assignment so that
            // Applications_BeforeSelectChange lets this one selection through and cancels all
            // others.
            this._allowRowSelect = true;
            row.Selected = selected;
            this._allowRowSelect = false;
        }

        /// <param name="row">the row being selected/unselected</param>
        /// <param name="selected">indicates whether the row is selected or not</param>
        private delegate void SelectedRowDelegate(UltraGridRow row, bool selected);

        /// <summary>
        /// Select row and uncheck all others; Events triggered in the window's event queue
        /// </summary>
        /// <param name="row">the row being selected/unselected</param>
        /// <param name="selected">indicates whether the row is selected or not</param>
        private void SelectedRow(UltraGridRow row, bool selected)
        {
            var d = new SelectedRowDelegate(SelectedRowHandler);
            // BeginInvoke queues the handler on the window's message queue, so the selection
            // change happens after the grid has finished processing the current mouse or row
            // event.
            this.BeginInvoke(d, row, selected);
        }

        /// <summary>
        /// Gets the caption for the grid column.
        /// </summary>
        /// <param name="columnKey">The grid column key.</param>
        /// <returns>The caption, or the column key itself for unexpected keys</returns>
        /// <exception cref="ArgumentNullException">When <paramref name="columnKey"/> is <see langword="null" />.</exception>
        private static string GetGridColumnCaption(string columnKey)
        {
            if (columnKey == null)
            {
                throw new ArgumentNullException(nameof(columnKey));
            }

            switch (columnKey)
            {
                case "reference":
                    return Formatter.CurrentUICulture.GetCaption("Ledger_Entry", "reference");

                case "ledger_entry_type_KEY":
                    return Formatter.CurrentUICulture.GetCaption("Ledger_Entry", "ledger_entry_type_KEY");

                case "entry_date":
                    return Formatter.CurrentUICulture.GetCaption("Ledger_Entry", "entry_date");

                case "amount":
                    return ReceiptEntryStrings.ReceiptEntryGrid_OriginalAmountColumnText;

                default:
                    return columnKey;
            }
        }

        /// <summary>
        /// This event occurs prior to the layout for the grid being initialized
        /// This serves as a good place to set initial layout options for the grid
        /// Handles the InitializeLayout event of the Applications control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
        private void Applications_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Settings are cleared during layout so column setup below is not overwritten; they
            // are restored at the end with the NSF-specific settings key.
            this._applicationsPracticeAccessGrid.GridSettings = null;

            _addingSortedColumns = false;
            var entryBand = e.Layout.Bands["Ledger_Entry"];

            var GridSettings = "ReceiptAdjustmentApplicationGrid";

            entryBand.Override.CellClickAction = CellClickAction.RowSelect;
            entryBand.Override.SelectTypeRow = SelectType.Single;

            // The resulting settings key is "ReceiptAdjustmentApplicationGrid.NSF".
            GridSettings += ".NSF";

            // Format each column in the fragment grid
            foreach (UltraGridColumn column in entryBand.Columns)
            {
                var caption = GetGridColumnCaption(column.Key);

                if (!string.IsNullOrEmpty(caption))
                {
                    column.Header.Caption = caption;
                }

                switch (column.Key)
                {
                    case "reference":
                        column.CellActivation = Activation.ActivateOnly;
                        column.TabStop = false;
                        column.Header.VisiblePosition = 10;
                        break;

                    case "ledger_entry_type_KEY":
                        CommonDropDownList dlgList = new CommonDropDownList();
                        dlgList.DataFilter = new DataFilters.LedgerEntryTypeDataFilter();

                        dlgList.Visible = false;

                        Common.Controls.SmartControls.Combo.DropDownListManagerBase.Instance.Configure(dlgList, "Ledger_Entry_Type");

                        // The drop-down list must be on the form to serve as the column's editor;
                        // it stays hidden.
                        this.GetParentForm.Controls.Add(dlgList);

                        column.CellActivation = Activation.ActivateOnly;
                        column.EditorComponent = dlgList;
                        column.TabStop = false;
                        column.Header.VisiblePosition = 0;
                        break;

                    case "entry_date":
                        column.CellActivation = Activation.ActivateOnly;
                        column.TabStop = false;
                        column.Header.VisiblePosition = 20;
                        break;

                    case "amount":
                        var amountCalculator = GridEffects.SetColumnCalculator(column, ImpliedDecimalType.ReceiptEntry);
                        amountCalculator.DataFilterWithFormatting = new AppliedAmountDataFilter();

                        column.CellActivation = Activation.ActivateOnly;
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        column.TabStop = false;
                        column.Header.VisiblePosition = 30;
                        break;

                    // Every column not listed above is hidden, including keys, posted_date and
                    // entry_number used elsewhere.
                    default:
                        column.Hidden = true;
                        break;
                }
            }

            // Only auto sort on entry date initially
            entryBand.SortedColumns.Add("entry_date", false);

            entryBand.Layout.Grid.AfterSortChange += this.Grid_AfterSortChange;
            entryBand.Layout.Grid.BeforeSortChange += this.Grid_BeforeSortChange;


            // Set the lookup names on the columns
            var ledgerEntryApplications = this._originalReceiptEntryFacade.Tables["Ledger_Entry_Application"];
            
            var currentCulture = Formatter.CurrentUICulture;
            currentCulture.SetCaptions(ledgerEntryApplications, LedgerEntryApplicationEntity.Instance);

            ledgerEntryApplications.Columns[LedgerEntryApplicationEntity.LedgerEntryApplicationKey].Caption =
                currentCulture.GetCaption(
                    "Ledger_Entry_Application",
                    LedgerEntryApplicationEntity.LedgerEntryApplicationKey);
            ledgerEntryApplications.Columns[LedgerEntryApplicationEntity.FromLedgerEntryKey].Caption =
                currentCulture.GetCaption(
                    "Ledger_Entry_Application",
                    LedgerEntryApplicationEntity.FromLedgerEntryKey);
            ledgerEntryApplications.Columns[LedgerEntryApplicationEntity.ToLedgerEntryKey].Caption =
                currentCulture.GetCaption(
                    "Ledger_Entry_Application",
                    LedgerEntryApplicationEntity.ToLedgerEntryKey);

            // Load the grid
            this._applicationsPracticeAccessGrid.GridSettings = new Common.Settings.Client.CommonGridSettings(GridSettings);

            // Cache the sort order for columns
            this._cachedColumnSortOrder = new Hashtable();
            this._cachedColumnSortOrder["HiddenType"] = SortIndicator.Descending;
            this._cachedColumnSortOrder["entry_number"] = SortIndicator.Ascending;

            // The secondary entry_number sort is added only if saved settings did not already sort
            // on it.
            if (!entryBand.SortedColumns.Contains(entryBand.Columns["entry_number"]))
            {
                this.ApplyOtherColumnSort(entryBand);
            }
        }

        /// <summary>
        /// Add sorting for other columns specified in this.CachedColumnSortOrder
        /// </summary>
        /// <param name="entryBand">the band to sort</param>
        private void ApplyOtherColumnSort(UltraGridBand entryBand)
        {
            // throw away recursive events
            if (this._addingSortedColumns)
            {
                return;
            }

            this._addingSortedColumns = true;

            // We auto sort on entry_number column here.
            entryBand.SortedColumns.Add("entry_number", (SortIndicator)this._cachedColumnSortOrder["entry_number"] == SortIndicator.Descending);

            this._addingSortedColumns = false;
        }

        private void Grid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            // Sort changes made by ApplyOtherColumnSort itself do not replace the cached order.
            if (this._addingSortedColumns)
            {
                return;
            }

            // save off the sort order so we can replicate it.
            this._cachedColumnSortOrder = new Hashtable();

            foreach (UltraGridColumn column in e.Band.SortedColumns)
            {
                this._cachedColumnSortOrder[column.Key] = column.SortIndicator;
            }
        }

        /// <summary>
        /// Grids after sort change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.BandEventArgs"/> instance containing the event data.</param>
        private void Grid_AfterSortChange(object sender, BandEventArgs e)
        {
            this.ApplyOtherColumnSort(e.Band);
        }

        /// <summary>
        /// This event occurs before a row is displayed and allows you to initialize the row
        /// Handles the InitializeRow event of the Applications control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeRowEventArgs"/> instance containing the event data.</param>
        private void Applications_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // We don't want to do anything during layout reset
            if (e.ReInitialize)
            {
                return;
            }

            // Always hide unposted receipts
            if (e.Row.Cells["posted_date"].Value == DBNull.Value)
            {
                e.Row.Hidden = true;
            }

            var type = (LedgerEntryType)e.Row.Cells["ledger_entry_type_KEY"].Value;

            // Only receipts can be selected for receipt moves
            if (type != LedgerEntryType.Receipt
                && type != LedgerEntryType.NsfResolved)
            {
                e.Row.Hidden = true;

                return;
            }

            var originalAmount = (decimal)this._EntryToApply["amount"];
            var receiptAmount = (decimal)e.Row.Cells["amount"].Value;

            // Hide receipts that do not offset the original entry's amount.
            if (originalAmount + receiptAmount != 0M)
            {
                e.Row.Hidden = true;
                return;
            }

            // Pre-select the receipt
            if ((int)e.Row.Cells["ledger_entry_KEY"].Value == this._nsfReceipt)
            {
                // Selection is deferred through BeginInvoke because BeforeSelectChange cancels any
                // selection made while _allowRowSelect is false, and InitializeRow runs during
                // data binding, before the row can be selected.
                this.SelectedRow(e.Row, true);
            }
        }

        /// <summary>
        /// Handle the MouseUp event to handle the checking/unchecking of rows
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void Applications_MouseUp(object sender, MouseEventArgs e)
        {
            // Rows can only be toggled by mouse for NSF entries; for any other entry type the grid
            // selection only comes from the pre-selection in InitializeRow.
            if (this._EntryToApplyType == LedgerEntryType.NonSufficientFunds)
            {
                var element = this._applicationsPracticeAccessGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

                // SHORTCIRCUIT: Clicking on an element that is above the grid columns 
                if (element == null || element.GetContext(typeof(Infragistics.Win.UltraWinGrid.ColumnHeader)) != null)
                {
                    return;
                }

                var row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;

                if (row != null)
                {
                    // Clicking a selected row clears it and clicking an unselected row selects it;
                    // the single-select row type keeps at most one receipt chosen.
                    this.SelectedRow(row, !row.Selected);
                }
            }
        }

        /// <summary>
        /// Handle a before select change event in the grid
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventArgs"/> instance containing the event data.</param>
        private void Applications_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
        {
            // Only additions are blocked; an empty NewSelections (clearing the selection) is
            // always allowed, so deselection never needs the flag.
            if (e.NewSelections.Rows.Count > 0 && !this._allowRowSelect)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the OKButton control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Ok_Click(object sender, EventArgs e)
        {
            // verify that the NSFs can be applied
            if (this.ApplyNsf())
            {
                this._dialogResultSet = true;
                this.GetParentForm.DialogResult = DialogResult.OK;
                return;
            }

            // The first error recorded on the original facade explains why the apply failed; the
            // form stays open.
            MessageBox.Show(
                this.FindForm(),
                DataSetTools.GetFirstError(this._originalReceiptEntryFacade),
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Cancel reverts the original facade the same way as answering No to the close prompt.
            this._originalReceiptEntryFacade.Undo();
            this._dialogResultSet = true;
            this.GetParentForm.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handles the GridSettingsSaving event of the Applications control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Common.Controls.Grid.GridSettingsSavingEventArgs"/> instance containing the event data.</param>
        private void Applications_GridSettingsSaving(object sender, GridSettingsSavingEventArgs e)
        {
            // Grid settings are saved only when the grid data source is not being assigned.
            e.Cancel = this._settingGridDataSource;
        }

        /// <summary>
        /// Creates and lays out the controls of the screen.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._amountSmartCalculatorDropDown = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._typeUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._clientUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._amountLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._typeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._clientLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._entryInformationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._applicationsPracticeAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._amountSmartCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._applicationsPracticeAccessGrid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _amountSmartCalculatorDropDown
            // 
            this._amountSmartCalculatorDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._amountSmartCalculatorDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._amountSmartCalculatorDropDown.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            this._amountSmartCalculatorDropDown.Location = new System.Drawing.Point(426, 31);
            this._amountSmartCalculatorDropDown.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._amountSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(100, 21);
            this._amountSmartCalculatorDropDown.Name = "_amountSmartCalculatorDropDown";
            this._amountSmartCalculatorDropDown.ReadOnly = true;
            this._amountSmartCalculatorDropDown.Size = new System.Drawing.Size(101, 21);
            this._amountSmartCalculatorDropDown.TabIndex = 4;
            this._amountSmartCalculatorDropDown.TabStop = false;
            // 
            // _typeUltraTextEditor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._typeUltraTextEditor, 2);
            this._typeUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._typeUltraTextEditor.Location = new System.Drawing.Point(85, 59);
            this._typeUltraTextEditor.MinimumSize = new System.Drawing.Size(222, 21);
            this._typeUltraTextEditor.Name = "_typeUltraTextEditor";
            this._typeUltraTextEditor.ReadOnly = true;
            this._typeUltraTextEditor.Size = new System.Drawing.Size(255, 21);
            this._typeUltraTextEditor.TabIndex = 6;
            this._typeUltraTextEditor.TabStop = false;
            // 
            // _clientUltraTextEditor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._clientUltraTextEditor, 2);
            this._clientUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientUltraTextEditor.Location = new System.Drawing.Point(85, 31);
            this._clientUltraTextEditor.MinimumSize = new System.Drawing.Size(222, 21);
            this._clientUltraTextEditor.Name = "_clientUltraTextEditor";
            this._clientUltraTextEditor.ReadOnly = true;
            this._clientUltraTextEditor.Size = new System.Drawing.Size(255, 21);
            this._clientUltraTextEditor.TabIndex = 2;
            this._clientUltraTextEditor.TabStop = false;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._cancelButton.AutoSize = true;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(140, 12);
            this._cancelButton.MinimumSize = new System.Drawing.Size(23, 0);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._okButton.AutoSize = true;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(59, 12);
            this._okButton.MinimumSize = new System.Drawing.Size(23, 0);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.Click += new System.EventHandler(this.Ok_Click);
            // 
            // _amountLabel
            // 
            this._amountLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._amountLabel.AutoSize = true;
            this._amountLabel.Location = new System.Drawing.Point(346, 28);
            this._amountLabel.Name = "_amountLabel";
            this._amountLabel.Size = new System.Drawing.Size(74, 28);
            this._amountLabel.TabIndex = 3;
            // 
            // _typeLabel
            // 
            this._typeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._typeLabel.AutoSize = true;
            this._typeLabel.Location = new System.Drawing.Point(15, 56);
            this._typeLabel.Name = "_typeLabel";
            this._typeLabel.Size = new System.Drawing.Size(59, 28);
            this._typeLabel.TabIndex = 5;
            // 
            // _clientLabel
            // 
            this._clientLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._clientLabel.AutoSize = true;
            this._clientLabel.Location = new System.Drawing.Point(15, 28);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new System.Drawing.Size(64, 28);
            this._clientLabel.TabIndex = 1;
            // 
            // _entryInformationHeaderLabel
            // 
            this._entryInformationHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel1.SetColumnSpan(this._entryInformationHeaderLabel, 5);
            this._entryInformationHeaderLabel.Location = new System.Drawing.Point(15, 6);
            this._entryInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._entryInformationHeaderLabel.Name = "_entryInformationHeaderLabel";
            this._entryInformationHeaderLabel.Size = new System.Drawing.Size(512, 16);
            this._entryInformationHeaderLabel.TabIndex = 0;
            // 
            // _applicationsPracticeAccessGrid
            // 
            this._applicationsPracticeAccessGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._applicationsPracticeAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._applicationsPracticeAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._applicationsPracticeAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._applicationsPracticeAccessGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._applicationsPracticeAccessGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._applicationsPracticeAccessGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._applicationsPracticeAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._applicationsPracticeAccessGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._applicationsPracticeAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._applicationsPracticeAccessGrid.Location = new System.Drawing.Point(0, 0);
            this._applicationsPracticeAccessGrid.Name = "_applicationsPracticeAccessGrid";
            this._applicationsPracticeAccessGrid.ReadOnlyTemplateOnBottom = true;
            this._applicationsPracticeAccessGrid.Size = new System.Drawing.Size(541, 285);
            this._applicationsPracticeAccessGrid.TabIndex = 0;
            this._applicationsPracticeAccessGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
            this._applicationsPracticeAccessGrid.GridSettingsSaving += new TelveTro.Common.Controls.Grid.GridSettingsSavingEventHandler(this.Applications_GridSettingsSaving);
            this._applicationsPracticeAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Applications_InitializeLayout);
            this._applicationsPracticeAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.Applications_InitializeRow);
            this._applicationsPracticeAccessGrid.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this.Applications_BeforeSelectChange);
            this._applicationsPracticeAccessGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Applications_MouseUp);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel1.Controls.Add(this._entryInformationHeaderLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._clientLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._typeUltraTextEditor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._amountSmartCalculatorDropDown, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this._clientUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._amountLabel, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this._typeLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 3, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 285);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(541, 131);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 4);
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(314, 84);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this.tableLayoutPanel1.SetRowSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(227, 47);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // CheckSelectionScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._applicationsPracticeAccessGrid);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CheckSelectionScreen";
            this.Size = new System.Drawing.Size(541, 416);
            ((System.ComponentModel.ISupportInitialize)(this._amountSmartCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._applicationsPracticeAccessGrid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Releases the resources used by the screen.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
