/*
 * Imports one invoice from a global row, along with its billing decisions and their
 * taxing-authority rows, into a working data set and saves that set through Update. After the save
 * it either copies the update errors back onto the source rows, or writes the new keys back and
 * flags any amount that differs from the exported value. Every row it handles is passed to
 * IndicateProgress, which counts imported and failed rows per table in _importStatus and sends a
 * progress report about once a second. Failed rows are merged into the shared _errors data set,
 * which _errorsLock guards: merges take the write lock and writing the XML error file takes the
 * read lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Settings;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Log;
using System.Globalization;
using System.Xml.Serialization;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        #region Implementation of IAsyncOperation & related Members

        void ImportInvoiceRow(InvoiceData invData, DataRow globalRow, out int invoiceKey)
        {
            // Set before the try so the out parameter has a value even when an exception is caught
            // below.
            invoiceKey = 0;
            try
            {
                // Clears rows left from the previous invoice so they are not sent to Update a
                // second time.
                invData.DataSet.Clear();

                int invoiceNumber;
                var returnval = ImportInvoiceRowEx(invData, globalRow, out invoiceKey, out invoiceNumber);
                // A null result skips the rest: nothing is updated and no progress is counted for
                // this invoice.
                if (returnval != null)
                {
                    // Collects the billing decision and taxing-authority source rows so their
                    // errors and progress can be handled after the single Update call. The invoice
                    // row itself is not added to this list.
                    IList invoiceMsResults = new ArrayList();
                    // Finds the billing decisions by the invoice number that ImportInvoiceRowEx
                    // returned, not by the key.
                    DataRow[] billing_decisions =
                        global.BillingDecision.Table.Select(string.Format(new DataSetExpressionFormatter(),
                                                                           "{0:@} = {1}",
                                                                           global.BillingDecision.Columns.invoice_number.
                                                                               ColumnName,
                                                                           invoiceNumber));
                    foreach (DataRow billing_decision in billing_decisions)
                    {
                        invoiceMsResults.Add(billing_decision);

                        int billing_decision_key;
                        int billing_decision_number;
                        // The new key links the taxing-authority rows to this decision, and the
                        // number is used to find those rows in global.
                        ImportBillingDecisionRowEx(invData, billing_decision, invoiceKey, out billing_decision_key, out billing_decision_number);

                        DataRow[] taxingAuthority =
                            global.BillingDecisionTaxingAuthority.Table.Select(string.Format(new DataSetExpressionFormatter(),
                                                                                             "{0:@} = {1}",
                                                                                             global.
                                                                                                 BillingDecisionTaxingAuthority.
                                                                                                 Columns.
                                                                                                 billing_decision_number.
                                                                                                 ColumnName,
                                                                                             billing_decision_number));
                        foreach (DataRow row in taxingAuthority)
                        {
                            invoiceMsResults.Add(row);
                            ImportBillingDecisionTaxingAuthorityRowEx(invData, row, billing_decision_key);
                        }
                    }

                    // One Update saves the invoice, its decisions and their taxing-authority rows
                    // together. The returned set is disposed when this block ends.
                    using (DataSet updateResults = Update(_dataService, globalRow, invData.DataSet))
                    {
                        // The flag covers the whole batch, so if any saved row has errors, every
                        // row in the list takes the failure path.
                        bool importFailed = updateResults.HasErrors;
                        foreach (DataRow updateResult in invoiceMsResults)
                        {
                            // In the failure path only billing decision rows get errors copied.
                            // Taxing-authority rows keep their RowError unchanged, including the
                            // RowErrorNotImported text.
                            if (importFailed)
                            {
                                //Ensure that any errors in column level error events are added to the guid column                                
                                //we need to make sure we use the adapted tablename as this is where columnerrors get set.
                                if (updateResult.Table.TableName ==
                                    invData.BillingDecision.Table.TableName)
                                {
                                    // Result rows are matched to source rows by guid because the
                                    // updated set holds different row objects.
                                    var pk = (Guid) updateResult[global.BillingDecision.Columns.billing_decision_guid];

                                    foreach (DataRow ms in updateResults.Tables["Billing_Decision"].Rows)
                                    {
                                        if (ms[invData.BillingDecision.BillingDecisionGuid.ColumnName].Equals(pk))
                                        {
                                            foreach (DataColumn column in ms.GetColumnsInError())
                                            {
                                                // Copies only the columns that also exist in the
                                                // global table, since SetColumnError by name would
                                                // fail for the others.
                                                if (updateResult.Table.Columns.Contains(column.ColumnName))
                                                {
                                                    updateResult.SetColumnError(column.ColumnName, ms.GetColumnError(column));
                                                }
                                            }
                                            // Adds the row error to any existing guid column error
                                            // on a new line; for example, an existing "A" and a
                                            // row error "B" give "A", newline, "B".
                                            string errorMsg = updateResult.GetColumnError(
                                                global.BillingDecision.Columns.billing_decision_guid);
                                            if (errorMsg.Length > 0)
                                                errorMsg += Environment.NewLine;

                                            errorMsg += ms.RowError.Replace(RowErrorNotImported, string.Empty);

                                            updateResult.SetColumnError(
                                                global.BillingDecision.Columns.billing_decision_guid, errorMsg);
                                        }
                                    }
                                }
                            }
                            else
                                updateResult.RowError = updateResult.RowError.Replace(RowErrorNotImported, string.Empty);

                            // Called after the errors are copied so that HasErrors on the row
                            // decides the count and the error merge.
                            IndicateProgress(updateResult);
                        }

                        if (!importFailed)
                        {
                            var c = global.Invoice.Columns;
                            // Assumes the saved invoice is the first row of the Invoice result
                            // table.
                            DataRow row = updateResults.Tables["Invoice"].Rows[0];

                            globalRow[c.invoice_KEY] = row["invoice_KEY"];
                            globalRow[c.ledger_entry_KEY] = row["ledger_entry_KEY"];
                            // Compares the stored value with the exported one, with a null export
                            // treated as 0. Decimal equality ignores scale, so 100.00 and 100
                            // match, but 99.50 against 100 sets a column error.
                            SetColumnError(globalRow, c.amount,
                                           Convert.ToDecimal(row["amount"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.amount], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.discount,
                                           Convert.ToDecimal(row["discount"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.discount], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.expense_amount_adjusted,
                                           Convert.ToDecimal(row["expense_amount_adjusted"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.expense_amount_adjusted], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.expense_amount_billed,
                                           Convert.ToDecimal(row["expense_amount_billed"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.expense_amount_billed], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.progress_amount_billed,
                                           Convert.ToDecimal(row["progress_amount_billed"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.progress_amount_billed], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.sales_tax,
                                           Convert.ToDecimal(row["sales_tax"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.sales_tax], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.service_tax,
                                           Convert.ToDecimal(row["service_tax"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.service_tax], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.surcharge,
                                           Convert.ToDecimal(row["surcharge"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.surcharge], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.time_amount_adjusted,
                                           Convert.ToDecimal(row["time_amount_adjusted"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.time_amount_adjusted], 0D),
                                                             CultureInfo.InvariantCulture));

                            SetColumnError(globalRow, c.time_amount_billed,
                                           Convert.ToDecimal(row["time_amount_billed"], CultureInfo.InvariantCulture),
                                           Convert.ToDecimal(Coalesce(globalRow[c.time_amount_billed], 0D),
                                                             CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is appended to the invoice row as the full exception text, so the
                // import goes on with the next row.
                globalRow.RowError += e + Environment.NewLine;
            }
        }

        /// <summary>
        /// Same as the overload below, but takes no lock.
        /// </summary>
        private static void SetColumnError(DataRow row, DataColumn column, object practiceCsValue, object exportValue)
        {
            SetColumnError(row, column, practiceCsValue, exportValue, null);
        }

        private static void SetColumnError(DataRow row, DataColumn column, object practiceCsValue, object exportValue,
                                          ReaderWriterLockSlim rowLock)
        {
            // Both values are boxed, so they count as equal only when they are of the same type
            // and equal in value. The lock is taken only when an error is actually written.
            if (!exportValue.Equals(practiceCsValue))
            {
                try
                {
                    // The lock is optional, and callers pass one only when the row is shared
                    // between threads.
                    if (rowLock != null)
                        rowLock.EnterWriteLock();

                    // The message is formatted with the exported value first and the stored value
                    // second.
                    row.SetColumnError(column,
                                       StringFormatter.Format(MainStrings.ConversionDataImportFacade_ExportValueImportValueNotEqualError, exportValue.ToString(), practiceCsValue.ToString(),
                                                              Environment.NewLine));
                }
                finally
                {
                    if (rowLock != null)
                        rowLock.ExitWriteLock();
                }
            }
        }

        #region get invoice format
        /// <summary>
        /// Loads every Report_Definition row, keeps those with report_type_KEY 2 and no parent, and
        /// returns the key of the lowest-keyed one.
        /// </summary>
        object FindInvoiceReportDefinition()
        {
            const string table = "Report_Definition";
            DataSet dataSet = _dataService.Get(table);

            //Try and find real invoice format.

            DataRow[] rows = dataSet.Tables[table].Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} is null", "report_type_KEY", 2, "parent__report_definition_KEY"), "report_definition_KEY");

            // Throws instead of returning null, because the caller cannot build an invoice without
            // a format.
            if (rows.Length == 0)
                throw new ApplicationException(
                    "No invoice formats exist in the system.  An invoice cannot be created without a format.");

            return rows[0]["report_definition_KEY"];            
        }
        #endregion
        #region Progress Reporting

        void SendProgress()
        {
            // Sets the next report time one second ahead, which UpdateStatistics uses to throttle
            // reports.
            _nextProgressReport = DateTime.Now.AddSeconds(1);
            var stats = new ImportStat[_importStatus.Count];
            // Hands the reporter a copied array so it never iterates the live collection.
            _importStatus.Values.CopyTo(stats, 0);
            _progressReporter(stats);
        }

        void IndicateProgress(DataRow globalRow, string tableNameOverride = null, bool? hasErrorsOverride = null)
        {
            // The overrides change only which table and outcome are counted. Whether the row is
            // merged into the error set still depends on the row's own errors.
            bool rowHasErrors = globalRow.HasErrors;
            UpdateStatistics(tableNameOverride ?? globalRow.Table.TableName, hasErrorsOverride ?? globalRow.HasErrors);

            if (rowHasErrors)
            {
                DataTable table;
                // A table with more rows is cloned and given only this row, because merging the
                // whole table would copy its other error rows again.
                if (globalRow.Table.Rows.Count == 1)
                {
                    table = globalRow.Table;
                }
                else
                {
                    table = globalRow.Table.Clone();
                    table.ImportRow(globalRow);
                }
                MergeTableWithErrors(table);
                // Throttled by WriteErrorFile, so most calls do not touch the disk.
                WriteErrorFile();
            }
        }

        private void MergeTableWithErrors(DataTable table)
        {
            _errorsLock.EnterWriteLock();
            try
            {
                // Rows from the Error table are left out so errors are never merged back into
                // themselves.
                if (table.HasErrors && table.TableName != "Error") //never export the error table back to another error table.
                {
                    if (!_errors.Tables.Contains(table.TableName))
                    {
                        // The first time a table name is seen, an empty clone is merged to create
                        // its schema. Constraints are cleared so repeated failures with the same
                        // key can still be imported.
                        _errors.Merge(table.Clone());
                        _errors.Tables[table.TableName].Constraints.Clear();
                    }
                    DataTable errorTable = _errors.Tables[table.TableName];
                    // Copies only the rows that have errors.
                    foreach (DataRow dataRow in table.GetErrors())
                    {
                        errorTable.ImportRow(dataRow);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warning(e);
                WriteErrorFile();
                // Logs the failure, then rethrows so the caller sees it. The finally block still
                // releases the write lock.
                throw;
            }
            finally
            {
                _errorsLock.ExitWriteLock();
            }
        }

        private void UpdateStatistics(string tableName, bool hasErrors)
        {
            bool sendUpdate = false;
            // The lookup gives null for a table not seen before.
            ImportStat stat = (ImportStat)_importStatus[tableName];
            if (stat == null)
            {
                // A new table is reported at once. For example, the first Invoice row creates its
                // stat and sends a report, and later rows are reported only once the one-second
                // interval has passed.
                stat = new ImportStat(tableName, 0, 0);
                _importStatus[tableName] = stat;
                sendUpdate = true;
            }
            // Each call counts exactly one row, as either an error or an import.
            if (hasErrors)
                stat.Errors++;
            else
                stat.Imported++;
            if (sendUpdate || DateTime.Now >= _nextProgressReport)
            {
                SendProgress();
            }
        }

        private void WriteErrorFile()
        {
            //Store the error log to file.
            if (!_lastLogFileCreated.HasValue
                 ||
                 DateTime.Now >
                 _lastLogFileCreated.Value.AddMinutes(AppConfigFile.GetKeyData("ConversionImportLogFileUpdateFrequencyMinutes",1)))
            {
                // The read lock stops merges while the data set is being serialized.
                _errorsLock.EnterReadLock();
                try
                {
                    var serializer = new XmlSerializer(typeof(DataSet));
                    // File.Create replaces any existing file, so the file always holds the whole
                    // current error set.
                    using (FileStream stream = System.IO.File.Create(GetErrorFileName()))
                    {
                        serializer.Serialize(stream, _errors);
                    }
                }
                finally
                {
                    _errorsLock.ExitReadLock();
                }
                // Set only after a successful write, so if the write throws, the next call tries
                // again.
                _lastLogFileCreated = DateTime.Now;
            }
        }
        #endregion
        private string GetErrorFileName()
        {
            // Uses one fixed file name in the import folder, and each write replaces it.
            return Path.Combine(_path, "Import_Error.xml");
        }
        #endregion
    }
}
