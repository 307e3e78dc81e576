/*
 * Loads quick-bill rows from invoice information, then clears them or their amounts, drops billed
 * rows, or refreshes them from an invoice.
 */
using System.Collections.Generic;
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.QuickBill.Models.Entity
{
   public interface IRowManager
   {
      object SmartPart { get; }
      void Load(List<InvoiceInfo> invoiceInfos);
      void Clear();
      void RemoveBilledRows();
      void ClearRowAmounts();
      void UpdateRows(InvoiceModel invoice);
   }
}
