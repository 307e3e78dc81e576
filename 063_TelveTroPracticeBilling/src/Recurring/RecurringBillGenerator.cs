/*
 * Generates and saves invoices for a list of selections, either on the caller's thread or on a
 * BackgroundWorker. GenerateInvoices and GenerateInvoicesAsync both do nothing while the worker is
 * busy, and both go through DoWork, which checks the argument and hands the selections to
 * BillSelections. BillSelections reuses one data set, builds and saves one invoice per selection,
 * and reports a Result for each one through the worker's progress. The worker's progress and
 * completion events are passed on as GenerateInvoicesProgressChanged and
 * GenerateInvoicesCompleted. _isWorking is true only while the background run is inside DoWork,
 * and a waiting cancel polls it.
 */
namespace TelveTro.Practice.Billing.Recurring
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Threading;

    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Billing.Models;
    using TelveTro.Practice.Billing.TypedDataSets;
    using TelveTro.PracticeSchema;

    /// <summary>
    /// Only the background path raises GenerateInvoicesCompleted, because the synchronous
    /// GenerateInvoices calls DoWork directly and no code here raises the completed event from it.
    /// </summary>
    public class RecurringBillGenerator : Component
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Start, cancel and dispose all take this lock. Monitor locks are reentrant, so Dispose
        /// can call CancelGenerateInvoicesAsync while it already holds the lock.
        /// </summary>
        private readonly object _lock = new object();
        private bool _disposed;
        private bool _isWorking;

        public RecurringBillGenerator()
        {
            this._worker.WorkerReportsProgress = true;
            this._worker.WorkerSupportsCancellation = true;
            this._worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
            this._worker.ProgressChanged += new ProgressChangedEventHandler(this.Worker_ProgressChanged);
            this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
        }

        public event AsyncCompletedEventHandler GenerateInvoicesCompleted;

        public event ProgressChangedEventHandler GenerateInvoicesProgressChanged;

        public void GenerateInvoices(GenerateInvoicesArgument argument)
        {
            lock (this._lock)
            {
                if (this._worker.IsBusy)
                {
                    return;
                }

                this.DoWork(new DoWorkEventArgs(argument));
            }
        }

        public void GenerateInvoicesAsync(GenerateInvoicesArgument argument)
        {
            lock (this._lock)
            {
                if (this._worker.IsBusy)
                {
                    return;
                }

                this._worker.RunWorkerAsync(argument);
            }
        }

        public void CancelGenerateInvoicesAsync()
        {
            this.CancelGenerateInvoicesAsync(false);
        }

        public void CancelGenerateInvoicesAsync(bool waitUntilCanceled)
        {
            lock (this._lock)
            {
                if (this._worker.IsBusy)
                {
                    this._worker.CancelAsync();

                    if (waitUntilCanceled)
                    {
                        // The worker sees cancellation only between selections, so this wait can
                        // last as long as one invoice takes to build and save. The lock is held
                        // throughout, so GenerateInvoices calls block until it ends.
                        while (this._isWorking)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
        }

        public bool IsBusy
        {
            get { return this._worker.IsBusy; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this._lock)
                {
                    // Later Dispose calls skip the cancel and the worker disposal. The worker is
                    // disposed only if it no longer reports busy after the wait.
                    if (this._disposed == false)
                    {
                        // cancel and wait until the work has stopped
                        this.CancelGenerateInvoicesAsync(true);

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

        protected virtual void OnGenerateInvoicesCompleted(AsyncCompletedEventArgs e)
        {
            if (this.GenerateInvoicesCompleted != null)
            {
                this.GenerateInvoicesCompleted(this, e);
            }
        }

        protected virtual void OnGenerateInvoicesProgressChanged(ProgressChangedEventArgs e)
        {
            if (this.GenerateInvoicesProgressChanged != null)
            {
                this.GenerateInvoicesProgressChanged(this, e);
            }
        }

        private void DoWork(DoWorkEventArgs e)
        {
            var arg = e.Argument as GenerateInvoicesArgument;

            if (arg == null)
            {
                return;
            }

            // When cancellation is requested before any work starts, Cancel is set, so completion
            // reports the run as cancelled and not as an empty success.
            if (this._worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // An empty selection list ends the run normally, with no progress reports and Cancel
            // left false.
            if (arg.Selections.Count == 0)
            {
                return;
            }

            this.BillSelections(arg.InvoiceDate, arg.FormatOverrideValue, arg.Selections);

            // BillSelections returns quietly when it sees cancellation, so Cancel is set here from
            // the pending flag to mark the run as cancelled.
            e.Cancel = this._worker.CancellationPending;
        }

        private void BillSelections(DateTime invoiceDate, int? formatOverrideValue, IEnumerable<InvoiceInfo> selections)
        {
            if (selections == null)
            {
                return;
            }

            // One data set serves every selection. It is cleared at the top of each pass so that
            // the previous invoice's rows are not saved again with the next one.
            var dataSet = new DetailBillingDataSet();
            IDataService dataService = ServiceManager.CurrentDataService;
            InvoiceModel.ConfigureDataSet(dataSet);

            int counter = 0;

            foreach (InvoiceInfo selection in selections)
            {
                if (this._worker.CancellationPending)
                {
                    return;
                }

                dataSet.Clear();

                // unfortunately, complex modeling is required - there's no getting around it
                var invoice = new InvoiceModel(dataSet);
                invoice.SuspendNotfication();

                invoice.LoadNew(selection);
                invoice.EntryDate = invoiceDate;

                // The report definition key is replaced only when an override is given. Otherwise
                // the value from LoadNew stays.
                if (formatOverrideValue != null)
                {
                    invoice.ReportDefinitionKEY = formatOverrideValue.Value;
                }

                // Every recurring bill of every client in the selection is billed onto this one
                // invoice.
                foreach (ClientBillingInfo client in selection.ClientBillingInfos)
                {
                    foreach (RecurringBillInfo recurringBill in client.RecurringBillInfos)
                    {
                        RecurringBillModel.BillInvoice(invoice, recurringBill);
                    }
                }

                // Surcharge and taxes are calculated only after all bill lines have been added,
                // and before PrepareForSave.
                invoice.CalculateSurchargeAndTaxes();
                invoice.PrepareForSave();

                string errorMessage = string.Empty;
                bool isSaved;

                // A save counts as successful only when Update2 throws no DataException and no row
                // carries an error. Other exception types are not caught: they end the loop, and
                // on the worker they arrive as e.Error in the completed event.
                try
                {
                    dataService.Update2(dataSet);
                    isSaved = (dataSet.HasErrors == false);
                }
                catch (DataException dataException)
                {
                    errorMessage = dataException.Message;
                    isSaved = false;
                }

                if (isSaved)
                {
                    errorMessage = string.Empty;
                    invoice.UseFirstInvoiceRow(dataSet);

                    // The invoice number is copied back to the selection only when its value is an
                    // int. In any other case the selection keeps its previous number.
                    if (invoice.InvoiceNumber is int)
                    {
                        selection.InvoiceNumber = (int)invoice.InvoiceNumber;
                    }
                }
                else
                {
                    // The first row error is translated and appended to any exception message. For
                    // example, exception text "A" and row error "B" give "AB". When both are
                    // empty, the generic could-not-be-saved prompt is used.
                    string firstError = TelveTro.Common.DataSetTools.GetFirstError(dataSet);
                    firstError = GlossaryTerms.Instance.Translate(firstError);

                    errorMessage += firstError;

                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = BillingStrings.RecurringBilling_InvoiceCouldNotBeSavedPrompt;
                    }
                }

                int? invoiceKey = null;

                if (isSaved)
                {
                    invoiceKey = invoice.InvoiceKEY;
                }

                // The percentage argument carries a running count, not a percentage: the first
                // selection reports 1, the third reports 3.
                this._worker.ReportProgress(++counter, new Result(selection, invoiceKey, isSaved, errorMessage));
            }
        }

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

            this.OnGenerateInvoicesCompleted(args);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.OnGenerateInvoicesProgressChanged(e);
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

        /// <summary>
        /// Holds the outcome of one selection. The selection and the new invoice key are fixed,
        /// while Success and Message can be changed, and Message is never null.
        /// </summary>
        public class Result
        {
            private readonly InvoiceInfo _selection;
            private readonly int? _newInvoiceKey;
            private bool _success;
            private string _message;

            public Result(InvoiceInfo selection, int? newInvoiceKey, bool success, string message)
            {
                this._selection = selection;
                this._newInvoiceKey = newInvoiceKey;
                this._success = success;
                this._message = message ?? string.Empty;
            }

            public InvoiceInfo Selection
            {
                get { return this._selection; }
            }

            public bool Success
            {
                get { return this._success; }
                set { this._success = value; }
            }

            public string Message
            {
                get { return this._message; }
                set { this._message = value ?? string.Empty; }
            }

            public int? NewInvoiceKey
            {
                get { return this._newInvoiceKey; }
            }
        }
    }
}
