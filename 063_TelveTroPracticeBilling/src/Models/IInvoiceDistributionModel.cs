/*
 * Invoice-level state used while spreading amounts over billing decisions: a distribution flag,
 * cached values by name, a dirty flag, pending progress adjustments and the billed total.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.Models
{
   public interface IInvoiceDistributionModel
   {
      bool DistributingAmountsToBillingDecisions { get; set; }
      Dictionary<string, decimal?> CachedValues { get; }
      bool UseMessageBoxesForValidationMethods { get; set; }

      bool HaveStandardBillingDecisions { get; }
      bool IsDirty { get; set; }

      List<ProgressAdjustmentEntryModel> BillingAdjustmentsToCreate { get; }
      decimal? TotalBilled { get; }

      /// <summary>
      /// The total is passed by reference, so the caller's variable can be updated.
      /// </summary>
      void CreateBillingAdjustments(ICollection<IBillingDecision> billingDecisions, List<IBillingDecision> bds, ref decimal total);
   }
}
