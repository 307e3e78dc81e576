/*
 * Turns a payment into a transfer against a stored bank account and reads back the outcome.
 * MakeTransactionFromPaymentInfo builds a transaction that names the account only by its label id.
 * SubmitTransaction sends that transaction through SubmitAchTransfer on the given service.
 * RetrieveStatusFromResults then maps the inherited Response to a status.
 */
namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.WebService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Represents a bank account record in the practice database.
    /// </summary>
    [CLSCompliant(true)]
    public class AchBankAccountLabel : Label
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AchBankAccountLabel"/> class.
        /// </summary>
        /// <param name="id">The id.    </param>
        /// <param name="description">The description.</param>
        public AchBankAccountLabel(int id, string description)
            : base(id, description)
        { }

        [CLSCompliant(false)]
        protected override transaction SubmitTransaction(CreditCardService creditCardService, transaction input)
        {
            return creditCardService.SubmitAchTransfer(input);
        }

        [CLSCompliant(false)]
        protected override transaction MakeTransactionFromPaymentInfo(PaymentInfo info)
        {
            // The Specified flags must be true, or the XML serializer leaves labelId and amount
            // out of the request.
            bankLabel label = new bankLabel
            {
                labelId = info.Label.Id,
                labelIdSpecified = true,
            };

            transaction input = new transaction
            {
                amount = info.Amount,
                amountSpecified = true,
                bankLabel = label,
                orderNumber = info.OrderNumber,
            };

            return input;
        }

        [CLSCompliant(false)]
        public override SubmittalStatus RetrieveStatusFromResults()
        {
            // Only two outcomes exist here. A failed call or any nonzero error code gives Failed,
            // and everything else gives Approved; responsecode is not read, so there is no
            // Declined result.
            if (!Response.Succeeded || Response.InterceptReturnObject.errorcode != 0)
                return SubmittalStatus.Failed;

            return SubmittalStatus.Approved;
        }
    }
}
