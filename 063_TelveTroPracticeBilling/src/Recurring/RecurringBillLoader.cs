/*
 * Loads recurring-bill data and fills a grid with one parent row per data row, plus one child row
 * per sheet under it, either on the caller's thread or on a BackgroundWorker. Load and LoadAsync
 * clear the grid first. DoWork then fetches the data through RecurringBillService and wraps each
 * row in a RecurringBillModel to get its totals. It skips rows whose bill amount is negative and
 * posts each remaining parent row through ReportProgress inside a WorkResult that also carries the
 * LoadArgument. The static progress handler adds the posted rows to that argument's grid.
 * Completion is passed on as LoadCompleted, and _isWorking lets a waiting cancel poll until DoWork
 * has returned.
 */
namespace TelveTro.Practice.Billing.Recurring
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Threading;

    using TelveTro.Common;
    using TelveTro.Common.Models;
    using TelveTro.Practice.Billing.Models;
    using TelveTro.Practice.Billing.TypedDataSets;
    using TelveTro.Practice.Controls;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    public class RecurringBillLoader : Component
    {
        /// <summary>
        /// These are compared with activity_method_KEY through object.Equals. A match needs the
        /// column value boxed as an int with the same value, so a value of another numeric type
        /// never matches.
        /// </summary>
        private const int ByTimeActivityMethod = 1;
        private const int ByUnitActivityMethod = 2;

        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private readonly object _lock = new object();
        private bool _disposed;
        private bool _isWorking;

        public RecurringBillLoader()
        {
            this._worker.WorkerReportsProgress = true;
            this._worker.WorkerSupportsCancellation = true;
            this._worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
            this._worker.ProgressChanged += new ProgressChangedEventHandler(RecurringBillLoader.Worker_ProgressChanged);
            this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
        }

        public event AsyncCompletedEventHandler LoadCompleted;

        public bool IsBusy
        {
            get { return this._worker.IsBusy; }
        }

        /// <summary>
        /// Unlike CancelLoadAsync, the start methods take no lock. The grid rows are cleared before
        /// loading, so the grid shows only rows from this load.
        /// </summary>
        public void Load(LoadArgument argument)
        {
            if (this._worker.IsBusy)
            {
                return;
            }

            argument.Grid.Rows.Clear();
            this.DoWork(new DoWorkEventArgs(argument));
        }

        public void LoadAsync(LoadArgument argument)
        {
            if (this._worker.IsBusy)
            {
                return;
            }

            argument.Grid.Rows.Clear();
            this._worker.RunWorkerAsync(argument);
        }

        public void CancelLoadAsync()
        {
            this.CancelLoadAsync(false);
        }

        public void CancelLoadAsync(bool waitUntilCanceled)
        {
            lock (this._lock)
            {
                if (this._worker.IsBusy)
                {
                    this._worker.CancelAsync();

                    if (waitUntilCanceled)
                    {
                        // Cancellation is checked only inside the sheet loop, so the wait lasts at
                        // least until DoWork reaches an engagement that has sheets, or finishes.
                        // The lock is held for the whole wait.
                        while (this._isWorking)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this._lock)
                {
                    // Later Dispose calls do nothing here. The worker is disposed only if it no
                    // longer reports busy after the cancel and wait.
                    if (this._disposed == false)
                    {
                        // cancel and wait until the work has stopped
                        this.CancelLoadAsync(true);

                        // if the worker isn't busy, we can dispose the background worker now
                        if (!this._worker.IsBusy)
                        {
                            this._worker.Dispose();
                        }

                        this._disposed = true;
                    }
                }
            }

            base.Dispose(disposing);
        }

        protected virtual void OnLoadCompleted(AsyncCompletedEventArgs e)
        {
            if (this.LoadCompleted != null)
            {
                this.LoadCompleted(this, e);
            }
        }

        private void DoWork(DoWorkEventArgs e)
        {
            // On the background path, these ArgumentExceptions reach LoadCompleted as its Error.
            if (e.Argument == null)
            {
                throw new ArgumentException("e.Argument cannot be null.");
            }

            var loadArg = e.Argument as LoadArgument;

            if (loadArg == null)
            {
                throw new ArgumentException("e.Argument is not of the correct type.");
            }

            // get the data
            RecurringBillDataSet dataSet = RecurringBillService.GetRecurringBillData(loadArg.EndDate, loadArg.FilterExpression);

            // create the bindable models
            var models = new List<RowModel>();

            // build the the table entries.
            foreach (RecurringBillDataSet.Recurring_Bill_ItemRow row in dataSet.Recurring_Bill_Item)
            {
                // build the invoice model
                var invoiceModel = new RecurringBillModel(row);

                // Nullable columns go through Coalesce, so a database null becomes an empty
                // string, 0 or decimal.Zero instead of throwing.
                var engagementRow = new RowModel();
                engagementRow.ID = row.client_id;
                engagementRow.ClientKey = row.client_KEY;
                engagementRow.Sort = row.galsavelscription;
                engagementRow.PrincipalClientKey = row.principal__client_KEY;
                engagementRow.PrincipalClientId = row.principal__client_id;
                engagementRow.Engagement = row.engagement_description;
                engagementRow.EngagementKey = row.engagement_KEY;
                engagementRow.Office = Coalesce(row, "office_id", string.Empty);
                engagementRow.Partner = Coalesce(row, "partner__staff_id", string.Empty);

                // recurring bill fields
                engagementRow.RecurringBillDescription = Coalesce(row, EngagementEntity.RecurringBillDescription, string.Empty);
                engagementRow.RecurringBillMethod = Coalesce(row, EngagementEntity.RecurringBillMethodKey, 0);
                engagementRow.RecurringBillAmount = Coalesce(row, EngagementEntity.RecurringBillAmount, decimal.Zero);
                engagementRow.RecurringStaffKey = Coalesce(row, EngagementEntity.RecurringBillStaffKey, 0);
                engagementRow.RecurringActivityKey = Coalesce(row, EngagementEntity.RecurringBillActivityKey, 0);
                // The last-generate date stays null when the column is null.
                engagementRow.RecurringBillLastGenerateDate = row.Field<DateTime?>("recurring_bill_last_generate_date");

                engagementRow.WIPAmount = invoiceModel.TotalWIPAmount;
                engagementRow.BillAmount = invoiceModel.TotalBillAmount;

                // Check to see if we need to process it
                if (engagementRow.BillAmount < decimal.Zero)
                {
                    continue;
                }

                models.Add(engagementRow);

                // build the child rows
                foreach (RecurringBillSheetModel sheetModel in invoiceModel.Sheets)
                {
                    // If cancellation is seen here, the engagement row being built is never
                    // posted, because the report below is skipped.
                    if (this._worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    DataRow sheetRow = sheetModel.DataSourceRow; 

                    var childRow = new ChildRowModel(engagementRow);
                    childRow.ID = sheetRow.Field<string>("client_id");
                    childRow.Staff = sheetRow.Field<string>("staff_id");
                    childRow.Activity = sheetRow.Field<string>("activity_id");

                    // This check is done here (again), so we don't perform the plannedamount rate lookup operation.
                    if (invoiceModel.Method == RecurringBillMethod.TimeEntry || invoiceModel.Method == RecurringBillMethod.AvgBilledAmt)    
                    {
                        childRow.Date = loadArg.InvoiceDate;
                        childRow.HoursUnits = decimal.Zero;
                    }
                    else
                    {
                        // For other methods, the rate or unit price comes from the sheet. The date
                        // and units are set only when their columns are not null; otherwise they
                        // keep the child row's defaults.
                        AssignRatePrice(childRow, sheetRow);

                        if (sheetRow.IsNull("entry_date") == false)
                        {
                            childRow.Date = (DateTime) sheetRow["entry_date"];
                        }

                        if (sheetRow.IsNull("live_open_units") == false)
                        {
                            childRow.HoursUnits = (decimal) sheetRow["live_open_units"];
                        }
                    }

                    childRow.WIPAmount = sheetModel.WIPAmount;
                    childRow.BilledAmount = sheetModel.BilledAmount;
                    // For the average-billed-amount method, the adjusted column shows the billed
                    // amount instead of the sheet's adjusted amount.
                    childRow.AdjustedAmount = (invoiceModel.Method == RecurringBillMethod.AvgBilledAmt) ? sheetModel.BilledAmount : sheetModel.AdjustedAmount;
                    
                    engagementRow.ChildRows.Add(childRow);
                }
                
                { 
                    // Post the row to the progress changed method.
                    _worker.ReportProgress(0, new WorkResult(loadArg, new List<RowModel>(models)));
                }
                // Rows are posted one parent at a time, so models holds at most one row between
                // posts.
                models.Clear(); // Clear out the models that have been posted.
            }

        }

        /// <summary>
        /// Only the by-time and by-unit methods are handled. Any other method leaves Rate and
        /// UnitPrice unchanged.
        /// </summary>
        private static void AssignRatePrice(ChildRowModel childRow, DataRow sheetRow)
        {
            if (sheetRow["activity_method_KEY"].Equals(ByTimeActivityMethod))
            {
                childRow.Rate = sheetRow.Field<string>("rate_description");

                // An empty or null rate description falls back to the translated description of
                // the planned rate type.
                if (string.IsNullOrEmpty(childRow.Rate))
                {
                    childRow.Rate = EnumCache.GetTranslatedEnumDescription(RateType.Planned);
                }
            }
            else if (sheetRow["activity_method_KEY"].Equals(ByUnitActivityMethod))
            {
                if (sheetRow.IsNull("unit_price") == false)
                {
                    // The price is formatted without a currency symbol, in the current culture, at
                    // the scale of the unit price column.
                    childRow.UnitPrice = Formatter.FormatCurrencyWithoutSymbol(sheetRow.Field<decimal>("unit_price"), Formatter.CurrentCulture, SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
                }
            }
        }

        /// <summary>
        /// Null arguments, a null state, or a state that is not a WorkResult are ignored. The grid
        /// is refreshed after each row is added.
        /// </summary>
        private static void HandleProgress(ProgressChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.UserState == null)
            {
                return;
            }


            var result = e.UserState as WorkResult;

            if (result != null)
            {
                foreach (RowModel row in result.Results)
                {
                    result.LoadArgument.Grid.Rows.Add(row);
                    result.LoadArgument.Grid.UpdateGrid();
                }
            }
        }

        /// <summary>
        /// Returns the alternate value on a database null; otherwise it unboxes the value. The
        /// unboxing cast needs the stored type to match T exactly, so reading an int column with T
        /// = decimal throws InvalidCastException.
        /// </summary>
        private static T Coalesce<T>(DataRow row, string columnName, T alternate)
        {
            if (row.IsNull(columnName))
            {
                return alternate;
            }

            return (T)row[columnName];
        }

        // Event Handlers //
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AsyncCompletedEventArgs args;

            // Cancellation takes precedence over an error. DoWork never sets e.Result, so the user
            // state passed on at completion is null.
            if (e.Cancelled)
            {
                args = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null)
            {
                args = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else
            {
                args = new AsyncCompletedEventArgs(null, false, e.Result);
            }

            this.OnLoadCompleted(args);
        }

        /// <summary>
        /// This handler is static because everything it needs, including the target grid, arrives
        /// in the WorkResult.
        /// </summary>
        private static void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RecurringBillLoader.HandleProgress(e);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The flag is cleared in the finally block, so a waiting cancel also stops polling
            // when DoWork throws.
            this._isWorking = true;
            try
            {
                this.DoWork(e);
            }
            finally
            {
                this._isWorking = false;
            }
        }

        // using this class to maintain state within the worker
        private class WorkResult
        {
            /// <summary>
            /// Keeping the LoadArgument with the rows tells the static progress handler which grid
            /// to fill.
            /// </summary>
            private readonly LoadArgument _loadArgument;
            private readonly List<RowModel> _results = null;

            public WorkResult(LoadArgument loadArgument, List<RowModel> results)
            {
                this._loadArgument = loadArgument;
                this._results = results;
            }

            public LoadArgument LoadArgument
            {
                get { return this._loadArgument; }
            }

            public List<RowModel> Results
            {
                get { return this._results; }
            }
        }
    }
}
