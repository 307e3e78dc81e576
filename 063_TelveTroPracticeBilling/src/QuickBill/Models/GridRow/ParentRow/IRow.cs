/*
 * Parent row in the quick-bill grid, keyed by ID and given a sort value. It carries WIP, billed,
 * adjusted and carryover amounts, its billing state, and its quick-bill model.
 */
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow
{
   public interface IRow
   {
      string ID { get; }
      string Sort { get; }
      decimal? WIPAmount { get; set; }
      decimal? Billed { get; set; }
      decimal? Adjusted { get; set; }
      decimal? Carryover { get; }
      bool CanBill { get; }
      bool IsBilled { get; }
      QuickBillModel QuickBill { get; set; }
      void UpdateAmounts();
   }
}
