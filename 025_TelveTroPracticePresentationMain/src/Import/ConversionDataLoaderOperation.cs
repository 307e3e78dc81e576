/*
 * Scans a directory for XML import files, records which files hold records of each known table,
 * and counts those records. It then sorts selected tables by key columns and stores the results as
 * sorted temp files on each table's ConversionTableObject. Each table is first split into chunk
 * files of at most 100,000 records, and each chunk is sorted in memory on its own.
 * BillingDecisionTaxingAuthority records are given an invoice_number, looked up from the sorted
 * BillingDecision files, and are sorted on that column. Progress runs from 0 to 50 during the scan
 * and from 50 upward during sorting. Cancellation surfaces as UserCanceledException, thrown by
 * CheckAbort inside the loops and caught in DoWork.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main.Import
{
    /// <summary>
    /// This operation reads through a directory of xml files, validating schema and sorts the records in
    /// a common sorted order
    /// </summary>
    internal class ConversionDataLoaderOperation : AsyncOperation
    {
        /// <summary>
        /// Thrown only by CheckAbort, so a cancel unwinds from any depth of the scan or sort to
        /// DoWork, which acknowledges it instead of treating it as a failure.
        /// </summary>
        private class UserCanceledException : Exception
        {
        }

        private readonly Global _global;
        private readonly string _path;
        private DateTime _timeStarted;
        private Exception _exception;
        private bool _finished;
        /// <summary>
        /// Earliest time the next progress event may be raised; both counters push it one second
        /// ahead after each report, so events arrive at most about once a second.
        /// </summary>
        private DateTime _nextUpdate = DateTime.Now;
        /// <summary>
        /// Share of directory files finished, set by ProcessFiles after each file; it is -1 until
        /// the first file is done, and -1 / 2 is 0 in integer division, so early reports show 0.
        /// </summary>
        private int _fileCompletePercentage = -1;
        /// <summary>
        /// Table object reused by ProcessRecordEx when a record's table name equals lastTableName.
        /// </summary>
        private ConversionTableObject lastCto;
        private string lastTableName = string.Empty;
        private string _currentFileName;
        /// <summary>
        /// Counts records during the scan, then is reset to 0 by DoSort and counts enumerated
        /// records while sorting; both progress messages show it.
        /// </summary>
        private int recordCount;
        /// <summary>
        /// Denominator for the sort percentage; DoSort adds record counts onto a start value of 1,
        /// so the division never sees zero.
        /// </summary>
        private double _recordsToSortCount = 1;

        public ConversionDataLoaderOperation(ISynchronizeInvoke target, string path, Global global)
            : base(target)
        {
            _path = path;
            _global = global;
        }

        public Exception Exception => _exception;

        public DateTime StartTime => _timeStarted;

        public bool IsFinished => _finished;

        /// <summary>
        /// Called once per recognized record during the scan, and also bumps the global total.
        /// Progress is half the file percentage, e.g. 3 of 4 files done gives 75 / 2 = 37.
        /// </summary>
        private void IncrementTotalRecordCount()
        {
            recordCount++;
            _global.IncrementRecordCount();
            var now = DateTime.Now;
            // Reports only when a second has passed and the count is a multiple of 250; at record
            // 600 after the deadline nothing is sent until record 750.
            if (now > _nextUpdate && recordCount % 250 == 0)
            {
                _nextUpdate = now.AddSeconds(1);
                OnProgressChanged(
                    new ProgressIndicatorChangedEventArgs(
                        _fileCompletePercentage / 2,
                        StringFormatter.Format(
                            MainStrings.ConversionDataLoaderOperation_FoundRecords,
                            Formatter.FormatInteger(recordCount, Formatter.CurrentCulture, true))));
            }
        }

        /// <summary>
        /// Sort-phase counterpart mapped onto 50 and up: with 500 records counted and
        /// _recordsToSortCount 1001, 100 * 500 / 1001 = 49.95 truncates to 49, reported as 50 + 49
        /// / 2 = 74.
        /// </summary>
        private void IncrementSortedRecordCount()
        {
            recordCount++;
            var now = DateTime.Now;
            if (now > _nextUpdate && recordCount % 250 == 0)
            {
                _nextUpdate = now.AddSeconds(1);
                var progress = (int) (100 * (decimal) recordCount / (decimal) _recordsToSortCount);
                OnProgressChanged(
                    new ProgressIndicatorChangedEventArgs(
                        50 + progress / 2, StringFormatter.Format(MainStrings.ConversionDataLoaderOperation_SortedRecords,
                            Formatter.FormatInteger(recordCount, Formatter.CurrentCulture, true))));
            }
        }

        /// <summary>
        /// The scan runs first so each table has its file list and record count, which the sorting
        /// helpers rely on.
        /// </summary>
        protected override void DoWork()
        {
            try
            {
                _timeStarted = DateTime.Now;
                _currentFileName = string.Empty;
                ProcessFiles();
                // These four tables are sorted on a single column; BillingDecision must be sorted
                // here because DoSort then builds the taxing authority keys from its sorted files.
                var sortInfo = new[]
                {
                    new TableColumnPair(_global.Invoice.Table, _global.Invoice.Columns.entry_number),
                    new TableColumnPair(_global.BillingDecision.Table, _global.BillingDecision.Columns.invoice_number),
                    new TableColumnPair(_global.Project.Table, _global.Project.Columns.project_number),
                    new TableColumnPair(_global.ProjectExtension.Table, _global.ProjectExtension.Columns.project_number)
                };
                DoSort(sortInfo, MainStrings.ConversionDataLoaderOperation_SortingRecords);
                // These tables are sorted by several columns, passed in the order given;
                // recordCount is not reset, so progress continues from the count DoSort reached.
                SortXmlFileRecords(
                    _global.Task.TableObj,
                    new[] {_global.Task.Columns.project_number, _global.Task.Columns.task_number},
                    IncrementSortedRecordCount, CheckAbort);
                SortXmlFileRecords(
                    _global.ProjectStaffAssignment.TableObj,
                    new[] {_global.ProjectStaffAssignment.Columns.project_number, _global.ProjectStaffAssignment.Columns.staff_id},
                    IncrementSortedRecordCount, CheckAbort);
                SortXmlFileRecords(
                    _global.TaskStaffAssignment.TableObj,
                    new[] {_global.TaskStaffAssignment.Columns.project_number, _global.TaskStaffAssignment.Columns.task_number, _global.TaskStaffAssignment.Columns.staff_id},
                    IncrementSortedRecordCount, CheckAbort);
                SortXmlFileRecords(
                    _global.StaffTargetRange.TableObj,
                    new[] { _global.StaffTargetRange.Columns.staff_id, _global.StaffTargetRange.Columns.to_date },
                    IncrementSortedRecordCount, CheckAbort);

                // A cancel requested after the last CheckAbort is acknowledged here, and _finished
                // is still set afterwards.
                if (CancelRequested)
                {
                    AcknowledgeCancel();
                }

                // ProcessFiles checks for abort but may have finished without any records
                // so the abort above may not be seen.
                _finished = true;
            }
            catch (UserCanceledException)
            {
                AcknowledgeCancel();
            }
            catch (Exception ex)
            {
                // The message uses the file name last set by ProcessFiles, which during sorting is
                // still the last directory file; the original exception is then rethrown
                // unchanged.
                _exception =
                    new InvalidOperationException(
                        StringFormatter.Format(MainStrings.ConversionDataLoaderOperation_ProblemReadingFile,
                            _currentFileName, ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// First totals records for the progress denominator, then sorts each listed table and
        /// finally builds the taxing authority files. BillingDecision is counted twice because
        /// InsertBdtaInvoiceKeys reads its records again: 10 invoices, 5 decisions, 3 authorities
        /// and two empty project tables give 1 + 10 + 5 + 5 + 3 = 24.
        /// </summary>
        private void DoSort(IEnumerable<TableColumnPair> sortInfo, string progressMessage)
        {
            _recordsToSortCount = 1;
            foreach (var tableColumn in sortInfo)
            {
                _recordsToSortCount += _global[tableColumn.Table.TableName].TableObj.RecordCount;
            }
            var bdInfo = _global.BillingDecision.TableObj;
            _recordsToSortCount += bdInfo.RecordCount;
            var bdtaInfo = _global.BillingDecisionTaxingAuthority.TableObj;
            _recordsToSortCount += bdtaInfo.RecordCount;

            recordCount = 0;
            // Moves the bar to 50 percent to mark the end of the scan half.
            OnProgressChanged(new ProgressIndicatorChangedEventArgs(50, progressMessage));
            foreach (var tableColumn in sortInfo)
            {
                SortXmlFileRecords(_global[tableColumn.Table.TableName].TableObj, new[] { tableColumn.Column }, IncrementSortedRecordCount, CheckAbort);
            }
            // the bdta has no primary key, so we need to put in the invoice number based on the bd files
            InsertBdtaInvoiceKeys(bdInfo, bdtaInfo, IncrementSortedRecordCount, CheckAbort);
        }

        /// <summary>
        /// Reads bdInfo.SortedFiles, so it must run after BillingDecision has been sorted. If that
        /// table had no records, the map is empty and every lookup misses.
        /// </summary>
        private void InsertBdtaInvoiceKeys(ConversionTableObject bdInfo, ConversionTableObject bdtaInfo, MethodInvoker indicateProgress, MethodInvoker checkAbort)
        {
            var bdNumberToInvoiceNumber = new Dictionary<int, int>(bdInfo.RecordCount);
            // load the sorted bd files into a dictionary
            foreach (var bdFile in bdInfo.SortedFiles)
            {
                using (var en = new XmlTableEnumerator((string) bdFile))
                {
                    while (en.MoveNext())
                    {
                        var rec = (XmlTableRecord) en.Current;
                        var bdNum = Convert.ToInt32(rec[_global.BillingDecision.Columns.billing_decision_number.ColumnName], CultureInfo.InvariantCulture);
                        // On duplicates the first invoice number met in sorted file order is kept
                        // and a warning is logged. The index lookup pairs the right files because
                        // SortXmlFileRecords builds SortedFiles in ImportFiles order.
                        if (bdNumberToInvoiceNumber.ContainsKey(bdNum))
                        {
                            Logger.Warning($"billing decision number {bdNum} duplicate found in file {bdFile} may be file {bdInfo.ImportFiles[bdInfo.SortedFiles.IndexOf(bdFile)]}");
                        }
                        else {
                            bdNumberToInvoiceNumber.Add(bdNum, Convert.ToInt32(rec[_global.BillingDecision.Columns.invoice_number.ColumnName], CultureInfo.InvariantCulture));
                        }
                        if (indicateProgress != null) indicateProgress();
                        if (checkAbort != null) checkAbort();
                    }
                }
            }

            // Buffer reused for one import file at a time and cleared after each file is written.
            var records = new ArrayList();
            var sortedTempFiles = new ArrayList(bdtaInfo.ImportFiles.Count);
            // add the invoice number, we could alternatively insert into the database and use
            // the IDENTITY scope identity method.  This might be faster, but the UI ends up
            // being less responsive.  We go with Ux over time.
            foreach (string importFile in bdtaInfo.ImportFiles)
            {
                // Unlike SortXmlFileRecords, the import files are not divided, so all taxing
                // authority records of one file are held in memory at once. Records of other
                // tables in that file are skipped by LoadFileSorted but still advance progress.
                var tempFile = Path.GetTempFileName();
                LoadFileSorted(importFile, bdtaInfo.TableName, records, indicateProgress, checkAbort);
                var destCol = _global.BillingDecisionTaxingAuthority.Columns.invoice_number.ColumnName;
                var sourceCol = _global.BillingDecisionTaxingAuthority.Columns.billing_decision_number.ColumnName;
                foreach (XmlTableRecord record in records)
                {
                    var bdNum = Convert.ToInt32(record[sourceCol], CultureInfo.InvariantCulture);
                    // A decision number with no match gets int.MinValue, written as invariant
                    // text, so the record is kept rather than dropped.
                    if (!bdNumberToInvoiceNumber.TryGetValue(bdNum, out int invoiceNumber)) invoiceNumber = int.MinValue;

                    record.Add(destCol, invoiceNumber.ToString(CultureInfo.InvariantCulture));
                }

                // Each output file is sorted on its own; ordered reading across files needs a
                // merge such as SortedXmlFileEnumerator performs.
                records.Sort(new XmlTableRecordComparer(new[] { _global.BillingDecisionTaxingAuthority.Columns.invoice_number }));
                WriteXmlRecordsToFile(tempFile, records);
                sortedTempFiles.Add(tempFile);
                records.Clear();
            }

            // Replaces any earlier list with one sorted temp file per import file, in import-file
            // order.
            bdtaInfo.SortedFiles.Clear();
            bdtaInfo.SortedFiles.AddRange(sortedTempFiles);
        }

        /// <summary>
        /// Every directory file counts toward the percentage but only .xml files, in any letter
        /// case, are read; 4 files, one of them text, still report 25, 50, 75 and 100.
        /// </summary>
        private void ProcessFiles()
        {
            string[] files = Directory.GetFiles(_path);
            double lastPercentage = 0;
            foreach (string file in files)
            {
                _currentFileName = file;
                // The scan checks for a cancel only here, so a large file is read to its end
                // before a cancel is seen.
                CheckAbort();
                if (string.Equals(Path.GetExtension(file), ".xml", StringComparison.OrdinalIgnoreCase))
                {
                    ProcessFileEx(file);
                }
                lastPercentage++;
                _fileCompletePercentage = (int) (100 * (decimal) (lastPercentage) / files.Length);
            }
        }

        /// <summary>
        /// Returns how many records belonged to a known table; ProcessFiles ignores the value.
        /// </summary>
        private int ProcessFileEx(string fileName)
        {
            var count = 0;
            using (var en = new XmlTableEnumerator(fileName))
            {
                while (en.MoveNext())
                {
                    var rec = en.Current as XmlTableRecord;
                    if (ProcessRecordEx(fileName, rec)) count++;
                }
            }

            return count;
        }

        /// <summary>
        /// A file holding several tables ends up in several ImportFiles lists, and the Contains
        /// check keeps each file listed once per table. Unknown tables return false and are not
        /// counted.
        /// </summary>
        private bool ProcessRecordEx(string fileName, XmlTableRecord rec)
        {
            ConversionTableObject obj;
            if (rec.TableName != lastTableName)
            {
                var def = _global[rec.TableName];
                if (def == null) return false;
                obj = def.TableObj;
                lastCto = obj;
            }
            else
            {
                obj = lastCto;
            }

            if (!obj.ImportFiles.Contains(fileName)) obj.ImportFiles.Add(fileName);
            obj.IncrementRecordCount();
            IncrementTotalRecordCount();
            return true;
        }

        /// <summary>
        /// Sort the records from the originally loaded files and turn the imported
        /// into a set of sorted files.  We first divide them into smaller files based on
        /// the size of the unsorted records.  Then we do an individual sort of those files.
        /// </summary>
        /// <param name="ctInfo"></param>
        /// <param name="sortColumn">The DataColumn to sort by</param>
        /// <param name="indicateProgress"></param>
        /// <param name="checkAbort"></param>
        private static void SortXmlFileRecords(ConversionTableObject ctInfo, DataColumn[] sortColumn, MethodInvoker indicateProgress, MethodInvoker checkAbort)
        {
            // Tables with no records are left untouched, including SortedFiles, so IsSorted stays
            // false for them.
            if (ctInfo.RecordCount > 0)
            {
                // sort set
                var sortedList = new ArrayList();
                var sortedFiles = new ArrayList(ctInfo.ImportFiles.Count);
                // Copied before the clear because ImportFiles is refilled with chunk files;
                // afterwards it names temp chunks instead of the directory files.
                var divFileList = ctInfo.ImportFiles.Cast<string>().ToList();

                // clear the current list
                ctInfo.ImportFiles.Clear();
                foreach (var file in divFileList)
                {
                    ctInfo.ImportFiles.AddRange(DivideXmlFile(file, ctInfo.TableName, checkAbort).ToArray());
                }

                // Each chunk is loaded, sorted in memory and written to its own temp file, with no
                // merging between chunks. SortedFiles ends up holding one individually sorted file
                // per chunk, in ImportFiles order.
                foreach (string file in ctInfo.ImportFiles)
                {
                    var tempFile = Path.GetTempFileName();
                    LoadFileSorted(file, ctInfo.TableName, sortedList, indicateProgress, checkAbort);
                    sortedList.Sort(new XmlTableRecordComparer(sortColumn));
                    WriteXmlRecordsToFile(tempFile, sortedList);
                    sortedFiles.Add(tempFile);
                    sortedList.Clear();
                }

                ctInfo.SortedFiles.Clear();
                ctInfo.SortedFiles.AddRange(sortedFiles);
            }
        }

        /// <summary>
        /// Divide an xml file into many chunks, leaving the output collection in the original order.
        /// This helps to make sorting much faster without consuming all of the system resources.
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="tableName">The name of the table to search for.</param>
        /// <param name="checkAbort">Allow the user to abort sorting</param>
        /// <returns>A collection of dividedxml files with the same order as the original single xml file.</returns>
        [NotNull]
        private static IEnumerable<string> DivideXmlFile([NotNull] string xmlFile, [NotNull] string tableName, [CanBeNull] MethodInvoker checkAbort)
        {
            // Only records of tableName are copied. For example, 250,000 matching records yield
            // files of 100,000, 100,000 and 50,000, and a file with none yields an empty list.
            var resultFiles = new List<string>();

            using (var en = new XmlTableEnumerator(xmlFile))
            {
                // index counts in terms of records stored, not rows as indexed with messages.
                int index = 0;
                XmlWriter output = null;
                while (en.MoveNext())
                {
                    var rec = en.Current as XmlTableRecord;
                    if (rec == null)
                    {
                        throw new InvalidCastException(
                            StringFormatter.Format(MainStrings.ConversionDataLoaderOperation_ErrorSortingRecords,
                                tableName));
                    }

                    if (rec.TableName.Equals(tableName, StringComparison.Ordinal))
                    {
                        // check max records per file
                        // performance result:  1,000 too slow, 100,000 OK
                        if (index >= 100000)
                        {
                            if (output != null)
                            {
                                output.WriteEndElement();
                                output.Close();
                            }
                            output = null;
                            index = 0;
                        }

                        if (output == null)
                        {
                            // Path.GetTempFileName creates the file, XmlWriter.Create overwrites
                            // it, and CloseOutput lets Close release the underlying stream.
                            var tempFile = Path.GetTempFileName();
                            resultFiles.Add(tempFile);
                            output = XmlWriter.Create(tempFile, new XmlWriterSettings {Indent = true, CloseOutput = true});
                            output.WriteStartElement("PracticeCSImport");
                        }
                        rec.WriteXml(output);
                        index++;
                    }

                    // The abort check runs for every record read, whether or not it matches the
                    // table.
                    if (checkAbort != null) checkAbort();
                }

                // cleanup at end
                if (output != null)
                {
                    output.WriteEndElement();
                    output.Close();
                }
            }
            return resultFiles;
        }

        /// <summary>
        /// Despite the name, it only appends matching records to sortedList without clearing or
        /// sorting it; callers do both. It throws InvalidCastException naming the table if an item
        /// is not an XmlTableRecord.
        /// </summary>
        private static void LoadFileSorted(string xmlFile, string tableName, IList sortedList, MethodInvoker indicateProgress, MethodInvoker checkAbort)
        {
            using (var en = new XmlTableEnumerator(xmlFile))
            {
                while (en.MoveNext())
                {
                    var rec = en.Current as XmlTableRecord;
                    if (rec == null)
                    {
                        throw new InvalidCastException(
                            StringFormatter.Format(MainStrings.ConversionDataLoaderOperation_ErrorSortingRecords,
                                tableName));
                    }

                    if (rec.TableName == tableName) sortedList.Add(rec);

                    if (indicateProgress != null) indicateProgress();
                    if (checkAbort != null) checkAbort();
                }
            }
        }

        /// <summary>
        /// Passed as the checkAbort delegate to the static helpers, so a cancel surfaces as
        /// UserCanceledException from inside their loops.
        /// </summary>
        private void CheckAbort()
        {
            if (CancelRequested) throw new UserCanceledException();
        }

        /// <summary>
        /// Pairs a schema table with its sort column; DoSort finds the matching
        /// ConversionTableObject through the table's name.
        /// </summary>
        private struct TableColumnPair
        {
            public readonly DataTable Table;
            public readonly DataColumn Column;

            public TableColumnPair(DataTable table, DataColumn column)
            {
                Table = table;
                Column = column;
            }
        }

        /// <summary>
        /// Utilitiy to send a collection of XmlTableRecords to a file
        /// </summary>
        /// <param name="destFile"></param>
        /// <param name="xmlList"></param>
        /// <returns>number of records written to file</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The XmlWriter object does get disposed")]
        private static int WriteXmlRecordsToFile(string destFile, ArrayList xmlList)
        {
            // Writes records in list order under a PracticeCSImport root, the same layout
            // DivideXmlFile produces. SortedXmlFileEnumerator and InsertBdtaInvoiceKeys read these
            // files back with XmlTableEnumerator.
            int count = 0;
            using (TextWriter outFile = new StreamWriter(destFile))
            {
                // ReSharper disable once UseObjectOrCollectionInitializer
                var xmlFile = new XmlTextWriter(outFile);
                xmlFile.WriteStartDocument(true);
                xmlFile.Formatting = Formatting.Indented;

                xmlFile.WriteStartElement("PracticeCSImport");
                foreach (XmlTableRecord cmdata in xmlList)
                {
                    cmdata.WriteXml(xmlFile);
                    count++;
                }
                xmlFile.WriteEndElement();
            }

            return count;
        }
    }
}
