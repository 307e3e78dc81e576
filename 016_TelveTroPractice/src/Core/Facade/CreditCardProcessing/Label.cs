namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Log;
    using TelveTro.Common.WebService;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Represents a tokenized credit card
    /// </summary>
    [CLSCompliant(true)]
    public class Label
    {
        private PaymentInfoResponse _response;

#pragma warning disable 1591
        /// <summary>
        /// Primary internal constructor
        /// </summary>
        public Label(int id, string description)
        {
            Id = id;
            Description = description;
        }
#pragma warning restore 1591

        /// <summary>
        /// Used when you have a record that doesnt need processing
        /// </summary>
        public virtual bool SkipProcessing
        {
            get { return false; }
        }

        /// <summary>
        /// SecurePay gateway account
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Credit card is masked.  Example:  XXX1234-E-VISA.  Last four of the card number, expiration, card security code.
        /// </summary>
        public string Description { get; private set; }




        /// <summary>
        /// Save the payment V2.
        /// </summary>
        /// <param name="dataService">The data service. (Takes the place of the old database Id)</param>
        /// <param name="status"></param>
        /// <param name="ledgerEntryKey"></param>
        /// <returns>True if the save was successful and ready for the next phase of this swipe. Otherwise, false. The error can be found
        /// using Error.</returns>
        /// <remarks>This may be the last step in hte transaction. You should verify the Error property before continuing.
        /// </remarks>
        public bool Save(IDataService dataService, SubmittalStatus status, int ledgerEntryKey)
        {
            // Reset first so an earlier failure does not survive a later successful save.
            Error = string.Empty;
            // Submittal and result schemas and their relations must all exist before Fill, or the
            // adapter cannot map the related rows.
            DataSet dataSet = LedgerEntrySubmittalEntity.Instance.GetEmpty();
            LedgerEntrySubmittalResultEntity.Instance.FillSchema(dataSet, false);
            LedgerEntrySubmittalEntity.Instance.AddRelations(dataSet);
            LedgerEntrySubmittalResultEntity.Instance.AddRelations(dataSet);

            ICommonDataAdapter dataAdapter = dataService.CreateDataAdapter(dataSet, "Ledger_Entry_Submittal");

            dataAdapter.Fill(dataSet, Fields.LedgerEntryKey == ledgerEntryKey);
            // Expects a submittal row to exist already for this ledger entry; if Fill returns
            // none, Rows[0] throws.
            DataRow row = dataSet.Tables["Ledger_Entry_Submittal"].Rows[0];
            row[LedgerEntrySubmittalEntity.SubmittalStatusKey] = status;
            // Base rule: not a swipe. OnSave runs afterwards, so subclasses can override both this
            // and the status.
            row[LedgerEntrySubmittalEntity.Swipe] = false;

            //Plug in any other columns need for the save
            if(!OnSave(dataService, row))
            {
                // Aborting here writes nothing and leaves Error empty.
                return false;
            }

            DataSet result = dataService.Update(dataSet);
            if(result.HasErrors)
            {
                // Only the first row error is kept.
                Error = DataSetTools.GetFirstError(result);
            }

            return !result.HasErrors;
        }

        /// <summary>
        /// Perform additional modifications to the ledger entry submittal record.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="ledgerEntrySubmittalRow">The ledger entry submittal row. This method can modify the values in this row. The row will be saved after this method
        /// returns true.</param>
        /// <returns>True if the save should proceed. False to abort the save with an internal error.</returns>
        /// <remarks><para><b>This method was created to eliminate a double database save for swipe.</b></para>
        /// <para>Callers do not need to populate the LedgerEntryKey, SubmittalStatusKey or Swipe fields in the ledgerEntrySubmittalRow. These
        /// fields will be set with appropriate values.
        /// </para>
        /// </remarks>
        protected virtual bool OnSave(IDataService dataService, DataRow ledgerEntrySubmittalRow)
        {
            // Default adds nothing and lets the save go ahead.
            return true;
        }

        /// <summary>
        /// Read-only. Null if successful
        /// </summary>
        public virtual string Error { get; protected set; }

        /// <summary>
        /// The result from SecurePay
        /// </summary>
        public PaymentInfoResponse Response
        {
            get { return _response; }
        }

        /// <summary>
        /// Process the credit card payment
        /// </summary>
        /// <param name="creditCardService"></param>
        /// <param name="info"></param>
        /// <remarks>NOTE: It will not communicate the result from this method to the caller. The caller has to look at.
        /// <para/>Passing in a CreditCardService might seem awkward however, it gets around initializing the SecurePayService in more than one place
        /// and because it is a static service, it means the responses from SecurePay are the same.
        /// </remarks>
        [CLSCompliant(false)]
        public void ProcessPayment(CreditCardService creditCardService, PaymentInfo info)
        {   
            // Created before the call and set as failed, so every early return still leaves a
            // response that reports failure.
            _response = new PaymentInfoResponse(info) {Succeeded = false};

            transaction tx = MakeTransactionFromPaymentInfo(info);
            transaction result;
            try
            {
                // Base SubmitTransaction returns null; a subclass must override it, or reading
                // returnCode below throws.
                result = SubmitTransaction(creditCardService, tx);
            }
            catch(Exception ex)
            {
                //If you get these types of exceptions
                //when the webservice is reachable
                //and there is invalid XML
                if (ex is System.Web.Services.Protocols.SoapException || ex is System.Net.WebException)
                {
                    // A transport or SOAP fault becomes a communications error on the response and
                    // is not thrown.
                    Logger.Error($"CS Payment Error{ex}.");
                    _response.CommunicationsError = true;
                    _response.ErrorMessage = $"Unexpected error on {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}: {ex.Message}. See log file for more details."; 
                    return;
                }

                Logger.Error(ex);
                _response.CommunicationsError = true;
                // Any other exception is marked on the response and then rethrown to the caller.
                throw;
            }

            switch (result.returnCode)
            {
                case 0:
                    _response.Succeeded = true;
                    // Only code 0 sets Succeeded; other codes leave it false.
                    _response.InterceptReturnObject = result.xdoc;
                    break;

                case 500:
                    //Not authenticated
                    _response.NotAuthenticated = true;
                    // 500 sets NotAuthenticated so the caller can ask for the sign-in again and
                    // resubmit.
                    _response.ErrorMessage = $"Authentication failure on {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}. Re-submit the transaction and login with your {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)} credentials when prompted.";
                    break;

                case 109:
                    //Invalid data sent
                    _response.ErrorMessage = $"Invalid data sent to {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}. Please re-submit the transaction.";
                    break;

                case 105:
                    //Client not found
                    _response.ErrorMessage = $"Client not found on {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}.";
                    break;

                case 110:
                    //Invalid Client sent
                    _response.ErrorMessage = $"Invalid Client sent to {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}.";
                    break;

                case 107:
                    //Invalid Firm sent
                    _response.ErrorMessage = $"Invalid Firm sent to {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}.";
                    break;

                case 1:
                    // Code 1 and unknown codes are treated as communications errors; 105, 107, 109
                    // and 110 are not.
                    _response.CommunicationsError = true;
                    _response.ErrorMessage = "Error occured processing the transaction.";
                    break;

                default:
                    _response.CommunicationsError = true;
                    _response.ErrorMessage = 
                        $"Unexpected returnCode on {BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)}. See log file for details.";
                    // Only unknown codes log the gateway's return description.
                    Logger.Error($"Return Code {Formatter.FormatInteger(result.returnCode, Formatter.CurrentCulture, true)}:\nReturn Description: {result.returnDescription}.");
                    break;
            }
        }

        /// <summary>
        /// The submittal status the gateway result means; each kind of label reads its own result.
        /// </summary>
        public virtual SubmittalStatus RetrieveStatusFromResults()
        {
            return SubmittalStatus.Failed;
        }

        [CLSCompliant(false)]
        protected virtual transaction MakeTransactionFromPaymentInfo(PaymentInfo info)
        {
            // Subclasses must build the transaction; the base returns null.
            return null;
        }

        /// <summary>
        /// Submit a transaction for processing
        /// </summary>
        /// <param name="creditCardService">The credit card service</param>
        /// <param name="input">The transaction data</param>
        /// <returns>The transaction result</returns>
        [CLSCompliant(false)]
        protected virtual transaction SubmitTransaction(CreditCardService creditCardService, transaction input)
        {
            return null;
        }
    }
}
