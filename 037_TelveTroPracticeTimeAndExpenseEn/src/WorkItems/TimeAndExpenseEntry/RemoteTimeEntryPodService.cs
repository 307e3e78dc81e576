/*
 * Talks to a remote web service to exchange the firm's remote time-entry data: downloading product
 * data, uploading it, and reporting a transmission as complete or received with a checksum. The
 * constructor reads the firm id and catalog name from the current data service and creates the one
 * channel that every call uses. Each public call passes a delegate to PodConnect, which runs it,
 * turns known exception types into a PODServiceReturn holding a status code and a localized
 * message, and parses the response bytes into that status otherwise. A call returns true only when
 * the resulting code is in SuccessfulErrorCodes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Practice.LiveUpdateSite;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using PODServiceReturn = TelveTro.Common.WebService.PODServiceReturn;
using PODServiceStatus = TelveTro.Common.WebService.PODServiceStatus;
using TelveTro.Practice.Core.Facade.PodService;
using System;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    internal class RemoteTimeEntryPodService
    {
        /// <summary>
        /// Status codes of a transmission: the ones this program sets itself and the success code
        /// of the service (see SuccessfulErrorCodes and PodConnect).
        /// </summary>
        internal enum PodServiceStatus
        {
            Success = 0,
            PartialSave = 1,
            UnexpectedError = 1501,
            CancelRequested = 1999
        }

        /// <summary>
        /// Firm id and file prefix are fixed at construction and sent in every request body along
        /// with the product name.
        /// </summary>
        readonly int _firmId;
        readonly string _filePrefix;
        private const string Product = "Practice";
        private readonly PodWSClientV2 podWSClientV2;
        private readonly PodWS channel;

        public RemoteTimeEntryPodService()
        {
            var authorizedDataService = ServiceManager.CurrentDataService;
            _firmId = authorizedDataService.License.FirmId;
            string catalogName = authorizedDataService.Authorization.CatalogName;

            // The prefix uses the catalog name after its last underscore; for "Firm_ABC" it is
            // "RemoteTimeEntry_ABC". With no underscore, LastIndexOf gives -1, the start index
            // becomes 0 and the whole name is used.
            _filePrefix = string.Format(
                CultureInfo.InvariantCulture,
                "RemoteTimeEntry_{0}",
                catalogName.Substring(catalogName.LastIndexOf('_') + 1)
                );

            var product = Product;
            var Language = BrandManager.GetProductName(Formatter.CurrentUICulture);
            var clientVersion = Application.ProductVersion;
            var firmId = _firmId;

            // The second argument is the result of BrandManager.GetProductName for the current UI
            // culture. The channel is created once here and shared by all four service calls and
            // by Abort.
            this.podWSClientV2 = new PodWSClientV2(product, Language, clientVersion, firmId);
            this.channel = podWSClientV2.CreateChannel();
        }

        public bool RetrieveProductData(out byte[] downloadedFile, out PODServiceReturn podServiceReturn)
        {
            // The raw response bytes are returned as downloadedFile and are also parsed by
            // PodConnect into podServiceReturn.
            return PodConnect(
                delegate
                {
                    return channel
                        .retrieveProductData(GetRetrieveProductDataRequestData())
                        .Body
                        .@return;
                },
                out downloadedFile,
                out podServiceReturn
                );
        }

        public bool UploadProductData(byte[] productData, out PODServiceReturn podServiceReturn)
        {
            // The response bytes land in this discarded local; PodConnect still needs them to be
            // non-null and parses them for the status.
            byte[] data;
            return PodConnect(
                delegate
                {
                    return channel
                        .uploadProductData(GetUploadProductDataRequestData(productData))
                        .Body
                        .@return;
                },
                out data,
                out podServiceReturn
                );
        }

        /// <summary>
        /// The checksum is passed through as given; this class does not compute it, and it does not
        /// enforce any order between this and the other calls.
        /// </summary>
        public bool TransmissionComplete(string checkSum, out PODServiceReturn podServiceReturn)
        {
            byte[] data;
            return PodConnect(
                delegate
                {
                    return channel
                        .transmissionComplete(GetTransmissionCompleteRequestData(checkSum))
                        .Body
                        .@return;
                },
                out data,
                out podServiceReturn
                );
        }

        public bool TransmissionReceived(string checkSum, out PODServiceReturn podServiceReturn)
        {
            byte[] data;
            return PodConnect(
                delegate
                {
                    return channel
                        .transmissionReceived(GetTransmissionReceivedRequestData(checkSum))
                        .Body
                        .@return;
                },
                out data,
                out podServiceReturn
                );
        }

        retrieveProductDataRequest GetRetrieveProductDataRequestData()
        {
            return new retrieveProductDataRequest
            {
                Body = new retrieveProductDataRequestBody
                {
                    product = Product,
                    firmId = _firmId,
                    prefix = _filePrefix
                }
            };
        }

        uploadProductDataRequest GetUploadProductDataRequestData(byte[] productData)
        {
            return new uploadProductDataRequest
            {
                Body = new uploadProductDataRequestBody
                {
                    product = Product,
                    firmId = _firmId,
                    prefix = _filePrefix,
                    pod = productData
                }
            };
        }

        transmissionCompleteRequest GetTransmissionCompleteRequestData(string checkSum)
        {
            return new transmissionCompleteRequest
            {
                Body = new transmissionCompleteRequestBody
                {
                    product = Product,
                    firmId = _firmId,
                    prefix = _filePrefix,
                    checksum = checkSum
                }
            };
        }

        transmissionReceivedRequest GetTransmissionReceivedRequestData(string checkSum)
        {
            return new transmissionReceivedRequest
            {
                Body = new transmissionReceivedRequestBody
                {
                    product = Product,
                    firmId = _firmId,
                    prefix = _filePrefix,
                    checksum = checkSum
                }
            };
        }

        /// <summary>
        /// Aborts the shared channel; an interrupted call surfaces in PodConnect as
        /// CommunicationObjectAbortedException and is reported with the cancel code 1999.
        /// </summary>
        public void Abort()
        {
            (channel as IClientChannel).Abort();

        }

        /// <summary>
        /// Status codes from a parsed response that make a call return true; any other parsed code
        /// still fills podServiceReturn but the call returns false.
        /// </summary>
        static readonly List<int> SuccessfulErrorCodes = new List<int>
        {
            0, // Success
            1,
            300
        };

        static bool PodConnect(
            Func<byte[]> command, out byte[] downloadedFile, out PODServiceReturn podServiceReturn)
        {
            // Assigned first so the out parameter holds null on every early return below.
            downloadedFile = null;

            try
            {
                downloadedFile = command();
            }
            catch (System.Net.WebException ex)
            {
                // A cancelled web request gets 1999, the same code as an aborted channel and the
                // enum's CancelRequested, so callers see one code for any cancel.
                if (ex.Status.Equals(System.Net.WebExceptionStatus.RequestCanceled))
                {
                    podServiceReturn =
                        CreatePodServiceReturn(
                            1999,
                            TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_CanceledErrorMessage
                        );
                }
                else
                {
                    // Other web failures are logged at info level and reported as code 1404 with
                    // the standard message.
                    Logger.Info(ex);
                    podServiceReturn = CreatePodServiceReturn(
                        1404,
                        TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_StandardPodServiceErrorMessage
                        );
                }
                // Only web, communication, timeout, SOAP and XML exceptions are turned into failure
                // results; any other exception propagates to the caller.
                return false;
            }
            catch (CommunicationObjectAbortedException)
            {
                // The channel was aborted, as from Abort; reported as a cancelled request.
                podServiceReturn =
                    CreatePodServiceReturn(
                        1999,
                        TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_CanceledErrorMessage
                    );
                return false;
            }
            catch (CommunicationException ex)
            {
                // Only communication failures other than an abort reach here, because the more
                // specific aborted-channel catch sits above this one.
                Logger.Info(ex);
                podServiceReturn = CreatePodServiceReturn(
                    1404,
                    TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_StandardPodServiceErrorMessage
                    );
                return false;
            }
            catch (TimeoutException ex)
            {
                // A timed-out call is reported the same way as a communication failure, code 1404.
                Logger.Info(ex);
                podServiceReturn = CreatePodServiceReturn(
                    1404,
                    TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_StandardPodServiceErrorMessage
                    );
                return false;
            }
            catch (SoapException ex)
            {
                // SOAP faults get their own code, 1406, but the same standard message.
                Logger.Info(ex);
                podServiceReturn = CreatePodServiceReturn(
                    1406,
                    TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_StandardPodServiceErrorMessage
                    );
                return false;
            }
            catch (XmlException ex)
            {
                // XML errors raised during the call itself are logged as warnings and mapped to
                // 1501, the enum's UnexpectedError.
                Logger.Warning(ex);
                podServiceReturn = CreatePodServiceReturn(
                    1501,
                    TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_UnexpectedPodServiceErrorMessage
                    );
                return false;
            }

            // A call that completes but returns no bytes is reported as code -2 and fails.
            if (downloadedFile == null)
            {
                podServiceReturn =
                    CreatePodServiceReturn(
                        -2,
                        TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_UnexpectedPodServiceErrorMessage
                        );
                return false;
            }

            try
            {
                // The response bytes are read as the service's status document, with messages in
                // the current UI culture.
                podServiceReturn = PODServiceReturn.Create(
                    downloadedFile,
                    Formatter.CurrentUICulture
                    );
            }
            catch (XmlException)
            {
                // A response that cannot be parsed as XML is turned into code 0 with the success
                // message, so the call then returns true.
                podServiceReturn = CreatePodServiceReturn(
                    0,
                    TimeAndExpenseEntryStrings.RemoteTimeEntryPodService_SuccessMessage
                );
            }

            // For example, a parsed code of 300 returns true, while 1404 set by a catch above
            // never gets here because those paths return false directly.
            return SuccessfulErrorCodes.Contains(podServiceReturn.Status.Code);

        }

        /// <summary>
        /// Builds a status result with the current UI culture on both the return and its status;
        /// public so other code can build results in the same form.
        /// </summary>
        public static PODServiceReturn CreatePodServiceReturn(int code, string description)
        {
            var culture = Formatter.CurrentUICulture;
            return new PODServiceReturn(culture)
            {
                Status = new PODServiceStatus(culture)
                {
                    Code = code,
                    Description = description
                }
            };
        }
    }
}
