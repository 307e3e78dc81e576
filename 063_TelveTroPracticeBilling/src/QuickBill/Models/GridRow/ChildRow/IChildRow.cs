/*
 * Child row in the quick-bill grid that shows one entry's staff, activity, date, hours or units,
 * rate and amounts. Billed and Adjusted are the only properties with setters.
 */
using System;
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow
{
   public interface IChildRow
   {
      string Staff { get; }
      string Activity { get; }
      string ActivityDescription { get; }
      DateTime Date { get; }
      decimal? HrsUnits { get; }
      string Rate { get; }

      decimal? WipAmt { get; }

      decimal? Billed { get; set; }
      decimal? Adjusted { get; set; }

      decimal? Carryover { get; }

      void UpdateAmounts();
   }
}
