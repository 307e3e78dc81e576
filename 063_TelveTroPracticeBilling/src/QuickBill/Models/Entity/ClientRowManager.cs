/*
 * Builds one grid row per client from invoice billing data, and later attaches a quick-bill of
 * billable sheet entries to those rows. Load clears the rows and merges all billing infos into a
 * map keyed by client key, so a client that appears under several invoices gets a single row with
 * its WIP summed. UpdateRows walks the invoice's Client table, attaches a quick-bill to each
 * matching row, and removes rows whose Children collection is empty. The key dictionary mirrors
 * the base Rows list, and the AddRow, RemoveRow and Clear overrides keep the two in step.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.Entity
{
  public class ClientRowManager : RowManagerBase<ClientRow>
  {
    /// <summary>
    /// Index from client key to row, so UpdateRows and AddQuickBillToRow can find a row without
    /// scanning Rows.
    /// </summary>
    private readonly Dictionary<int, ClientRow> _rowDictionary = new Dictionary<int, ClientRow>();

    public override void Load(List<InvoiceInfo> invoiceInfos)
    {
      // Clearing first means a reload replaces the previous rows instead of adding to them.
      Clear();
      Dictionary<int, ClientInfo> dictionary = CreateClientInfoMap(invoiceInfos);
      foreach (ClientInfo info in dictionary.Values)
      {
        AddRow(new ClientRow(info.ClientKey, info.ParentClientKey, info.Id, info.ParentClientId, info.Description, info.WIPAmount));
      }
    }

    public override void Clear()
    {
      _rowDictionary.Clear();
      base.Clear();
    }

    public override void UpdateRows(InvoiceModel invoice)
    {
      //this is for only the clients
      foreach (DataRow row in invoice.DataSet.Tables["Client"].Rows)
      {
        // The quick-bill is assigned before the Children check below. A row is removed only if its
        // Children collection is empty after that. Rows for clients that are not in the invoice's
        // Client table are left as they are.
        AddChildren(invoice, row);
        int clientKey = (int) row["client_KEY"];
        ClientRow clientRow;
        if (_rowDictionary.TryGetValue(clientKey, out clientRow))
        {
          if (clientRow.Children.Count == 0)
          {
            RemoveRow(clientRow);
          }
        }
      }
    }

    public override void AddRow(ClientRow row)
    {
      // The indexer overwrites the entry for a duplicate key rather than throwing. The base list
      // still gains the new row.
      _rowDictionary[row.ClientKey] = row;
      base.AddRow(row);
    }

    public override void RemoveRow(ClientRow row)
    {
      _rowDictionary.Remove(row.ClientKey);
      base.RemoveRow(row);
    }

    #region Helper Methods

    /// <summary>
    /// The first billing info seen for a client fixes its parent key, IDs and description. Later
    /// infos only add WIP. Client-level WIP takes precedence; otherwise engagement amounts are
    /// summed, and otherwise project amounts. For example, client 7 appearing in two invoices with
    /// ClientWIPAmount 100 and 50 ends with WIP 150.
    /// </summary>
    private static Dictionary<int, ClientInfo> CreateClientInfoMap(IEnumerable<InvoiceInfo> invoiceInfos)
    {
      Dictionary<int, ClientInfo> map = new Dictionary<int, ClientInfo>();
      foreach (InvoiceInfo invoiceInfo in invoiceInfos)
      {
        foreach (ClientBillingInfo billingInfo in invoiceInfo.ClientBillingInfos)
        {
          ClientInfo info;
          if (!map.TryGetValue(billingInfo.ClientKey, out info))
          {
            info = new ClientInfo(billingInfo.ClientKey, invoiceInfo.PrincipalClientKey, billingInfo.ClientId,
                                  invoiceInfo.PrincipalId, billingInfo.GalsaVelscription, null);
            map[billingInfo.ClientKey] = info;
          }

          if (billingInfo.ClientWIPAmount.HasValue)
          {
            info.WIPAmount = Sum(info.WIPAmount, billingInfo.ClientWIPAmount);
          }
          else if (billingInfo.EngagementWIPAmounts.Count > 0)
          {
            foreach (var wipAmount in billingInfo.EngagementWIPAmounts.Values)
            {
              info.WIPAmount = Sum(info.WIPAmount, wipAmount);
            }
          }
          else if (billingInfo.ProjectWIPAmounts.Count > 0)
          {
            foreach (var wipAmount in billingInfo.ProjectWIPAmounts.Values)
            {
              info.WIPAmount = Sum(info.WIPAmount, wipAmount);
            }
          }
        }
      }
      return map;
    }

    private void AddChildren(InvoiceModel invoice, DataRow clientRow)
    {
      ClientModel client = new ClientModel(clientRow, null);
      
      ModelCollection<SheetEntryModel> sheetEntries = client.SheetEntries;
      if (sheetEntries.Count == 0)
      {
        return;
      }

      QuickBillModel quickBill = new QuickBillModel();
      quickBill.Invoice = invoice;
      // Stays true until the first accepted entry, so the quick-bill's data source rows are set up
      // exactly once.
      bool initialize = true;
      foreach (SheetEntryModel sheetEntry in sheetEntries)
      {
        initialize = AddSheetEntryToQuickBill(initialize, quickBill, sheetEntry);
      }

      // No quick-bill is assigned when every entry was rejected as not billable or outside the
      // invoice's billable dates.
      if (quickBill.SheetEntries.Count > 0)
      {
        AddQuickBillToRow(client.ClientKEY, quickBill);
      }
    }

    private void AddQuickBillToRow(int clientKey, QuickBillModel quickBill)
    {
      ClientRow row;
      // A client key with no row is ignored silently.
      if (_rowDictionary.TryGetValue(clientKey, out row))
      {
        row.QuickBill = quickBill;
      }
    }

    /// <summary>
    /// Null means "no amount", not zero. Sum(null, null) is null, Sum(null, 5) is 5 and Sum(10, 5)
    /// is 15, so a client without any amounts keeps a null WIP.
    /// </summary>
    private static decimal? Sum(decimal? total, decimal? amount)
    {
      if (!total.HasValue) return amount;
      if (!amount.HasValue) return total;
      return total + amount;
    }
    #endregion
  }

  /// <summary>
  /// Carries one client's values from the billing data to its row. Only WIPAmount is settable, so
  /// totals can accumulate while the map is being built.
  /// </summary>
  internal class ClientInfo
  {
    public ClientInfo(int clientKey, int parentClientKey, string id, string parentClientId, string description, decimal? wipAmount)
    {
      ClientKey = clientKey;
      ParentClientKey = parentClientKey;
      ParentClientId = parentClientId;
      Id = id;
      Description = description;
      WIPAmount = wipAmount;
    }

    public int ClientKey { get; private set; }
    public int ParentClientKey { get; private set; }
    public string Id { get; private set; }
    public string ParentClientId { get; private set; }
    public string Description { get; private set; }
    public decimal? WIPAmount { get; set; }
  }
}
