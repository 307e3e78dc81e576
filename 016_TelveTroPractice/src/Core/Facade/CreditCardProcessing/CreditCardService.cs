namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using TelveTro.Common.WebService;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Web.Services.Protocols;
    using JetBrains.Annotations;
    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Log;

    /// <summary>
    /// This service manages electronic transactions
    /// </summary>
    [CLSCompliant(true)]
    public class CreditCardService
    {
        /// <summary>
        /// Created once in the private constructor; every call on the singleton shares this proxy,
        /// including its cookie container.
        /// </summary>
        private readonly SecurePayService _webservice;

        /// <summary>
        /// Lazily created by Instance and never cleared, so after Dispose the same object keeps
        /// being handed out.
        /// </summary>
        private static CreditCardService _instance;

        /// <summary>
        /// Written by the GetLabelsForClient callback each time it runs, so it holds the card
        /// labels from the most recent fetch.
        /// </summary>
        private labels creditCardLabels;

        ///<summary>
        /// Construct the controller and instantiate the service
        ///</summary>
        private CreditCardService()
        {
            // The gateway address is read from the app config once, so changing it needs a restart
            // or a new instance.
            _webservice = new SecurePayService {Url = AppConfigFile.SecurePayServiceUrl};
        }


        /// <summary>
        /// Internal constant for product ID
        /// </summary>
        private const string SecurePayProductId = "practice";


        /// <summary>
        /// Finalizer.
        /// </summary>
        ~CreditCardService()
        {
            // Passes false, so the finalizer leaves the proxy alone; only the public Dispose
            // resets cookies.
            this.Dispose(false);
        }



        /// <summary>
        /// This service uses a singleton instance
        /// </summary>
        public static CreditCardService Instance
        {
            get
            {
                // No locking: two threads arriving at once could each build an instance, and the
                // last write wins.
                if (_instance == null)
                {
                    _instance = new CreditCardService();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Dispose object (User-friendly shortcut)
        /// </summary>
        public static void Dispose()
        {
            // Copies the field first so the null check and the call both use the same reference.
            var instance = _instance;
            if (instance != null)
            {
                instance.Dispose(true);
            }
        }

        /// <summary>
        /// Dispose object.
        /// </summary>
        /// <param name="disposing">Are we disposing?</param>        
        private void Dispose(bool disposing)
        {
            // Finalizer path: the proxy is managed, so there is nothing to do here.
            if (!disposing) return;

            if (_instance != null)
            {
                if (_webservice != null)
                {
                    // Swapping in an empty container drops the session cookies from
                    // authentication; later calls must authenticate again but still go through the
                    // same proxy.
                    _webservice.CookieContainer = new CookieContainer();
                }
            }
        }

        /// <summary>
        /// Null if this is not successful
        /// </summary>
        /// <returns></returns>
        [CanBeNull]
        private static IEnumerable<Label> GetLabelHelper(int firmId, string clientId, Guid clientGuid, string clientName, out string errorMessage,
            Func<spcsFirm, spcsClient, ILabelResult> getLabels, string exceptionMessage)
        {
            // idSpecified must be true or the SOAP serializer leaves out the id field.
            var firm = new spcsFirm { id = firmId, idSpecified = true, product = SecurePayProductId };
            errorMessage = null;

            spcsClient labelClient = new spcsClient
            {
                clientGuid = clientGuid.ToString(), 
                clientName = clientName, 
                desktopClientId = clientId, 
                product = SecurePayProductId 
            };

            // Returns labels only on code 0; any other code returns null with errorMessage set,
            // and a null response returns null with errorMessage still null.
            try
            {
                var labelResponse = getLabels(firm, labelClient);
                if (labelResponse != null)
                {
                    switch (labelResponse.ReturnCode)
                    {
                        case 0:
                            // May still be an empty sequence if the gateway has no labels stored.
                            return labelResponse.Labels;

                        case 110:
                            // 110 means the gateway does not know this client, so the message
                            // names the client file term and the client id.
                            errorMessage = StringFormatter.Format(FacadeStrings.
                            ElectronicPaymentService_GetBankAccountOrCreditCard_ClientDoesNotExistErrorMessage, 
                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientFile).Singular, clientId,
                            BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture));
                            break;

                        default:
                            // Other codes are shown as the number and the gateway description, for
                            // example "404" together with its description text.
                            errorMessage = StringFormatter.Format(
                                CommonStrings.DateRange_ToFrom(Formatter.CurrentUICulture),
                                Formatter.FormatInteger(labelResponse.ReturnCode, Formatter.CurrentCulture),
                                labelResponse.ReturnDescription);
                            break;
                    }
                }
            }
            catch (WebException ex)
            {
                //SecurePay is down
                errorMessage = ex.Message;
                // Transport and SOAP faults are thrown instead of returned, so callers must handle
                // both the null result and CreditCardException.
                throw new CreditCardException(exceptionMessage, ex);
            }
            catch (SoapException ex)
            {
                //SecurePay is down
                errorMessage = ex.Message;
                throw new CreditCardException(exceptionMessage, ex);
            }

            return null;
        }

        /// <summary>
        /// User authentication. This is typically done when the user opens Practice.
        /// </summary>
        /// <param name="firmId">Your firm ID</param>
        /// <param name="accessToken">Access Token</param>
        /// <param name="email">Email</param>
        /// <param name="firstName">First name</param>
        /// <param name="lastName">Last name</param>
        /// <param name="errorMessage">The error message from SecurePay. If there is an authentication failure, you should resend the request with a valid password</param>
        /// <returns>True if successful. Otherwise, false</returns>
        /// <remarks>See SecurePay API for more details.</remarks>
        public bool Authenticate(int firmId, string accessToken, string email, string firstName,
                                 string lastName, out string errorMessage)
        {
            var firm = new spcsFirm { id = firmId, idSpecified = true, product = SecurePayProductId };
            // Empty, not null, on success; GetLabelHelper uses null for the same case.
            errorMessage = String.Empty;

            var user = new webCIAMLogin
            {
                firm = firm,
                accessToken = accessToken,
                email = email,
                firstName = firstName,
                lastName = lastName
            };

            try
            {
                var authcode = _webservice.authenticateCIAM(user);
                // Only code 0 counts as signed in; any other code returns false with the gateway
                // description as the message.
                if (authcode.returnCode == 0)
                {
                    return true;
                }

                errorMessage = authcode.returnDescription;
                return false;
            }
            catch (WebException webEx)
            {
                //SecurePay is down
                throw new CreditCardException(FacadeStrings.
                    ElectronicPaymentService_Authenticate_UnexpectedError, webEx);
            }
            catch (SoapException soapEx)
            {
                //SecurePay is down
                throw new CreditCardException(FacadeStrings.
                    ElectronicPaymentService_Authenticate_UnexpectedError, soapEx);
            }
        }


        /// <summary>
        /// Get the labels for System Ledger and Submittal
        /// </summary>
        /// <returns>A list of labels</returns>
        [CanBeNull]
        public IEnumerable<Label> GetAchBankAccountLabelsForClient(int firmId, string clientId, Guid clientGuid, string clientName, out string errorMessage)
        {
            // The callback gives the helper a shared label interface, so fetching bank accounts
            // and cards can use one error path.
            Func<spcsFirm, spcsClient, ILabelResult> action = (f, c) =>
                {
                    //Get bank account labels from the server
                    var bankAccountLabels = _webservice.getAchBankLabels(f, c, null); //The null is the customer object. We dont' need this right now.

                    // A null response turns into a null result from the helper with no error
                    // message.
                    if (bankAccountLabels == null) return null;

                    return new AchBankAccountLabelsResult(bankAccountLabels);
                };

            return GetLabelHelper(firmId, clientId, clientGuid, clientName, out errorMessage,
                                 action, FacadeStrings.ElectronicPaymentService_GetBankAccountList_UnexpectedError);
        }

        /// <summary>
        /// Get the labels for System Ledger and Submittal
        /// </summary>
        /// <returns>A list of labels. Will return a maximum of 1 credit card:  A credit card could be a swipe label.</returns>
        [CanBeNull]
        public IEnumerable<Label> GetLabelsForClient(int firmId, string clientId, Guid clientGuid, string clientName, out string errorMessage)
        {
            Func<spcsFirm, spcsClient, ILabelResult> action = (f, c) =>
            {
                //Get credit card labels from the server
                creditCardLabels = _webservice.getCCLabels(f, c, null); //The null is the customer object. We dont' need this right now.

                if (creditCardLabels == null) return null;

                return new CreditCardLabelsResult(creditCardLabels);
            };

            return GetLabelHelper(firmId, clientId, clientGuid, clientName, out errorMessage,
                                    action, FacadeStrings.ElectronicPaymentService_GetCreditCardList_UnexpectedError);
        }

        /// <summary>
        /// The true argument and the null are passed through to the gateway as they are; the order
        /// number selects the transaction.
        /// </summary>
        internal transaction GetTransactionResult(int firmId, string orderNumber)
        {
            var txm = _webservice.getTransactionHistory(firmId, true, null, orderNumber);
            return txm;
        }

        /// <summary>
        /// These pass-throughs do not catch errors; Label.ProcessPayment handles web and SOAP
        /// failures.
        /// </summary>
        internal transaction SubmitAchTransfer(transaction tx)
        {
            return _webservice.submitAchTransfer(tx);
        }

        internal transaction ExecuteBlindCredit(transaction tx)
        {
            return _webservice.executeBlindCredits(tx);
        }

        internal transaction ExecuteCharge(transaction tx)
        {
            return _webservice.executeCharge(tx);
        }

    }
}
