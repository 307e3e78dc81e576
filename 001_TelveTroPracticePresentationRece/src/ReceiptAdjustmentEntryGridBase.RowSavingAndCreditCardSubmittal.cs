/*
 * Handles the row-level work of a receipt and adjustment entry grid. It decides whether the active
 * row may be left, and fills new or active cells from defaults or from the most recent ledger
 * entry. It opens the links and custom-field dialogs, marks rows dirty, and saves rows as adds or
 * updates. UpdateRow takes the pending row from _rowToBeUpdated and passes it through SaveRow and
 * then AutoApply, and may show the applied-amounts form afterwards. Credit card receipts go
 * through a label picker and then SubmittalManager. Shared state includes _facade's tables,
 * _matchedInvoiceRow, _controlDate and the _isShowing flags that stop a second dialog from
 * opening.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;
using TelveTro.Practice.Core.Facade.ReceiptDistribution;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Label = TelveTro.Practice.Core.Facade.CreditCardProcessing.Label;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class ReceiptAdjustmentEntryGridBase : CommonAccessGrid, ITranslator
    {
        #region - Class Variables -

        /// <summary>
        /// Check whether the active row doc be changed
        /// </summary>
        /// <returns>true if active row can be changed; otherwise false.</returns>
        private bool CanLeaveActiveRow()
        {
            // With no active row, a hidden one, or no user edits, there is nothing to validate, so
            // the user may always leave.
            if (ActiveRow == null || ActiveRow.HiddenResolved || !_userChangedData) return true;
            DataRowView rowView = ActiveRow.ListObject as DataRowView;
            // The row passes when it has no row error and none of these eight columns has a column
            // error; errors on any other column do not block leaving. When rowView is null or the
            // row has no errors at all, this test also passes.
            if (rowView == null || !rowView.Row.HasErrors || (rowView.Row.RowError.Length == 0 && rowView.Row.GetColumnError("control_date").Length == 0
                && rowView.Row.GetColumnError("bank_account_KEY").Length == 0 && rowView.Row.GetColumnError("entry_date").Length == 0
                && rowView.Row.GetColumnError("client_KEY").Length == 0 && rowView.Row.GetColumnError("ledger_entry_type_KEY").Length == 0
                && rowView.Row.GetColumnError("entry_number").Length == 0 && rowView.Row.GetColumnError("amount").Length == 0
                && rowView.Row.GetColumnError("comments").Length == 0))
            {
                // An error-free row must still have every required cell filled; any empty required
                // cell keeps the user on the row.
                if (GetFirstRequiredEmptyCell() == null) return true;
            }

            // Reached when a listed error exists or a required cell is still empty.
            return false;
        }

        /// <summary>
        /// Retrieve the previous entry based on certain filter criteria
        /// </summary>
        /// <returns>Previous entry</returns>
        protected DataRowView RetrievePreviousEntry()
        {
            // The invariant culture makes string comparisons in the filter and sort the same
            // whatever the user's locale.
            DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            // No relations are needed for a single table
            dataSet.Tables.Add(_facade.LedgerEntryTable
                .Copy()); /* NOTE: table is copied so that the extra data is not rejected */
            // Copy keeps the source table name, so this lookup finds the table only if the
            // facade's table is named "Ledger_Entry".
            DataView view = new DataView(dataSet.Tables["Ledger_Entry"]) {RowFilter = PreviousEntryFilter};
            // Callers treat null as "no previous entry" and leave the cell unchanged.
            if (view.Count == 0) return null;
            // Descending key order puts the highest key first, e.g. matching keys 101, 105 and 103
            // give view[0] with key 105, which is taken as the latest entry.
            view.Sort = "ledger_entry_KEY DESC";
            return view[0];
        }

        /// <summary>
        /// Load default values to the ledger entry row.
        /// </summary>
        /// <param name="row">The ledger entry row</param>
        private void LoadDefaultValues(UltraGridRow row)
        {
            // Exactly twelve cells are seeded; any other cell, such as amount or entry_number,
            // keeps whatever the grid already holds. Each key is copied together with its display
            // columns, so the bank account and client cells stay consistent.
            DataRow defaultValues = GetDefaultValues();
            row.Cells["ledger_entry_KEY"].Value = defaultValues["ledger_entry_KEY"];
            row.Cells["control_date"].Value = defaultValues["control_date"];
            row.Cells["bank_account_KEY"].Value = defaultValues["bank_account_KEY"];
            row.Cells["bank_account__description"].Value = defaultValues["bank_account__description"];
            row.Cells["entry_date"].Value = defaultValues["entry_date"];
            row.Cells["ledger_entry_type_KEY"].Value = defaultValues["ledger_entry_type_KEY"];
            row.Cells["comments"].Value = defaultValues["comments"];
            row.Cells["internal_comments"].Value = defaultValues["internal_comments"];
            row.Cells["client_KEY"].Value = defaultValues["client_KEY"];
            row.Cells["client__client_id"].Value = defaultValues["client__client_id"];
            row.Cells["client__description"].Value = defaultValues["client__description"];
            row.Cells["live_closed_amount"].Value = defaultValues["live_closed_amount"];
        }

        /// <summary>
        /// Populate previous value from the previous entry.
        /// </summary>
        private void PopulatePreviousValue()
        {
            // Only a cell the user has not edited is filled, and only when a previous entry exists
            // to copy from.
            if (ActiveCell == null || ActiveCell.DataChanged) return;
            DataRowView previousEntry = RetrievePreviousEntry();
            if (previousEntry == null) return;
            // DBNull acts as "leave the cell alone"; only a non-DBNull value is written into the
            // active cell at the end.
            object value = DBNull.Value;
            switch (ActiveCell.Column.Key)
            {
                case "control_date":
                    // The user preference picks the sheet date: the last control date used, today,
                    // or the previous entry's control_date for any other setting.
                    switch (UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate)
                    {
                        case UserPreferenceDefaultSheetDate.LastUsed:
                            value = _controlDate;
                            break;
                        case UserPreferenceDefaultSheetDate.Today:
                            value = DateTime.Today;
                            break;
                        default:
                            value = previousEntry["control_date"];
                            break;
                    }

                    break;
                case "entry_date":
                    // Reset so that only this column's branch can set the value.
                    value = DBNull.Value;
                    switch (UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultEntryDate)
                    {
                        case UserPreferenceDefaultEntryDate.SheetDate:
                            // MinValue means no sheet date has been remembered yet, so the row's
                            // own control_date cell is used instead.
                            if (_controlDate == DateTime.MinValue)
                            {
                                if (ActiveRow.Cells["control_date"] != null)
                                    value = ActiveRow.Cells["control_date"].Value;
                            }
                            else value = _controlDate;

                            break;
                        case UserPreferenceDefaultEntryDate.Today:
                            value = DateTime.Today;
                            break;
                        default:
                            value = previousEntry["entry_date"];
                            break;
                    }

                    // This writes into the active column's cell even when value is DBNull, so the
                    // cell can be cleared; when value is set, the final assignment writes the same
                    // value again.
                    ActiveRow.Cells[ActiveCell.Column.Key].Value = value;
                    break;
                case "bank_account_KEY":
                    // The previous bank account is copied only into an empty cell, and its
                    // description comes with it so the text matches the key.
                    if (ActiveRow.Cells[ActiveCell.Column.Key].Value == DBNull.Value)
                    {
                        value = previousEntry[ActiveCell.Column.Key];
                        ActiveRow.Cells["bank_account__description"].Value = previousEntry["bank_account__description"];
                    }

                    break;
                case "client__client_id":
                    // The previous entry's client is copied only while no invoice row is matched.
                    // The client key and description are set together with the id, so the three
                    // client cells agree.
                    if (_matchedInvoiceRow == null)
                    {
                        value = previousEntry["client__client_id"];
                        ActiveRow.Cells["client__description"].Value = previousEntry["client__description"];
                        ActiveRow.Cells["client_KEY"].Value = previousEntry["client_KEY"];
                    }

                    break;
                case "ledger_entry_type_KEY":
                    // Discretionary credit adjustments and bad debt allowances are not carried
                    // forward as such. For example, a previous BadDebtAllowance entry gives
                    // CreditAdjustment in the new row, and other types are copied unchanged.
                    value = previousEntry[ActiveCell.Column.Key];
                    if ((LedgerEntryType) value == LedgerEntryType.DiscretionaryCreditAdjustment ||
                        (LedgerEntryType) value == LedgerEntryType.BadDebtAllowance)
                        value = LedgerEntryType.CreditAdjustment;
                    // The description is looked up from the type after mapping, so the displayed
                    // text always matches the stored key.
                    ActiveRow.Cells["ledger_entry_type__description"].Value = ReceiptEntryFacade.GetLedgerEntryTypeDescription((int) value);
                    break;
            }

            // Columns not handled by the switch, and branches that found nothing, leave value as
            // DBNull, so the cell is untouched.
            if (value != DBNull.Value) ActiveCell.Value = value;
        }

        /// <summary>
        /// Launches the line-item links popup.
        /// </summary>
        private void ShowLinksPrompt(UltraGridRow row)
        {
            // The flag is cleared only inside the deferred delegate after the dialog closes, so
            // clicks made while the dialog is pending or open are ignored.
            if (_isShowingLinksPrompt) return;
            _isShowingLinksPrompt = true;
            IDataService dataService = ServiceManager.CurrentDataService;
            var ledgerEntryKey = (int) row.Cells["ledger_entry_KEY"].Value;
            // Link data is fetched from the data service only when the facade holds no link-group
            // rows for this entry; later openings reuse what the facade already has.
            if (LinksControlData.GetExistingLinkGroupRows(_facade, "Ledger_Entry", ledgerEntryKey).Length == 0)
            {
                LinksControlData.Get(dataService, _facade, "Ledger_Entry", ledgerEntryKey);
            }

            // The owning form is captured now and used as the modal owner once the deferred
            // delegate runs.
            Form activeForm = FindForm();
            // Have to BeginInvoke this so that form is opened modally as it is appparently possible
            // for the grid's cell to be in a situation where the cell is "stuck" if a modal dialog is immediately opened.
            BeginInvoke(
                (MethodInvoker) delegate
                                {
                                    using (var form = new LinksSetupForm(_facade, "Ledger_Entry", ledgerEntryKey, null))
                                    {
                                        // The dialog is read-only when the user lacks the receipt
                                        // links edit privilege or the row is disabled.
                                        form.ReadOnly =
                                            !dataService.Authorization.Privileges.HasRole(
                                                Privileges.CSP_Data_Receipt_Links_Edit)
                                            || row.Activation == Activation.Disabled;
                                        DialogResult dr = form.ShowDialog(activeForm);
                                        // Only an OK result from an editable dialog marks the row
                                        // dirty and recomputes the flag.
                                        if (dr == DialogResult.OK && !form.ReadOnly) // save button was clicked
                                        {
                                            SetActiveRowDirty();
                                            // The has-links flag becomes true when any non-deleted
                                            // Link_Group row points at this ledger entry key and
                                            // at the ledger entry table information key.
                                            row.Cells["ledger_entry_has_links"].SetValue(_facade.Tables["Link_Group"]
                                                                                             .Rows.Cast<DataRow>()
                                                                                             .Any(r =>
                                                                                                      r.RowState !=
                                                                                                      DataRowState.Deleted &&
                                                                                                      r.Field<int>(
                                                                                                          LinkGroupEntity
                                                                                                              .RowKey) ==
                                                                                                      ledgerEntryKey &&
                                                                                                      r.Field<int>(
                                                                                                          LinkGroupEntity
                                                                                                              .TableInformationKey) ==
                                                                                                      TableInfo
                                                                                                          .LedgerEntry
                                                                                                          .TableInformationKey),
                                                                                          false);
                                            // Brings the button image in line with the recomputed
                                            // flag.
                                            RefreshLinksButtonImage(row);
                                        }
                                    }

                                    // Cleared only after the dialog closes, so the next click can
                                    // open it again.
                                    _isShowingLinksPrompt = false;
                                });
        }

        /// <summary>
        /// Launches the line-item custom fields popup.
        /// </summary>
        private void ShowCustomFieldsPrompt(UltraGridRow row)
        {
            // Works like the links prompt: the flag blocks a second dialog until the deferred
            // delegate finishes.
            if (_isShowingCustomFieldsPrompt) return;
            _isShowingCustomFieldsPrompt = true;
            IDataService dataService = ServiceManager.CurrentDataService;
            var ledgerEntryKey = (int) row.Cells["ledger_entry_KEY"].Value;
            // Unlike the links prompt, custom-field data is loaded into the facade before every
            // opening, not only when none exists.
            CustomFieldSetupFacade.PopulateCustomFieldData(dataService, _facade, "Ledger_Entry",
                                                           string.Empty, ledgerEntryKey, true, null);

            Form activeForm = FindForm();
            // Have to BeginInvoke this so that form is opened modally as it is appparently possible       
            // for the grid's cell to be in a situation where the cell is "stuck" if a modal dialog is immediately opened.
            BeginInvoke(
                (MethodInvoker) delegate
                                {
                                    // Read-only when the user lacks the custom fields edit
                                    // privilege or the row is disabled.
                                    bool makeReadOnly =
                                        !dataService.Authorization.Privileges.HasRole(
                                            Privileges.CSP_Data_Receipt_CustFields_Edit)
                                        || row.Activation == Activation.Disabled;
                                    // The spell-check preference for receipt entry is passed
                                    // through to the custom fields form.
                                    DialogResult result =
                                        CustomFieldsForm.Show(activeForm, _facade, "Ledger_Entry", string.Empty,
                                                              ledgerEntryKey, makeReadOnly, true, 
                                                              UserPreferences.Instance.ReceiptEntryAutoCheckSpelling);
                                    // Only a confirmed, editable dialog changes the row; the flag
                                    // is true when any non-deleted Custom_Value row belongs to
                                    // this entry and to the ledger entry table.
                                    if (result == DialogResult.OK && !makeReadOnly)
                                    {
                                        SetActiveRowDirty();
                                        row.Cells["ledger_entry_has_custom_values"].SetValue(_facade
                                                                                                 .Tables["Custom_Value"
                                                                                                     ]
                                                                                                 .Rows.Cast<DataRow>()
                                                                                                 .Any(r =>
                                                                                                      r.RowState !=
                                                                                                      DataRowState.Deleted &&
                                                                                                      r.Field<int>(
                                                                                                          CustomValueEntity
                                                                                                              .RowKey) ==
                                                                                                      ledgerEntryKey &&
                                                                                                      r.Field<int>(
                                                                                                          CustomValueEntity
                                                                                                              .TableInformationKey) ==
                                                                                                      TableInfo
                                                                                                          .LedgerEntry
                                                                                                          .TableInformationKey),
                                                                                             false);
                                        RefreshCustomValueButtonImage(row);
                                    }

                                    // Cleared after the dialog returns, so the prompt can be
                                    // opened again.
                                    _isShowingCustomFieldsPrompt = false;
                                });
        }

        /// <summary>
        /// Causes the referenced table edited in the Active Row to be picked up by the save cycle.
        /// </summary>
        public void SetActiveRowDirty()
        {
            // With no active row, nothing happens.
            UltraGridRow activeRow = ActiveRow;
            if (activeRow != null)
                if (activeRow.IsAddRow)
                {
                    // An add row is marked as user-modified, so the grid commits it instead of
                    // discarding it as untouched.
                    Rows.AddRowModifiedByUser = true;
                }
                else
                {
                    // For an existing row, update__staff_KEY is set to a throwaway value and then
                    // restored. The data ends up unchanged, but the cell and its row register an
                    // edit, so the save cycle includes the row.
                    UltraGridCell updateStaffCell = activeRow.Cells["update__staff_KEY"];
                    object currentValue = updateStaffCell.Value;
                    updateStaffCell.SetValue(-10, false); // workhorse value
                    updateStaffCell.SetValue(currentValue, false);
                }
        }

        /// <summary>
        /// Refreshes the Custom Field magnifying glass image from the Custom Fields button.
        /// </summary>
        /// <param name="row">The row to refresh.</param>
        private void RefreshCustomValueButtonImage(UltraGridRow row)
        {
            // Nothing happens when the row is null or the band has no CustomField column.
            if (row != null && row.Band.Columns.Exists("CustomField"))
            {
                UltraGridCell cell = row.Cells["CustomField"];
                cell.ToolTipText = ReceiptEntryStrings.ReceiptGrid_CustomFieldCellToolTip;
                // Ignoring row activation keeps the button usable on a disabled row that already
                // has custom values, so they can still be viewed.
                cell.IgnoreRowColActivation = true;
                // true.Equals treats null, DBNull and false alike, so only a stored true shows the
                // active image.
                if (true.Equals(row.Cells["ledger_entry_has_custom_values"].Value))
                {
                    cell.ButtonAppearance.Image = _customFieldsActiveImage;
                    cell.Value = null;
                }
                else
                {
                    cell.ButtonAppearance.Image = null;
                    // A disabled row with no custom values shows no ellipsis and gets normal
                    // activation back, so its button cannot be used.
                    cell.Value = row.Activation == Activation.Disabled ? null : Resources.Strings.Ellipsis;
                    if (row.Activation == Activation.Disabled) cell.IgnoreRowColActivation = false;
                }
            }
        }

        /// <summary>
        /// Refreshes the Links magnifying glass image from the Links button.
        /// </summary>
        /// <param name="row">The row to refresh.</param>
        private void RefreshLinksButtonImage(UltraGridRow row)
        {
            // Same rules as the custom-field button, driven by ledger_entry_has_links and the
            // LinkColumn cell.
            if (row != null && row.Band.Columns.Exists("LinkColumn"))
            {
                UltraGridCell cell = row.Cells["LinkColumn"];
                cell.ToolTipText = ReceiptEntryStrings.ReceiptGrid_LinksColumnCellToolTip;
                cell.IgnoreRowColActivation = true;
                // Only a stored true shows the active links image; null or DBNull counts as no
                // links.
                if (true.Equals(row.Cells["ledger_entry_has_links"].Value))
                {
                    cell.ButtonAppearance.Image = _linksActiveImage;
                    cell.Value = null;
                }
                else
                {
                    cell.ButtonAppearance.Image = null;
                    // A disabled row without links gets neither the ellipsis nor an activation
                    // override.
                    cell.Value = row.Activation == Activation.Disabled ? null : Resources.Strings.Ellipsis;
                    if (row.Activation == Activation.Disabled) cell.IgnoreRowColActivation = false;
                }
            }
        }

        /// <summary>
        /// Saves the specified row, using the row as an add or update as appropriate.
        /// </summary>
        /// <param name="row">The row to save.</param>
        /// <returns>If <paramref name="row"/> is an add row, the new added row; if <paramref name="row"/> is an
        /// update row, <paramref name="row"/> if the data was updated and <c>null</c> otherwise.</returns>
        private UltraGridRow SaveRow(UltraGridRow row)
        {
            // After an add row is saved, the grid is reloaded, so the row to return has to be
            // found again among the grid's rows.
            if (row.IsAddRow)
            {
                // The active state, the active column and the identifying values are captured
                // before Update, because Update and the reload replace the add row.
                bool activeRow = row.Equals(ActiveRow);
                string activeColumn = null;
                if (ActiveCell != null && ActiveCell.Row == row) activeColumn = ActiveCell.Column.Key;

                object addedLedgerEntryTypeKey = row.Cells["ledger_entry_type_KEY"].Value;
                object addedClientKey = row.Cells["client_KEY"].Value;
                object addedAmount = row.Cells["amount"].Value;
                // When Update fails, the add branch falls through and returns null.
                if (row.Update())
                {
                    // The reload makes the saved entry appear as an ordinary grid row that can be
                    // searched for below.
                    Rows.Refresh(RefreshRow.ReloadData, true);
                    // The expression matches ledger entries with the same type, client and amount
                    // as the row just added.
                    string expression = string.Format(new DataSetExpressionFormatter(),
                                                      "{0:@} = {1} AND {2:@} = {3} AND {4:@} = {5}",
                                                      "ledger_entry_type_KEY", addedLedgerEntryTypeKey, "client_KEY",
                                                      addedClientKey, "amount", addedAmount);
                    DataRow[] matchingRows = _facade.LedgerEntryTable.Select(expression);
                    // Several entries can share these three values, so the one with the latest
                    // update_date_utc is taken as the new one. For example, of two matches the
                    // more recently updated one wins.
                    if (matchingRows.Length > 0)
                    {
                        DataRow newestRow = matchingRows[0];
                        for (int i = 1; i < matchingRows.Length; ++i)
                        {
                            // ReSharper disable once PossibleInvalidCastException
                            if ((DateTime) matchingRows[i]["update_date_utc"] > (DateTime) newestRow["update_date_utc"])
                                newestRow = matchingRows[i];
                        }

                        // The grid is scanned from the bottom for that key. Activation is restored
                        // to the new row and, unless the active column was CustomField, to the
                        // same column.
                        for (int i = Rows.Count - 1; i >= 0; --i)
                        {
                            if ((int) Rows[i].Cells["ledger_entry_KEY"].Value == (int) newestRow["ledger_entry_KEY"])
                            {
                                UltraGridRow rowToActivate = Rows[i];
                                if (activeRow) rowToActivate.Activate();
                                if (activeColumn != null && activeColumn != "CustomField")
                                    rowToActivate.Cells[activeColumn].Activate();
                                return rowToActivate;
                            }
                        }

                        // No grid row holds the newest matching key.
                        return null;
                    }

                    // No ledger entry matched the captured type, client and amount.
                    return null;
                }
            }
            else
            {
                // The client_KEY column error is copied onto client__client_id, so a client error
                // also shows on the id column.
                if (row.ListObject is DataRowView rowView)
                    rowView.Row.SetColumnError("client__client_id", rowView.Row.GetColumnError("client_KEY"));
                // Whether the save happened is judged by update_date_utc: an unchanged value means
                // nothing was written, and null is returned.
                UltraGridCell updateDateColumn = row.Cells["update_date_utc"];
                object before = updateDateColumn.Value;
                row.Update();
                if (Equals(updateDateColumn.Value, before)) return null;
                return row;
            }

            // Reached only when Update on an add row fails.
            return null;
        }

        /// <summary>
        /// Handling mouse down event
        /// </summary>
        /// <param name="e">Event argument</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            try
            {
                // The checks only act when the active row has an AppliedButton cell that currently
                // has a UI element.
                if (ActiveRow != null && ActiveRow.Cells != null && ActiveRow.Cells.Exists("AppliedButton"))
                {
                    UIElement appliedButtonElement = ActiveRow.Cells["AppliedButton"]
                        .GetUIElement(ActiveRowScrollRegion, ActiveColScrollRegion);
                    if (appliedButtonElement != null)
                    {
                        Rectangle bounds = appliedButtonElement.Rect;
                        // The bounds test is strict, so a click exactly on the button's edge does
                        // not count as inside.
                        if (e.X > bounds.Left && e.X < bounds.Right && e.Y > bounds.Top && e.Y < bounds.Bottom)
                        {
                            // Clicking the applied button while the amount cell is active turns
                            // off the AfterEnterEditMode event and records that in
                            // _toggleActiveEvents.
                            if (ActiveCell != null && ActiveCell.Column.Key == "amount")
                            {
                                EventManager.SetEnabled(GridEventIds.AfterEnterEditMode, false);
                                _toggleActiveEvents = true;
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException nre)
            {
                // A NullReferenceException while checking the button is only logged as a warning;
                // the mouse-down handling has already run.
                Logger.Warning(nre);
            }
        }

        /// <summary>
        /// Saves the grid's updated row if dirty.
        /// </summary>
        /// <returns></returns>
        private UltraGridRow UpdateRow()
        {
            // The pending row is cleared before saving, so a nested call made during the save
            // finds nothing to do.
            UltraGridRow row = _rowToBeUpdated;
            if (_rowToBeUpdated != null)
            {
                _rowToBeUpdated = null;
                row = SaveRow(row);
                if (row != null)
                {
                    // The saved row is auto-applied first, so any later checks see the refreshed
                    // applications.
                    AutoApply(row);
                    LedgerEntryType entryType = (LedgerEntryType) row.Cells["ledger_entry_type_KEY"].Value;
                    // Invoice types skip the applied-amount check and the form.
                    if (entryType != LedgerEntryType.CreditInvoice
                        && entryType != LedgerEntryType.DebitInvoice)
                    {
                        UltraGridCell addCell = row.Cells["amount"];
                        // The amount is parsed from the cell's displayed text in the current
                        // culture.
                        decimal amountApplied = Formatter.ParseDecimalCurrency(addCell.Text, Formatter.CurrentCulture);
                        bool applicationTooSmall = false;
                        // The closed amount only counts when the row has child rows. For example,
                        // an amount of 50 against a closed amount of 80 is too small and triggers
                        // the warning.
                        if (row.HasChild(true))
                        {
                            decimal closedAmount = (decimal) row.Cells["live_closed_amount"].Value;
                            applicationTooSmall = amountApplied < closedAmount;
                        }

                        // The form is considered when the application is too small or when the
                        // user prefers to always see applied amounts. The warning appears only in
                        // the first case.
                        if (applicationTooSmall || UserPreferences.Instance.ReceiptEntryDisplayAppliedAmountsScreen)
                        {
                            if (applicationTooSmall)
                                MessageBox.Show(FindForm(),
                                                ReceiptEntryStrings.ReceiptGrid_SaveRow_AppliedAmountErrorPrompt,
                                                BrandManager.GetProductName(Formatter.CurrentUICulture));
                            // Cash receipts never open the applied amounts form.
                            if (entryType != LedgerEntryType.CashReceipt &&
                                AppliedAmountsLauncher.LaunchAppliedAmountsForm(FindForm(), ((DataRowView) row.ListObject).Row) ==
                                DialogResult.OK)
                            {
                                // After OK, the entry and its applications are reloaded into the
                                // facade. InitializeRow is fired again, and the user is returned
                                // to the amount cell in edit mode.
                                var ledgerEntryKey = (int) row.Cells["ledger_entry_KEY"].Value;
                                _facade.LoadLedgerEntry(ledgerEntryKey);
                                _facade.LoadReceiptEntryLedgerEntryApplications(ledgerEntryKey);
                                row.Refresh(RefreshRow.FireInitializeRow);
                                addCell.Activate();
                                PerformAction(UltraGridAction.EnterEditMode);
                            }
                        }
                    }
                }
            }

            // Returns the saved row, or null when nothing was pending or the save reported no
            // change.
            return row;
        }

        /// <summary>
        /// Handles auto applying the given row and does the correct refreshing as a result.
        /// </summary>
        /// <param name="row">The row to auto apply</param>
        private void AutoApply(UltraGridRow row)
        {
            // Rows not bound to a DataRowView and rows without a type are skipped.
            DataRowView ledgerEntry = row.ListObject as DataRowView;
            if (ledgerEntry == null) return;
            LedgerEntryType? ledgerEntryType = (LedgerEntryType?)ledgerEntry.Row.Field<int?>("ledger_entry_type_KEY");
            if (!ledgerEntryType.HasValue) return;
            // Only entry types whose NormalSign is -1 are auto-applied; all other types return
            // here.
            if (ledgerEntryType.Value.NormalSign() != -1) return;
            int? billKey;
            // The matched invoice's key is passed as the target bill; without a match, null is
            // passed together with the apply-to-oldest preference.
            if (_matchedInvoiceRow != null)
            {
                billKey = (int?) _matchedInvoiceRow["ledger_entry_KEY"];
            }
            else
            {
                billKey = null;
            }
            DataRow receiptDataRow = ledgerEntry.Row;
            // The view model is refreshed, auto-applied and saved, in that order, before the
            // facade reloads the entry.
            AppliedAmountViewModel appliedAmountViewModel=new AppliedAmountViewModel(ServiceManager.CurrentDataService, receiptDataRow);
            appliedAmountViewModel.RefreshData();
            appliedAmountViewModel.AutoApply(billKey, UserPreferences.Instance.ReceiptEntryAutoApplyToOldest);
            appliedAmountViewModel.Save();
            var ledgerEntryKey = (int) receiptDataRow["ledger_entry_KEY"];
            _facade.LoadLedgerEntry(ledgerEntryKey);
            _facade.LoadReceiptEntryLedgerEntryApplications(ledgerEntryKey);
            // Firing InitializeRow again lets the row show the applications just saved.
            row.Refresh(RefreshRow.FireInitializeRow, true);
        }

        /// <summary>
        /// Submits information to CSPayment and sets up the receipt row to be updated with a Ledger_Entry_KEY when one is sent back.
        /// </summary>
        /// <param name="row">The <see cref="DataRow"/> containing the Ledger_Entry information of the Credit Card Receipt</param>
        /// <param name="clientLabel">The label to submit with; when null the user is asked to pick one.</param>
        private void RunCreditCardSubmittal(DataRow row, Label clientLabel)
        {
            // The client's GUID must exist before anything is submitted; without one, an error
            // names the client using the glossary term and the method stops.
            var entityKey = (int) row["client_KEY"];
            Guid clientGuid = ReceiptEntryFacade.GetClientGuid(entityKey);
            if (clientGuid == Guid.Empty)
            {
                MessageBox.Show(this,
                                StringFormatter.Format(ReceiptEntryStrings.CSPayment_ClientIsMissingGuid,
                                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client)
                                                           .Singular),
                                ReceiptEntryStrings.ReceiptEntry_MessageBoxTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            var type = (LedgerEntryType) row["ledger_entry_type_KEY"];
            var rowKey = (int) row["ledger_entry_KEY"];
            string clientId = row["client__client_id"].ToString();
            string galsaVelscription = row["client__description"].ToString();
            // A null label means the user must choose one in the picker.
            if (clientLabel == null)
            {
                clientLabel = GetLabel(clientGuid, row["client__client_id"].ToString(),
                                       row["client__description"].ToString(), type);
                // If the user cancels, the status indicator is redrawn from the stored
                // submittal_status_KEY. A non-int value such as DBNull shows NotAttempted, and
                // nothing is submitted.
                if (clientLabel == null)
                {
                    object status = row["submittal_status_KEY"];
                    UpdateSubmittalStatusIndicator(rowKey,
                                                   status is int
                                                       ? (SubmittalStatus) (int) status
                                                       : SubmittalStatus.NotAttempted);
                    return;
                }
            }

            // The amount is negated, e.g. a stored -125.00 is submitted as 125.00.
            string errors = SubmittalManager.Instance.Submit(this, rowKey, clientLabel,
                                                             -1 * (decimal) row["amount"],
                                                             clientGuid, clientId, galsaVelscription);

            // Submit reports problems as text; any non-empty result is shown to the user.
            if (!string.IsNullOrEmpty(errors))
            {
                MessageBox.Show(this, errors, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Retrieves client labels in a safe pattern
        /// </summary>
        /// <param name="clientGuid">Customer unique identifier in CS Office assigned to this client</param>
        /// <param name="clientId">Customer ID</param>
        /// <param name="galsaVelscription">Customer first + customer last name</param>
        /// <param name="type">Receipt type to identify if label is required</param>
        /// <returns>Label object representating the required label for endpoint. If no labels needed, null</returns>
        private Label GetLabel(Guid clientGuid, string clientId, string galsaVelscription, LedgerEntryType type)
        {
            // Stays null when the picker is cancelled or returns no label, which tells the caller
            // to stop.
            Label clientLabel = null;
            // The using block disposes the picker form after its modal dialog closes.
            using (LabelPickerBaseForm labelPickerForm = LabelPickerBaseForm.GetForm(type,
                PracticeLicenseService.LicenseServiceInstance.FirmId, clientGuid, clientId, galsaVelscription))
            {
                if (labelPickerForm.ShowDialog(this) == DialogResult.OK)
                {
                    if (labelPickerForm.Label != null)
                    {
                        clientLabel = labelPickerForm.Label;
                    }
                }
            }

            return clientLabel;
        }

        /// <summary>
        /// A generic handler to receive the notifications that a Credit Card Receipt was added 
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args"><see cref="CSPaymentReceiptEventArgs"/> instance containing credit card receipt details</param>
        private void CSPaymentReceiptAdded(object sender, CSPaymentReceiptEventArgs args)
        {
            // BeginInvoke runs the submittal on the grid's thread after this handler returns. The
            // null label makes the user pick one.
            BeginInvoke(new RunCsPaymentSubmittalDelegate(RunCreditCardSubmittal), new object[] {args.Row, null});
        }

        private void PrintCreditCardReceiptMenuItem_Click(object sender, EventArgs e)
        {
            // The row comes from _creditCardRow; an unbound row does nothing.
            DataRowView row = _creditCardRow.ListObject as DataRowView;
            if (row == null) return;
            var ledgerEntryKey = (int) row["ledger_entry_KEY"];
            var cc = GetCCSubmittalResults(ledgerEntryKey, 
            ServiceManager.CurrentDataService);
            // When GetCCSubmittalResults returns null, an error is shown and nothing is printed.
            if (cc == null)
            {
                MessageBox.Show(this,
                                ReceiptEntryStrings.ReceiptGrid_PrintCreditCard_NoCardOnFileMessage,
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            // The entry type and the result from GetCCSubmittalResults are passed to the print
            // options dialog.
            var ledgerEntryType = (LedgerEntryType) row["ledger_entry_type_KEY"];
            Reports.Custom.CreditCardReceipt.ShowOptionsAndPrint(cc, ledgerEntryType, this);
        }
        
        #endregion
    }
}
