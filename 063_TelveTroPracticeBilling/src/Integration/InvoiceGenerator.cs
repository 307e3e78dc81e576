/*
 * Turns a list of integration invoices into saved invoices on a BackgroundWorker thread and
 * reports an outcome for each one. GenerateAsync packs its parameters into an Argument and starts
 * the worker. DoWork skips invoices that fail the allocation-method checks; otherwise it creates
 * and saves each invoice through the current data service and may link it to a File Cabinet
 * document. Each invoice it handles yields one progress report whose UserState is a public Result,
 * surfaced through GenerateProgressChanged, and the end of the run is surfaced through
 * GenerateCompleted. A lock guards starting, cancelling, disposing and IsBusy, and _isWorking lets
 * a cancel wait until DoWork has exited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Billing;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration {
    public class InvoiceGenerator : Component {
        #region Class Variables
        private bool _disposed;
        /// <summary>
        /// True only while Worker_DoWork runs; CancelGenerateAsync polls it when asked to wait.
        /// </summary>
        private bool _isWorking;
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Serializes GenerateAsync, CancelGenerateAsync, Dispose and IsBusy.
        /// </summary>
        private readonly object _lock = new object();
        #endregion Class Variables

        #region Constructor

        /// <summary>
        /// Both reporting and cancellation are enabled, because per-invoice outcomes travel only
        /// through ProgressChanged and CancelAsync must be honoured.
        /// </summary>
        public InvoiceGenerator() {
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += Worker_DoWork;
            _worker.ProgressChanged += Worker_ProgressChanged;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Raised once per run: Cancelled after a cancel, Error for any exception that left DoWork,
        /// and UserState is null because DoWork never sets a result.
        /// </summary>
        public event AsyncCompletedEventHandler GenerateCompleted;

        /// <summary>
        /// Receives the worker's arguments unchanged: ProgressPercentage is the share of invoices
        /// handled so far, and UserState is a Result.
        /// </summary>
        public event ProgressChangedEventHandler GenerateProgressChanged;

        #endregion Events

        #region Methods

        /// <summary>Starts the process to generate invoices asynchronously for the supplied integration invoices.</summary>
        /// <param name="integrationInvoices">The integration invoices to use to generate the invoices.</param>
        /// <param name="info">The context for the method of allocating the invoice amounts.</param>
        /// <param name="service">Thec service to use when generating the invoices.</param>
        /// <param name="createFileCabinetLink">True if a link should be created in File Cabinet; otherwise, False.</param>
        /// <param name="fileCabinetDataLocation">The data path for the File Cabinet to use if linking; otherwise, <see langword="null"/>.</param>
        public void GenerateAsync(
            [NotNull] List<IntegrationInvoiceModel> integrationInvoices,
            AmountAllocationInfo info,
            [NotNull] IIntegrationInvoiceService service,
            bool createFileCabinetLink,
            [CanBeNull] string fileCabinetDataLocation) {
            // A call made while a run is in progress returns without effect, and its invoices are
            // not queued.
            lock (_lock) {
                if (_worker.IsBusy) {
                    return;
                }
                _worker.RunWorkerAsync(new Argument(
                    integrationInvoices,
                    info,
                    service,
                    createFileCabinetLink,
                    fileCabinetDataLocation));
            }
        }

        /// <summary>Cancels the current <see cref="GenerateAsync"/> operation.</summary>
        /// <param name="waitUntilCancelled">True to prevent any operations on this object until the cancellation completes; otherwise, False.</param>
        public void CancelGenerateAsync(bool waitUntilCancelled) {
            lock (_lock) {
                if (_worker.IsBusy) {
                    _worker.CancelAsync();
                    if (waitUntilCancelled) {
                        // Sleeps in one-second steps while holding _lock, so other locked members
                        // block until DoWork has returned.
                        while (_isWorking) {
                            Thread.Sleep(1 * 1000);
                        }
                    }
                }
            }
        }
        #endregion Methods

        #region Properties

        /// <summary>Gets a value indicating whether a generate operation is currently pending.</summary>
        public bool IsBusy {
            get {
                lock (_lock) {
                    return _worker.IsBusy;
                }
            }
        }

        #endregion Properties

        #region Event Handling

        /// <summary>
        /// Waits for any running generation to cancel, then disposes the worker only if it is no
        /// longer busy; _disposed makes later calls skip this block.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                lock (_lock) {
                    if (!_disposed) {
                        CancelGenerateAsync(true);
                        if (!_worker.IsBusy) {
                            _worker.Dispose();
                        }
                        _disposed = true;
                    }
                }
            }
            base.Dispose(disposing);
        }

        protected virtual void OnGenerateCompleted(AsyncCompletedEventArgs e) {
            if (GenerateCompleted != null) {
                GenerateCompleted(this, e);
            }
        }

        protected virtual void OnGenerateProgressChanged(ProgressChangedEventArgs e) {
            if (GenerateProgressChanged != null) {
                GenerateProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Runs on the worker thread; exceptions thrown here reach Worker_RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        private void DoWork(DoWorkEventArgs e) {
            if (e == null) {
                return;
            }
            if (_worker.CancellationPending) {
                e.Cancel = true;
                return;
            }
            var argument = e.Argument as Argument;
            if (argument == null) {
                throw new ApplicationException("The argument passed cannot be used to generate invoices.");
            }
            // An empty list returns before the service check, giving no progress reports and a
            // normal completion.
            if (argument.IntegrationInvoices.Count == 0) {
                return;
            }
            // Starts at 1 and is post-incremented in every reporting branch, so the Nth invoice
            // handled reports N out of the total; with 4 invoices the reports are 25, 50, 75 and
            // 100.
            var progress = 1.0M;
            var total = (decimal)argument.IntegrationInvoices.Count;
            var service = argument.Service;
            if (service == null) {
                throw new ApplicationException(
                    "The argument passed to generate invoices does not have the required service.");
            }
            // The amount cache is cleared and then suspended for the whole run, and the finally
            // block resumes caching even after a cancellation return or a thrown exception.
            service.ClearAmountCache();
            service.SuspendAmountCaching();
            try {
                var dataService = ServiceManager.CurrentDataService;
                foreach (var integrationInvoice in argument.IntegrationInvoices) {
                    // Checked once per invoice before any work on it; invoices already saved stay
                    // saved.
                    if (_worker.CancellationPending) {
                        e.Cancel = true;
                        return;
                    }
                    // The shared service is set on each model before its amounts are read or its
                    // invoice is created.
                    integrationInvoice.Service = service;
                    var importKey = integrationInvoice.IntegrationInvoiceKEY;
                    var method = argument.AmountAllocationInfo.Method;
                    // Under partial allocation, an invoice that would over-bill its client is
                    // reported as a failure with the prompt, and no invoice is created.
                    if (method == AmountAllocationMethod.Partial) {
                        if (integrationInvoice.WillOverBillClient) {
                            var prompt = BillingStrings
                                .IntegratedInvoices_WipBalanceGreaterOrEqualToInvoiceAmountPrompt;
                            ReportProgress(GetPercentComplete(progress++, total), integrationInvoice, false, prompt,
                                importKey);
                            continue;
                        }
                    }
                    // Under complete allocation, a client with a WIP amount of exactly zero is
                    // reported as a failure with this prompt, and no invoice is created.
                    if (method == AmountAllocationMethod.Complete &&
                        integrationInvoice.ClientWipAmount == 0) {
                        var prompt = BillingStrings.IntegratedInvoices_WipBalanceNotZeroPrompt;
                        ReportProgress(GetPercentComplete(progress++, total), integrationInvoice, false, prompt,
                            importKey);
                        continue;
                    }
                    var invoice = integrationInvoice.CreateInvoice(argument.AmountAllocationInfo);
                    if (invoice == null) {
                        ReportProgress(GetPercentComplete(progress++, total), integrationInvoice, false,
                            BillingStrings.Billing_CouldNotCreateInvoicePrompt, importKey);
                        continue;
                    }
                    // Notifications are suspended, the invoice is marked printed, and surcharge
                    // and taxes are calculated, all before PrepareForSave and before its DataSet
                    // is written.
                    invoice.SuspendNotfication();
                    invoice.Printed = true;
                    invoice.CalculateSurchargeAndTaxes();
                    invoice.PrepareForSave();
                    var data = invoice.DataSet;
                    // Only a DataException counts as a failed save here; any other exception
                    // leaves DoWork and ends the run with an error after caching resumes.
                    try {
                        dataService.Update2(data);
                    }
                    catch (DataException) {
                        ReportProgress(GetPercentComplete(progress++, total), integrationInvoice, false,
                            BillingStrings.Billing_CouldNotSaveInvoicePrompt, importKey);
                        continue;
                    }
                    // Success is judged from row errors left in the data set after the update.
                    var success = !data.HasErrors;
                    // A link is attempted only when the global setting, the caller's flag, a data
                    // location, a successful save, a fiscal year end and a client id are all
                    // present; the link outcome never changes the reported success.
                    if (AmountAllocationView.AllowCreateLinkToFileCabinet &&
                        argument.CreateFileCabinetLink &&
                        !string.IsNullOrEmpty(argument.FileCabinetDataLocation) &&
                        success) {
                        if (integrationInvoice.FiscalYearEnd.HasValue && !string.IsNullOrEmpty(invoice.ClientId)) {
                            CreateInvoiceLinkToFileCabinet(
                                invoice.ClientId,
                                invoice.InvoiceKEY,
                                integrationInvoice.FiscalYearEnd.Value,
                                argument.FileCabinetDataLocation,
                                dataService);
                        }
                    }
                    // Last report for this invoice; the message is empty on success.
                    ReportProgress(GetPercentComplete(progress++, total), integrationInvoice, success,
                        success ? string.Empty : BillingStrings.Billing_CouldNotSaveInvoicePrompt, importKey);
                }
            }
            finally {
                service.ResumeAmountCaching();
            }
        }

        /// <summary>
        /// Looks for a File Cabinet document whose name is built from the fiscal year end and, if
        /// one is found, links it to the saved invoice.
        /// </summary>
        private static void CreateInvoiceLinkToFileCabinet(
            [NotNull] string clientId,
            int invoiceKey,
            DateTime fileCabinetDate,
            [NotNull] string fileCabinetDataLocation,
            [NotNull] ICommonDataService dataService) {
            try {
                // The invariant "d" format gives month/day/four-digit year with slashes, so the
                // document name does not depend on the machine's culture.
                var documentName = StringFormatter.Format(
                    "UT ({0})-US Tax Return-Invoice",
                    fileCabinetDate.Date.ToString("d", CultureInfo.InvariantCulture));
                var fcData = new FileCabinetData();
                var filePath = fcData.DocumentExists(
                    fileCabinetDataLocation,
                    clientId,
                    documentName);
                // An empty path means no matching document exists; that is logged at Info level
                // and no link is made.
                if (!string.IsNullOrEmpty(filePath)) {
                    var dataPathAlias = fcData.GetDataPathAlias(fileCabinetDataLocation);
                    if (!string.IsNullOrEmpty(fileCabinetDataLocation) && !string.IsNullOrEmpty(filePath)) {
                        var result = LinksControlData.CreateInvoiceLinkToFileCabinet(
                            dataService,
                            invoiceKey,
                            dataPathAlias,
                            fileCabinetDataLocation,
                            documentName,
                            filePath,
                            "Automatically created based on Integrated Invoices options.");
                        // Item1 false means the link was not created, and the message in Item2 is
                        // logged as a warning.
                        if (!result.Item1) {
                            Logger.Warning(result.Item2);
                        }
                    }
                }
                else {
                    Logger.Info("FileCabinet CS Invoice not found with search: " + documentName);
                }
            }
            catch (Exception ex) {
                // COM exceptions are logged and swallowed so generation continues; any other
                // exception is rethrown, leaves DoWork and ends the run with an error.
                if (FileCabinetData.IsComException(ex)) {
                    Logger.Warning(ex);
                }
                else {
                    throw;
                }
            }
        }

        /// <summary>
        /// Truncates toward zero: current 1 of total 3 gives 33. A zero total returns 100, though
        /// DoWork never passes one, since an empty list returns earlier.
        /// </summary>
        private static int GetPercentComplete(decimal current, decimal total) {
            if (total == 0.0M) {
                return 100;
            }
            return (int)((current / total) * 100);
        }

        /// <summary>
        /// Wraps one invoice's outcome in a Result and sends it through the worker, which raises
        /// ProgressChanged on the context that started the run.
        /// </summary>
        private void ReportProgress(
            int percentProgress,
            IntegrationInvoiceModel integrationInvoice,
            bool success,
            string message,
            int importKey) {
            var userState = new Result(integrationInvoice, success, message, importKey);
            _worker.ReportProgress(percentProgress, userState);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            AsyncCompletedEventArgs eventArgs;
            // Cancelled is checked first, so a cancelled run reports neither an error nor a
            // result.
            if (e.Cancelled) {
                eventArgs = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null) {
                eventArgs = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else {
                eventArgs = new AsyncCompletedEventArgs(null, false, e.Result);
            }
            OnGenerateCompleted(eventArgs);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // Passes the arguments through unchanged, so subscribers see the percentage and the
            // Result directly.
            OnGenerateProgressChanged(e);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e) {
            // Cleared in finally, so a waiting cancel ends even when DoWork throws.
            _isWorking = true;
            try {
                DoWork(e);
            }
            finally {
                _isWorking = false;
            }
        }

        #endregion Event Handling

        #region Internal Types

        /// <summary>
        /// The UserState of each GenerateProgressChanged report, public so that handlers outside
        /// this class can read it.
        /// </summary>
        public class Result {
            #region Class Variables

            private readonly IntegrationInvoiceModel _integrationInvoice;
            private bool _success;
            private readonly int _importKey;
            private string _message = string.Empty;

            #endregion Class Variables

            #region Constructor

            public Result(IntegrationInvoiceModel integrationInvoice, bool success, string message, int importKey) {
                _integrationInvoice = integrationInvoice;
                _success = success;
                _message = message;
                _importKey = importKey;
            }

            #endregion Constructor

            #region Properties

            public IntegrationInvoiceModel IntegrationInvoice {
                get { return _integrationInvoice; }
            }

            public bool Success {
                get { return _success; }
                set { _success = value; }
            }

            public string Message {
                get { return _message; }
                // The setter maps null to an empty string.
                set { _message = value ?? string.Empty; }
            }

            /// <summary>
            /// Carries the IntegrationInvoiceKEY of the source row.
            /// </summary>
            public int ImportKey {
                get { return _importKey; }
            }

            #endregion Properties
        }

        /// <summary>
        /// Bundles the parameters of GenerateAsync into the single object that RunWorkerAsync
        /// accepts.
        /// </summary>
        private class Argument {
            #region Class Variables

            private readonly List<IntegrationInvoiceModel> _integrationInvoices;
            private readonly AmountAllocationInfo _amountAllocationInfo;
            private readonly IIntegrationInvoiceService _service;
            private readonly bool _createFileCabinetLink;
            private readonly string _fileCabinetDataLocation;

            #endregion Class Variables

            #region Constructor

            public Argument(
                List<IntegrationInvoiceModel> integrationInvoices,
                AmountAllocationInfo amountAllocationInfo,
                IIntegrationInvoiceService service,
                bool createFileCabinetLink,
                [CanBeNull] string fileCabinetDataLocation) {
                _integrationInvoices = integrationInvoices;
                _amountAllocationInfo = amountAllocationInfo;
                _service = service;
                _createFileCabinetLink = createFileCabinetLink;
                _fileCabinetDataLocation = fileCabinetDataLocation;
            }

            #endregion Constructor

            #region Properties

            public AmountAllocationInfo AmountAllocationInfo {
                get { return _amountAllocationInfo; }
            }

            public List<IntegrationInvoiceModel> IntegrationInvoices {
                get { return _integrationInvoices; }
            }

            public IIntegrationInvoiceService Service {
                get { return _service; }
            }

            public bool CreateFileCabinetLink {
                get { return _createFileCabinetLink; }
            }

            public string FileCabinetDataLocation {
                get { return _fileCabinetDataLocation; }
            }

            #endregion Properties
        }
        #endregion Internal Types
    }
}
