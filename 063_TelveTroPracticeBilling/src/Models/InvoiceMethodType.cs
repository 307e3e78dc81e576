/*
 * Invoice amount groupings: time, expense, progress and their total.
 */
namespace TelveTro.Practice.Billing.Models
{
   public enum InvoiceMethodType
   {
      Time,
      Expense,
      Progress,
      Total
   }
}
