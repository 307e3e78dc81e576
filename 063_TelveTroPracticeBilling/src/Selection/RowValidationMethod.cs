/*
 * Billing paths a row may be checked against: detail, quick or automatic.
 */
namespace TelveTro.Practice.Billing.Selection
{
   public enum RowValidationMethod
   {
      DetailBill,
      QuickBill,
      AutomaticBill
   }
}
