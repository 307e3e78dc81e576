/*
 * Links one firm's practice data with the online bill-pay data-center and its invoice web service.
 * It uploads invoices as a zip, removes them remotely or marks them paid or open, downloads
 * payment files and acknowledges them, and checks for a SecurePay merchant account. Outgoing
 * invoices follow one path: LoadInvoiceTable loads the rows, CreateOnlineInvoices builds the
 * invoices, CreateFileToSend zips them, and SendFileAndSaveOnlineInvoices uploads the zip and
 * records Online_Invoice rows pairing each ledger entry key with its online guid. Removal calls
 * the web service first and deletes local rows only for invoices the service reports as removed.
 * Payments come from ReceiveOnlinePayments, which sets each payment's SourceFileName, and
 * ConfirmOnlinePaymentsAccepted later needs that name to acknowledge the payment.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Security;
using System.Web;
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.WebService;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPayInvoice;
using TelveTro.Practice.Core.Facade.PodService;
using TelveTro.Practice.LiveUpdateSite;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
    /// <summary>
    /// Holds no state beyond the firm id, so each call opens its own web service proxy or POD
    /// channel and its own temporary directory, and calls do not depend on one another.
    /// </summary>
    public class OnlineBillPayService
    {

        /// <summary>
        /// Serves both as the POD prefix for invoice uploads and acknowledgements and as the
        /// temporary-directory category used by SendOnlineInvoices.
        /// </summary>
        private const string OnlineInvoicePODPrefix = "OnlineInvoice";
        /// <summary>
        /// Serves as the POD prefix for retrieving and confirming payments and as the
        /// temporary-directory category in ReceiveOnlinePayments.
        /// </summary>
        private const string OnlinePaymentPODPrefix = "OnlinePayment";


        /// <summary>
        /// Sent as the product on every POD request, passed to the invoice web service calls, and
        /// handed to PodWSClientV2 when a channel is built.
        /// </summary>
        private const string OnlineBillPayPODProductName = "OnlineBillPay";
        /// <summary>
        /// Passed as the first argument, together with the product name, to removeInvoices,
        /// markInvoicesPaid and markInvoicesOpen.
        /// </summary>
        private const string OnlineBillPayPODProductKey = "<product-key>";

        /// <summary>
        /// Set once in the constructor and sent with every remote request; CreateFileToSend also
        /// rejects any invoice whose LicenseFirmId differs from it.
        /// </summary>
        private readonly int _firmId;

        /// <summary>
        /// Rebuilt on each read, so the message follows the current UI culture; every WebException
        /// in this class is rewrapped with this text.
        /// </summary>
        private static string ConnectionError
        {
            get
            {
                return StringFormatter.Format
                (
                    FacadeStrings.OnlineBillPay_ConnectionError
                    , BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)
                );
            }
        }

        /// <summary>
        /// The firm id is not checked here; a bad id only shows up in the remote responses, for
        /// example as return code 107 in DoesSecurePayAccountExist.
        /// </summary>
        public OnlineBillPayService(int firmId)
        {
            _firmId = firmId;
        }

        public string SecurePayManageAccountUrl
        {
            get
            {
                // Builds the manage-account parameters for this firm in the "practice" context,
                // encrypts them with AES under EncryptionTools.DefaultKey and encodes the result
                // as one string.
                string encData = EncryptionTools.EncryptAndEncodeAES(new CSPaymentUrlParamBuilder(_firmId, "practice").BuildManageAccountUrlParams(), EncryptionTools.DefaultKey);
                // The encoded ciphertext is URL-encoded again before going into the data query
                // parameter, so characters such as '+' or '=' survive the query string.
                return StringFormatter.Format("{0}?data={1}", AppConfigFile.SecurePayManageAccountCIAMUrl, HttpUtility.UrlEncode(encData));
            }
        }

        /// <summary>
        /// Checks if SecurePay account exists.
        /// </summary>
        public bool DoesSecurePayAccountExist()
        {
            // Only WebException, SoapException and XmlException are translated below; the
            // OnlineBillPayExceptions thrown inside the try reach the caller unchanged.
            try
            {
                // A fresh proxy is created per call, with its Url read from the application
                // configuration.
                SecurePayService service = CreateSecurePayWebService();
                // The firm id needs idSpecified set to true, because the serializer otherwise
                // leaves the id out of the request.
                TelveTro.Common.WebService.processorFirm webserviceInput = new TelveTro.Common.WebService.processorFirm()
                {
                    firm = new spcsFirm() { id = _firmId, idSpecified = true }
                };

                resultCode output = service.checkMerchantAccount(webserviceInput);

                // The response is checked in order: null, then the result flag, then the return
                // code, so result is read only after both Specified flags are confirmed.
                if (null == output)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPay_MerchantAccountCheckNullError);
                }

                if (!output.resultSpecified)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPay_MerchantAccountNoResultError);
                }

                if (!output.returnCodeSpecified)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPay_MerchantAccountInvalidReturnCodeError);
                }

                // The return code decides between the answer and an error; result is meaningful
                // only when the code is 0.
                switch (output.returnCode)
                {
                    // Code 0 returns the service's true or false answer about the merchant
                    // account.
                    case 0:
                        return output.result;
                    // Code 107 has its own message about an invalid firm id; every other code
                    // falls to the generic unexpected-error message.
                    case 107:
                        throw new OnlineBillPayException
                        (
                            FacadeStrings.OnlineBillPay_MerchantAccountInvalidFirmIdError
                        );
                    default:
                        throw new OnlineBillPayException
                        (
                            FacadeStrings.OnlineBillPay_MerchantAccountUnexpectedError
                        );
                }
            }
            catch (WebException exception)
            {
                // Transport failures keep the original exception as the inner exception, so its
                // details stay available for the caller to read.
                throw new OnlineBillPayException(ConnectionError,exception);
            }
            catch (SoapException exception)
            {
                throw new OnlineBillPayException(FacadeStrings.OnlineBillPay_MerchantAccountWebServiceError,exception);
            }
            catch (XmlException exception)
            {
                throw new OnlineBillPayException(FacadeStrings.OnlineBillPay_MerchantAccountWebServiceInvalidDataError,exception);
            }
        }


        /// <summary>
        /// Sends a set of online invoices to the data-center.
        /// </summary>
        /// <param name="onlineInvoices">Online invoices to send.</param>
        public void SendOnlineInvoices([NotNull] IEnumerable<OnlineInvoice> onlineInvoices)
        {
            // The null check runs before any temporary directory exists, so a bad argument leaves
            // nothing on disk.
            if (onlineInvoices == null)
            {
                throw new ArgumentNullException("onlineInvoices");
            }

            // Each call gets its own new directory under the OnlineInvoice category, so concurrent
            // sends never share a zip path.
            string tempDirectory = GetTemporaryDirectoryFor(OnlineInvoicePODPrefix);
            // A guid file name is needed because CreateFileToSend opens the file with
            // FileMode.CreateNew, which fails if the file already exists.
            string tempFile = Path.Combine(tempDirectory, Guid.NewGuid().ToString() + ".zip");

            try
            {
                // The sequence is copied once because it is enumerated twice: a lazy sequence from
                // CreateOnlineInvoices would otherwise create new guids on the second pass, and
                // the document file-name changes made while zipping would be lost.
                var invoiceList = new List<OnlineInvoice>(onlineInvoices);
                // The zip is fully written and closed before the upload reads its bytes back from
                // disk.
                CreateFileToSend(tempFile, invoiceList);
                SendFileAndSaveOnlineInvoices(tempFile, invoiceList);
            }
            finally
            {
                // Cleanup runs whether or not the send succeeded; both helpers swallow IO errors,
                // so a failed delete never hides the real exception.
                DeleteFile(tempFile);
                DeleteDirectory(tempDirectory);
            }
        }

        /// <summary>
        /// Removes online invoices on the data-center and on Client Portal.
        /// </summary>
        /// <param name="invoiceKeys">The keys of the invoices to be removed.</param>
        /// <returns>The removal results of the invoices.</returns>
        public List<RemoveOnlineInvoiceResult> RemoveOnlineInvoices(IEnumerable<int> invoiceKeys)
        {
            // Keys are handled as ledger entry keys: Online_Invoice rows are loaded by
            // LedgerEntryKey, and the invoice-number map is keyed by invoice_KEY but also looked
            // up with ledger entry keys.
            if (invoiceKeys == null)
            {
                throw new ArgumentNullException("invoiceKeys");
            }

            // Copied once because the keys are read several times below, for the table load, the
            // invoice-number lookup and the missing-record loop.
            List<int> invoiceKeyList = new List<int>(invoiceKeys);
            List<RemoveOnlineInvoiceResult> removalResults = new List<RemoveOnlineInvoiceResult>();

            // Holds only the keys that have an Online_Invoice row; keys never sent online are
            // simply absent from this table.
            DataTable invoiceTable = LoadOnlineInvoiceTable(invoiceKeyList);

            //Provides a view of Online_Invoice sorted by guid. We can use it to look up the record by online invoice guid.
            //This allows us to access the Ledger_Entry_KEY for each invoice.
            DataView onlineInvoiceView = new DataView(
                invoiceTable,
                string.Empty,
                OnlineInvoiceEntity.OnlineInvoiceGuid,
                DataViewRowState.CurrentRows);

            // Invoice numbers are fetched separately so that every result, success or failure, can
            // show a number; a key with no invoice row gets 0 from TryGetValue.
            var ledgerKeysAndInvoiceNumbers = FindInvoiceNumbers(invoiceKeyList);

            // Each requested key without a local online-invoice record becomes a failed result at
            // once and is never sent to the web service.
            foreach (int id in invoiceKeyList)
            {
                //Check to see if the online invoice does not exist.
                if (invoiceTable.Rows.Find(id) == null)
                {
                    int invoiceNumber;
                    // The return value is ignored on purpose: if no invoice number exists,
                    // invoiceNumber stays 0.
                    ledgerKeysAndInvoiceNumbers.TryGetValue(id, out invoiceNumber);

                    removalResults.Add(
                        new RemoveOnlineInvoiceResult {
                            InvoiceKey = id,
                            InvoiceNumber = invoiceNumber,
                            Success = false,
                            Message = FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_MissingOnlineInvoiceError
                        });
                }
            }

            // Only invoices that have a local record contribute a guid, so the service receives
            // exactly the rows of invoiceTable.
            List<string> invoiceGuidList = new List<string>(invoiceTable.Rows.Count);
            foreach (DataRow row in invoiceTable.Rows)
            {
                invoiceGuidList.Add(row[OnlineInvoiceEntity.OnlineInvoiceGuid].ToString());
            }

            // The remote removal happens before any local delete, so a transport failure below
            // leaves the local records untouched.
            removeInvoiceResult[] resultArray;
            try
            {
                OnlineBillPayInvoiceWSService onlineBillInvoiceService = CreateOnlineBillPayInvoiceWebService();
                // The true argument and the guid array go to the service in one call; the returned
                // array is matched back to local rows by guid below, not by position.
                resultArray = onlineBillInvoiceService.removeInvoices(
                    OnlineBillPayPODProductKey,
                    OnlineBillPayPODProductName,
                    _firmId,
                    true,
                    invoiceGuidList.ToArray());
            }
            catch (WebException webException)
            {
                // Web, SOAP and XML failures all abort the whole operation; the failures already
                // collected for missing records are discarded along with it.
                throw new OnlineBillPayException(ConnectionError, webException);
            }
            catch (SoapException soapException)
            {
                throw new OnlineBillPayException(
                    StringFormatter.Format(
                        FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_WebServiceException, 
                        BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), 
                    soapException);
            }
            catch(XmlException xmlex)
            {
                throw new OnlineBillPayException(
                StringFormatter.Format(
                    FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_WebServiceException,
                    BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)),
                xmlex);
            }

            // GuidConverter turns the service's string guid into a Guid so it can be matched
            // against the guid-sorted DataView.
            GuidConverter guidConverter = new GuidConverter();

            // Cloning the DataSet copies its schema but no rows, giving an empty Online_Invoice
            // table with the same columns and constraints to collect removable rows.
            DataTable resultsToBeDeleted = invoiceTable.DataSet.Clone().Tables["Online_Invoice"];

            // The result is checked in order: parseable guid, return code present, matching local
            // row. Any violation throws InvalidOperationException and stops processing the
            // remaining results.
            foreach (removeInvoiceResult currentResult in resultArray)
            {
                // ConvertFromString returns an object; the type test below confirms the string
                // really produced a Guid before it is used as a lookup key.
                object invoiceOnlineGuid = guidConverter.ConvertFromString(currentResult.invoiceGuid);

                //Each result must identify its invoice by guid.
                if (!(invoiceOnlineGuid is Guid))
                {
                    throw new InvalidOperationException(
                        StringFormatter.Format(
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_InvalidResultError,
                            BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), 
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_InvoiceCannotBeIdentifiedError));
                }

                // Without returnCodeSpecified the return code would only hold its default value,
                // so the result cannot be judged and the whole call is rejected.
                if (!currentResult.returnCodeSpecified)
                {
                    throw new InvalidOperationException(
                        StringFormatter.Format(
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_InvalidResultError,
                            BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), 
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_ReturnCodeNotSpecified));
                }

                // Find searches the view's sort key, the online invoice guid, and returns the row
                // index, or -1 when the service names a guid that was never sent in this call.
                int find = onlineInvoiceView.Find(invoiceOnlineGuid);

                if (-1 == find)
                {
                    throw new InvalidOperationException(
                        StringFormatter.Format(
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_InvalidResultError,
                            BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), 
                            FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_InvalidInvoiceError));
                }

                // The DataRowView is turned back into its underlying DataRow so it can be read
                // from or imported into the delete table.
                DataRow sourceRow = onlineInvoiceView[find].Row;

                // Any code other than SUCCESS is reported per invoice and leaves the local record
                // in place, so local state still matches the remote invoice.
                if (!(currentResult.returnCode == removeInvoiceReturnCode.SUCCESS))
                {
                    // The failed result is keyed by the row's ledger entry key rather than the
                    // guid, matching the keys the caller passed in.
                    int ledgerEntryKey = (Int32)sourceRow[OnlineInvoiceEntity.LedgerEntryKey];
                    int invoiceNumber;
                    ledgerKeysAndInvoiceNumbers.TryGetValue(ledgerEntryKey, out invoiceNumber);

                    // TranslateRemoveInvoiceReturnCode returns null for codes it does not list,
                    // and the ?? then falls back to the service's own message text.
                    string message = TranslateRemoveInvoiceReturnCode(currentResult.returnCode) ?? currentResult.message;
                    removalResults.Add(
                        new RemoveOnlineInvoiceResult {
                            InvoiceKey = ledgerEntryKey,
                            InvoiceNumber = invoiceNumber,
                            Success = false,
                            Message = message
                        });
                    continue;
                }
                // ImportRow copies the row with its values and row state into the cloned table,
                // leaving invoiceTable itself unchanged.
                resultsToBeDeleted.ImportRow(sourceRow);
            }

            // When no invoice was removed remotely there is nothing to delete locally, and only
            // the failure results are returned.
            if (resultsToBeDeleted.Rows.Count == 0)
            {
                return removalResults;
            }

            // Deletes the collected rows in the database; rows that could not be deleted come back
            // with HasErrors set, which the loop below reads.
            DeleteOnlineInvoices(resultsToBeDeleted);

            // One success or failure result is added per row that was removed remotely, next to
            // the failures collected earlier.
            foreach (DataRow row in resultsToBeDeleted.Rows)
            {
                // The rows are now marked deleted, and a deleted row's current values cannot be
                // read, so the key is taken from the Original version.
                int ledgerEntryKey = (Int32)row[OnlineInvoiceEntity.LedgerEntryKey, DataRowVersion.Original];
                int invoiceNumber;
                ledgerKeysAndInvoiceNumbers.TryGetValue(ledgerEntryKey, out invoiceNumber);

                RemoveOnlineInvoiceResult result =
                    new RemoveOnlineInvoiceResult { InvoiceKey = ledgerEntryKey, InvoiceNumber = invoiceNumber, Success = !row.HasErrors };
                result.Message = result.Success ? string.Empty : FacadeStrings.OnlineBillPayService_RemoveOnlineInvoices_FailedError;
                removalResults.Add(result);
            }

            return removalResults;
        }

        /// <summary>
        /// Marks every invoice guid in the map as paid or open remotely behind a modal busy
        /// indicator, then reports to the user either one success message or one error per failed
        /// invoice.
        /// </summary>
        public void MarkInvoicesPaidOrUnpaidOnNetClient(Form form, IDictionary<int, string> entryNumberToGuidMap,
            bool markAsPaid)
        {
            // When marking as paid, an invoice that the service says is already paid counts as
            // success, not as a failure.
            var validSatuses = new[] {
                removeInvoiceReturnCode.SUCCESS,
                removeInvoiceReturnCode.INVOICE_PAID
            };

            // When marking as unpaid, the accepted codes change to SUCCESS and INVOICE_OPEN, so an
            // invoice that is already open is not reported.
            if (!markAsPaid)
            {
                validSatuses = new[] {
                    removeInvoiceReturnCode.SUCCESS,
                    removeInvoiceReturnCode.INVOICE_OPEN
                };
            }

            // Wraps the call in a delegate with the direction already fixed, so the busy-indicator
            // lambda needs only the guid sequence.
            var method = new Func<IEnumerable<string>, payInvoiceResult[]>(guids =>
            {
               return MarkOnlineInvoicesAsPaidOrUnpaid(guids, markAsPaid);
            });

            // The results are assigned from inside the busy-indicator lambda through this captured
            // variable, and read after the call returns.
            payInvoiceResult[] results = null;
            try
            {
                // Only the map's values, the online guids, are sent; the entry numbers are kept
                // for error messages.
                var onlineInvoiceGuids = entryNumberToGuidMap.Select(kvp => kvp.Value);
                // The remote call runs under a modal busy indicator, which blocks user input on
                // the form while the request is in progress.
                ThreadTools.CallWithModalBusyIndicator(() =>
                {
                    results = method(onlineInvoiceGuids);
                });
            }
            catch (OnlineBillPayException ex)
            {
                // The prompt, the exception message and its inner message are joined with line
                // breaks into a single error box, and the method then returns without further
                // reporting.
                ShowError(form, (markAsPaid ? FacadeStrings.NetClient_FailedToMarkInvoiceAsPaidPrompt : FacadeStrings.NetClient_FailedToMarkInvoiceAsUnpaidPrompt) + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + ex.InnerException.Message);
                return;
            }

            // Deferred query: it is evaluated again by Any and by the foreach below; each pass
            // only re-filters the results array already received.
            var failedInvoices = results.Where(result => !validSatuses.Contains(result.returnCode));

            // An empty failure set shows one branded success message that depends only on the
            // direction.
            if (!failedInvoices.Any())
            {
                ShowInformation(form, StringFormatter.Format(
                    (markAsPaid
                        ? FacadeStrings.NetClient_InvoicesSuccessfullyMarkedAsPaidPrompt
                        : FacadeStrings.NetClient_InvoicesSuccessfullyMarkedAsUnpaidPrompt), BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));

                return;
            }

            var error = new StringBuilder();
            error.AppendLine(FacadeStrings.NetClient_FollowErrorsOccurredPrompt);
            error.AppendLine();

            foreach (var failedInvoice in failedInvoices)
            {
                string guid = failedInvoice.invoiceGuid;

                // Reverse lookup from guid to entry numbers; several entries could share a guid,
                // and only the first one is shown in the message.
                List<int> invKeys = entryNumberToGuidMap.Where(pair => pair.Value.Equals(guid))
                    .Select(pair => pair.Key).ToList();
                // The entry number is formatted without grouping separators, for example 1234
                // rather than 1,234, then followed by the service's own message line.
                error.AppendLine(StringFormatter.Format(FacadeStrings.BillingReview_InvoiceNumberInfoPrepend,
                    Formatter.FormatInteger(invKeys.First(), Formatter.CurrentCulture, false)));
                error.AppendLine(failedInvoice.message);
            }

            ShowError(form, error.ToString());
        }

        /// <summary>
        /// Removes the selected invoices, shows either a success box or a list of failures, and
        /// returns the keys that were not reported as failed.
        /// </summary>
        public IEnumerable<int> RemoveOnlineInvoicesFromSelections(Form form, IEnumerable<int> invoiceKeys)
        {
            IEnumerable<int> successfulSentInvoices = Enumerable.Empty<int>();
            // An empty selection returns at once without calling the web service or showing any
            // message.
            if (!invoiceKeys.Any())
            {
                return successfulSentInvoices;
            }

            try
            {
                // Every OnlineBillPayException from the removal, including transport failures, is
                // caught below and shown as one error.
                List<RemoveOnlineInvoiceResult> results =
                    RemoveOnlineInvoices(invoiceKeys);

                // Failed results cover both keys without a local online record and keys whose
                // remote or local removal failed.
                IEnumerable<int> existingInvoices = from r in results
                                                    where !r.Success
                                                    select r.InvoiceKey;

                // Except is a set operation, so the returned keys are also free of duplicates; for
                // example, keys {5, 7, 5} with 7 failed give {5}.
                successfulSentInvoices = invoiceKeys.Except(existingInvoices);

                // The failures are read twice, once for the count test and once for the message
                // lines, so they are collected into a list.
                var failures = results.FindAll(delegate(RemoveOnlineInvoiceResult result)
                                                            { return !result.Success; });

                // Only when no result failed is the branded success message shown.
                if (failures.Count == 0)
                {
                    ShowInformation(form, StringFormatter.Format(
                        FacadeStrings.NetClient_InvoicesSuccessfullyRemovedFromNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));
                }
                else
                {
                    StringBuilder failureMessage = new StringBuilder();
                    failureMessage.AppendLine(StringFormatter.Format(FacadeStrings.NetClient_InvoicesNotRemovedFromNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));
                    failureMessage.AppendLine();
                    foreach (var result in failures)
                    {
                        // Each failure gets two lines, the invoice number taken from
                        // FindInvoiceNumbers and then that invoice's message.
                        failureMessage.AppendLine(
                            StringFormatter.Format(
                                FacadeStrings.BillingReview_InvoiceNumberInfoPrepend,
                                Formatter.FormatInteger(result.InvoiceNumber, Formatter.CurrentCulture, false)));
                        failureMessage.AppendLine(result.Message);
                    }
                    ShowError(form, failureMessage.ToString());
                }
            }
            catch (OnlineBillPayException obpex)
            {
                // On an exception nothing is known to have succeeded, so successfulSentInvoices
                // keeps its empty value and is returned after the error box.
                string error = StringFormatter.Format
                    (
                        FacadeStrings.NetClient_SelectedInvoiceCouldNotBeRemovedFromNetClientCSPrompt,
                        BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)
                    ) + Environment.NewLine + obpex.Message;
                ShowError(form, error);
            }

            return successfulSentInvoices;
        }

        /// <summary>
        /// Shows a modal error box owned by the given form, titled with the application's product
        /// name.
        /// </summary>
        private static void ShowError(Form form, string error)
        {
            MessageBox.Show(form, error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the same kind of modal box as ShowError, but with the information icon.
        /// </summary>
        private static void ShowInformation(Form form, string info)
        {
            MessageBox.Show(form, info, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Calls markInvoicesPaid or markInvoicesOpen with the same arguments and never returns
        /// null: a null response becomes an OnlineBillPayException.
        /// </summary>
        [NotNull]
        private payInvoiceResult[] MarkOnlineInvoicesAsPaidOrUnpaid(IEnumerable<string> onlineInvoiceGuids, bool markAsPaid)
        {
            // The proxy is created outside the try, so a failure while constructing it is not
            // rewrapped by the catches below.
            OnlineBillPayInvoiceWSService webService = CreateOnlineBillPayInvoiceWebService();
            payInvoiceResult[] results;
            try
            {
                // The two remote calls differ only in the method name; the product key, product
                // name, firm id, the true flag and the guid array are the same.
                if (markAsPaid)
                {
                    results = webService.markInvoicesPaid(OnlineBillPayPODProductKey, OnlineBillPayPODProductName,
                        _firmId, true, onlineInvoiceGuids.ToArray());
                }
                else
                {
                    results = webService.markInvoicesOpen(OnlineBillPayPODProductKey, OnlineBillPayPODProductName,
                        _firmId, true, onlineInvoiceGuids.ToArray());
                }

                // The null response is wrapped with an InvalidOperationException as its inner
                // exception, so the caller in MarkInvoicesPaidOrUnpaidOnNetClient can show the
                // inner message.
                if (results == null)
                {
                    throw new OnlineBillPayException(
                        FacadeStrings.OnlineBillPayService_MarkOnlineInvoicesAsPaidOrUnpaid_FailedError,
                        new InvalidOperationException(
                            StringFormatter.Format(
                                FacadeStrings
                                    .OnlineBillPayService_MarkOnlineInvoicesAsPaidOrUnpaid_ResultsNotReceivedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture))));
                }
                return results;
            }
            catch (WebException ex)
            {
                // Only WebException and SoapException are rewrapped here; an XmlException passes
                // through unchanged.
                throw new OnlineBillPayException(ConnectionError, ex);
            }
            catch (SoapException ex)
            {
                throw new OnlineBillPayException(
                    StringFormatter.Format(
                        FacadeStrings.OnlineBillPayService_MarkOnlineInvoicesAsPaidOrUnpaid_UnexpectedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), ex);
            }
        }


        /// <summary>
        /// Receives online payments from the data-center and saves them to the client's file system.
        /// </summary>
        /// <returns>An IEnumerable&lt;OnlinePayment&gt; of the online payments that were received.</returns>
        public IEnumerable<OnlinePayment> ReceiveOnlinePayments()
        {
            // Starts as null so that the check after the try can tell whether any bytes were
            // received.
            byte[] onlinePaymentBytes = null;
            // Starts empty so that a non-zero retrieval status returns an empty list, not null.
            var onlinePayments = new List<OnlinePayment>();
            try
            {
                // Opens a fresh POD channel for this firm and this product.
                var ch = GetChannel();

                retrieveProductDataRequest request = new retrieveProductDataRequest();
                request.Body = new retrieveProductDataRequestBody()
                {
                    product = OnlineBillPayPODProductName,
                    firmId = _firmId,
                    prefix = OnlinePaymentPODPrefix
                };

                // The same bytes serve two purposes: they are parsed below for a status code and,
                // when the status is 0, written to disk as a zip.
                onlinePaymentBytes = ch.retrieveProductData(request).Body.@return;

                // A missing payload is treated as an error rather than as "no payments".
                if (onlinePaymentBytes == null)
                {
                    throw new OnlineBillPayException(
                        FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_NoBytesError);
                }

                PODServiceReturn retrieveStatus = PODServiceReturn.Create(onlinePaymentBytes, Formatter.CurrentUICulture);
                // Status code 0 means there is content to unpack; any other code returns the empty
                // list, so having no payments is not an error.
                switch (retrieveStatus.Status.Code)
                {
                    case 0:
                        //Open the zip file we just downloaded and stream out the contents.
                        //The zip file is a collection of one or more XML files, containing
                        //data about a payment.
                        break;
                    default:
                        return onlinePayments;
                }

            }
            catch (WebException exception)
            {
                throw new OnlineBillPayException(ConnectionError, exception);
            }
            catch (SoapException exception)
            {
                throw new OnlineBillPayException(
                    StringFormatter.Format(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_PaymentsNotRretrievedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)),
                    exception);
            }
            catch (XmlException)
            {
            }

            // Reached also after an XmlException, which is swallowed above; the method then
            // continues only if bytes were actually received.
            if (onlinePaymentBytes == null)
            {
                throw new OnlineBillPayException(
                    FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_ByteArrayIsNull);
            }

            // The download and its unpacked files live in a new directory under the OnlinePayment
            // category, which the outer finally removes.
            var tempDir = GetTemporaryDirectoryFor(OnlinePaymentPODPrefix);

            var tempFile = Path.Combine(tempDir, Guid.NewGuid().ToString() + ".zip");
            try
            {
                // The payload goes to disk first because PODUtility.UnzipFile works on a file
                // path.
                File.WriteAllBytes(tempFile, onlinePaymentBytes);

                try
                {
                    // Unzips into the same directory that holds the zip file.
                    PODUtility.UnzipFile(tempFile, tempDir);

                    FileInfo[] fileList = new DirectoryInfo(tempDir).GetFiles();
                    foreach (FileInfo fileInfo in fileList)
                    {
                        // The extension test ignores case, so ".POD" files are renamed too.
                        if (fileInfo.FullName.EndsWith(".pod", StringComparison.OrdinalIgnoreCase))
                        {
                            // Renames each .pod entry to .xml so the *.xml scan below picks it up.
                            fileInfo.MoveTo(Path.ChangeExtension(fileInfo.FullName, "xml"));
                        }
                    }
                }
                catch (ArgumentException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_OnlinePaymentsReadOrCorruptionError, exception);
                }
                catch (IOException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_InputOutputError, exception);
                }
                catch (SecurityException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_SecurityError, exception);
                }
                finally
                {
                    // The zip is deleted right after unpacking, whether or not unpacking worked,
                    // so it is gone before the payment files are read.
                    DeleteFile(tempFile);
                }


                try
                {
                    // Only .xml files are read; other entries from the archive are left for the
                    // directory cleanup.
                    FileInfo[] fileList = new DirectoryInfo(tempDir).GetFiles("*.xml");

                    // A new list replaces the empty one, sized to the number of XML files found.
                    onlinePayments = new List<OnlinePayment>(fileList.Length);

                    foreach (FileInfo fileInfo in fileList)
                    {
                        using (FileStream stream = File.OpenRead(fileInfo.FullName))
                        {
                            OnlinePayment onlinePayment = OnlinePayment.Deserialize(stream);
                            // A file that deserializes to null is skipped without an error, but it
                            // is still deleted below.
                            if (onlinePayment != null)
                            {
                                // Only the bare file name is stored; ConfirmOnlinePaymentsAccepted
                                // derives the checksum from it, so it has to stay in the
                                // OnlinePayment_<checksum>.xml form.
                                onlinePayment.SourceFileName = fileInfo.Name;
                                onlinePayments.Add(onlinePayment);
                            }
                        }
                        // Each file is deleted after its stream is closed, because the using block
                        // must release the file first.
                        DeleteFile(fileInfo.FullName);
                    }

                    return onlinePayments;
                }
                catch (IOException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_InputOutputExceptionError, exception);
                }
                catch(UnauthorizedAccessException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_AccesDeniedError, exception);
                }
                catch(NotSupportedException exception)
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_ReceiveOnlinePayments_InputOutputExceptionError, exception);
                }
            }
            finally
            {
                // Removes the temporary directory and anything left in it, whether the method
                // returned or threw.
                DeleteDirectory(tempDir);
            }
        }

        /// <summary>
        /// Retreives the PodWSClient and returns the port.
        /// </summary>
        /// <returns></returns>
        private PodWS GetChannel()
        {
            // Each call builds a new client from the product name, the branded product name for
            // the UI culture, the application version and the firm id.
            var client = new PodWSClientV2(OnlineBillPayPODProductName, TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture), Application.ProductVersion, _firmId);
            PodWS port = client.CreateChannel();
            return port;
        }

        /// <summary>
        /// Confirms to the data-center that online payments have been accepted and can be removed from the data-center's file system.
        /// </summary>
        /// <param name="onlinePayments">Payments that were accepted.</param>
        /// <remarks>
        /// This method will throw an OnlineBillPayException listing each payment whose confirmation failed.
        /// </remarks>
        public void ConfirmOnlinePaymentsAccepted(IEnumerable<OnlinePayment> onlinePayments)
        {
            // The null check runs before any channel is opened.
            if (onlinePayments == null)
            {
                throw new ArgumentNullException("onlinePayments");
            }

            try
            {
                // Failures are collected rather than thrown at once, so one bad payment does not
                // stop the others from being confirmed.
                var failedPayments = new List<OnlinePayment>();
                var ch = GetChannel();

                // One transmissionComplete request is sent per payment, each on the same channel.
                foreach (var onlinePayment in onlinePayments)
                {

                    transmissionCompleteRequest request = new transmissionCompleteRequest();
                    // The checksum is the source file name with "OnlinePayment_" and ".xml"
                    // removed, for example "OnlinePayment_ab12.xml" becomes "ab12". Replace
                    // removes these texts wherever they occur in the name.
                    request.Body = new transmissionCompleteRequestBody()
                    {
                        product = OnlineBillPayPODProductName,
                        firmId = _firmId,
                        prefix = OnlinePaymentPODPrefix,
                        checksum = onlinePayment.SourceFileName.Replace("OnlinePayment_", string.Empty).Replace(".xml", string.Empty)
                    };

                    // The returned bytes are parsed into a status; only code 0 counts as a
                    // confirmed payment.
                    byte[] returnBytes = ch.transmissionComplete(request).Body.@return;
                    PODServiceReturn serviceResult = PODServiceReturn.Create(returnBytes, Formatter.CurrentUICulture);

                    if (serviceResult.Status.Code!=0)
                    {
                        failedPayments.Add(onlinePayment);
                    }
                }

                // When any confirmation fails, one exception lists every failed payment; the
                // confirmations that worked are not undone.
                if (failedPayments.Count > 0)
                {
                    var innerErrorMessage = new StringBuilder();
                    innerErrorMessage.AppendLine(
                        StringFormatter.Format(FacadeStrings.OnlineBillPayService_ConfirmOnlinePaymentsAccepted_RemoveError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));
                    
                    // The current culture is captured once so every line formats its date and
                    // amount the same way.
                    var ci = Formatter.CurrentCulture;
                    // Uses the firm's custom glossary word for client in the singular as the label
                    // on each line.
                    GlossaryTerm client = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);

                    foreach (var onlinePayment in failedPayments)
                    {
                        // Each line shows the client label, the client id, the short date and the
                        // amount as currency.
                        innerErrorMessage.AppendLine(StringFormatter.Format("{0} {1} {2:d} {3} ",
                                                                            client.Singular,
                                                                            onlinePayment.ClientId,
                                                                            onlinePayment.PaymentDate.ToString("d", ci),
                                                                            Formatter.FormatCurrency(onlinePayment.PaymentAmount, ci)));
                    }

                    // No inner exception is attached; the message itself carries the list of
                    // failed payments.
                    throw new OnlineBillPayException(innerErrorMessage.ToString());
                }
            }
            catch (WebException exception)
            {
                throw new OnlineBillPayException(ConnectionError, exception);
            }
            catch (SoapException exception)
            {
                throw new OnlineBillPayException(
                    StringFormatter.Format(
                        FacadeStrings.OnlineBillPayService_ConfirmOnlinePaymentsAccepted_OnlinePaymentsCouldNotBeRemovedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)),
                    exception);
            }
            catch (XmlException exception)
            {
                throw new OnlineBillPayException(
                    StringFormatter.Format(
                        FacadeStrings.OnlineBillPayService_ConfirmOnlinePaymentsAccepted_OnlinePaymentsCouldNotBeRemovedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), exception);
            }
        }


        /// <summary>
        /// Adds online invoice information from to a set of ledger entries whose keys are in a dictionary.
        /// </summary>
        /// <param name="firmId">The firm Id to use to create the invoices.</param>
        /// <param name="invoiceKeysAndDocumentPaths">Original invoices including the paths to their related document file.</param>
        /// <param name="invoiceTable">Invoice table to use.</param>
        /// <returns>An <c>IEnumerable&lt;OnlineInvoice&gt;</c> object containing the created invoices.</returns>
        public static IEnumerable<OnlineInvoice> CreateOnlineInvoices(int firmId, IDictionary<int, string> invoiceKeysAndDocumentPaths, DataTable invoiceTable)
        {
            // A lazy iterator: nothing runs until the result is enumerated, and every enumeration
            // repeats the work, including the new guids for invoices never sent.
            foreach (var kvp in invoiceKeysAndDocumentPaths)
            {
                int key = kvp.Key;
                // A null document path becomes an empty string, so later checks treat it as "no
                // document to attach".
                string documentPath = kvp.Value ?? string.Empty;

                // Every key yields exactly one invoice; problems are reported through Error, never
                // by skipping the key.
                var invoice = new OnlineInvoice { LedgerEntryKey = key, InvoiceDocumentFileName = documentPath };

                // Looks up by the table's primary key, which LoadInvoiceTable sets to invoice_KEY,
                // so the dictionary keys must be invoice keys.
                DataRow dr = invoiceTable.Rows.Find(key);
                // A key missing from the table yields an invoice carrying only the key, the
                // document name and an error.
                if (null == dr)
                {
                    invoice.Error = FacadeStrings.OnlineBillPayService_CreateOnlineInvoices_MissingInvoiceError;
                    yield return invoice;
                    continue;
                }

                // The casts assume the column layout that LoadInvoiceTable produces, such as
                // invoice_number, client_guid and live_open_amount.
                invoice.InvoiceNumber = (int)dr["invoice_number"];
                invoice.LicenseFirmId = firmId;
                invoice.ClientId = dr.Field<string>("client__client_id");
                invoice.ClientGuid = (Guid)dr["client_guid"];
                invoice.GalsaVelscription = dr.Field<string>("client__description");
                invoice.InvoiceDate = (DateTime)dr["invoice_date"];
                invoice.InvoiceDueDate = (DateTime)dr["due_date"];
                invoice.InvoiceAmount = (decimal)dr["amount"];
                invoice.InvoiceOpenAmount = (decimal)dr["live_open_amount"];

                // An invoice with no posting staff key is treated as unposted and is not sent.
                if (dr.IsNull("posted__staff_KEY"))
                {
                    invoice.Error = StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateOnlineInvoices_InvoiceNotPostedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
                    yield return invoice;
                    continue;
                }
                
                // A plain cast works here because LoadInvoiceTable's query coalesces a missing
                // portal user's flag to false, so the column is never null.
                var checkFlagValue = (bool)dr[PortalUserEntity.OnlineBillPayEnabled];
                if (!checkFlagValue)
                {
                    //client is not setup to accept online payments via bill-pay data-center
                    invoice.Error = StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateOnlineInvoices_ClientNotSetup, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
                    yield return invoice;
                    continue;
                }

                // A null guid means there is no Online_Invoice row yet, so a new guid is created
                // and WasPreviouslySent stays false.
                if (dr.IsNull(OnlineInvoiceEntity.OnlineInvoiceGuid))
                {
                    invoice.OnlineInvoiceGuid = Guid.NewGuid();
                }
                else
                {
                    try
                    {
                        // The flag is set before the cast, so a row whose guid cannot be cast
                        // still counts as previously sent, and also carries an error.
                        invoice.WasPreviouslySent = true;
                        invoice.OnlineInvoiceGuid = (Guid)dr[OnlineInvoiceEntity.OnlineInvoiceGuid];
                    }
                    catch (InvalidCastException)
                    {
                        invoice.Error = FacadeStrings.OnlineBillPayService_CreateOnlineInvoices_InvalidInvoiceGuidError;
                    }

                    // Only the invalid-guid case yields early here; a valid existing guid
                    // continues to validation.
                    if (!string.IsNullOrEmpty(invoice.Error))
                    {
                        yield return invoice;
                        continue;
                    }
                }

                // Validate runs on every invoice that got this far, and the invoice is yielded
                // either way; CreateFileToSend runs Validate again and throws if it fails.
                if (!invoice.Validate())
                {
                    yield return invoice;
                }
                else
                {
                    yield return invoice;
                }
            }
        }

        /// <summary>
        /// Returns the path of a unique, existing temp-directory.
        /// </summary>
        /// <param name="category">
        /// Additional identification of what is stored in the directory. Is used to categorize the content of 
        /// the temporary directory; always use the same category for directories returned for a single context.
        /// Pass an empty string or null if this is not needed.
        /// </param>
        /// <returns>A locally unique, newly created empty directory. Is ok to delete when done with it.</returns>
        /// <exception cref="OnlineBillPayException">When the directory cannot be created.</exception>
        private static string GetTemporaryDirectoryFor(string category)
        {
            // A null category puts the unique directory directly under the system temp path.
            string containerDirectory = Path.Combine(Path.GetTempPath(), category ?? string.Empty);
            // The guid name makes the directory unique, so one call never reuses another call's
            // directory.
            string directory = Path.Combine(containerDirectory, Guid.NewGuid().ToString());

            if (!Directory.Exists(directory))
            {
                try
                {
                    // CreateDirectory also creates the category directory if it does not exist
                    // yet.
                    Directory.CreateDirectory(directory);
                }
                catch (IOException exception)
                {
                    throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_GetTemporaryDirectory_Error, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), exception);
                }
                catch (UnauthorizedAccessException exception)
                {
                    throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_GetTemporaryDirectory_Error, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), exception);
                }
                catch (NotSupportedException exception)
                {
                    throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_GetTemporaryDirectory_Error, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)), exception);
                }
            }

            // The category directory itself is left in place; callers delete only the unique
            // directory returned here.
            return directory;
        }

        /// <summary>
        /// Best-effort delete: it runs inside finally blocks, and IO, access and path errors are
        /// swallowed so they never replace the exception in flight.
        /// </summary>
        private static void DeleteFile(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (IOException)
            {
                // Ignore errors
            }
            catch (UnauthorizedAccessException)
            {
                // Ignore errors
            }
            catch (NotSupportedException)
            {
                // Ignore errors
            }
        }

        /// <summary>
        /// Deletes recursively; IO and access errors are swallowed for the same reason as in
        /// DeleteFile.
        /// </summary>
        private static void DeleteDirectory(string directory)
        {
            try
            {
                Directory.Delete(directory, true);
            }
            catch (IOException)
            {
                // Ignore errors
            }
            catch (UnauthorizedAccessException)
            {
                // Ignore errors
            }
        }

        /// <summary>
        /// Creates a zip file of online invoices and saves it to local disk.
        /// </summary>
        /// <param name="file">The file to save the online invoices to.</param>
        /// <param name="onlineInvoices">The online invoices to use the new file's content.</param>
        /// <exception cref="OnlineBillPayException">When an online invoice could not be created or the method cannot succeed for any reason.</exception>
        private void CreateFileToSend(string file, IEnumerable<OnlineInvoice> onlineInvoices)
        {
            // A null or empty path is rejected before the zip stream is created.
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentException(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileEmptyError, "file");
            }

            if (onlineInvoices == null)
            {
                throw new ArgumentNullException("onlineInvoices");
            }

            try
            {
                // CreateNew throws if the file already exists; disposing the zip stream also
                // closes the file stream it wraps.
                using (ZipOutputStream zipOut = new ZipOutputStream(new FileStream(file, FileMode.CreateNew)))
                {
                    // Zip64 is switched off, so the archive is written in the standard zip format.
                    zipOut.UseZip64 = UseZip64.Off;
                    foreach (var invoice in onlineInvoices)
                    {
                        // An invoice that already carries an error, such as one from
                        // CreateOnlineInvoices, aborts the whole archive with an
                        // ArgumentException, which the catches below do not wrap.
                        if (!string.IsNullOrEmpty(invoice.Error))
                        {
                            throw new ArgumentException(
                                StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_PreExistingError, invoice.Error),
                                "onlineInvoices");
                        }

                        if (!invoice.Validate())
                        {
                            throw new ArgumentException(
                                StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_InvalidInvoice, invoice.Error),
                                "onlineInvoices");
                        }

                        // Every invoice must belong to this service's firm; a single mismatch
                        // stops the archive.
                        if (!_firmId.Equals(invoice.LicenseFirmId))
                        {
                            throw new ArgumentException(FacadeStrings.OnlineBillPayService_CreateFileToSend_FirmIdDoesNotMatchInvoiceFirmId, "onlineInvoices");
                        }

                        // TFS-273751: remember the source file name to drop from the invoice
                        var sourceFileName = invoice.InvoiceDocumentFileName;

                        // The invoice object is changed here, so after the call it holds only the
                        // bare file name; the full path is kept in sourceFileName for reading the
                        // document below.
                        if (!string.IsNullOrEmpty(sourceFileName))
                        {
                            // TFS-272394: extract only the name of the file and not the rest of the path

                            invoice.InvoiceDocumentFileName =
                            Path.GetFileName(invoice.InvoiceDocumentFileName);
                        }

                        // Each invoice's XML entry is named after its online guid, for example
                        // "<guid>.xml".
                        zipOut.PutNextEntry(new ZipEntry(
                            StringFormatter.Format("{0}.xml", invoice.OnlineInvoiceGuid.ToString())));

                        // Serialized after the rename, so the XML names the document entry as it
                        // appears inside the zip.
                        OnlineInvoice.Serialize(zipOut, invoice);
                        zipOut.CloseEntry();

                        // shipping the invoice document:

                        if (!string.IsNullOrEmpty(sourceFileName))
                        {
                            // The document goes into the zip under its bare file name, right after
                            // its invoice XML entry.
                            zipOut.PutNextEntry(new ZipEntry(invoice.InvoiceDocumentFileName));

                            // FileShare.ReadWrite lets the document be read even while another
                            // program has it open for writing.
                            using (var stream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                // The whole document is read into one buffer the size of the file
                                // before being written to the entry.
                                var data = new byte[stream.Length];
                                stream.Read(data, 0, data.Length);
                                zipOut.Write(data, 0, data.Length);
                            }

                            zipOut.CloseEntry();
                        }
                    }
                    // Finish writes the zip's central directory; the using block then closes the
                    // file.
                    zipOut.Finish();
                }
            }
            catch (ZipException exception)
            {
                // Zip, IO, security and format errors are rewrapped with the full text of the
                // original exception in the message and no inner exception.
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileCouldNotBeCreated, exception.ToString()));
            }
            catch (InvalidOperationException exception)
            {
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileCouldNotBeCreated, exception.ToString()));
            }
            catch (IOException exception)
            {
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileCouldNotBeCreated, exception.ToString()));
            }
            catch (SecurityException exception)
            {
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileCouldNotBeCreated, exception.ToString()));
            }
            catch(NotSupportedException exception)
            {
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileCouldNotBeCreated, exception.ToString()));
            }
        }

        /// <summary>
        /// Sends the specified file to the data-center to save online invoices, and then marks the invoices 
        /// as being online invoices locally.
        /// </summary>
        /// <param name="file">The file to send.</param>
        /// <param name="onlineInvoices">The invoices in the file.</param>
        /// <remarks>
        /// If the upload returns an error, the invoices will not be marked locally.  If the data-center does not
        /// acknowledge the transmission, this method will call <see cref="DeleteOnlineInvoices(IEnumerable&lt;int&gt;)"/> to 
        /// remove the local marks again.
        /// </remarks>
        private void SendFileAndSaveOnlineInvoices(string file, IEnumerable<OnlineInvoice> onlineInvoices)
        {
            // The same argument checks as CreateFileToSend, made before the upload starts.
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentException(FacadeStrings.OnlineBillPayService_CreateFileToSend_FileEmptyError, "file");
            }

            if (onlineInvoices == null)
            {
                throw new ArgumentNullException("onlineInvoices");
            }

            try
            {
                // One channel serves both the upload and the acknowledgement that follows.
                PodWS ch = GetChannel();

                // The zip is sent as a byte array in the body of the request.
                byte[] fileBytes = PODUtility.GetFileBytes(file);

                uploadProductDataRequest request = new uploadProductDataRequest();
                request.Body = new uploadProductDataRequestBody()
                {
                    product = OnlineBillPayPODProductName,
                    firmId = _firmId,
                    prefix = OnlineInvoicePODPrefix,
                    pod = fileBytes
                };

                // Parses the upload reply into a status code and a checksum; both are checked
                // before any local change.
                byte[] returnBytes = ch.uploadProductData(request).Body.@return;
                PODServiceReturn dcRes = PODServiceReturn.Create(returnBytes, Formatter.CurrentUICulture);

                // A non-zero status means the data-center refused the upload, and its description
                // goes into the error message.
                if (dcRes.Status.Code != 0)
                {
                    throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_WebServiceError, dcRes.Status.Description));
                }

                // No use in continuing without a checksum from the data-center...

                if (String.IsNullOrEmpty(dcRes.Checksum))
                {
                    throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_CheckSumError);
                }

                // Mark the ledger entries as being online invoices...

                SaveOnlineInvoices(onlineInvoices);

                // Acknowledge the receival of the zipped file. Would not want it to clog the data-center.

                var receivedRequest = new transmissionReceivedRequest();
                // Acknowledges the upload with the checksum from the data-center; this happens
                // after the local save, so a failed save never acknowledges anything.
                receivedRequest.Body = new transmissionReceivedRequestBody()
                {
                    product = OnlineBillPayPODProductName,
                    firmId = _firmId,
                    prefix = OnlineInvoicePODPrefix,
                    checksum = dcRes.Checksum
                };

                byte[] receivedReturnBytes = ch.transmissionReceived(receivedRequest).Body.@return;
                PODServiceReturn receivedStatus = PODServiceReturn.Create(receivedReturnBytes, Formatter.CurrentUICulture);

                // A non-zero acknowledgement status rolls back the local records created by this
                // call and then throws.
                if (receivedStatus.Status.Code != 0)
                {
                    string message = StringFormatter.Format(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_SaveError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), receivedStatus.Status.Description);
                    try
                    {
                        // Only invoices that were not sent before are rolled back; invoices that
                        // were sent earlier already had their record before this call.
                        List<int> newInvoiceKeys = onlineInvoices.Where(i => !i.WasPreviouslySent).Select(i => i.LedgerEntryKey).ToList();
                        // When every invoice was sent before, nothing is deleted, but the
                        // exception below is still thrown.
                        if (newInvoiceKeys.Count > 0)
                        {
                            DeleteOnlineInvoices(newInvoiceKeys);
                        }
                    }
                    catch (OnlineBillPayException ex)
                    {
                        // If the rollback itself fails, its message is added after the
                        // acknowledgement error, so the user sees both problems in one message.
                        message += StringFormatter.Format(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_UnmarkInvoiceError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
                        message += ex.Message;
                    }

                    throw new OnlineBillPayException(message);
                }
            }
            catch (WebException webException)
            {
                throw new OnlineBillPayException(ConnectionError, webException);
            }
            catch (InvalidOperationException exception)
            {
                // Only the message of the original InvalidOperationException goes into the text;
                // the exception itself is kept as the inner exception.
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_InvalidOperationError, exception.Message), exception);
            }
            catch (SoapException exception)
            {
                throw new OnlineBillPayException(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_WebServiceError, exception.Message), exception);
            }
            catch (XmlException xmlException)
            {
                throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_SendFileAndSaveOnlineInvoices_InvalidXMLError, xmlException);
            }
        }


        /// <summary>
        /// Returns a <see cref="DataTable"/> (named <c>Invoice</c>) containing invoice supplemental data for a set of Ledger_Entry_KEYs.
        /// </summary>
        /// <param name="invoiceKeys">An <c>IEnumerable&lt;int&gt;</c> object containing the Ledger_Entry_KEY id values for all invoice records desired.</param>
        /// <returns>A <see cref="DataTable"/> object.</returns>
        public static DataTable LoadInvoiceTable(IEnumerable<int> invoiceKeys)
        {
            // Each key becomes a constant expression for the In restriction at the end of the
            // query.
            Expression[] keys =
                new List<int>(invoiceKeys)
                    .ConvertAll(k => new Expression(k)).ToArray();

            // Joins invoice fields with the client's guid, the billing contact's portal bill-pay
            // flag, any existing online invoice guid and the ledger entry's live open amount,
            // restricted to the given invoice keys.
            Expression exp =
                Entities.Invoice.DropAllBut(
                    Fields.InvoiceKey,
                    Fields.LedgerEntryKey,
                    Fields.LedgerEntrySubtypeKey,
                    Fields.ClientKey,
                    Fields.ClientClientId,
                    Fields.GalsaVelscription,
                    Fields.InvoiceNumber,
                    Fields.InvoiceDate,
                    Fields.DueDate,
                    Fields.Amount,
                    Fields.PostedStaffKey)
                    .Join(
                        Entities.Client.DropAllBut(
                                Fields.ClientKey,
                                Fields.ClientGuid,
                                Fields.BillingContactKey)
                            .Join(
                                Entities.Contact.DropAllBut(
                                        Fields.ContactKey,
                                        Fields.PortalUserKey)
                                    .Rename(Fields.ContactKey, Fields.BillingContactKey),
                                Fields.BillingContactKey)
                            .LeftJoin(
                                Entities.PortalUser.DropAllBut(
                                    Fields.PortalUserKey,
                                    Fields.OnlineBillPayEnabled),
                                Fields.PortalUserKey)
                            .CoalesceField(Fields.OnlineBillPayEnabled, false)
                            .DropAllBut(
                                Fields.ClientKey,
                                Fields.ClientGuid,
                                Fields.OnlineBillPayEnabled),
                        Fields.ClientKey)
                    .LeftJoin(
                        Entities.OnlineInvoice.DropAllBut(
                            Fields.LedgerEntryKey,
                            Fields.OnlineInvoiceGuid),
                        Fields.LedgerEntryKey)
                    .LeftJoin(
                        Entities.LedgerEntry.DropAllBut(
                            Fields.LedgerEntryKey,
                            Fields.LiveOpenAmount),
                        Fields.LedgerEntryKey)
                    .Restrict(Fields.InvoiceKey.In(keys));

            // Runs on the current data service of the schema's service manager.
            Common.DataService.ICommonDataService ds = PracticeSchema.ServiceManager.CurrentDataService;
            DataTable invoiceTable = ds.QueryTable(exp);
            // Sets invoice_KEY as the primary key so that Rows.Find in CreateOnlineInvoices works;
            // without a primary key, Find throws.
            invoiceTable.PrimaryKey = new DataColumn[] { invoiceTable.Columns["invoice_KEY"] };
            return invoiceTable;    // Name=Invoice
        }


        /// <summary>
        /// Inserts one Online_Invoice row for each invoice not sent before, then saves; rows
        /// refused by the database turn into one OnlineBillPayException.
        /// </summary>
        private static void SaveOnlineInvoices(IEnumerable<OnlineInvoice> onlineInvoices)
        {
            // Works on a clone of the empty entity schema, so the table starts empty but has the
            // entity's columns and constraints.
            DataSet ds = OnlineInvoiceEntity.Instance.GetEmpty().Clone(); // Name=Online_Invoice
            DataTable table = ds.Tables["Online_Invoice"];

            try
            {
                // Constraints are off while rows are added and switched back on afterwards, so
                // they are all checked in one step.
                ds.EnforceConstraints = false;

                foreach (var onlineInvoice in onlineInvoices)
                {
                    //Don't create records for invoices already known to the client.
                    if (!onlineInvoice.WasPreviouslySent)
                    {
                        // A new record stores only the ledger entry key and the online guid; these
                        // two values link a ledger entry to its remote invoice.
                        DataRow newRecord = table.NewRow();
                        newRecord[OnlineInvoiceEntity.LedgerEntryKey] = onlineInvoice.LedgerEntryKey;
                        newRecord[OnlineInvoiceEntity.OnlineInvoiceGuid] = onlineInvoice.OnlineInvoiceGuid;
                        table.Rows.Add(newRecord);
                    }
                }

                // Turning constraints back on checks every new row, and any violation throws
                // ConstraintException.
                ds.EnforceConstraints = true;
            }
            catch (ConstraintException constraintex)
            {
                throw new OnlineBillPayException(FacadeStrings.OnlineBillPayService_SaveOnlineInvoices_SaveError, constraintex);
            }

            Common.DataService.ICommonDataService cds = PracticeSchema.ServiceManager.CurrentDataService;
            // The save is outside the try, so row-level save failures are reported through
            // ds.HasErrors rather than through ConstraintException.
            cds.Update(ds);

            // Row errors are gathered into one message; the rows that did save are not undone
            // here.
            if (ds.HasErrors)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine();
                message.AppendLine(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SaveOnlineInvoices_RecordNotCreatedError, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture)));

                // Error texts are collected in the data service's language and added after a
                // header line.
                List<string> errors = DataSetTools.GetErrors(ds, cds.LanguageProvider.Language);
                if (errors.Count > 0)
                {
                    message.AppendLine(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SaveOnlineInvoices_AdditionalError));
                    foreach (string error in errors)
                        message.AppendLine(error);
                }

                throw new OnlineBillPayException(message.ToString());
            }
        }

        /// <summary>
        /// Loads the Online_Invoice rows whose LedgerEntryKey is among the keys; a key with no
        /// record simply adds no row.
        /// </summary>
        private static DataTable LoadOnlineInvoiceTable(IEnumerable<int> invoiceKeys)
        {

            // An empty entity DataSet gives the result the entity's schema and primary key and a
            // single Online_Invoice table, which the table-based DeleteOnlineInvoices requires.
            DataSet dataSet = OnlineInvoiceEntity.Instance.GetEmpty();

            Expression[] keys = new List<int>(invoiceKeys).ConvertAll(
                delegate(int k)
                { return new Expression(k); }).ToArray();

            Expression expression = Entities.OnlineInvoice.Restrict(Fields.LedgerEntryKey.In(keys));

            // Merging the query result into the schema DataSet fills the existing table instead of
            // returning a separate one.
            dataSet.Merge(
                PracticeSchema.ServiceManager.CurrentDataService.
                    QueryTable(
                        "Online_Invoice",
                        expression));

            return dataSet.Tables["Online_Invoice"];
        }

        /// <summary>
        /// Loads the online invoice records for the keys, deletes them, and raises the errors left
        /// on any rows as one OnlineBillPayException.
        /// </summary>
        private static void DeleteOnlineInvoices(IEnumerable<int> invoiceKeys)
        {
            if (invoiceKeys == null)
            {
                throw new ArgumentNullException("invoiceKeys");
            }

            DataTable onlineInvoiceTable = LoadOnlineInvoiceTable(invoiceKeys);

            // Errors are left on the rows rather than thrown, so they are checked and reported
            // just below.
            DeleteOnlineInvoices(onlineInvoiceTable);

            if (onlineInvoiceTable.HasErrors)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine();
                message.AppendLine(StringFormatter.Format(FacadeStrings.OnlineBillPayService_DeleteOnlineInvoices_RemoveFailureError, BrandManager.GetProductName(Formatter.CurrentUICulture)));

                List<string> errors = DataSetTools.GetErrors(onlineInvoiceTable.DataSet,
                    PracticeSchema.ServiceManager.CurrentDataService.LanguageProvider.Language);

                if (errors.Count > 0)
                {
                    message.AppendLine(StringFormatter.Format(FacadeStrings.OnlineBillPayService_SaveOnlineInvoices_AdditionalError));
                    foreach (string error in errors)
                        message.AppendLine(error);
                }

                throw new OnlineBillPayException(message.ToString());
            }
        }

        /// <summary>
        /// Deletes every row of the table in the database and leaves an error on each row that
        /// could not be deleted.
        /// </summary>
        private static void DeleteOnlineInvoices(DataTable onlineInvoiceTable)
        {
            // The table must belong to a DataSet, because the save works on the whole DataSet.
            if (onlineInvoiceTable.DataSet == null)
            {
                throw new ArgumentException(FacadeStrings.OnlineBillPayService_DeleteOnlineInvoices_DataSetError,
                    "onlineInvoiceTable");
            }

            // Exactly one table is allowed, so saving the whole DataSet touches no other table.
            if (onlineInvoiceTable.DataSet.Tables.Count > 1)
            {
                throw new ArgumentException(
                    FacadeStrings.OnlineBillPayService_DataSetTableCountError, "onlineInvoiceTable");
            }

            // Marks each row as deleted; nothing reaches the database until Update is called.
            foreach (DataRow dr in onlineInvoiceTable.Rows)
            {
                dr.Delete();
            }

            TelveTro.Common.DataService.ICommonDataService ds = PracticeSchema.ServiceManager.CurrentDataService;
            ds.Update(onlineInvoiceTable.DataSet);

            // When the first save leaves no errors, the delete is complete and nothing more is
            // done.
            if (!onlineInvoiceTable.HasErrors)
            {
                return;
            }

            // A clone of the DataSet gives an empty single-table copy; the loop below imports only
            // the rows with no error, keeping their row state.
            DataTable deletedInvoices = onlineInvoiceTable.DataSet.Clone().Tables[onlineInvoiceTable.TableName];

            foreach (DataRow row in onlineInvoiceTable.Rows)
            {
                if (!row.HasErrors)
                {
                    deletedInvoices.ImportRow(row);
                }
            }

            // Saves again, this time only the rows that had no error.
            ds.Update(deletedInvoices.DataSet);
            
            if (!deletedInvoices.HasErrors)
            {
                return;
            }

            // Errors from the second save are copied back onto the caller's table, so its
            // HasErrors and row errors show what remains.
            DataSetTools.CopyErrors(deletedInvoices, onlineInvoiceTable, ds.LanguageProvider.Language);
        }

        /// <summary>
        /// Gets all the invoice numbers for the supplied ledger entry keys.
        /// </summary>
        /// <param name="invoiceKeys">The invoice Ledger_Entry_KEY's for which you'd like stored invoice numbers.</param>
        /// <returns>A <see cref="Dictionary{TKey,TValue}"/> where the key param is the Ledger_Entry_KEY and the value param is the invoice number.</returns>
        private static Dictionary<int, int> FindInvoiceNumbers(List<int> invoiceKeys)
        {
            // Keeps only invoice_KEY and invoice_number, restricted to the given keys.
            Expression expression = Entities.Invoice.DropAllBut(
                Fields.InvoiceKey, Fields.InvoiceNumber)
                .Restrict(
                    Fields.InvoiceKey.In(invoiceKeys.ConvertAll(delegate(int i) { return new Expression(i); }).ToArray()));

            DataTable t = PracticeSchema.ServiceManager.CurrentDataService.QueryTable(expression);

            var ledgerKeysAndInvoiceNumbers =
                new Dictionary<int, int>(t.Rows.Count);

            foreach (DataRow row in t.Rows)
            {
                // The indexer assignment means a duplicate invoice_KEY row keeps the last number
                // rather than throwing.
                ledgerKeysAndInvoiceNumbers[(int)row["invoice_KEY"]] = (int)row["invoice_number"];
            }

            return ledgerKeysAndInvoiceNumbers;
        }

        /// <summary>
        /// Converts the <c>removeInvoiceReturnCode</c> enum value into a readable string.
        /// </summary>
        /// <param name="code">The <c>removeInvoiceReturnCode</c> enum value to convert.</param>
        /// <returns>The enum value converted into a readable string.</returns>
        private static string TranslateRemoveInvoiceReturnCode(removeInvoiceReturnCode code)
        {
            // Maps the listed return codes to user-facing text.
            switch (code)
            {
                case removeInvoiceReturnCode.SUCCESS:
                    // SUCCESS gives an empty string, not null, so ?? at the call site would not
                    // fall back to the server message for it.
                    return string.Empty;
                case removeInvoiceReturnCode.INVOICE_IN_PROCESS:
                    return FacadeStrings.OnlineBillPayService_TranslateRemoveInvoiceReturnCode_InvoiceInProcessMessage;
                case removeInvoiceReturnCode.INVOICE_NOT_FOUND:
                    return FacadeStrings.OnlineBillPayService_TranslateRemoveInvoiceReturnCode_InvoiceNotFound;
                case removeInvoiceReturnCode.INVOICE_PAID:
                    return FacadeStrings.OnlineBillPayService_TranslateRemoveInvoiceReturnCode_InvoicePaidMessage;
                case removeInvoiceReturnCode.STATUS_UNKNOWN:
                    return FacadeStrings.OnlineBillPayService_TranslateRemoveInvoiceReturnCode_InvoiceStatusUnknownMessage;
                default:
                    // Unlisted codes return null, so the caller uses the message from the service
                    // instead.
                    return null;
            }
        }


        /// <summary>
        /// Creates a new OnlineBillPayInvoiceWSService class to to call the online bill pay webservice.
        /// </summary>
        /// <returns>OnlineBillPayInvoiceWSService</returns>
        private static OnlineBillPayInvoiceWSService CreateOnlineBillPayInvoiceWebService()
        {
            // Each call gets a new proxy whose Url comes from the application configuration.
            return new OnlineBillPayInvoiceWSService { Url = AppConfigFile.OnlineBillPayInvoiceServiceUrl };
        }

        /// <summary>
        /// Creates a new SecurePayService class to to call the secure pay web service.
        /// </summary>
        /// <returns><c>SecurePayService</c></returns>
        private static SecurePayService CreateSecurePayWebService()
        {
            // Same pattern as the invoice service: a new proxy per call, with its Url from the
            // application configuration.
            return new SecurePayService { Url = AppConfigFile.SecurePayServiceUrl };
        }

        internal static string FormatClientTerm(string format)
        {
            // Puts the firm's singular glossary term for client into {0} of the given format.
            return StringFormatter.Format(format, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
        }
    }
}
