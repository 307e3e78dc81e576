/*
 * Runs the surcharge calculation for each engagement that has billable sheet entries on one
 * invoice. Setting InvoiceRow points the internal InvoiceModel at a new row and drops the cached
 * engagement map. The map is rebuilt lazily from the invoice's billing decisions by grouping sheet
 * entry keys by engagement, and CalculateSurcharge then asks each engagement model to compute its
 * amount.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
  public class InvoiceSurchargeCalculator
  {
    public DataRow InvoiceRow
    {
      get { return _invoice.DataSourceRow; }
      set
      {
        _invoice.DataSourceRow = value;
        // Forces the next access to regroup for the new row; without this reset, engagements of
        // the previous invoice would be reused.
        Engagements = null;
      }
    }

    private Dictionary<int?, EngagementModel> _engagements;

    public void CalculateSurcharge()
    {
      foreach (var invoiceEngagementPair in Engagements)
      {
        int? engagementKey = invoiceEngagementPair.Key;
        if (engagementKey == null) { continue; } // Not valid.
        invoiceEngagementPair.Value.CalculateSurchargeAmount();
      }
    }

    private Dictionary<int?, EngagementModel> Engagements
    {
      get
      {
        if (_engagements == null)
        {
          _engagements = new Dictionary<int?, EngagementModel>();

          // Only billable entries that have an engagement are grouped. The first entry for an
          // engagement builds its model from that entry's engagement row, and later entries only
          // add their sheet entry key.
          foreach (BillingDecisionModel decisionModel in _invoice.BillingDecisions)
          {
            var sheetEntry = decisionModel.SheetEntry;
            if (!sheetEntry.Billable) { continue; }

            int? engagementKey = sheetEntry.EngagementKEY;
            if (engagementKey == null) { continue; }

            if (!_engagements.ContainsKey(engagementKey))
            {
              _engagements[engagementKey] = new EngagementModel(sheetEntry.Engagement.DataSourceRow, null);
            }

            _engagements[engagementKey].AddRelatedSheetEntryKey(decisionModel.SheetEntryKEY);
          }
        }

        return _engagements;
      }

      set { _engagements = value; }
    }

    private readonly InvoiceModel _invoice = new InvoiceModel();
  }
}
