namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.WebService;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Represents a credit card record in the practice database.
    /// </summary>
    [CLSCompliant(false)]
    public class CreditCardLabel : Label
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreditCardLabel"/> class.
        /// </summary>
        /// <param name="id">The id.    </param>
        /// <param name="description">The description.</param>
        /// <param name="cardholder">The cardholder.</param>
        /// <param name="expMonth">The exp month.</param>
        /// <param name="expYear">The exp year.</param>
        /// <param name="cardType">Type of the card.</param>
        public CreditCardLabel(int id, string description, string cardholder, int expMonth, int expYear, CreditCardType cardType)
            : base(id, description)
        {
            Cardholder = cardholder;
            ExpYear = expYear;
            ExpMonth = expMonth;
            CardType = cardType;
        }

        #endregion

        public string Cardholder { get; private set; }
        public int ExpMonth { get; private set; }
        public int ExpYear { get; private set; }
        public CreditCardType CardType { get; private set; }

        /// <summary>
        /// Links the submittal row to a credit card record, reusing a matching card or inserting
        /// one; returns false with Error set on failure.
        /// </summary>
        protected override bool OnSave(IDataService dataService, DataRow ledgerEntrySubmittalRow)
        {
            string error = string.Empty;
            // A card row needs a billing address key; 0 means the address lookup or insert failed.
            int billingAddressKey = GetOrAddAddress(dataService, ref error);
            if (billingAddressKey == 0)
            {
                Error = error;
                return false;
            }

            DataSet ds = CreditCardEntity.Instance.GetEmpty();
            DataTable table = ds.Tables["Credit_Card"];
            ICommonDataAdapter adapter = dataService.CreateDataAdapter(ds, "Credit_Card");

            // A card matches only when type, holder, expiry month and year and billing address are
            // all equal, so any difference creates a new record.
            adapter.Fill(ds, Expression.And(Fields.CreditCardTypeKey == (int)CardType, Fields.CardholderName == Cardholder, Fields.ExpirationMonth == ExpMonth, Fields.ExpirationYear == ExpYear, Fields.BillingAddressKey == billingAddressKey));

            int idForCreditCard;
            if (table.Rows.Count > 0)
            {
                idForCreditCard = (int)table.Rows[0][CreditCardEntity.CreditCardKey];
            }
            else
            {
                IDataService service = dataService;

                // The key is allocated before the insert because the row needs its primary key set
                // explicitly.
                idForCreditCard = service.AllocateUniqueIdentifier(CreditCardEntity.Instance);

                //creates a new credit card record
                DataRow newCustomerRow = table.NewRow();
                newCustomerRow[CreditCardEntity.CreditCardKey] = idForCreditCard;
                newCustomerRow[CreditCardEntity.CreditCardTypeKey] = CardType;
                newCustomerRow[CreditCardEntity.CardholderName] = Cardholder;
                newCustomerRow[CreditCardEntity.ExpirationMonth] = ExpMonth;
                newCustomerRow[CreditCardEntity.ExpirationYear] = ExpYear;
                newCustomerRow[CreditCardEntity.BillingAddressKey] = billingAddressKey;

                table.Rows.Add(newCustomerRow);

                // Only the new row is saved here; the submittal row is updated by the caller.
                DataSet changes = service.Update(ds);

                if (changes.HasErrors)
                {
                    Error = StringFormatter.Format(FacadeStrings.ReceiptEntry_CreditCard_UnableToSaveCreditCardToDatabaseError, changes.Tables["Credit_Card"].Rows[0].RowError);
                    return false;
                }
            }

            // Set in both the reuse and insert paths, so the submittal always points at a card
            // key.
            ledgerEntrySubmittalRow[LedgerEntrySubmittalEntity.CreditCardKey] = idForCreditCard;

            return true;
        }

        /// <summary>
        /// Gets or adds an address to the database that's formatted to serve as a placeholder for blind credits.
        /// </summary>
        /// <param name="error">If the method fails, this will be populated with an error.</param>
        /// <returns>The address identifier for the target address form the dataservice. Or 0 if the method fails.</returns>
        private static int GetOrAddAddress(IDataService dataService, ref string error)
        {
            int idForAddress;
            DataSet ds = AddressEntity.Instance.GetEmpty();
            DataTable table = ds.Tables["Address"];
            ICommonDataAdapter adapter = dataService.CreateDataAdapter(ds, "Address");

            adapter.Fill(ds, Expression.And(Fields.Address1 == "", Fields.City == "", Fields.StateAbbreviation == "", Fields.PostalCode == ""));

            if (table.Rows.Count > 0)
            {
                idForAddress = (int)table.Rows[0][AddressEntity.AddressKey];
            }
            else
            {
                idForAddress = dataService.AllocateUniqueIdentifier(AddressEntity.Instance);

                //creates a new address record
                var newAddressRow = table.NewRow();
                // Only the key is set; other columns take their defaults, which this lookup
                // assumes match the empty values it filters on.
                newAddressRow[AddressEntity.AddressKey] = idForAddress;

                table.Rows.Add(newAddressRow);

                var changes = dataService.Update(ds);

                if (changes.HasErrors)
                {
                    error = StringFormatter.Format(FacadeStrings.ReceiptEntry_CreditCard_UnableToSaveAddressToDatabaseError, changes.Tables["Address"].Rows[0].RowError);
                    return 0;
                }
            }
            return idForAddress;
        }

        #region Overrides of Label

        /// <summary>
        /// Subclasses should implement this to call the appropriate method on the PCCService.
        /// </summary>
        /// <param name="creditCardService">The service to call.</param>
        /// <param name="input">The input object</param>
        /// <returns>Should return the service's transaction result. This will describe whether or not the transaction succeeded or failed.</returns>
        protected override transaction SubmitTransaction(CreditCardService creditCardService, transaction input)
        {
            return (input.amount > 0) ? creditCardService.ExecuteCharge(input) : creditCardService.ExecuteBlindCredit(input);
        }

        protected override transaction MakeTransactionFromPaymentInfo(PaymentInfo info)
        {
            label label = new label
                {
                    id = info.Label.Id,
                    idSpecified = true,
                };

            transaction input = new transaction
            {
                amount = info.Amount,
                amountSpecified = true,
                label = label,
                orderNumber = info.OrderNumber,
            };

            return input;
        }

        /// <summary>
        /// Approved only when the call succeeded, error code is 0 and response code is 1; response
        /// code 0 is Declined; anything else, including other response codes, is Failed.
        /// </summary>
        public override SubmittalStatus RetrieveStatusFromResults()
        {
            SubmittalStatus status = SubmittalStatus.Failed;

            if (!Response.Succeeded)
                return status;

            if (Response.InterceptReturnObject.errorcode == 0)
            {
                if (Response.InterceptReturnObject.responsecode == 1)
                    status = SubmittalStatus.Approved;
                else if (Response.InterceptReturnObject.responsecode == 0)
                    status = SubmittalStatus.Declined;
            }

            return status;
        }

        #endregion
    }
}
