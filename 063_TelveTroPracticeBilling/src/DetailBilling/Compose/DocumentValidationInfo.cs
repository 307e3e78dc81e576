/*
 * Holds one comparison: DifferenceInError is expected minus computed, and omitting the computed
 * amount makes the difference zero. The invoice constructor takes TotalBilled as the expected
 * amount, with null treated as 0, and marks the result as an invoice validation.
 */
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal class DocumentValidationInfo
    {
        internal decimal ExpectedAmount { get; private set; }
        internal decimal ComputedAmount { get; private set; }
        internal decimal DifferenceInError { get; private set; }
        internal bool IsInvoiceValidation { get; private set; }

        internal DocumentValidationInfo(InvoiceModel invoice, decimal? computedAmount = null)
            : this(invoice.TotalBilled.GetValueOrDefault(), computedAmount)
        {
            IsInvoiceValidation = true;
        }

        internal DocumentValidationInfo(decimal expectedAmount, decimal? computedAmount = null)
        {
            ExpectedAmount = expectedAmount;
            ComputedAmount = computedAmount ?? expectedAmount;
            DifferenceInError = ExpectedAmount - ComputedAmount;
        }
    }
}
