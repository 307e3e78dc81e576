/*
 * Builds a review layer over receipt ledger entries: one summary row per control date, related to
 * every ledger entry with that date, so a user can select dates and approve, post, unapprove or
 * unpost all their entries together. Load clears the model, has a ReceiptEntryFacade query the
 * filtered entries, builds review rows from that facade's ledger entry table, then merges
 * everything into one shared DataSet. UpdateLedgerEntries applies the action to the children of
 * selected rows, copies the first failure onto the review row, saves each modified entry on its
 * own, merges refreshed rows back and recomputes the Yes/No/Partial flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Represents the entire data model that is relevant to the Review Ledger Entry business use case.
    /// Different forms may use this class to govern the lifetime of the data model but should not
    /// use the class directly. Different use cases involving ledger entries should be written as
    /// subclasses of the facade classes. For example, see the manual ledger entry editor, the 
    /// accrual ledger entry editor, and the receipt ledger entry editor.
    /// </summary>
    [PublicAPI]
    public class ReviewReceiptEntryFacade
    {
        /// <summary>
        /// Shared by every method: holds the merged receipt facade tables plus the review table,
        /// and the LedgerEntry module edits its rows in place.
        /// </summary>
        private readonly DataSet _reviewData;
        private readonly ReceiptEntryFacade _receiptEntryFacade;
        private readonly LedgerEntry _ledgerEntry;

        public const string ReviewLedgerEntryTable = "review_ledger_entry";

        public const string SelectedForReview = "selected_for_review";

        public const string LedgerEntryCount = "entry_count_by_control_date";

        public const string DebitAmount = "debit_amount_by_control_date";

        public const string CreditAmount = "credit_amount_by_control_date";

        public const string ApprovedByControlDate = "approved_by_control_date";

        public const string PostedByControlDate = "posted_by_control_date";

        public const string RelationFromReviewLedgerEntryToLedgerEntry = "FK_review_ledger_entry__Ledger_Entry";

        public ReviewReceiptEntryFacade()
        {
            _reviewData = new DataSet {Locale = CultureInfo.InvariantCulture};
            // With constraints off, ledger entries can be merged even when no review row has their
            // control date, such as rows merged by LoadLedgerEntryApplications, without the
            // relation added in CreateReviewTable rejecting them.
            _reviewData.EnforceConstraints = false;
            _receiptEntryFacade = new ReceiptEntryFacade();
            // The receipt facade's tables are merged before CreateReviewTable runs because the
            // relation it adds needs the ledger entry table's control_date column to exist
            // already.
            _receiptEntryFacade.Initialize();
            _reviewData.Merge(_receiptEntryFacade);
            
            CreateReviewTable();

            // The module works directly on _reviewData, so its approve and post calls change the
            // same rows the review table's relation reaches.
            _ledgerEntry = new LedgerEntry(_reviewData, ServiceManager.CurrentDataService, FirmSettings.Instance);
        }

        public DataSet ReviewLedgerEntryData
        {
            get
            {
                return _reviewData;
            }
        }

        public void Load(ApplyFilterEventArgs args, bool unapproved, bool unposted, int limit, IEnumerable<SortElement> sortedColumns)
        {
            _reviewData.Clear();
            
            // Load the filtered ledger entry data
            _receiptEntryFacade.LoadLedgerEntriesByFilter(args, unapproved, unposted, limit, sortedColumns);

            // Populate the review table
            var controlDateSortElement = new List<SortElement>(sortedColumns).Find(x => x.Key == "control_date");
            // Find returns null when the caller did not sort on control_date, and
            // PopulateReviewTable then orders the dates descending. The review rows are built from
            // the facade's own table because _reviewData was just cleared and only gets the
            // entries in the merge that follows.
            PopulateReviewTable(controlDateSortElement);
            
            // Merge data into the current data set
            _reviewData.Merge(_receiptEntryFacade);
        }

        /// <summary>
        /// Uses a fresh facade so the entries already loaded in the shared facade are left as they
        /// are. The key is unboxed to int, so any other boxed type throws InvalidCastException.
        /// </summary>
        public void LoadLedgerEntryApplications(object ledgerEntryKey)
        {
            var receiptEntryFacade = new ReceiptEntryFacade();
            receiptEntryFacade.Initialize();
            receiptEntryFacade.LoadLedgerEntryApplications((int) ledgerEntryKey);

            _reviewData.Merge(receiptEntryFacade);
        }

        public void UpdateLedgerEntries(ReviewLedgerEntryAction reviewAction)
        {
            // Clearing old errors and rejecting unsaved ledger entry edits means only the changes
            // made by this call are selected as modified and saved below.
            _reviewData.ClearErrors();
            _reviewData.Tables[LedgerEntryEntity._TableName].RejectChanges();

            // Apply PractiCE logic to the chosen ledger entries
            var selectedRows = _reviewData.Tables[ReviewLedgerEntryTable].Select(string.Format(CultureInfo.InvariantCulture, "{0} = true", SelectedForReview));
            foreach (var selectedRow in selectedRows)
            {
                foreach (var ledgerEntry in selectedRow.GetChildRows(RelationFromReviewLedgerEntryToLedgerEntry))
                {
                    var success = true;

                    // Apply the specific action
                    switch (reviewAction)
                    {
                    // Each action only touches entries not already in its target state; an entry
                    // that is already approved keeps success true and still goes through
                    // validation.
                    case ReviewLedgerEntryAction.ApproveLedgerEntries:
                        if (ledgerEntry["approved__staff_KEY"] == DBNull.Value)
                        {
                            success = _ledgerEntry.ApproveLedgerEntries(ServiceManager.CurrentAuthorization.StaffKey,
                                ledgerEntry);
                        }
                        break;
                    case ReviewLedgerEntryAction.PostLedgerEntries:
                        if (ledgerEntry["posted__staff_KEY"] == DBNull.Value)
                        {
                            success = _ledgerEntry.PostLedgerEntries(ServiceManager.CurrentAuthorization.StaffKey, ledgerEntry);
                        }
                        break;
                    case ReviewLedgerEntryAction.UnapproveLedgerEntries:
                        if (ledgerEntry["approved__staff_KEY"] != DBNull.Value)
                        {
                            success = _ledgerEntry.UnapproveLedgerEntries(ledgerEntry);
                        }
                        break;
                    case ReviewLedgerEntryAction.UnpostLedgerEntries:
                        if (ledgerEntry["posted__staff_KEY"] != DBNull.Value)
                        {
                            success = _ledgerEntry.UnpostLedgerEntries(ledgerEntry);
                        }
                        break;
                    }
                    
                    // The && chain stops at the first validation that fails, so at most one of
                    // them sets errors on the entry.
                    if (success)
                    {
                        // Validate the date fields
                        success = _ledgerEntry.ValidateApprovedBy(ledgerEntry) && 
                            _ledgerEntry.ValidatePostedBy(ledgerEntry) && 
                            _ledgerEntry.ValidateDateFields(ledgerEntry);
                    }

                    // Only the review row of the failing date receives the error, and only for
                    // columns the review table also has; the inner loop then stops at this entry.
                    if (!success)
                    {
                        // Copy the errors
                        selectedRow.RowError = ledgerEntry.RowError;
                        foreach (DataColumn column in ledgerEntry.GetColumnsInError())
                        {
                            // Copy the correct LE column errors to the review row
                            if (selectedRow.Table.Columns.Contains(column.ColumnName))
                            {
                                selectedRow.SetColumnError(column.ColumnName, ledgerEntry.GetColumnError(column));
                            }
                        }

                        // Stop (note we are still in the LE loop)
                        break;
                    }   
                }

                // One failing entry stops the whole scan, so any error from the action or
                // validation step means nothing is saved at all.
                if (_reviewData.HasErrors)
                {
                    // Stop (note we are still in the RLE loop)
                    break;
                }
            }
            
            // Validate the review data set and save
            if (!_reviewData.HasErrors)
            {
                // A schema clone of the ledger entry table, so each modified row can be sent to
                // the data service on its own instead of the whole model.
                var changeDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                changeDataSet.Tables.Add(_reviewData.Tables[LedgerEntryEntity._TableName].Clone());

                // Exclude invoices and prepayments in case the nested update code marked them as modified
                var restrictions = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1} AND {0:@} <> {2}", "ledger_entry_type_KEY", 1, 2);
                // Only rows in the Modified state are sent, so entries whose action made no change
                // are skipped.
                var modifiedRows = _reviewData.Tables[LedgerEntryEntity._TableName].Select(restrictions, string.Empty, DataViewRowState.ModifiedCurrent);
                // Taken once, so every entry saved in this pass gets the same approved or posted
                // date even if the loop runs past midnight.
                var today = DateTime.Today;
                
                // Validate the parent-child relationships for the ledger entries with errors
                foreach (var modifiedRow in modifiedRows)
                {
                    // The following must be done to avoid updating everything in the data set
                    changeDataSet.Clear();
                    // The stamps are applied to the row in _reviewData before it is imported, so
                    // the copy that is sent carries the dates.
                    LedgerEntry.TimestampApprovedDate(modifiedRow, today);
                    LedgerEntry.TimestampPostedDate(modifiedRow, today);
                    // ImportRow keeps the Modified state, which both the key query on the next
                    // line and the update depend on.
                    changeDataSet.Tables[LedgerEntryEntity._TableName].ImportRow(modifiedRow);
                    var ledgerEntryKeysToRefresh = changeDataSet.Tables[LedgerEntryEntity._TableName].Rows.Cast<DataRow>().Where(row => row.RowState == DataRowState.Modified).Select(row => new Expression((int)row["ledger_entry_KEY"]));
                    changeDataSet = ServiceManager.CurrentDataService.Update(changeDataSet);
                    
                    // A failed save reverts the in-memory entry to its original values and copies
                    // the returned error onto it; the loop goes on, so one rejected entry does not
                    // stop the others from being saved.
                    if (changeDataSet.HasErrors)
                    {
                        // Copy the change errors to the ledger entry table
                        modifiedRow.RejectChanges();
                        var errorRow = changeDataSet.Tables[LedgerEntryEntity._TableName].Rows[0];
                        modifiedRow.RowError = errorRow.RowError;
                        foreach (DataColumn column in errorRow.GetColumnsInError())
                        {
                            // Copy the correct LE column errors to the review row
                            if (modifiedRow.Table.Columns.Contains(column.ColumnName))
                            {
                                modifiedRow.SetColumnError(column.ColumnName, errorRow.GetColumnError(column));
                            }
                        }

                        // Continue with the rest of the ledger entries
                    }
                    else
                    {
                        // Update the full model
                        var updatedLedgerEntryExpression = ReceiptEntryFacade.GetTopTableExpressionWithAggregates(Fields.LedgerEntryKey.In(ledgerEntryKeysToRefresh));
                        // Re-querying with the aggregate expression brings back the saved entries
                        // as the data service now holds them, and the merge replaces the local
                        // copies.
                        var ledgerEntryTable = ServiceManager.CurrentDataService.QueryTable(LedgerEntryEntity._TableName, updatedLedgerEntryExpression);
                        _reviewData.Merge(ledgerEntryTable);
                    }
                }

                // Updates the review status in the current data set
                if (_reviewData.HasErrors)
                {
                    // Save errors sit on ledger entry rows, so they are copied to the selected
                    // review rows where the user can see which date failed.
                    UpdateReviewTableErrors();
                }
                
                UpdateReviewTable();
                // Accepting here makes the saved state the new baseline, so the RejectChanges at
                // the start of the next call cannot undo it.
                _reviewData.AcceptChanges();
            }
        }

        public string GetFirstError()
        {
            return _reviewData.GetFirstError();
        }

        /// <summary>
        /// control_date is the primary key, so each date has at most one review row, and the
        /// relation lets GetChildRows return every ledger entry with that date.
        /// </summary>
        private void CreateReviewTable()
        {
            // Create the review table
            var reviewTable = new DataTable(ReviewLedgerEntryTable) { Locale = CultureInfo.InvariantCulture };
            _reviewData.Tables.Add(reviewTable);
            reviewTable.Columns.Add(SelectedForReview, typeof(bool));
            var controlDateColumn = reviewTable.Columns.Add("control_date", typeof(DateTime));
            reviewTable.PrimaryKey = new[] { controlDateColumn };

            // Add a one-to-many relation with the ledger entry table where the control date is the key
            _reviewData.Relations.Add(RelationFromReviewLedgerEntryToLedgerEntry, controlDateColumn, _reviewData.Tables[LedgerEntryEntity._TableName].Columns["control_date"]);

            // Add the summary columns
            var ledgerEntryCountColumn = reviewTable.Columns.Add(LedgerEntryCount, typeof(int));
            // Defaults give counts and amounts a value as soon as a row is added, before
            // UpdateReviewRow copies the real values in.
            ledgerEntryCountColumn.DefaultValue = 0;
            var debitAmountColumn = reviewTable.Columns.Add(DebitAmount, typeof(decimal));
            debitAmountColumn.DefaultValue = decimal.Zero;
            var creditAmountColumn = reviewTable.Columns.Add(CreditAmount, typeof(decimal));
            creditAmountColumn.DefaultValue = decimal.Zero;
            reviewTable.Columns.Add(ApprovedByControlDate, typeof(string));
            reviewTable.Columns.Add(PostedByControlDate, typeof(string));
        }

        /// <summary>
        /// Copies these same-named columns from one ledger entry, so the review row shows that
        /// entry's values; EndEdit commits the row started by DataView.AddNew into the table.
        /// </summary>
        private static void UpdateReviewRow(DataRow ledgerEntry, DataRowView reviewRow)
        {
            var columns = new[] { LedgerEntryCount, DebitAmount, CreditAmount, ApprovedByControlDate, PostedByControlDate };
            foreach (var columnName in columns)
            {
                reviewRow[columnName] = ledgerEntry[columnName];
            }
            reviewRow.EndEdit();
        }

        private void PopulateReviewTable(SortElement controlDate)
        {
            var view = new DataView(_reviewData.Tables[ReviewLedgerEntryTable]);
            DataRowView reviewRow = null;
            // Ascending only when a control_date sort exists and is ascending; a missing sort or a
            // descending one gives DESC.
            var direction = controlDate != null && controlDate.IsAscending ? " ASC" : " DESC";
            var ledgerEntries = _receiptEntryFacade.LedgerEntryTable.Select(string.Empty, "control_date" + direction);
            foreach (var ledgerEntry in ledgerEntries)
            {
                // Sorting by date puts entries with the same date next to each other, so a new
                // review row starts only when the date changes. For example, dates 5, 5, 3 in
                // descending order give two rows, dated 5 and 3, each filled from the first entry
                // with its date.
                if (reviewRow == null || !reviewRow["control_date"].Equals(ledgerEntry["control_date"]))
                {
                    reviewRow = view.AddNew();
                    reviewRow[SelectedForReview] = false;
                    reviewRow["control_date"] = ledgerEntry["control_date"];
                    UpdateReviewRow(ledgerEntry, reviewRow);
                }
            }

            // The generated rows are marked unchanged so they never count as pending changes in
            // the shared data set.
            _reviewData.Tables[ReviewLedgerEntryTable].AcceptChanges();
        }

        // Copies the row errors from ledger entry to review ledger entry
        private void UpdateReviewTableErrors()
        {
            // Only the first entry with errors under each selected date is copied, because the
            // inner loop breaks after it.
            var selectedRows = _reviewData.Tables[ReviewLedgerEntryTable].Select(string.Format(CultureInfo.InvariantCulture, "{0} = true", SelectedForReview));
            foreach (var selectedRow in selectedRows)
            {
                foreach (var ledgerEntry in selectedRow.GetChildRows(RelationFromReviewLedgerEntryToLedgerEntry))
                {
                    if (ledgerEntry.HasErrors)
                    {
                        selectedRow.RowError = ledgerEntry.RowError;
                        foreach (DataColumn column in ledgerEntry.GetColumnsInError())
                        {
                            // Copy the correct LE column errors to the review row
                            if (selectedRow.Table.Columns.Contains(column.ColumnName))
                            {
                                selectedRow.SetColumnError(column.ColumnName, ledgerEntry.GetColumnError(column));
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the approved and posted flags of each selected date from its entries after
        /// saving. For example, approved keys set, empty, set give Yes after the first entry, then
        /// Partial, and Partial stays because it is neither Yes nor No.
        /// </summary>
        private void UpdateReviewTable()
        {
            var selectedRows = _reviewData.Tables[ReviewLedgerEntryTable].Select(string.Format(CultureInfo.InvariantCulture, "{0} = true", SelectedForReview));
            foreach (var selectedRow in selectedRows)
            {
                var ledgerEntries = selectedRow.GetChildRows(RelationFromReviewLedgerEntryToLedgerEntry);
                // Resetting to DBNull lets the first child entry seed the flag; a date with no
                // entries keeps DBNull.
                selectedRow[ApprovedByControlDate] = DBNull.Value;
                selectedRow[PostedByControlDate] = DBNull.Value;

                foreach (var ledgerEntry in ledgerEntries)
                {
                    if (selectedRow[ApprovedByControlDate].Equals(DBNull.Value))
                    {
                        if (ledgerEntry["approved__staff_KEY"].Equals(DBNull.Value))
                        {
                            selectedRow[ApprovedByControlDate] = "No";
                        }
                        else
                        {
                            selectedRow[ApprovedByControlDate] = "Yes";
                        }
                    }
                    else if ((selectedRow[ApprovedByControlDate].Equals("Yes") && ledgerEntry["approved__staff_KEY"].Equals(DBNull.Value)) ||
                        (selectedRow[ApprovedByControlDate].Equals("No") && !ledgerEntry["approved__staff_KEY"].Equals(DBNull.Value)))
                    {
                        selectedRow[ApprovedByControlDate] = "Partial";
                    }

                    if (selectedRow[PostedByControlDate].Equals(DBNull.Value))
                    {
                        if (ledgerEntry["posted__staff_KEY"].Equals(DBNull.Value))
                        {
                            selectedRow[PostedByControlDate] = "No";
                        }
                        else
                        {
                            selectedRow[PostedByControlDate] = "Yes";
                        }
                    }
                    else if ((selectedRow[PostedByControlDate].Equals("Yes") && ledgerEntry["posted__staff_KEY"].Equals(DBNull.Value)) ||
                        (selectedRow[PostedByControlDate].Equals("No") && !ledgerEntry["posted__staff_KEY"].Equals(DBNull.Value)))
                    {
                        selectedRow[PostedByControlDate] = "Partial";
                    }
                }
            }
        }
    }
}
