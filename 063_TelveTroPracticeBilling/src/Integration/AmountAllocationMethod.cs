/*
 * Lists the ways an amount can be allocated, and describes the view that supplies the allocation
 * choices and raises InfoChanged when they change.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration
{
   public enum AmountAllocationMethod
   {
      None,
      Progress,
      Partial,
      Complete,
      Adjustment
   }

   public interface IAmountAllocationView
   {
      event EventHandler InfoChanged;

      AmountAllocationInfo Info { get; }
      AmountAllocationMethod Method { get; }
      int? StaffKey { get; }
      int? EngagementTemplateKey { get; }
      int? ProjectTemplateKey { get; }
      int? ActivityKey { get; }
      bool CreateLinkToFileCabinet { get; }
      /// <summary>
      /// The annotation allows this to be null.
      /// </summary>
      [CanBeNull] string FileCabinetDataLocation { get; }
   }
}
