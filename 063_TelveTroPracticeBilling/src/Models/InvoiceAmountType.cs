/*
 * Kinds of amount an invoice tracks, from Wip through the two taxes.
 */
namespace TelveTro.Practice.Billing.Models
{
   public enum InvoiceAmountType
   {
      Wip,
      Billed,
      Adjusted,
      Carryover,
      Discount,
      Surcharge,
      SalesTax,
      ServiceTax
   }
}
