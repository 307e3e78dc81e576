using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Tracks one background card payment for a single ledger entry; the caller polls Done to learn
    /// when the lock has been released and the outcome announced.
    /// </summary>
    internal class LedgerEntrySubmittalMonitor
    {
        private readonly object _caller;
        private bool _cancel;
        private BackgroundWorker _backgroundWorker;
        private int _ledgerEntryKey;
        private bool _done;
        private IAppLock _appLock;

        /// <summary>
        /// Gets a value indicating whether the monitoring the submittal is done.
        /// </summary>
        public bool Done
        {
            get { return _done; }
        }

        /// <summary>
        /// Gets the detail transaction key used to start process the submittal.
        /// </summary>
        public int LedgerEntryKey
        {
            get { return _ledgerEntryKey; }
        }

        internal LedgerEntrySubmittalMonitor(object caller)
        {
            _caller = caller;
            _ledgerEntryKey = 0;
        }
        /// <summary>
        /// Cancels the in-progress credit card service transaction.
        /// </summary>
        public void Cancel()
        {
            // Repeated calls are ignored once cancellation has been requested.
            if (_cancel)
            {
                return;
            }

            _cancel = true;
            // The worker is only created inside Submit, so cancelling before then only sets the
            // flag, which Submit checks before starting the worker.
            if ((_backgroundWorker != null) && _backgroundWorker.WorkerSupportsCancellation)
            {
                _backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Obtains an AppLock for a given ledger entry.
        /// </summary>
        /// <param name="ledgerEntryKey">Detail ledger entry key to lock.</param>
        /// <returns>Returns a new App Lock.</returns>
        public static IAppLock ObtainAppLock(int ledgerEntryKey)
        {
            var dataService = (ICommonDataService)ServiceManager.CurrentDataService;
            // The lock name is per ledger entry, so two submittals of the same entry exclude each
            // other; invariant formatting keeps the name identical across cultures, e.g. key 1234
            // gives "CCSubmit.1234".
            return dataService.ObtainAppLock("CCSubmit." + ledgerEntryKey.ToString(CultureInfo.InvariantCulture), AppLockMode.Exclusive, PracticeAppConfigFile.AppLockTimeoutMilliseconds);
        }
        /// <summary>
        /// Processes the submittal in a separate worker thread in a fire-and-forget mode.
        /// </summary>
        /// <param name="ledgerEntryKey">Detail ledger entry key to process.</param>
        /// <param name="label">Label containing payment information and processing instructions.</param>
        /// <param name="amount">Amount being paid.</param>
        /// <param name="clientGuid">A new guid for this submittal.</param>
        /// <param name="clientId">The identifier of the client making the payment.</param>
        /// <param name="galsaVelscription">The description of the client making the payment.</param>
        /// <returns>Null, if the support was successfully invoke; otherwise an error message.</returns>
        public string Submit(int ledgerEntryKey, Label label, decimal amount, Guid clientGuid, string clientId, string galsaVelscription)
        {
            // Set before locking so LedgerEntryKey reports the entry even when the lock cannot be
            // obtained.
            _ledgerEntryKey = ledgerEntryKey;
            try
            {
                _appLock = ObtainAppLock(_ledgerEntryKey);
            }
            catch (AppLockException)
            {
                // Done is set on every early exit so a caller polling Done is not left waiting.
                _done = true;
                return FacadeStrings.ElectronicPaymentService_SubmitAction_TransactionSubmittingError;
            }
            // The Started status is saved while the lock is held; if saving fails the lock is
            // released here, since no worker will release it later.
            if (!label.Save(ServiceManager.CurrentDataService, SubmittalStatus.Started, ledgerEntryKey))
            {
                _done = true;
                _appLock.Release();
                return label.Error;
            }

            // Looked up after the lock is held, so a concurrent resubmit cannot pick or generate a
            // different order number for the same entry.
            var orderNumber = GetOrGenerateOrderNumber(ledgerEntryKey);

            if (label.SkipProcessing)
            {
                // When processing is skipped the response is announced as Completed straight away,
                // with no worker, and the lock is released on this thread.
                SubmittalManager.AnnounceSubmittalResponseReceived(ledgerEntryKey, SubmittalStatus.Completed, false, label, _caller, clientGuid, clientId, galsaVelscription, amount, orderNumber);
                _done = true;
                _appLock.Release();
                return null;
            }

            // Send a payment request and result to event
            var paymentInfo = new PaymentInfo(ledgerEntryKey, amount, orderNumber, label, clientGuid, clientId, galsaVelscription);

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            // If cancelled after setup the worker is never started; the lock is released and Done
            // is set here.
            if (_cancel)
            {
                _done = true;
                _appLock.Release();
                return null;
            }
            _backgroundWorker.RunWorkerAsync(paymentInfo);

            // Return to the caller while the worker is processing the payment
            return null;
        }
        /// <summary>
        /// Reuses an earlier order number for this entry when a prior submittal has no result, a
        /// non-zero error code, was swiped or timed out; otherwise a new number is generated.
        /// </summary>
        private static string GetOrGenerateOrderNumber(int ledgerEntryKey)
        {
            string orderNumber;

            // Check if submittal with an order number exists already for this ledger entry, so this is a resubmit of order number
            var criterion = Entities.LedgerEntrySubmittal.DropAllBut(Fields.LedgerEntryKey, Fields.OrderNumber, Fields.Swipe)
                .LeftJoin(Entities.LedgerEntrySubmittalResult.DropAllBut(Fields.LedgerEntryKey, Fields.Errorcode, Fields.TimedOut, Fields.Responsecode), Fields.LedgerEntryKey)
                .Restrict(Fields.LedgerEntryKey == ledgerEntryKey)
                .Restrict(Fields.Errorcode.IsNull() | (Fields.Errorcode != "0") | (Fields.Swipe == true) | (Fields.TimedOut == true))
                .DropAllBut(Fields.OrderNumber);
            // A missing row or a non-string value both read as null and lead to a new number.
            var existingOrderNumber = ServiceManager.CurrentDataService.QueryScalar(criterion) as string;
            if (existingOrderNumber != null)
            {
                orderNumber = existingOrderNumber;
            }
            else
            {
                orderNumber = ReceiptEntryFacade.GenerateNewOrderNumber(ledgerEntryKey);
            }

            return orderNumber;
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Flagging cancellation makes the completed handler see the submittal as cancelled.
            if (_backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            var paymentInfo = e.Argument as PaymentInfo;
            if (paymentInfo == null)
            {
                // Thrown exceptions surface in RunWorkerCompleted through e.Error.
                throw new ArgumentException("Wrong object passed. Expecting a CreditCardServiceTransactionArg.");
            }
            paymentInfo.Label.ProcessPayment(CreditCardService.Instance, paymentInfo);
            e.Result = paymentInfo;
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error or cancellation the handler releases the lock and sets Done before
            // returning.
            if (e.Error != null)
            {
                Logger.Error(StringFormatter.Format("LedgerEntrySubmittalMonitor.BackgroundWorker_RunWorkerCompleted(): {0}\r\n{1}", e.Error.Message, e.Error.StackTrace));
                _done = true;
                _appLock.Release();
                return;
            }
            if (e.Cancelled)
            {
                _done = true;
                _appLock.Release();
                return;
            }

            var paymentInfo = e.Result as PaymentInfo;
            if (paymentInfo == null)
            {
                // Released before throwing so the entry does not stay locked.
                _appLock.Release();
                _done = true;
                throw new ArgumentException("Wrong object passed. Expecting a PaymentInfo.");
            }

            var response = paymentInfo.Label.Response;

            try
            {
                // Records are updated and the response announced inside try so the lock is
                // released and Done set even if either step throws.
                var status = response.Label.RetrieveStatusFromResults();
                SubmittalManager.UpdateLedgerEntrySubmittalRecords(response, status);
                SubmittalManager.AnnounceSubmittalResponseReceived(response.LedgerEntryKey, status, response.NotAuthenticated, response.Label, _caller, 
                    response.ClientGuid, response.ClientId, response.GalsaVelscription, response.Amount, response.OrderNumber);
            }
            finally
            {
                _done = true;
                _appLock.Release();
            }
        }
    }
}
