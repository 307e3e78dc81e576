/*
 * Converts rows of a global conversion dataset into database rows for sheet entries, ledger entry
 * applications, invoices, billing decisions and billing decision taxing authorities, then commits
 * them through _dataService. Each import method resolves foreign keys through _keys or the lookup
 * tables passed in, builds a row in the target table, and on an exception appends the exception
 * text to the source global row's RowError and skips the row or returns null instead of throwing.
 * The two CommitEntries overloads loop: submit the dataset, and if rows come back in error, copy
 * the error text to the related global rows, report progress for them, drop the failed rows and
 * resubmit. ImportSortedInvoiceRows walks three record streams sorted by invoice number in step,
 * loading the billing decision and taxing authority records that belong with each invoice before
 * importing it. CheckAbort is called inside the long loops so a cancel request can stop them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.Main.Import {
    internal partial class ConversionDataImportFacade : AsyncOperation {
        /// <summary>
        /// Builds one Sheet_Entry row from a global row, using sheetEntryKey as its key and the
        /// three lookups for the engagement, project and task keys. An exception anywhere before
        /// Rows.Add leaves sheetEntryTable unchanged and puts the exception text on the global row.
        /// </summary>
        private void ImportSheetEntryRow( DataTable sheetEntryTable, DataRow globalRow, int sheetEntryKey,
            TwoKeyLookup<int, int, int> engagementKeyLookup, OneKeyLookup<int, int> projectKeyLookup,
            OneKeyLookup<int, int> taskKeyLookup ) {
            try {
                // The unboxing cast throws unless FindKey yields a boxed int, so an unresolved
                // client sends the whole row to the catch block.
                int clientKey = (int)_keys.FindKey( "Client", "client_id", globalRow[global.SheetEntry.Columns.client_id] );
                // The engagement is found by the pair (engagement template key, client key); -1 is
                // what Lookup returns when the pair is absent.
                int engagementKey = engagementKeyLookup.Lookup( (int)_keys.FindEngagementTemplateKey( globalRow[global.SheetEntry.Columns.engagement_id] ), clientKey, -1 );
                object staffKey = _keys.FindKey( "Staff", "staff_id", globalRow[global.SheetEntry.Columns.staff_id] );
                object billingRateTypeKey = _keys.FindKey( "Billing_Rate_Type", BillingRateTypeEntity.Description, globalRow[global.SheetEntry.Columns.staff_billing_rate_description] );
                DateTime entryDate = Convert.ToDateTime( globalRow[global.SheetEntry.Columns.entry_date], CultureInfo.InvariantCulture );
                // The staff billing rate depends on staff, rate type and entry date together, so
                // all three must be resolved first.
                object staffBillingRateKey = _keys.FindStaffBillingRateKey( staffKey, billingRateTypeKey, entryDate );
                string biller_note = Coalesce( globalRow[global.SheetEntry.Columns.biller_note], string.Empty).ToString();
                string comment = Coalesce( globalRow[global.SheetEntry.Columns.comment], string.Empty).ToString();

                // A null project or task number means the entry has none; a number with no match
                // comes back as -1.
                int? projectNumber = globalRow.Field<int?>( global.SheetEntry.Columns.project_number );
                int? projectKey = ( projectNumber == null ) ? null : projectKeyLookup.Lookup( projectNumber.Value, -1 );
                int? taskNumber = globalRow.Field<int?>( global.SheetEntry.Columns.task_number );
                int? taskKey = ( taskNumber == null ) ? null : taskKeyLookup.Lookup( taskNumber.Value, -1 );

                // An unknown project or task is recorded on the global row but does not stop the
                // import; the entry is saved with no project or task.
                if ( projectKey == -1 ) {
                    globalRow.RowError += MainStrings.ConversionDataImportFacade_ProjectNotFound;
                    projectKey = null;
                }
                if ( taskKey == -1 ) {
                    globalRow.RowError += MainStrings.ConversionDataImportFacade_TaskNotFound;
                    taskKey = null;
                }

                DataRow sheetEntryRow = sheetEntryTable.NewRow();
                sheetEntryRow["sheet_entry_KEY"] = sheetEntryKey;
                // Writes the new key back to the global row so the source row records which
                // Sheet_Entry key it produced.
                globalRow[global.SheetEntry.Columns.sheet_entry_KEY] = sheetEntryRow["sheet_entry_KEY"];
                sheetEntryRow["activity_KEY"] = _keys.FindKey( "Activity", ActivityEntity.ActivityId, globalRow[global.SheetEntry.Columns.activity_id] );
                sheetEntryRow["amount"] = Coalesce( globalRow[global.SheetEntry.Columns.amount], 0.00M );
                // Only the exact value "Y" counts as overridden; any other value gives false.
                sheetEntryRow["amount_is_overridden"] = CoalesceToDefault( globalRow, global.SheetEntry.Columns.amount_is_overridden ).Equals( "Y" );
                sheetEntryRow["approved_date"] = globalRow[global.SheetEntry.Columns.approved_date];
                sheetEntryRow["approved__staff_KEY"] = _keys.FindKey( "Staff", "staff_id", globalRow[global.SheetEntry.Columns.approved_staff_id] );
                // The stored note is the format string filled with today's date (invariant short
                // form) and, only when a note was supplied, ": " plus that note; a note "Rush"
                // gives ": Rush", an empty note gives "".
                sheetEntryRow["biller_note"] = StringFormatter.Format( MainStrings.ConversionDataImportFacade_BillerNote, DateTime.Today.ToString( "d", CultureInfo.InvariantCulture ), ( biller_note.Length > 0 ) ? ": " + biller_note : "" );
                sheetEntryRow["client_KEY"] = clientKey;
                sheetEntryRow["comment"] = comment;
                sheetEntryRow["engagement_KEY"] = engagementKey;
                sheetEntryRow["entry_date"] = entryDate;
                sheetEntryRow["posted_date"] = globalRow[global.SheetEntry.Columns.posted_date];
                sheetEntryRow["posted__staff_KEY"] = _keys.FindKey( "Staff", "staff_id", globalRow[global.SheetEntry.Columns.posted_staff_id] );
                // SetField stores a null nullable int as DBNull in the column.
                sheetEntryRow.SetField( "project_KEY", ( projectKey == -1 ) ? null : projectKey );
                sheetEntryRow["sheet_date"] = globalRow[global.SheetEntry.Columns.sheet_date];
                // The source type "Progress" is rewritten to the description "Progress Billing"
                // before the lookup by description.
                sheetEntryRow["sheet_entry_type_KEY"] = _keys.FindKey( "Sheet_Entry_Type", SheetEntryTypeEntity.Description, globalRow[global.SheetEntry.Columns.sheet_entry_type].ToString().Replace( "Progress", "Progress Billing" ) );
                sheetEntryRow["staff_billing_rate_KEY"] = staffBillingRateKey;
                sheetEntryRow["staff_KEY"] = staffKey;
                sheetEntryRow.SetField( "task_KEY", ( taskKey == -1 ) ? null : taskKey );
                sheetEntryRow["unit_cost"] = Coalesce( globalRow[global.SheetEntry.Columns.unit_cost], 0.00M );
                sheetEntryRow["unit_price"] = Coalesce( globalRow[global.SheetEntry.Columns.unit_price], 0.00M );
                sheetEntryRow["units"] = Coalesce( globalRow[global.SheetEntry.Columns.units], 0.00M );
                // The row is added only after every column is set, so a failed lookup above never
                // leaves a half-filled row in the table.
                sheetEntryTable.Rows.Add( sheetEntryRow );
            }
            catch ( Exception ex ) {
                // Appends rather than replaces, so this text follows any project or task message
                // already added to the row.
                globalRow.RowError += ex + Environment.NewLine;
            }
        }

        /// <summary>
        /// Commits a batch whose rows are mapped back to global rows by data, retrying until an
        /// update succeeds. Failed rows are reported on their global rows and deleted, together
        /// with every database row in the same row set, before the next pass.
        /// </summary>
        private void CommitEntries( [NotNull] DataSet dataSet, BatchCommitData data ) {
            // _dataService.Update returns a dataset that replaces dataSet, so the caller's dataset
            // is kept here for the post-commit actions.
            DataSet originalDataSet = dataSet;

            while ( true ) {
                CheckAbort();
                // Runs on every pass, including retries after failed rows were deleted.
                data.PerformPreCommitActions( dataSet );

                try {
                    // With no pending changes, for example after every row was deleted, Update is
                    // skipped and the pass counts as a success.
                    if ( dataSet.HasChanges() ) {
                        dataSet = _dataService.Update( dataSet );
                    }
                }
                catch ( Exception ex ) {
                    // If Update threw without marking any row, every row is stamped with the
                    // exception; otherwise HasErrors would be false and the failed commit would be
                    // reported as a success.
                    if ( !dataSet.HasErrors ) {
                        foreach ( DataTable dataTable in dataSet.Tables ) {
                            foreach ( DataRow dataRow in dataTable.Rows ) {
                                dataRow.RowError = ex.ToString();
                            }
                        }
                    }
                }

                // Success path: the not-imported marker is removed from each global row awaiting a
                // report, progress is reported, and the post-commit actions get the dataset the
                // caller passed in.
                if ( !dataSet.HasErrors ) {
                    foreach ( DataRow globalRow in data.GlobalRowsNeedingProgressReporting ) {
                        CheckAbort();
                        globalRow.RowError = globalRow.RowError.Replace( RowErrorNotImported, string.Empty );
                        IndicateProgress( globalRow );
                    }
                    data.PerformPostCommitActions( originalDataSet );
                    return;
                }

                foreach ( DataTable databaseTable in dataSet.Tables ) {
                    DataRow[] errors = databaseTable.GetErrors();
                    if ( errors.Length > 0 ) {
                        foreach ( DataRow databaseRow in errors ) {
                            /*
							 * Determine the associated row of the single impacted row in
							 * the global dataset.  If there is no associated global row
							 * then ignore the error.
							 */
                            BatchCommitData.RowSet rowSet = data.GetRelatedRows( databaseRow );
                            // Built before any deletion, while the row still holds its row and
                            // column errors.
                            string rowErrorText = GetRowErrorText( databaseRow );

                            // An error row with no mapping to global rows cannot be reported on
                            // one, so it becomes a status message and only that row is deleted.
                            if ( rowSet == null ) {
                                string message = StringFormatter.Format( MainStrings.ConversionDataImportFacade_ErrorMappingError, rowErrorText );
                                CreateStatusMessage( message );
                                databaseRow.Delete();
                            }
                            else {
                                // Mark the global row as the row in error.
                                DataRow directCauseOfErrorGlobalRow = rowSet.DatabaseRowToSourceGlobalRow[databaseRow];
                                // The direct cause gets the plain error text; the related rows
                                // below get it wrapped in the related-error message.
                                directCauseOfErrorGlobalRow.RowError = rowErrorText;
                                // ProgressReportedGlobalRows keeps one global row from being
                                // reported twice when several database rows in its set fail or a
                                // later pass fails again.
                                if ( !rowSet.ProgressReportedGlobalRows.Contains( directCauseOfErrorGlobalRow ) ) {
                                    IndicateProgress( directCauseOfErrorGlobalRow );
                                    rowSet.ProgressReportedGlobalRows.Add( directCauseOfErrorGlobalRow );
                                }

                                // Mark all the global rows obtained through processing of the
                                // forward key columns.  These rows are considered congruent
                                // with the row in error.
                                foreach ( DataRow globalRow in rowSet.GlobalRows.Where( globalRow => ( globalRow != directCauseOfErrorGlobalRow ) ) ) {
                                    // Each related global row gets the same wrapped message,
                                    // replacing any earlier text.
                                    globalRow.RowError = StringFormatter.Format( MainStrings.ConversionDataImportFacade_RelatedError, rowErrorText );
                                    if ( !rowSet.ProgressReportedGlobalRows.Contains( globalRow ) ) {
                                        IndicateProgress( globalRow );
                                        rowSet.ProgressReportedGlobalRows.Add( globalRow );
                                    }
                                }

                                // Delete the database rows (and thus the dataset rows).
                                foreach ( DataRow relatedDatabaseRow in rowSet.DatabaseRows ) {
                                    // Every database row in the set is deleted, so the whole group
                                    // is left out of the next Update while the rest of the batch
                                    // is retried.
                                    relatedDatabaseRow.Delete();
                                }
                            }
                        }
                    }
                }
                // Update the actual database, committing changes that have no errors.
            }
        }

        /// <summary>
        /// Collects a row's errors as lines: "Table: rowError" when a row error exists, then
        /// "Table.Column: columnError" for each column in error. A Sheet_Entry row with row error
        /// "X" and an amount column error "Y" gives "Sheet_Entry: X" and "Sheet_Entry.amount: Y",
        /// each ending in a newline; a row with no errors gives an empty string.
        /// </summary>
        private static string GetRowErrorText( DataRow databaseRow ) {
            StringBuilder builder = new StringBuilder();


            if ( databaseRow.RowError.Length > 0 ) {
                builder.Append( StringFormatter.Format( "{0}: {1}{2}",
                    databaseRow.Table.TableName, databaseRow.RowError, Environment.NewLine ) );
            }

            foreach ( DataColumn columnInError in databaseRow.GetColumnsInError() ) {
                builder.Append( StringFormatter.Format( "{0}.{1}: {2}{3}",
                    databaseRow.Table.TableName, columnInError.ColumnName, databaseRow.GetColumnError( columnInError ),
                    Environment.NewLine ) );
            }
            return builder.ToString();
        }

        /// <summary>
        /// Commits one entity table whose rows are keyed by entityKeyColumnName, with globalRows
        /// mapping each key value to its source global row. Each failed pass removes the rows in
        /// error, reports them on their global rows and resubmits, until an update succeeds or the
        /// entity table is empty.
        /// </summary>
        private void CommitEntries( DataSet dataSet, Dictionary<int, DataRow> globalRows, string entityTableName, string entityKeyColumnName ) {
            /*
			 * When it fails, delete the row in error and resubmit
			 * Break when there are no rows left
			 */
            DataTable entityTable = dataSet.Tables[entityTableName];
            // An empty entity table ends the loop without reporting the global rows left in the
            // dictionary.
            while ( entityTable.Rows.Count > 0 ) {
                CheckAbort();
                try {
                    // The table reference is taken from the returned dataset, because later steps
                    // must inspect the rows Update handed back.
                    dataSet = _dataService.Update( dataSet );
                    entityTable = dataSet.Tables[entityTableName];
                }
                catch ( Exception databaseException ) {
                    // Stamps every entity row when the exception carried no row errors, so the
                    // failure is handled below instead of passing as a success.
                    if ( !dataSet.HasErrors ) {
                        foreach ( DataRow databaseRow in entityTable.Rows ) {
                            databaseRow.RowError = databaseException.ToString();
                        }
                    }
                }
                // Rows reported as failed were removed from globalRows below, so only the rows
                // still pending are cleared and reported here.
                if ( !dataSet.HasErrors ) {
                    foreach ( DataRow row in globalRows.Values ) {
                        // A database error on one sheet entry erroneously may indicate success on another.
                        // Hence, resetting the row error.
                        CheckAbort();
                        row.RowError = row.RowError.Replace( RowErrorNotImported, string.Empty );
                        IndicateProgress( row );
                    }
                    return;
                }

                // Errors are looked for first on the entity table itself.
                DataRow[] errorRows = entityTable.GetErrors();
                // When only child rows failed, each child's error text is appended to its parent
                // entity row, so that parent is treated as failed.
                if ( errorRows.Length == 0 ) {
                    // An error on a child row is carried to its entity row.
                    foreach ( DataRelation relation in entityTable.ChildRelations ) {
                        foreach ( DataRow childRow in relation.ChildTable.GetErrors() ) {
                            DataRow parentRow = childRow.GetParentRow( relation );
                            if ( parentRow != null ) {
                                parentRow.RowError += GetRowErrorText( childRow );
                            }
                        }
                    }
                    errorRows = entityTable.GetErrors();
                }
                // When the errors lie on tables with no link found, every entity row receives all
                // their text and is treated as failed, so the pass still removes rows.
                if ( errorRows.Length == 0 ) {
                    // Errors only on other tables cannot be traced to one entity row, so every
                    // entity row is treated as failed and carries those errors.
                    string otherTableErrors = string.Concat( dataSet.Tables.Cast<DataTable>().SelectMany( table => table.GetErrors() ).Select( GetRowErrorText ) );
                    errorRows = entityTable.Select();
                    foreach ( DataRow entityRow in errorRows ) {
                        entityRow.RowError = otherTableErrors;
                    }
                }
                // Each failed row is reported once, dropped from globalRows so a later success
                // pass does not clear its error, and removed from the table so it is not submitted
                // again.
                foreach ( DataRow row in errorRows.AsEnumerable() ) {
                    CheckAbort();
                    DataRow globalRow;
                    // Field<int> throws if the key column is null, so every entity row is expected
                    // to carry its key.
                    int keyColumnValue = row.Field<int>( entityKeyColumnName );
                    // A failed row with no matching global row is removed without reporting.
                    if ( globalRows.TryGetValue( keyColumnValue, out globalRow ) ) {
                        StringBuilder sb = new StringBuilder();
                        // Builds the same text as GetRowErrorText, using the row's table name as
                        // the prefix.
                        if ( row.RowError.Length > 0 ) {
                            sb.AppendFormat( "{0}: {1}{2}", row.Table.TableName, row.RowError, Environment.NewLine );
                        }

                        foreach ( DataColumn columnInError in row.GetColumnsInError() ) {
                            sb.Append( StringFormatter.Format( "{0}.{1}: {2}{3}",
                                row.Table.TableName, columnInError.ColumnName, row.GetColumnError( columnInError ), Environment.NewLine ) );
                        }
                        globalRow.RowError = sb.ToString();
                        IndicateProgress( globalRow );
                        globalRows.Remove( keyColumnValue );
                    }
                    entityTable.Rows.Remove( row );
                }
            }
        }

        /// <summary>
        /// Builds a Ledger_Entry_Application row in batchUpdateSet linking two ledger entries found
        /// by (entry type, entry number). Returns the new row's key, or null when either entry is
        /// missing (both its columns get a column error) or when an exception was recorded on the
        /// row.
        /// </summary>
        private int? ImportLedgerEntryApplicationRow( DataSet batchUpdateSet, DataRow globalRow, TwoKeyLookup<int, int, int> ledgerEntryKeyLookup ) {
            try {
                string fromType = globalRow.Field<string>( global.LedgerEntryApplication.Columns.from_type );
                int fromNumber = globalRow.Field<int>( global.LedgerEntryApplication.Columns.from_entry_number );
                int fromLedgerEntryType = (int)ToLedgerEntryType( fromType );
                object fromLedgerEntryKey = ledgerEntryKeyLookup.Lookup( fromLedgerEntryType, fromNumber, -1 );
                // Lookup returns a boxed int here, so the sentinel is compared with Equals rather
                // than ==, which would compare references.
                if ( ( -1 ).Equals( fromLedgerEntryKey ) ) {
                    globalRow.SetColumnError( global.LedgerEntryApplication.Columns.from_type, MainStrings.ConversionDataImportFacade_EntryDoesNotExist );
                    globalRow.SetColumnError( global.LedgerEntryApplication.Columns.from_entry_number, MainStrings.ConversionDataImportFacade_EntryDoesNotExist );
                    return null;
                }
                string toType = globalRow.Field<string>( global.LedgerEntryApplication.Columns.to_type );
                int toNumber = globalRow.Field<int>( global.LedgerEntryApplication.Columns.to_entry_number );
                int toLedgerEntryType = (int)ToLedgerEntryType( toType );
                object toLedgerEntryKey = ledgerEntryKeyLookup.Lookup( toLedgerEntryType, toNumber, -1 );
                // Only reached once the from-entry exists, so a missing from-entry yields errors
                // on the from columns only.
                if ( ( -1 ).Equals( toLedgerEntryKey ) ) {
                    globalRow.SetColumnError( global.LedgerEntryApplication.Columns.to_type, MainStrings.ConversionDataImportFacade_EntryDoesNotExist );
                    globalRow.SetColumnError( global.LedgerEntryApplication.Columns.to_entry_number, MainStrings.ConversionDataImportFacade_EntryDoesNotExist );
                    return null;
                }

                DataTable ledgerEntryApplicationTable = batchUpdateSet.Tables["Ledger_Entry_Application"];
                DataRow ledgerEntryApplicationRow = ledgerEntryApplicationTable.NewRow();
                // Convert.ToDecimal throws on a null amount, which sends the row to the catch
                // block.
                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.AppliedAmount] = Convert.ToDecimal( globalRow[global.LedgerEntryApplication.Columns.applied_amount], CultureInfo.InvariantCulture );
                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = fromLedgerEntryKey;
                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] = toLedgerEntryKey;
                if ( ledgerEntryApplicationRow.RowState == DataRowState.Detached ) {
                    ledgerEntryApplicationTable.Rows.Add( ledgerEntryApplicationRow );
                }

                // The key is read after the row is added; if it is DBNull, the cast throws and the
                // catch records the error and returns null.
                return (int?)ledgerEntryApplicationRow[LedgerEntryApplicationEntity.LedgerEntryApplicationKey];
            }
            catch ( Exception exc ) {
                globalRow.RowError += exc + Environment.NewLine;
            }

            return null;
        }

        /// <summary>
        /// Imports invoices in entry-number order while merging in billing decision and billing
        /// decision taxing authority records sorted by invoice number. The three global tables hold
        /// only the current invoice's records at any time.
        /// </summary>
        private void ImportSortedInvoiceRows( ConversionTableObject invObj ) {
            if ( invObj.RecordCount == 0 ) {
                return;
            }

            // One InvoiceData is shared by every invoice in the file.
            InvoiceData invData = new InvoiceData( _dataService, InvoiceEntity.Instance );
            ConversionTableObject billingDecisionObj = global.BillingDecision.TableObj;
            ConversionTableObject billingDecisionTaxingAuthorityObj = global.BillingDecisionTaxingAuthority.TableObj;
            using ( SortedXmlFileEnumerator invEnum = new SortedXmlFileEnumerator( invObj, global.Invoice.Columns.entry_number ) )
            using ( SortedXmlFileEnumerator bdEnum = new SortedXmlFileEnumerator( billingDecisionObj, global.BillingDecision.Columns.invoice_number ) )
            using ( SortedXmlFileEnumerator bdtaEnum = new SortedXmlFileEnumerator( billingDecisionTaxingAuthorityObj, global.BillingDecisionTaxingAuthority.Columns.invoice_number ) ) {
                // The child enumerators are advanced once here; their position then carries over
                // from one invoice to the next. With invoices 10 and 12 and billing decisions for
                // 9, 10, 10, 11, 12: invoice 10 loads 9, 10 and 10 and stops on 11, and invoice 12
                // then loads 11 and 12.
                bool bdEnumKeepGoing = bdEnum.MoveNext();
                bool bdtaEnumKeepGoing = bdtaEnum.MoveNext();
                while ( invEnum.MoveNext() ) {
                    try {
                        XmlTableRecord invRecord = (XmlTableRecord)invEnum.Current;
                        // The invoice number is read from the raw record so it can be compared
                        // with the child records' invoice numbers.
                        int invoiceNumber = Convert.ToInt32( invRecord[global.Invoice.Columns.entry_number.ColumnName], CultureInfo.InvariantCulture );
                        // Loads the invoice record into the global Invoice table and returns the
                        // row used for the import and for progress.
                        DataRow invRow = invObj.LoadRecord( invRecord );
                        /*
                         * Load all billingDecisions and all taxingAturhoritys matching and less than invoiceNumber,
                         * then break out of the loop.  Leave enumerator positioned on the first element greater than
                         * the invoice number for the next pass into the loop.
                         */
                        while ( bdEnumKeepGoing ) {
                            XmlTableRecord bdRecord = (XmlTableRecord)bdEnum.Current;
                            // Child records are consumed while their invoice number is not greater
                            // than the current one, so records for a number with no invoice are
                            // loaded with the next higher invoice.
                            if ( Convert.ToInt32( bdRecord[global.BillingDecision.Columns.invoice_number.ColumnName], CultureInfo.InvariantCulture ) > invoiceNumber ) {
                                break;
                            }
                            billingDecisionObj.LoadRecord( bdRecord );
                            bdEnumKeepGoing = bdEnum.MoveNext();
                        }
                        while ( bdtaEnumKeepGoing ) {
                            XmlTableRecord bdtaRecord = (XmlTableRecord)bdtaEnum.Current;
                            if ( Convert.ToInt32( bdtaRecord[global.BillingDecisionTaxingAuthority.Columns.invoice_number.ColumnName], CultureInfo.InvariantCulture ) > invoiceNumber ) {
                                break;
                            }
                            billingDecisionTaxingAuthorityObj.LoadRecord( bdtaRecord );
                            bdtaEnumKeepGoing = bdtaEnum.MoveNext();
                        }
                        // Checked after loading but before the import, so an abort leaves this
                        // invoice unsaved.
                        CheckAbort();

                        int invoiceKey;
                        ImportInvoiceRow( invData, invRow, out invoiceKey );
                        IndicateProgress( invRow );
                    }
                    finally {
                        // As the rows get saved, XmlTableRow(s) can be removed from memory since they are no longer needed.
                        global.Invoice.Table.Clear();
                        // The finally block runs even when the import throws, in which case the
                        // exception still leaves the method.
                        global.BillingDecision.Table.Clear();
                        global.BillingDecisionTaxingAuthority.Table.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one Invoice row from a global invoice row, filling missing staff and dates from
        /// one another. Returns the row, or null after recording an exception; invoiceKey stays 0
        /// on failure while invoiceNumber may already hold the parsed number.
        /// </summary>
        private DataRow ImportInvoiceRowEx( InvoiceData invData, DataRow globalRow, out int invoiceKey, out int invoiceNumber ) {
            invoiceKey = 0;
            invoiceNumber = 0;
            try {
                Global.InvoiceTable.Definition invDef = global.Invoice.Columns;
                invoiceNumber = Convert.ToInt32( globalRow[invDef.entry_number], CultureInfo.InvariantCulture );
                object approvedDate = globalRow[invDef.approved_date];
                object postedDate = globalRow[invDef.posted_date];
                object billedStaffID = _keys.FindStaffKey( globalRow[invDef.billed__staff_id] );
                object billedDate = CoalesceToDefault( globalRow, invDef.billed_date );
                object approvedStaffKey = _keys.FindStaffKey( globalRow[invDef.approved__staff_id] );
                object postedStaffID = _keys.FindStaffKey( globalRow[invDef.posted__staff_id] );

                // With no billing staff, the signed-in user's staff key is used.
                if ( billedStaffID == DBNull.Value || billedStaffID == null ) {
                    billedStaffID = ServiceManager.CurrentAuthorization.StaffKey;
                }
                // Fills approval and posting from one another: an approval date with no staff
                // takes the billing staff, approval staff with no date takes the billed date.
                // Posting does the same but takes the approval date, which may itself have just
                // come from the billed date.
                if ( approvedStaffKey == DBNull.Value && approvedDate is DateTime ) {
                    approvedStaffKey = billedStaffID;
                }
                if ( approvedStaffKey is int && !( approvedDate is DateTime ) ) {
                    approvedDate = billedDate;
                }
                if ( postedStaffID == DBNull.Value && postedDate is DateTime ) {
                    postedStaffID = billedStaffID;
                }
                if ( postedStaffID is int && !( postedDate is DateTime ) ) {
                    postedDate = approvedDate;
                }

                DataTable invoiceTable = invData.Invoice.Table;
                DataRow invoiceRow = invoiceTable.NewRow();
                // Each invoice gets a newly allocated ledger entry key from the data service.
                invoiceRow[invData.Invoice.LedgerEntryKey] = _dataService.AllocateUniqueIdentifier( LedgerEntryEntity.Instance );
                invoiceRow[invData.Invoice.ApprovedStaffKey] = approvedStaffKey;
                invoiceRow[invData.Invoice.ApprovedDate] = approvedDate;
                invoiceRow[invData.Invoice.BilledStaffKey] = billedStaffID;
                invoiceRow[invData.Invoice.BilledDate] = billedDate;
                invoiceRow[invData.Invoice.ClientKey] = _keys.FindClientKey( globalRow[invDef.client_id] );
                invoiceRow[invData.Invoice.PostedStaffKey] = postedStaffID;
                invoiceRow[invData.Invoice.PostedDate] = postedDate;
                invoiceRow[invData.Invoice.Comments] = Coalesce( globalRow[invDef.comments], "" );
                invoiceRow[invData.Invoice.DueDate] = CoalesceToDefault( globalRow, invDef.due_date );
                invoiceRow[invData.Invoice.InvoiceDate] = CoalesceToDefault( globalRow, invDef.invoice_date );
                // Every invoice row gets the same report definition from
                // FindInvoiceReportDefinition.
                invoiceRow[invData.Invoice.ReportDefinitionKey] = FindInvoiceReportDefinition();
                invoiceRow[invData.Invoice.InvoiceNumber] = invoiceNumber;
                invoiceRow[invData.Invoice.Reference] = Coalesce( globalRow[invDef.reference], "" );
                // Printed is true only for the exact value "Y"; null gives false.
                invoiceRow[invData.Invoice.Printed] = !globalRow.IsNull( invDef.printed ) && globalRow[invDef.printed].Equals( "Y" );
                invoiceTable.Rows.Add( invoiceRow );
                // Read after Rows.Add; if the key column is DBNull, Convert.ToInt32 throws and the
                // catch records it.
                invoiceKey = Convert.ToInt32( invoiceRow[invData.Invoice.InvoiceKey], CultureInfo.InvariantCulture );
                return invoiceRow;
            }
            catch ( Exception ex ) {
                globalRow.RowError += ex + Environment.NewLine;
            }
            return null;
        }

        /// <summary>
        /// Builds a Billing_Decision row for an invoice, linking it to the sheet entry imported
        /// with the same sheet entry number. Returns null when that sheet entry is unknown or an
        /// exception was recorded, leaving billingDecisionKey at 0.
        /// </summary>
        private DataRow ImportBillingDecisionRowEx( InvoiceData invData, DataRow globalRow, int invoiceKey, out int billingDecisionKey, out int billingDecisionNumber ) {
            billingDecisionKey = 0;
            billingDecisionNumber = 0;
            try {
                Global.BillingDecisionTable.Definition bdDef = global.BillingDecision.Columns;
                billingDecisionNumber = Convert.ToInt32( globalRow[bdDef.billing_decision_number], CultureInfo.InvariantCulture );
                int sheetEntryNumber = globalRow.Field<int>( bdDef.sheet_entry_number );
                int sheetEntryKey;
                // The same new GUID is written to the global row and the Billing_Decision row,
                // tying the source row to the database row.
                Guid guid = Guid.NewGuid();
                globalRow[bdDef.billing_decision_guid] = guid;

                // Lookup the corresponding [Sheet Entry].[sheet_entry_KEY] using the common [sheet_entry_number].
                // This key column value is needed to create the [Billing Decsion] records.
                if ( !_sheetEntryNumberToKeyMap.TryGetValue( sheetEntryNumber, out sheetEntryKey ) ) {
                    // No row is created here; control falls through to the final return null.
                    globalRow.RowError += StringFormatter.Format( MainStrings.ConversionDataImportFacade_SheetEntryMissing, Formatter.FormatInteger( sheetEntryNumber, CultureInfo.InvariantCulture, false ) );
                }
                else {
                    DataTable billingDecisionTable = invData.BillingDecision.Table;
                    DataRow billingDecisionRow = billingDecisionTable.NewRow();
                    billingDecisionRow[invData.BillingDecision.InvoiceKey] = invoiceKey;
                    billingDecisionRow[invData.BillingDecision.SheetEntryKey] = sheetEntryKey;
                    billingDecisionRow[invData.BillingDecision.Adjustment] = CoalesceToDefault( globalRow, bdDef.adjustment );
                    billingDecisionRow[invData.BillingDecision.BillAmount] = CoalesceToDefault( globalRow, bdDef.bill_amount );
                    billingDecisionRow[invData.BillingDecision.Discount] = CoalesceToDefault( globalRow, bdDef.discount );
                    billingDecisionRow[invData.BillingDecision.Surcharge] = CoalesceToDefault( globalRow, bdDef.surcharge );
                    billingDecisionRow[invData.BillingDecision.UnitsClosed] = CoalesceToDefault( globalRow, bdDef.units_closed );
                    billingDecisionRow[invData.BillingDecision.BillingDecisionGuid] = guid;
                    billingDecisionTable.Rows.Add( billingDecisionRow );
                    // Read after Rows.Add, like the invoice key.
                    billingDecisionKey = Convert.ToInt32( billingDecisionRow[invData.BillingDecision.BillingDecisionKey], CultureInfo.InvariantCulture );
                    return billingDecisionRow;
                }
            }
            catch ( Exception ex ) {
                globalRow.RowError += ex + Environment.NewLine;
            }
            return null;
        }

        /// <summary>
        /// Builds a Billing_Decision_Taxing_Authority row for the decision whose key the caller
        /// passes, with the authority found by its description. Returns the row, or null after
        /// recording an exception on the global row.
        /// </summary>
        private DataRow ImportBillingDecisionTaxingAuthorityRowEx( InvoiceData invData, DataRow globalRow, int billingDecisionKey ){
            try {
                Global.BillingDecisionTaxingAuthorityTable.Definition bdtaDef = global.BillingDecisionTaxingAuthority.Columns;
                // A DBNull description becomes an empty string before the lookup.
                object taxingAuthorityKey = _keys.FindTaxingAuthorityKey( globalRow[bdtaDef.taxing_authority_description].ToString() );

                DataTable billingDecisionTaxingAuthorityTable = invData.BillingDecisionTaxingAuthority.Table;
                DataRow billingDecisionTaxingAuthorityRow = billingDecisionTaxingAuthorityTable.NewRow();
                billingDecisionTaxingAuthorityRow[invData.BillingDecisionTaxingAuthority.Amount] = CoalesceToDefault( globalRow, bdtaDef.amount );
                billingDecisionTaxingAuthorityRow[invData.BillingDecisionTaxingAuthority.BillingDecisionKey] = billingDecisionKey;
                billingDecisionTaxingAuthorityRow[invData.BillingDecisionTaxingAuthority.TaxingAuthorityKey] = taxingAuthorityKey;
                // The amount and both keys are set before the row is added, so an exception above
                // leaves the table unchanged.
                billingDecisionTaxingAuthorityTable.Rows.Add( billingDecisionTaxingAuthorityRow );
                return billingDecisionTaxingAuthorityRow;
            }
            catch ( Exception ex ) {
                globalRow.RowError += ex + Environment.NewLine;
            }
            return null;

        }
    }
}
