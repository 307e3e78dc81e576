/*
 * Records import problems in error tables and keeps schedule item series and sheet entry keys
 * consistent while converted records are committed in batches. A status message or XML load
 * failure becomes an error row that is handed to MergeTableWithErrors. After a project batch
 * commits, its series keys are marked as committed and the recurrence data is refreshed from the
 * source rows. Series still flagged as not recurring can later have their recurrence method
 * cleared in the database. A sheet entry number-to-key map is rebuilt from a resume file and the
 * import files, so a restarted import reuses the keys it already assigned. InvoiceData bundles an
 * empty invoice data set with column handles, and BatchCommitData links each database row to the
 * source row it came from, so that commit callbacks and progress reporting can work back to the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Enumerable = System.Linq.Enumerable;
using Path = System.IO.Path;

namespace TelveTro.Practice.Presentation.Main.Import
{
    /// <summary>
    /// View model that handles all interactions related to the database import process
    /// </summary>
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        #region Data Members

        /// <summary>
        /// Message that indicates why a row wasn't imported
        /// </summary>
        public static readonly string RowErrorNotImported = MainStrings.Global_NotImported;

        #endregion

        #region Methods

        /// <summary>
        /// Puts the message in both the message column and RowError, so the row counts as an error
        /// row. It then passes the live global Status table, not a copy, to MergeTableWithErrors.
        /// </summary>
        private void CreateStatusMessage([NotNull] string message)
        {
            DataTable statusTable = @global.Status.Table;
            DataRow statusRow = statusTable.NewRow();
            statusRow[@global.Status.Columns.message] = message;
            statusTable.Rows.Add(statusRow);
            statusRow.RowError = message;
            MergeTableWithErrors(statusTable);
        }

        private void HandleXmlError([NotNull] XmlTableRecordLoadError xmlError)
        {
            // Clone copies only the schema, so this table holds exactly one row; the Rows[0]
            // access below depends on that.
            DataTable xmlLoadErrorTable = @global.XmlLoadError.Table.Clone();

            xmlLoadErrorTable.Rows.Add(
                xmlError.Message,
                xmlError.Source,
                xmlError.LineNumber,
                xmlError.LinePosition,
                xmlError.XmlRecordType,
                xmlError.XmlRecord);

            // The row error carries the full ToString text of the load error, not just its
            // Message.
            xmlLoadErrorTable.Rows[0].RowError = xmlError.ToString();
            MergeTableWithErrors(xmlLoadErrorTable);
            // The error row is merged before WriteErrorFile and UpdateStatistics are called for
            // the failed record's type.
            WriteErrorFile();
            UpdateStatistics(xmlError.XmlRecordType, true);
        }

        /// <summary>
        /// Matches Action&lt;DataSet, BatchCommitData&gt;, so it can be given to BatchCommitData as
        /// the action that runs after a commit. It reads only the committed data set and uses the
        /// batch to find each row's source row.
        /// </summary>
        private void OnSuccessfulProjectCommit([NotNull] DataSet dataSet, [NotNull] BatchCommitData errorInfo)
        {
            // Every key in the committed Schedule_Item_Series table is marked committed before any
            // recurrence is updated.
            _keys.MarkScheduleItemSeriesKeyAsCommitted(
                dataSet.Tables["Schedule_Item_Series"].AsEnumerable().Select(
                    row => row.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey)));

            // Although the loop variable is named scheduleItemSeriesRow, it iterates the Project
            // table's rows.
            foreach (DataRow scheduleItemSeriesRow in dataSet.Tables["Project"].AsEnumerable())
            {
                // The schedule item is reached as the parent through the FK_Project__Schedule_Item
                // relation, so that relation must exist in the committed data set.
                DataRow scheduleItemRow = scheduleItemSeriesRow.GetParentRow("FK_Project__Schedule_Item");
                DataRow globalRow = errorInfo.FindRelatedGlobalRow(scheduleItemSeriesRow);

                // A missing due date is passed as DateTime.MinValue. Recurring is true only when
                // the value from CoalesceToDefault for the source row's recurring column equals
                // "Y"; for example, "N" gives false.
                _keys.UpdateSeriesRecurring(
                    scheduleItemRow.Field<int>(ScheduleItemEntity.ScheduleItemSeriesKey),
                    scheduleItemRow.Field<DateTime?>(ScheduleItemEntity.CurrentDueDateExclusiveUtc) ?? DateTime.MinValue,
                    CoalesceToDefault(globalRow, @global.Project.Columns.recurring).Equals("Y"),
                    scheduleItemSeriesRow.Field<int>(ProjectEntity.ScheduleItemKey));
            }
        }

        /// <summary>
        /// Clears the recurrence method of every series that _keys reports as not recurring.
        /// Database errors are appended to the given source row's RowError instead of being thrown.
        /// </summary>
        private void UpdateNonRecurringScheduleItemSeries(DataRow globalRow)
        {
            IEnumerable<Expression> nonRecurringScheduleItemSeriesKeys =
                _keys.GetScheduleItemSeriesKeysThatAreNotRecurring().Select(key => new Expression(key));

            // Returning early when there are no keys avoids running a query with an empty In list.
            if (!nonRecurringScheduleItemSeriesKeys.Any())
            {
                return;
            }

            // Only the key and recurrence method columns are fetched, because those are all the
            // update needs.
            Expression query =
                Entities.ScheduleItemSeries
                    .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.RecurrenceMethodKey)
                    .Restrict(Fields.ScheduleItemSeriesKey.In(nonRecurringScheduleItemSeriesKeys));

            DataTable scheduleItemSeriesTable =
                _dataService.QueryTable(
                    "Schedule_Item_Series",
                    query);

            // The table is wrapped in an invariant-culture DataSet because HasChanges and Update
            // work on a DataSet.
            DataSet dataSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            dataSet.Tables.Add(scheduleItemSeriesTable);

            foreach (DataRow scheduleItemSeriesRow in scheduleItemSeriesTable.Rows)
            {
                scheduleItemSeriesRow.SetField(
                    ScheduleItemSeriesEntity.RecurrenceMethodKey,
                    RecurrenceMethod.None);
            }

            // Update runs only when rows are marked as changed; for example, it does not run when
            // the query returns no rows.
            if (dataSet.HasChanges())
            {
                try
                {
                    Update(_dataService, globalRow, dataSet);
                }
                catch (Exception e)
                {
                    // The exception text is added on a new line below any existing row error, so
                    // earlier errors are kept.
                    globalRow.RowError = globalRow.RowError + Environment.NewLine + e;
                }
            }
        }

        /// <summary>
        /// Returns a map from sheet entry number to key that keeps the keys saved in the resume
        /// file and allocates new ones for numbers not seen before. For example, if the prior file
        /// holds 5→100 and the import files contain 5 and 7, then 5 keeps 100, 7 gets a freshly
        /// allocated key, and both are written to the new file.
        /// </summary>
        private SortedDictionary<int, int> PrepareSheetEntryNumberToSheetEntryKeyMap(string path, ConversionTableObject seCto)
        {
            string priorMapPath =
                Path.Combine(path, "resume.SheetEntryNumberToKeyMap");

            string updatedMapPath =
                Path.Combine(path, "_resume.SheetEntryNumberToKeyMap");

            var sheetEntryNumberToKeyMap = new SortedDictionary<int, int>();

            try
            {
                // XDocument.Load throws FileNotFoundException when there is no prior map, and only
                // that exception is caught, which leaves the map empty. Malformed XML, unparsable
                // numbers, or a repeated n value (Add throws ArgumentException) still propagate.
                XDocument priorMap = XDocument.Load(priorMapPath);

                foreach (XElement element in
                         priorMap.Descendants("Map")
                                 .Descendants("m"))
                {
                    sheetEntryNumberToKeyMap.Add(
                        int.Parse(
                            element.Element("n").Value,
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture),
                        int.Parse(
                            element.Element("k").Value,
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture));
                }
            }
            catch (FileNotFoundException)
            {
            }

            // A set, so a sheet entry number that appears in several files or records is counted
            // once.
            var sheetEntryNumbers = new HashSet<int>();

            foreach (string fileName in seCto.ImportFiles)
            {
                using (var seEnumerator = new XmlTableEnumerator(fileName))
                {
                    while (seEnumerator.MoveNext())
                    {
                        // The sheet_entry_number attribute is parsed with the invariant culture,
                        // so a non-numeric value throws FormatException.
                        int sheetEntryNumber = int.Parse(
                            ((XmlTableRecord)(object)seEnumerator.Current)["sheet_entry_number"],
                            CultureInfo.InvariantCulture);

                        sheetEntryNumbers.Add(sheetEntryNumber);
                    }
                }
            }

            // XmlWriter.Create replaces any existing file at this path. Only numbers found in the
            // current import files are written, in ascending order, although the returned map also
            // keeps entries that exist only in the prior file.
            using (XmlWriter writer = XmlWriter.Create(updatedMapPath))
            {
                writer.WriteStartElement("Map");

                foreach (int sheetEntryNumber in sheetEntryNumbers.OrderBy(x => x))
                {
                    // Keys from the prior file are reused; only numbers missing from it consume a
                    // new identifier.
                    if (!sheetEntryNumberToKeyMap.TryGetValue(sheetEntryNumber, out int sheetEntryKey))
                    {
                        sheetEntryKey = _dataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
                        sheetEntryNumberToKeyMap.Add(sheetEntryNumber, sheetEntryKey);
                    }

                    writer.WriteStartElement("m");

                    writer.WriteElementString(
                        "n",
                        sheetEntryNumber.ToString(CultureInfo.InvariantCulture));

                    writer.WriteElementString(
                        "k",
                        sheetEntryKey.ToString(CultureInfo.InvariantCulture));

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            // The prior map is deleted only after the updated file has been fully written and
            // closed by the using block.
            System.IO.File.Delete(priorMapPath);
            // Max throws InvalidOperationException when the map is empty, which happens when
            // neither the prior file nor the import files hold any entries.
            int maxSheetEntryKey = sheetEntryNumberToKeyMap.Values.Max();

            // Identifiers are drawn and discarded until the allocator returns at least the largest
            // key in the map, so later allocations do not hand out keys already used. If it
            // returns 241, 242, … with a maximum of 250, the loop stops after receiving 250.
            while (_dataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance) < maxSheetEntryKey)
            {
            }

            return sheetEntryNumberToKeyMap;
        }

        /// <summary>
        /// Turns a cancellation request into an AbortImportException, so the import unwinds from
        /// whatever point calls this check.
        /// </summary>
        private void CheckAbort()
        {
            if (CancelRequested)
            {
                throw new AbortImportException();
            }
        }

        #endregion

        #region Nested Type: InvoiceData

        /// <summary>
        /// Builds an empty invoice data set that includes the Billing_Decision and
        /// Billing_Decision_Taxing_Authority tables, adds their relations, and caches handles to
        /// the columns of each table.
        /// </summary>
        private class InvoiceData
        {
            #region Data Members

            public readonly DataSet DataSet;
            public readonly BillingDecisionDefinition BillingDecision;
            public readonly BillingDecisionTaxingAuthorityDefinition BillingDecisionTaxingAuthority;
            public readonly InvoiceDefinition Invoice;
            #endregion

            #region Constructors

            public InvoiceData(ICommonDataService dataService, IEntity invoiceEntity)
            {
                DataSet = invoiceEntity.GetEmpty(
                    new[] { "Billing_Decision", "Billing_Decision_Taxing_Authority" });

                EntityTools.AddRelations(dataService, DataSet);

                BillingDecision = new BillingDecisionDefinition(
                    DataSet.Tables["Billing_Decision"]);

                BillingDecisionTaxingAuthority = new BillingDecisionTaxingAuthorityDefinition(
                    DataSet.Tables["Billing_Decision_Taxing_Authority"]);

                Invoice = new InvoiceDefinition(
                    DataSet.Tables["Invoice"]);

                // Columns.Add with only a name creates a string column, so import_in_progress
                // holds text.
                Invoice.Table.Columns.Add("import_in_progress");
            }

            #endregion

            #region Nested Type: BillingDecisionDefinition

            /// <summary>
            /// Looks up each column by name once. The DataColumnCollection indexer returns null for
            /// an unknown name, so a misspelled name shows up only later, as a null column.
            /// </summary>
            public class BillingDecisionDefinition
            {
                #region Data Members

                public readonly DataTable Table;
                public readonly DataColumn InvoiceKey;
                public readonly DataColumn SheetEntryKey;
                public readonly DataColumn Adjustment;
                public readonly DataColumn BillAmount;
                public readonly DataColumn BillingDecisionKey;
                public readonly DataColumn Discount;
                public readonly DataColumn Surcharge;
                public readonly DataColumn UnitsClosed;
                public readonly DataColumn BillingDecisionGuid;

                #endregion

                #region Constructors

                public BillingDecisionDefinition(DataTable table)
                {
                    Table = table;
                    InvoiceKey = table.Columns["invoice_KEY"];
                    SheetEntryKey = table.Columns["sheet_entry_KEY"];
                    Adjustment = table.Columns["adjustment"];
                    BillAmount = table.Columns["bill_amount"];
                    BillingDecisionKey = table.Columns["billing_decision_KEY"];
                    Discount = table.Columns["discount"];
                    Surcharge = table.Columns["surcharge"];
                    UnitsClosed = table.Columns["units_closed"];
                    BillingDecisionGuid = table.Columns["billing_decision_guid"];
                }

                #endregion
            }

            #endregion

            #region Nested Type: BillingDecisionTaxingAuthorityDefinition

            /// <summary>
            /// Column names come from the BillingDecisionTaxingAuthorityEntity constants rather
            /// than from string literals.
            /// </summary>
            public class BillingDecisionTaxingAuthorityDefinition
            {
                #region Data Members

                public readonly DataTable Table;
                public readonly DataColumn Amount;
                public readonly DataColumn AmountIsOverridden;
                public readonly DataColumn BillingDecisionKey;
                public readonly DataColumn TaxingAuthorityKey;

                #endregion

                #region Constructors

                public BillingDecisionTaxingAuthorityDefinition(DataTable table)
                {
                    Table = table;
                    Amount = table.Columns[BillingDecisionTaxingAuthorityEntity.Amount];
                    AmountIsOverridden = table.Columns[BillingDecisionTaxingAuthorityEntity.AmountIsOverridden];
                    BillingDecisionKey = table.Columns[BillingDecisionTaxingAuthorityEntity.BillingDecisionKey];
                    TaxingAuthorityKey = table.Columns[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey];
                }

                #endregion
            }

            #endregion

            #region Nested Type: InvoiceDefinition

            /// <summary>
            /// The names must match the schema exactly, including the double underscore in names
            /// such as approved__staff_KEY; otherwise the field is null.
            /// </summary>
            public class InvoiceDefinition
            {
                #region Data Members

                public readonly DataTable Table;
                public readonly DataColumn ApprovedStaffKey;
                public readonly DataColumn ApprovedDate;
                public readonly DataColumn BilledStaffKey;
                public readonly DataColumn BilledDate;
                public readonly DataColumn ClientKey;
                public readonly DataColumn PostedStaffKey;
                public readonly DataColumn PostedDate;
                public readonly DataColumn Comments;
                public readonly DataColumn DueDate;
                public readonly DataColumn InvoiceDate;
                public readonly DataColumn ReportDefinitionKey;
                public readonly DataColumn InvoiceNumber;
                public readonly DataColumn InvoiceKey;
                public readonly DataColumn LedgerEntryKey;
                public readonly DataColumn Reference;
                public readonly DataColumn Printed;

                #endregion

                #region Constructors

                public InvoiceDefinition(DataTable table)
                {
                    Table = table;
                    ApprovedStaffKey = table.Columns["approved__staff_KEY"];
                    ApprovedDate = table.Columns["approved_date"];
                    BilledStaffKey = table.Columns["billed__staff_KEY"];
                    BilledDate = table.Columns["billed_date"];
                    ClientKey = table.Columns["client_KEY"];
                    PostedStaffKey = table.Columns["posted__staff_KEY"];
                    PostedDate = table.Columns["posted_date"];
                    Comments = table.Columns["comments"];
                    DueDate = table.Columns["due_date"];
                    InvoiceDate = table.Columns["invoice_date"];
                    ReportDefinitionKey = table.Columns["report_definition_KEY"];
                    InvoiceNumber = table.Columns["invoice_number"];
                    InvoiceKey = table.Columns["invoice_KEY"];
                    LedgerEntryKey = table.Columns["ledger_entry_KEY"];
                    Reference = table.Columns["reference"];
                    Printed = table.Columns["printed"];
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region Nested Type: BatchCommitData

        /// <summary>
        /// Type that holds onto data needed when mapping from database errors
        /// (sql errors) back to global data (xml file, import logic).
        /// </summary>
        private class BatchCommitData
        {
            #region Data Members

            /// <summary>
            /// Null until AppendNewRowSet is first called; calling AppendToCurrentRowSet before
            /// that throws NullReferenceException.
            /// </summary>
            private RowSet _currentRowSet;
            /// <summary>
            /// Row sets in the order they were started; DatabaseRows and
            /// GlobalRowsNeedingProgressReporting enumerate them in this order.
            /// </summary>
            private readonly List<RowSet> _batch = new List<RowSet>();
            /// <summary>
            /// Index used by GetRelatedRows to find a row set from a database row without scanning
            /// _batch.
            /// </summary>
            private readonly Dictionary<DataRow, RowSet> _rowSetByDatabaseRow = new Dictionary<DataRow, RowSet>();

            /// <summary>
            /// Both callbacks receive this instance along with the data set, so they can look up
            /// source rows, as OnSuccessfulProjectCommit does.
            /// </summary>
            private readonly Action<DataSet, BatchCommitData> _postCommitAction;
            private readonly Action<DataSet, BatchCommitData> _preCommitAction;

            #endregion

            #region Constructors

            public BatchCommitData(
                Action<DataSet, BatchCommitData> preCommitAction,
                Action<DataSet, BatchCommitData> postCommitAction)
            {
                _preCommitAction = preCommitAction;
                _postCommitAction = postCommitAction;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Lazily flattens the database rows of every row set in batch order, so it reflects
            /// rows added after the property is read.
            /// </summary>
            public IEnumerable<DataRow> DatabaseRows
            {
                get
                {
                    return _batch.SelectMany(batch => batch.DatabaseRows);
                }
            }

            /// <summary>
            /// The reported check is made per row set, so a source row marked as reported in one
            /// set is still yielded if it also belongs to another set. Because this is an iterator,
            /// the check happens at enumeration time.
            /// </summary>
            public IEnumerable<DataRow> GlobalRowsNeedingProgressReporting
            {
                get
                {
                    foreach (RowSet currentBatch in _batch)
                    {
                        foreach (DataRow row in currentBatch.GlobalRows)
                        {
                            if (currentBatch.ProgressReportedGlobalRows.Contains(row))
                            {
                                continue;
                            }

                            yield return row;
                        }
                    }
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Starts a new group; every later AppendToCurrentRowSet call adds to this group until
            /// the next call.
            /// </summary>
            public void AppendNewRowSet()
            {
                _currentRowSet = new RowSet();
                _batch.Add(_currentRowSet);
            }

            /// <summary>
            /// A source row added twice is stored once because GlobalRows is a set. A repeated
            /// databaseRow makes Dictionary.Add throw ArgumentException, and by then GlobalRows has
            /// already been updated.
            /// </summary>
            public void AppendToCurrentRowSet(DataRow globalRow, DataRow databaseRow)
            {
                _currentRowSet.GlobalRows.Add(globalRow);
                _currentRowSet.DatabaseRowToSourceGlobalRow.Add(databaseRow, globalRow);
                _rowSetByDatabaseRow.Add(databaseRow, _currentRowSet);
            }

            /// <summary>
            /// Returns the whole row set containing the database row, or null when the row was
            /// never appended.
            /// </summary>
            [CanBeNull]
            public RowSet GetRelatedRows(DataRow databaseRow)
            {
                RowSet results;

                return _rowSetByDatabaseRow.TryGetValue(databaseRow, out results)
                    ? results
                    : null;
            }

            /// <summary>
            /// Scans each row set's map in batch order and returns the first match, or null when
            /// the row is not in the batch.
            /// </summary>
            [CanBeNull]
            public DataRow FindRelatedGlobalRow([NotNull] DataRow databaseRow)
            {
                foreach (RowSet rowsetCollection in _batch)
                {
                    DataRow result;

                    if (rowsetCollection.DatabaseRowToSourceGlobalRow.TryGetValue(databaseRow, out result))
                    {
                        return result;
                    }
                }

                return null;
            }

            /// <summary>
            /// No null check is made, so a null callback throws NullReferenceException here.
            /// </summary>
            public void PerformPreCommitActions(DataSet dataSet)
            {
                _preCommitAction(dataSet, this);
            }

            public void PerformPostCommitActions(DataSet dataSet)
            {
                _postCommitAction(dataSet, this);
            }

            #endregion

            #region Nested Type: RowSet

            /// <summary>
            /// Groups source rows with the database rows created from them; each database row maps
            /// back to exactly one source row.
            /// </summary>
            internal class RowSet
            {
                #region Constructors

                public RowSet()
                {
                    GlobalRows = new HashSet<DataRow>();
                    DatabaseRowToSourceGlobalRow = new Dictionary<DataRow, DataRow>();
                    ProgressReportedGlobalRows = new HashSet<DataRow>();
                }

                #endregion

                #region Properties

                public HashSet<DataRow> GlobalRows { get; private set; }

                /// <summary>
                /// A live view of the map's keys, not a snapshot.
                /// </summary>
                public IEnumerable<DataRow> DatabaseRows
                {
                    get
                    {
                        return DatabaseRowToSourceGlobalRow.Keys;
                    }
                }

                public Dictionary<DataRow, DataRow> DatabaseRowToSourceGlobalRow { get; private set; }

                /// <summary>
                /// Nothing in this class adds to this set; callers fill it so that
                /// GlobalRowsNeedingProgressReporting skips those rows.
                /// </summary>
                public HashSet<DataRow> ProgressReportedGlobalRows { get; private set; }

                #endregion
            }

            #endregion
        }

        #endregion
    }

    #region Type: ConversionImportProgressIndicatorChangedEventArgs

    /// <summary>
    /// Progress event arguments that also carry a record count and a table name.
    /// </summary>
    internal class ConversionImportProgressIndicatorChangedEventArgs : Common.ProgressIndicator.ProgressIndicatorChangedEventArgs
    {
        #region Constructors

        /// <summary>
        /// Passes a fixed -1 and an empty string to the base constructor; callers fill RecordCount
        /// and TableName after construction.
        /// </summary>
        public ConversionImportProgressIndicatorChangedEventArgs()
            : base(-1, string.Empty)
        {
        }

        #endregion

        #region Properties

        public int RecordCount { get; set; }

        public string TableName { get; set; }

        #endregion
    }

    #endregion
}
