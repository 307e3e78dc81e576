/*
 * One billing decision for a sheet entry: it identifies the entry, classifies it as progress or
 * adjustment, carries the bill, adjustment, carryover, discount, surcharge and tax amounts, and
 * holds its bound data row.
 */
using System.Data;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
   public interface IBillingDecision
   {
      int SheetEntryKEY { get; }
      SheetEntryType SheetEntryType { get; }
      SheetEntryModel SheetEntry { get; }

      bool IsNewProgressBill { get; }
      bool IsOldProgressBill { get; }
      bool IsProgressBill { get; }
      bool IsAdjustment { get; }

      ActivityMethod ActivityMethod { get; }

      decimal? BillAmount { get; set; }
      decimal? Adjustment { get; set; }

      /// <summary>
      /// Unlike BillAmount, Adjustment and Carryover, this amount is not nullable.
      /// </summary>
      decimal LiveOpenAmount { get; }
      decimal? Carryover { get; set; }
      decimal Discount { get; set; }
      decimal Surcharge { get; set; }
      decimal SalesTax { get; set; }
      decimal ServiceTax { get; set; }

      bool Billable { get; }
      
      DataRow DataSourceRow { get; set; }

      void DeleteUnderlyingAdjustmentRow(IInvoiceDistributionModel invoice);
   }
}
