/*
 * Builds one grid row per engagement from invoice billing data, and later attaches quick-bills
 * built from the invoice's Engagement table. CreateEngagementInfoList chooses per billing info:
 * explicit engagement keys with their engagement WIP; project keys mapped to engagements through a
 * Project query, with project WIP summed per engagement; or an info with a null engagement key.
 * Load turns each null-key info into rows for every engagement of that client, found by a data
 * service query, with null WIP. Load skips keys that already have a row, so the first info for an
 * engagement wins. The overrides keep the key dictionary and Rows in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.QuickBill.Models.Entity
{
  public class EngagementRowManager : RowManagerBase<EngagementRow>
  {
    /// <summary>
    /// Keyed by EngagementKEY. Lookups in UpdateRows and AssignQuickBillToRow go through this
    /// dictionary.
    /// </summary>
    private readonly Dictionary<int,EngagementRow> _rowDictionary = new Dictionary<int, EngagementRow>();

    public override void Load(List<InvoiceInfo> invoiceInfos)
    {
      Clear();
      foreach (EngagementInfo info in CreateEngagementInfoList(invoiceInfos))
      {
        if (info.EngagementKey.HasValue)
        {
          // An engagement that appears again, for example under a second invoice, keeps the first
          // row. Its WIP is not added to.
          if (!_rowDictionary.ContainsKey(info.EngagementKey.Value))
            AddRow(new EngagementRow(info.ClientKey, info.ParentClientKey, info.EngagementKey.Value, info.Id, info.ParentClientId, info.Description, info.WIPAmount));
        }
        else 
        {
          // Fetches only the engagement key and client key columns of the engagements belonging to
          // this client.
          Expression enggagementListExpression = Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.ClientKey).Restrict(Fields.ClientKey == info.ClientKey);
          DataTable dtEnggagementList = ServiceManager.CurrentDataService.QueryTable(enggagementListExpression);
          foreach (DataRow row in dtEnggagementList.Rows)
          {
            // Rows created here have no WIP amount, because the billing info did not carry one for
            // these engagements.
            if (!_rowDictionary.ContainsKey((int)row[EngagementEntity.EngagementKey]))
              AddRow(new EngagementRow(info.ClientKey, info.ParentClientKey, (int)row[EngagementEntity.EngagementKey], info.Id, info.ParentClientId, info.Description, null));
          }
        }
      }

    }

    public override void Clear()
    {
      _rowDictionary.Clear();
      base.Clear();
    }

    public override void UpdateRows(InvoiceModel invoice)
    {
      // This is the only manager here that checks the invoice for null before using it.
      if (invoice == null)
        throw new ArgumentNullException("invoice");

      DataTable engagementTable = invoice.DataSet.Tables["Engagement"];
      foreach (DataRow row in engagementTable.Rows)
      {
        // The quick-bill is assigned before the Children check below. Engagement rows whose
        // Children collection is still empty are then removed.
        AddChildren(invoice, row);
        int engagementKey = (int) row[EngagementEntity.EngagementKey];
        EngagementRow engagementRow;
        if (_rowDictionary.TryGetValue(engagementKey, out engagementRow))
        {
          if (engagementRow.Children.Count == 0)
          {
            RemoveRow(engagementRow);
          }
        }
      }
    }
    public override void AddRow(EngagementRow row)
    {
      // The indexer overwrites an existing entry for the same key rather than throwing.
      _rowDictionary[row.EngagementKEY] = row;
      base.AddRow(row);
    }
    public override void RemoveRow(EngagementRow row)
    {
      _rowDictionary.Remove(row.EngagementKEY);
      base.RemoveRow(row);
    }
    #region Helper Methods

    /// <summary>
    /// Uses the same pattern as the client manager: it reads the engagement's sheet entries and
    /// keeps the billable ones in a fresh quick-bill.
    /// </summary>
    private void AddChildren(InvoiceModel invoice, DataRow row)
    {
      EngagementModel engagement = new EngagementModel(row, null);
      ModelCollection<SheetEntryModel> sheetEntries = engagement.SheetEntries;
      if (sheetEntries.Count == 0)
      {
        return;
      }

      QuickBillModel quickBill = new QuickBillModel
      {
        Invoice = invoice
      };

      bool initialize = true;
      foreach (SheetEntryModel sheetEntry in sheetEntries)
      {
        initialize = AddSheetEntryToQuickBill(initialize, quickBill, sheetEntry);
      }

      if (quickBill.SheetEntries.Count > 0)
      {
        AssignQuickBillToRow(engagement.EngagementKEY, quickBill);
      }
    }

    private void AssignQuickBillToRow(int engagementKey, QuickBillModel quickBill)
    {
      EngagementRow engagementRow;
      if (_rowDictionary.TryGetValue(engagementKey, out engagementRow))
      {
        engagementRow.QuickBill = quickBill;
      }
    }
    private static List<EngagementInfo> CreateEngagementInfoList(IEnumerable<InvoiceInfo> invoiceInfos)
    {
      List<EngagementInfo> engagementInfoList = new List<EngagementInfo>();
      foreach (InvoiceInfo invoiceInfo in invoiceInfos)
      {
        foreach (ClientBillingInfo billingInfo in invoiceInfo.ClientBillingInfos)
        {
          // The order of the branches matters. Engagement keys win over a null-project marker and
          // over project keys, so an info that has both engagement and project keys uses only the
          // engagement WIP.
          if (billingInfo.EngagementKeys.Count > 0) //at least one has a value
          {
            foreach (int engagementKey in billingInfo.EngagementKeys)
            {
              //Amount calculation is supplied based on engagements and NOT on projects
              engagementInfoList.Add(new EngagementInfo(billingInfo.ClientKey, 
                invoiceInfo.PrincipalClientKey, 
                engagementKey, 
                billingInfo.ClientId,
                invoiceInfo.PrincipalId, 
                billingInfo.GalsaVelscription,
                billingInfo.EngagementWIPAmounts[engagementKey]));
            }
          }
          else if (billingInfo.NullProjectKeyExists)
          {
            // A null engagement key makes Load expand this info into every engagement the client
            // has.
            engagementInfoList.Add(
              new EngagementInfo(billingInfo.ClientKey, 
                invoiceInfo.PrincipalClientKey, 
                null, 
                billingInfo.ClientId,
                invoiceInfo.PrincipalId, 
                billingInfo.GalsaVelscription, null));
          }
          else if (billingInfo.ProjectKeys.Count > 0)
          {
            // One query per client returns project-to-engagement pairs for all of the client's
            // projects. Each project key is then matched in memory.
            DataTable projectTable =
              ServiceManager.CurrentDataService.QueryTable(
                Entities.Project.Restrict(Fields.EngagementClientKey == billingInfo.ClientKey).DropAllBut(
                  Fields.ProjectKey,
                  Fields.EngagementKey));
            Dictionary<int, decimal?> wipAmounts = new Dictionary<int, decimal?>();
            foreach (int projectKey in billingInfo.ProjectKeys)
            {
              // Builds a DataTable.Select filter that matches the project key column to this
              // project key.
              string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.ProjectKey, projectKey);
              DataRow[] rows = projectTable.Select(filter);
              // A project key missing from the query result contributes nothing, and no engagement
              // is recorded for it.
              if (rows.Length == 0) continue;
              int engagementKey = (int) rows[0][ProjectEntity.EngagementKey];

              decimal? amount;
              // TryGetValue leaves amount null the first time an engagement is seen.
              wipAmounts.TryGetValue(engagementKey, out amount);
              // Example: projects 11 (WIP 40) and 13 (WIP 60) on engagement 5 give 100. If project
              // 12 with null WIP is added, the total stays 100. An engagement whose projects all
              // lack WIP is still recorded, with a null amount.
              if (billingInfo.ProjectWIPAmounts[projectKey].HasValue)
              {
                if (!amount.HasValue)
                {
                  amount = billingInfo.ProjectWIPAmounts[projectKey];
                }
                else
                {
                  amount = amount + billingInfo.ProjectWIPAmounts[projectKey].Value;
                }
              }
              wipAmounts[engagementKey] = amount;
            }

            // Produces one info per engagement reached through the project keys, carrying the
            // summed amount.
            foreach (KeyValuePair<int, decimal?> kvp in wipAmounts)
            {
              engagementInfoList.Add(
                new EngagementInfo(
                  billingInfo.ClientKey, 
                  invoiceInfo.PrincipalClientKey, 
                  kvp.Key,
                  billingInfo.ClientId, 
                  invoiceInfo.PrincipalId, 
                  billingInfo.GalsaVelscription,
                  kvp.Value));
            }
          }
          else
          {
            // With no engagement keys, no project keys and no null-project marker, Load falls back
            // to listing all of the client's engagements.
            engagementInfoList.Add(new EngagementInfo(billingInfo.ClientKey, 
              invoiceInfo.PrincipalClientKey,
              null, 
              billingInfo.ClientId,
              invoiceInfo.PrincipalId, 
              billingInfo.GalsaVelscription, null));
          }
        }
      }
      return engagementInfoList;
    }

    #endregion
  }

  /// <summary>
  /// Adds a nullable engagement key. A null key is how CreateEngagementInfoList tells Load to
  /// expand to all of the client's engagements.
  /// </summary>
  internal class EngagementInfo : ClientInfo
  {
    public EngagementInfo(int clientKey, int parentClientKey, int? engagementKey, string id, string parentClientId, string description, decimal? wipAmount)
      : base(clientKey, parentClientKey, id, parentClientId, description, wipAmount)
    {
      EngagementKey = engagementKey;
    }

    public int? EngagementKey { get; private set; }
  }
}
