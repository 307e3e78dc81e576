/*
 * Builds the grid's right-click menu anew on each popup from a fixed set of menu items created in
 * InitializeComponent. ContextMenu_Popup clears the menu and adds the credit and print items. It
 * then finds the row and cell under the pointer and passes the row to AddCommonRowMenuItems. That
 * method appends card and ACH submittal items and the delete items, chosen by the row's entry type
 * and submittal status. When the pointer is on an editable ledger entry cell, the cell editor's
 * own items are copied in at the top. Items go in by explicit index, so the order of the Add calls
 * decides the final menu order.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Core.Facade;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Settings;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;

    public partial class ReceiptAdjustmentEntryGridBase : CommonAccessGrid, ITranslator
    {
        /// <summary>
        /// Inserts row-specific items starting at nextMenuRow. The index is passed by value, so the
        /// caller's own index does not move past them. A null row adds nothing.
        /// </summary>
        private void AddCommonRowMenuItems(UltraGridRow ugrow, int nextMenuRow)
        {
            if (ugrow == null)
            {
                return;
            }

            // Stays null when the row has no submittal_status_KEY column or value. A null status
            // blocks every submittal item below, yet it still counts as not approved for the
            // delete items at the end.
            SubmittalStatus? status = null;
            try
            {
                object secStatus = ugrow.Cells["submittal_status_KEY"].Value;
                if (secStatus != null && secStatus != DBNull.Value)
                {
                    status = (SubmittalStatus)secStatus;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (NullReferenceException)
            {
            }

            bool swiped = false;

            // Requires the entry type column at an index above zero and a non-empty value before
            // the casts that follow.
            if (ugrow.Cells != null && ugrow.Cells.Count > 0 && ugrow.Cells.IndexOf("ledger_entry_type_KEY") > 0 && ugrow.Cells["ledger_entry_type_KEY"].Value != null && ugrow.Cells["ledger_entry_type_KEY"].Value != DBNull.Value)
            {
                // Card payments need card processing enabled and ACH payments need ACH processing
                // enabled, while card refunds qualify regardless of either setting.
                if ((FirmSettings.Instance.EnableCreditCardProcessing && (LedgerEntryType)ugrow.Cells["ledger_entry_type_KEY"].Value == LedgerEntryType.CreditCardPayment) ||
                    ((LedgerEntryType)ugrow.Cells["ledger_entry_type_KEY"].Value == LedgerEntryType.CreditCardRefund) ||
                    ((FirmSettings.Instance.EnableAchProcessing && (LedgerEntryType)ugrow.Cells["ledger_entry_type_KEY"].Value == LedgerEntryType.AchPayment)))
                {
                    // Trial licences get no submittal items at all.
                    if (status != null &&
                        !ServiceManager.CurrentDataService.License.IsPracticeTrial)
                    {
                        var entryType = (LedgerEntryType)ugrow.Cells["ledger_entry_type_KEY"].Value;

                        // One resubmit menu item serves both card and ACH entries, so its caption
                        // is set here for each entry type.
                        if (entryType == LedgerEntryType.CreditCardPayment || entryType == LedgerEntryType.CreditCardRefund)
                        {
                            // Check to see if we should display the Print Receipt menu option.
                            _resubmitCreditCardMenuItem.Text = ReceiptEntryStrings.Grid_ContextMenu_ResubmitCreditCardMenuItemText;
                            this._contextMenu.MenuItems.Add(nextMenuRow++, this._spellCheckMenuItem);

                            // The card receipt print item is offered only for an approved entry.
                            if (status == SubmittalStatus.Approved)
                            {
                                this._contextMenu.MenuItems.Add(nextMenuRow++, this._printCreditCardReceiptMenuItem);
                            }
                        }

                        if (entryType == LedgerEntryType.AchPayment)
                        {
                            _resubmitCreditCardMenuItem.Text = ReceiptEntryStrings.ReceiptGrid_ContextMenu_ResubmitACHMenuItemText;
                        }

                        // The key is read from the row's underlying DataRow so the submitting
                        // checks below can use it.
                        DataRow on_Grid_row = ((DataRowView)ugrow.ListObject).Row;
                        var ledger_entry_key = (int)on_Grid_row["ledger_entry_KEY"];

                        this._contextMenu.MenuItems.Add(nextMenuRow++, this._separateSubmittalOptionsMenuItem);
                        // Error, Declined and Pending are the states in which an entry may still
                        // be queried or resolved.
                        if (status == SubmittalStatus.Error ||
                            status == SubmittalStatus.Declined ||
                            status == SubmittalStatus.Pending)
                        {
                            if (on_Grid_row != null)
                            {
                                // Asks the facade whether the entry was swiped; the Get
                                // Transaction Results item is offered only when it was.
                                bool result = ReceiptEntryFacade.IsSwiped((int)ugrow.Cells["ledger_entry_KEY"].Value);
                                if (result)
                                {
                                    this._contextMenu.MenuItems.Add(nextMenuRow++, this._getTransactionResultsMenuItem);
                                }

                                // Check to see if we should display the Resolve Communication Error menu option.
                                swiped = ((entryType == LedgerEntryType.AchPayment || entryType == LedgerEntryType.CreditCardPayment || entryType == LedgerEntryType.CreditCardRefund) && status == SubmittalStatus.Error)
                                         || (status == SubmittalStatus.Pending && result);
                                // Resolve is offered for any Error status, because the entry type
                                // here is always card or ACH, or for a swiped Pending entry. It is
                                // never offered while SubmittalManager reports the entry as being
                                // submitted. Example: a Pending, non-swiped card payment gets
                                // neither Get Transaction Results nor Resolve.
                                if (swiped && !SubmittalManager.Instance.Submitting(ledger_entry_key))
                                {
                                    this._contextMenu.MenuItems.Add(nextMenuRow++, this._resolveCreditCardErrorMenuItem);
                                }
                            }
                        }

                        // Resubmit is offered for every non-approved status, Declined included,
                        // unless a submittal for this entry is already running.
                        if (status != SubmittalStatus.Approved &&
                            !SubmittalManager.Instance.Submitting(ledger_entry_key))
                        {
                            this._contextMenu.MenuItems.Add(nextMenuRow++, this._resubmitCreditCardMenuItem);
                        }

                        // View Results is added for every row that reaches this point, whatever
                        // its status.
                        this._contextMenu.MenuItems.Add(nextMenuRow++, this._viewResultsMenuItem);

                        // Keeps the row the submittal items were built for in a field shared with
                        // the rest of the class.
                        this._creditCardRow = ugrow;
                    }
                }
            }

            // Delete appears for editable Ledger_Entry rows whose status is unapproved or missing.
            // The final Add leaves the index unchanged because nothing follows it.
            if (status != SubmittalStatus.Approved
                && ugrow.Band.Key == "Ledger_Entry"
                && ugrow.Activation != Activation.NoEdit)
            {
                this._contextMenu.MenuItems.Add(nextMenuRow++, this._separateDeleteMenuItem);
                this._contextMenu.MenuItems.Add(nextMenuRow, this._deleteEntryMenuItem);
            }
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // Items are inserted by index on every popup, so the previous popup's items must be
            // removed first.
            this._contextMenu.MenuItems.Clear();

            int i = 0;

            // Without a data source the menu stays empty.
            if (this.DataSource == null)
            {
                return;
            }

            this._contextMenu.MenuItems.Add(i++, this._applyAllOpenCreditsMenuItem);
            this._contextMenu.MenuItems.Add(i++, this._separatorMenuItem);
            this._contextMenu.MenuItems.Add(i++, this._printGridMenuItem);

            // Hit-tests the pointer position; either out value may be null.
            GetRowAndCellFromPoint(out UltraGridRow ugrow, out UltraGridCell ugcell);

            if (ugcell == null)
            {
                if (ugrow != null)
                {
                    ugrow.Activate();
                }

                // A click outside any row leaves an empty menu, dropping the three items just
                // added.
                if (ugrow == null)
                {
                    this._contextMenu.MenuItems.Clear();
                    return;
                }

                AddCommonRowMenuItems(ugrow, i);
            }
            else
            {
                ugcell.Activate();
                if (ugrow == null)
                {
                    ugrow = ugcell.Row;
                }

                // Puts the active cell into edit mode so its editor can prepare a context menu for
                // that cell.
                this.PerformAction(UltraGridAction.EnterEditMode);

                // Cells in other bands or on read-only rows get only the three common items plus
                // spell check.
                if (ugcell.Row.Band.Key == "Ledger_Entry"
                    && ugcell.Row.Activation != Activation.NoEdit)
                {
                    AddCommonRowMenuItems(ugrow, i);

                    IContextMenu editor = ugcell.EditorComponentResolved as IContextMenu;
                    if (editor != null)
                    {
                        editor.PrepareContextMenu(ugcell);
                        ContextMenu editorContextMenu = editor.ContextMenu;

                        // Editor items are copied only when at least one of them is visible, so a
                        // menu of hidden items adds no stray separator.
                        bool hasVisibleItems = false;
                        for (int j = 0; j < editorContextMenu.MenuItems.Count; j++)
                        {
                            if (editorContextMenu.MenuItems[j].Visible)
                            {
                                hasVisibleItems = true;
                                break;
                            }
                        }

                        if (hasVisibleItems)
                        {
                            // The separator goes in at index 0 first, and each editor item is then
                            // inserted ahead of it. Example: two editor items give editor item 0,
                            // editor item 1, separator, then Apply All Open Credits.
                            this._contextMenu.MenuItems.Add(0, this._separatorMenuItem);
                            for (int j = 0; j < editorContextMenu.MenuItems.Count; j++)
                            {
                                // Clones are added so the editor's own menu keeps its items.
                                this._contextMenu.MenuItems.Add(j, editorContextMenu.MenuItems[j].CloneMenu());
                            }
                        }
                    }
                }
            }

            // Card rows have already placed spell check. Otherwise it is inserted at index i,
            // ahead of the row items.
            if (this._contextMenu.MenuItems.IndexOf(this._spellCheckMenuItem) == -1)
            {
                this._contextMenu.MenuItems.Add(i, this._spellCheckMenuItem);
            }
        }

        private void LedgerEntryType_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Delegates to the virtual FilterLedgerEntryType so a subclass can narrow the entry
            // type lookup band.
            this.FilterLedgerEntryType(e.Layout.Bands["Ledger_Entry_Type"]);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            _contextMenu = new System.Windows.Forms.ContextMenu();
            _printCreditCardReceiptMenuItem = new System.Windows.Forms.MenuItem();
            _separatorMenuItem = new System.Windows.Forms.MenuItem();
            _applyAllOpenCreditsMenuItem = new System.Windows.Forms.MenuItem();
            _printGridMenuItem = new System.Windows.Forms.MenuItem();
            _spellCheckMenuItem = new System.Windows.Forms.MenuItem();
            _separateSubmittalOptionsMenuItem = new System.Windows.Forms.MenuItem();
            _resubmitCreditCardMenuItem = new System.Windows.Forms.MenuItem();
            _viewResultsMenuItem = new System.Windows.Forms.MenuItem();
            _resolveCreditCardErrorMenuItem = new System.Windows.Forms.MenuItem();
            _separateDeleteMenuItem = new System.Windows.Forms.MenuItem();
            _deleteEntryMenuItem = new System.Windows.Forms.MenuItem();
            _getTransactionResultsMenuItem = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            this.SuspendLayout();
            // 
            // _contextMenu
            // 
            this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
                {
                    _printCreditCardReceiptMenuItem, _separatorMenuItem, _applyAllOpenCreditsMenuItem,
                    _printGridMenuItem,
                    _spellCheckMenuItem, _separateSubmittalOptionsMenuItem,
                    _resubmitCreditCardMenuItem, _viewResultsMenuItem, _resolveCreditCardErrorMenuItem,
                    _separateDeleteMenuItem, _deleteEntryMenuItem, _getTransactionResultsMenuItem
                });
            this._contextMenu.Popup += new EventHandler(this.ContextMenu_Popup);

            this._separatorMenuItem.Index = 0;
            this._separatorMenuItem.Text = "-";

            // 
            // _applyAllOpenCreditsMenuItem
            // 
            this._applyAllOpenCreditsMenuItem.Index = 1;
            this._applyAllOpenCreditsMenuItem.Click += new System.EventHandler(this.ApplyAllOpenCredits_Click);

            //
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Index = 2;
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGrid_Click);

            // 
            // _printCreditCardReceiptMenuItem
            // 
            this._printCreditCardReceiptMenuItem.Index = 3;
            this._printCreditCardReceiptMenuItem.Click += new System.EventHandler(this.PrintCreditCardReceiptMenuItem_Click);

            // 
            // _spellCheckMenuItem
            // 
            this._spellCheckMenuItem.Index = 4;
            this._spellCheckMenuItem.Click += new System.EventHandler(this.SpellCheck_Click);

            //
            // This line is to create a new menu items for when they perform a manual submittal
            // of an already submitted item.
            //
            this._separateSubmittalOptionsMenuItem.Index = 5;
            this._separateSubmittalOptionsMenuItem.Text = "-";

            //
            // _resubmitCreditCardMenuItem
            //
            this._resubmitCreditCardMenuItem.Index = 6;
            this._resubmitCreditCardMenuItem.Click += new System.EventHandler(this.ResubmitCreditCard_Click);

            //
            // _viewResultsMenuItem
            // 
            this._viewResultsMenuItem.Index = 7;
            this._viewResultsMenuItem.Click += new System.EventHandler(this.ViewResults_Click);

            //
            // _resolveCreditCardErrorMenuItem
            //
            this._resolveCreditCardErrorMenuItem.Index = 8;
            this._resolveCreditCardErrorMenuItem.Click += new System.EventHandler(this.ResolveCommunicationError_Click);

            //
            // This line is to create a new menu items for when they select the delete option
            // on a particular receipt/adjustment line.
            //
            this._separateDeleteMenuItem.Index = 9;
            this._separateDeleteMenuItem.Text = "-";

            //
            // _deleteEntryMenuItem
            // 
            this._deleteEntryMenuItem.Index = 10;
            this._deleteEntryMenuItem.Click += new EventHandler(this.DeleteEntry_Click);

            //
            // _getTransactionResultsMenuItem
            //
            this._getTransactionResultsMenuItem.Index = 11;
            this._getTransactionResultsMenuItem.Click += new EventHandler(this.GetTransactionResults_Click);

            //
            // receiptEntryGrid
            // 
            this.ContextMenu = _contextMenu;
            this.DisplayLayout.MaxColScrollRegions = 1;
            this.DisplayLayout.MaxRowScrollRegions = 1;
            this.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this.DisplayLayout.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
            this.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            appearance1.BackColor = SystemColors.Control;
            this.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = SystemColors.ControlDark;
            this.DisplayLayout.Override.RowAppearance = appearance2;
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private delegate void RunCsPaymentSubmittalDelegate(DataRow row, Core.Facade.CreditCardProcessing.Label label);
    }
}
