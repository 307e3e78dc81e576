/*
 * Caches general-ledger export data in one DataSet, turns cached rows into GLEntry objects, and
 * reads and writes the single export-options row. LoadEntries must run before FindEntries. It
 * fetches entries for a date range into the cache, loads the entry-type table once, and rebuilds
 * the map of fallback accounts from the options. FindEntries splits signed amounts into debit or
 * credit using each type's NormalSign. CleanUp empties the cache and resets the cached flags, and
 * the data service is fetched again whenever it is used from a different thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    public class ExportGLEntryService : Component, IExportGLEntryService
    {
        #region Fields

        private IDataService _dataService;
        /// <summary>
        /// Holds the hash code of the thread that last fetched _dataService; compared in
        /// DataService to detect a thread change.
        /// </summary>
        private object _dataServiceThreadId;
        private readonly DataSet _dataCache = new DataSet { Locale = CultureInfo.InvariantCulture };
        /// <summary>
        /// Maps each entry type to the account configured in the options; FindEntries uses it to
        /// label the placeholder entry when a type has no rows.
        /// </summary>
        private readonly Dictionary<GLEntryExportType, string> _summaryAccounts = new Dictionary<GLEntryExportType, string>();
        private bool _disposed;

        /// <summary>
        /// Guards FindEntries and tells LoadEntries to clear old entry rows before merging new
        /// ones.
        /// </summary>
        private bool _entriesCached;
        /// <summary>
        /// Makes the entry-type table load once per cache lifetime; ClearCache resets it.
        /// </summary>
        private bool _typesCached;

        #endregion

        #region Overhead Methods

        /// <summary>
        /// Only the cached DataSet is disposed here; the base Component disposal runs in every
        /// case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _dataCache.Dispose();
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IExportGLEntryService Members

        public void CleanUp()
        {
            ClearCache();
        }

        /// <summary>
        /// The time of day is dropped from both ends, and the upper bound moves to midnight of the
        /// next day. For example, an upper date at 15:00 on some day is passed as midnight after
        /// that day, so the query range reaches past the whole upper day.
        /// </summary>
        public void LoadEntries(DateTime lowerDate, DateTime upperDate)
        {
            DateTime lower = lowerDate.Date;
            DateTime upper = upperDate.Date.AddDays(1);

            // Old rows are cleared first, so rows from a previous date range do not stay mixed
            // with the newly merged ones.
            if (_entriesCached)
            {
                DataTable dt = _dataCache.Tables["GL_Entry_Export"];
                if (dt != null) dt.Clear();
            }

            DataSet data = DataService.Get("GL_Entry_Export", null,
                                           NameValuePair.Build("lower_date", lower, "upper_date", upper));

            _dataCache.Merge(data);
            _entriesCached = true;

            // Types load only once, but the summary accounts are rebuilt on every load, because
            // FindOptions reads the options again each time.
            LoadGLEntryExportTypeData();
            LoadSummaryAccounts();
        }

        /// <summary>
        /// Because this is an iterator, the not-loaded check and all work run only when enumeration
        /// starts, not when the method is called.
        /// </summary>
        public IEnumerable<GLEntry> FindEntries(GLEntryExportType type)
        {
            if (!_entriesCached) throw new InvalidOperationException("Must load the entries.");

            DataTable table = GetDataCacheTable("GL_Entry_Export");
            DataRow[] rows = table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", GLEntryExportEntity.GLEntryExportTypeKey, (int) type));

            // A type with no rows still yields exactly one entry, which has no amounts and carries
            // the summary account when the map has one.
            if (rows.Length == 0)
            {
                var empty = new GLEntry(type);
                string account;
                if (_summaryAccounts.TryGetValue(type, out account)) { empty.Account = account; }
                yield return empty;
                yield break;
            }

            foreach (DataRow row in rows)
            {
                var entry = new GLEntry(type);

                entry.Account = row[GLEntryExportEntity.GLAccount].ToString();

                // A null amount leaves both DebitAmount and CreditAmount unset.
                decimal? amount = row.IsNull(GLEntryExportEntity.AccountAmount)
                                      ? null
                                      : (decimal?) row[GLEntryExportEntity.AccountAmount];

                // For a credit-normal type, 50 becomes CreditAmount 50 and -50 becomes DebitAmount
                // 50. For a debit-normal type, 50 becomes DebitAmount 50 and -50 becomes
                // CreditAmount 50. EntryTypeIsCredit queries the type table once per row.
                if (amount.HasValue)
                {
                    bool creditEntry = EntryTypeIsCredit(type);

                    if (amount < 0)
                    {
                        amount = Math.Abs(amount.Value);
                        if (creditEntry) entry.DebitAmount = amount.Value;
                        else entry.CreditAmount = amount.Value;
                    }
                    else if (creditEntry) entry.CreditAmount = amount;
                    else entry.DebitAmount = amount;
                }

                yield return entry;
            }
        }

        // The cash method posts only what moves cash (receipts); the accrual method posts every entry type.
        public IEnumerable<GLEntryExportType> FindEntryTypesByMethod(GLEntryExportAccountingMethod method)
        {
            if (method == GLEntryExportAccountingMethod.Cash)
                return new[] { GLEntryExportType.Receipts, GLEntryExportType.UnappliedReceipts };
            return (GLEntryExportType[])Enum.GetValues(typeof(GLEntryExportType));
        }

        public string FindEntryDescription(GLEntryExportType type)
        {
            return Controls.EnumCache.GetTranslatedEnumDescription(type);
        }

        public ExportGLEntryOptionsInfo FindOptions()
        {
            var info = new ExportGLEntryOptionsInfo();
            // The row is fetched from the data service on each call, not from the cache. The enum
            // casts need non-null integer columns.
            DataRow row = FindGLEntryExportOptionRow();

            info.AccountingMethod = (GLEntryExportAccountingMethod) row[GLEntryExportOptionEntity.GLEntryExportAccountingMethodKey];
            info.AccountsReceivableAccountNumber = row[GLEntryExportOptionEntity.AccountsReceivableGLAccount].ToString();
            info.CreditMemosAccountNumber = row[GLEntryExportOptionEntity.CreditMemosGLAccount].ToString();
            info.DebitMemosAccountNumber = row[GLEntryExportOptionEntity.DebitMemosGLAccount].ToString();
            info.ProgressBillAccountNumber = row[GLEntryExportOptionEntity.ProgressBillGLAccount].ToString();
            info.ProgressBillBasis = (GLEntryExportBillAmountBasis) row[GLEntryExportOptionEntity.ProgressBillGLEntryExportBillAmountBasisKey];
            info.ReceiptsAccountNumber = row[GLEntryExportOptionEntity.ReceiptsGLAccount].ToString();
            info.UnappliedReceiptsAccountNumber = row[GLEntryExportOptionEntity.UnappliedReceiptsGLAccount].ToString();
            info.ServiceChargesAccountNumber = row[GLEntryExportOptionEntity.ServiceChargesGLAccount].ToString();
            info.TaxAccountNumber = row[GLEntryExportOptionEntity.TaxGLAccount].ToString();
            info.TaxBasis = (GLEntryExportTaxBasis) row[GLEntryExportOptionEntity.GLEntryExportTaxBasisKey];
            info.TimeExpenseAccountNumber = row[GLEntryExportOptionEntity.TimeExpenseGLAccount].ToString();
            info.TimeExpenseBasis = (GLEntryExportBillAmountBasis) row[GLEntryExportOptionEntity.TimeExpenseGLEntryExportBillAmountBasisKey];
            info.WriteOffsAccountNumber = row[GLEntryExportOptionEntity.WriteOffGLAccount].ToString();

            return info;
        }

        /// <summary>
        /// Enum values are stored as ints, and the whole DataSet holding the row is sent to Update;
        /// any row errors in the result become an ApplicationException with a user message.
        /// </summary>
        public void SaveOptions(ExportGLEntryOptionsInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");

            DataRow row = FindGLEntryExportOptionRow();

            row[GLEntryExportOptionEntity.GLEntryExportAccountingMethodKey] = (int) info.AccountingMethod;
            row[GLEntryExportOptionEntity.AccountsReceivableGLAccount] = info.AccountsReceivableAccountNumber;
            row[GLEntryExportOptionEntity.CreditMemosGLAccount] = info.CreditMemosAccountNumber;
            row[GLEntryExportOptionEntity.DebitMemosGLAccount] = info.DebitMemosAccountNumber;
            row[GLEntryExportOptionEntity.ProgressBillGLAccount] = info.ProgressBillAccountNumber;
            row[GLEntryExportOptionEntity.ProgressBillGLEntryExportBillAmountBasisKey] = (int) info.ProgressBillBasis;
            row[GLEntryExportOptionEntity.ReceiptsGLAccount] = info.ReceiptsAccountNumber;
            row[GLEntryExportOptionEntity.UnappliedReceiptsGLAccount] = info.UnappliedReceiptsAccountNumber;
            row[GLEntryExportOptionEntity.ServiceChargesGLAccount] = info.ServiceChargesAccountNumber;
            row[GLEntryExportOptionEntity.TaxGLAccount] = info.TaxAccountNumber;
            row[GLEntryExportOptionEntity.GLEntryExportTaxBasisKey] = (int) info.TaxBasis;
            row[GLEntryExportOptionEntity.TimeExpenseGLAccount] = info.TimeExpenseAccountNumber;
            row[GLEntryExportOptionEntity.TimeExpenseGLEntryExportBillAmountBasisKey] = (int) info.TimeExpenseBasis;
            row[GLEntryExportOptionEntity.WriteOffGLAccount] = info.WriteOffsAccountNumber;

            var data = DataService.Update(row.Table.DataSet);

            if (data.HasErrors)
            {
                throw new ApplicationException(FileStrings.ExportGLEntryService_An_error_has_occurred_and_the_options_cannot_be_saved);
            }
        }

        #endregion

        #region Private Properties

        private IDataService DataService
        {
            get
            {
                // The thread's hash code serves as its identity; code running on another thread,
                // such as a background load, gets the current data service rather than the one
                // cached from the previous thread.
                object currentThreadId = Thread.CurrentThread.GetHashCode();
                if (_dataService == null || !_dataServiceThreadId.Equals(currentThreadId))
                {
                    _dataService = ServiceManager.CurrentDataService;
                    _dataServiceThreadId = currentThreadId;
                }
                return _dataService;
            }
        }

        #endregion

        #region Private Methods

        private DataRow FindGLEntryExportOptionRow()
        {
            // The options are always requested with key value 1, and only the first returned row
            // is used.
            DataSet data = DataService.Get("GL_Entry_Export_Option", null,
                                           NameValuePair.Build(GLEntryExportOptionEntity.GLEntryExportOptionKey, 1));

            DataTable table = data.Tables["GL_Entry_Export_Option"];
            if (table == null) throw new InvalidOperationException("Export options table was not found.");
            if (table.Rows.Count == 0) throw new InvalidOperationException("Export options row for this firm was not found.");

            return table.Rows[0];
        }

        private bool EntryTypeIsCredit(GLEntryExportType type)
        {
            DataTable types = GetDataCacheTable("GL_Entry_Export_Type");
            if (types == null) throw new ApplicationException(FileStrings.ExportGLEntryService_The_export_type_table_could_not_be_found);

            DataRow[] rows = types.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", GLEntryExportTypeEntity.GLEntryExportTypeKey, (int)type));

            if (rows.Length == 0) throw new InvalidOperationException("An invalid entry type has been specified.");

            // A negative NormalSign marks the type as credit-normal; the column is cast directly
            // to decimal, so a null value there would throw.
            return (decimal)rows[0][GLEntryExportTypeEntity.NormalSign] < decimal.Zero;
        }

        private void LoadGLEntryExportTypeData()
        {
            if (!_typesCached)
            {
                DataSet data = DataService.Get("GL_Entry_Export_Type");
                _dataCache.Merge(data);
                _typesCached = true;
            }

        }

        private void LoadSummaryAccounts()
        {
            // Cleared before refilling, so no account from earlier options remains; both tax types
            // share the tax account.
            _summaryAccounts.Clear();
            var options = FindOptions();

            _summaryAccounts[GLEntryExportType.AccountsReceivable] = options.AccountsReceivableAccountNumber;
            _summaryAccounts[GLEntryExportType.CreditMemos] = options.CreditMemosAccountNumber;
            _summaryAccounts[GLEntryExportType.DebitMemos] = options.DebitMemosAccountNumber;
            _summaryAccounts[GLEntryExportType.ProgressBillings] = options.ProgressBillAccountNumber;
            _summaryAccounts[GLEntryExportType.Receipts] = options.ReceiptsAccountNumber;
            _summaryAccounts[GLEntryExportType.UnappliedReceipts] = options.UnappliedReceiptsAccountNumber;
            // ServiceCharges takes the service charges account, and both tax-on-hours and
            // tax-on-expenses share the single tax account.
            _summaryAccounts[GLEntryExportType.ServiceCharges] = options.ServiceChargesAccountNumber;
            _summaryAccounts[GLEntryExportType.ServiceTaxes] = options.TaxAccountNumber;
            _summaryAccounts[GLEntryExportType.SalesTaxes] = options.TaxAccountNumber;
            _summaryAccounts[GLEntryExportType.Revenue] = options.TimeExpenseAccountNumber;
            _summaryAccounts[GLEntryExportType.WriteOffs] = options.WriteOffsAccountNumber;
        }

        /// <summary>
        /// DataSet.Clear removes rows but keeps the table schemas, so merged tables stay in place
        /// for the next load.
        /// </summary>
        private void ClearCache()
        {
            _entriesCached = false;
            _typesCached = false;
            _summaryAccounts.Clear();
            _dataCache.Clear();
        }

        /// <summary>
        /// If the table is not cached yet, an empty copy is built from the entity schema and merged
        /// in. Returns null when the data service knows no entity by that name.
        /// </summary>
        private DataTable GetDataCacheTable(string tableName)
        {
            var table = _dataCache.Tables[tableName];
            if (table == null)
            {
                IEntity entity;
                if (!DataService.TryGetEntity(tableName, out entity)) return null;

                var schemaSource = entity.GetEmpty().Tables[tableName];

                // Remove constraints
                var keys = schemaSource.PrimaryKey;
                // Clearing constraints also drops the primary key, so the saved keys are put back
                // afterwards; making columns nullable lets partial rows merge without errors.
                schemaSource.Constraints.Clear();
                foreach (DataColumn column in schemaSource.Columns) { column.AllowDBNull = true; }
                schemaSource.PrimaryKey = keys;

                _dataCache.Merge(schemaSource);
                table = _dataCache.Tables[tableName];
            }

            return table;
        }

        #endregion
    }
}
