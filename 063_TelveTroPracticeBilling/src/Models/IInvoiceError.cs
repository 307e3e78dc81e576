/*
 * One invoice validation problem: its description, order, resolution state and error, the rows
 * that explain the resolution, and whether Resolve can be attempted.
 */
using System.Collections.Generic;
using System.Data;

namespace TelveTro.Practice.Billing.Models
{
   public interface IInvoiceError
   {
      InvoiceValidationInfo ValidationInfo { get; }

      string Description { get; set; }
      int Order { get; set; }

      bool IsResolved { get; set; }
      void Resolve();
      string ResolutionError { get; set; }

      IEnumerable<DataRow> ResolutionDetails { get; }

      bool CanResolve { get; }
   }
}
