/*
 * Loads a client's open ledger items into a fixed seven-column results table for display.
 * RefreshData first makes sure the table exists, then asks the current data service for open items
 * using the client key and the client-family flag. It repopulates the table only when exactly one
 * result table comes back. PopulateResultsTable empties the table and copies each fetched row,
 * renaming columns. Invoice rows get a composed type label; every other row keeps the plain type
 * description.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade
{
  public class AccountsReceivableOpenItemsPortletFacade : ClientPortletFacadeBase, IClientPortletFacade, IPortletFacade
  {
    public override void RefreshData()
    {
      // The table is built before the query so ResultsTable is never null after a refresh, even
      // when the query yields nothing usable.
      BuildResultsTable();

      var dataSet = 
        ServiceManager.CurrentDataService.Get(
          "Ledger_Entry_Open_Item_For_Client",
          null,
          NameValuePair.Build(
            "client_KEY",
            ClientKey,
            "by_client_family",
            IncludeClientFamilyData));

      // Any other table count returns early without clearing, so rows from the previous refresh
      // stay visible.
      if (dataSet.Tables.Count != 1)
      {
        return;
      }

      PopulateResultsTable(dataSet.Tables[0]);
    }

    private void BuildResultsTable()
    {
      // ResultsTable is kept across refreshes, so the columns are added only on the first call.
      if (ResultsTable != null)
      {
        return;
      }

      var table = InvariantCulture.NewDataTable();
      table.Columns.Add(ResultTableColumnNames.LedgerEntryTypeKey, typeof(int));
      table.Columns.Add(ResultTableColumnNames.LedgerEntryKey, typeof(int));
      table.Columns.Add(ResultTableColumnNames.Date, typeof(System.DateTime));
      table.Columns.Add(ResultTableColumnNames.Type, typeof(string));
      table.Columns.Add(ResultTableColumnNames.DueDate, typeof(System.DateTime));
      table.Columns.Add(ResultTableColumnNames.Amount, typeof(decimal));
      table.Columns.Add(ResultTableColumnNames.Open, typeof(decimal));
      ResultsTable = table;
    }

    public class ResultTableColumnNames
    {
      public static readonly string LedgerEntryTypeKey = "LedgerEntryTypeKey";
      public static readonly string LedgerEntryKey = "LedgerEntryKey";
      public static readonly string Date = "Date";
      public static readonly string Type = "Type";
      public static readonly string DueDate = "Due Date";
      public static readonly string Amount = "Amount";
      public static readonly string Open = "Open";
    }

    private void PopulateResultsTable(DataTable table)
    {
      // The table is reused, so old rows are removed before the new set is copied in.
      ResultsTable.Rows.Clear();
      foreach (DataRow row in table.Rows)
      {
        var resultRow = ResultsTable.NewRow();
        var ledgerEntryType = row.Field<LedgerEntryType>("ledger_entry_type_KEY");
        resultRow[ResultTableColumnNames.LedgerEntryTypeKey] = ledgerEntryType;
        resultRow[ResultTableColumnNames.LedgerEntryKey] = row["ledger_entry_KEY"];
        resultRow[ResultTableColumnNames.Date] = row["entry_date"];
        // Only AccountsReceivableInvoice rows combine the type description with the formatted
        // entry number through the resource format string. All other types copy the raw
        // description column.
        resultRow[ResultTableColumnNames.Type] = ledgerEntryType == LedgerEntryType.AccountsReceivableInvoice
            ? StringFormatter.Format(FacadeStrings.AccountsReceivableOpenItemsPortletFacade_LedgerEntryTypeFormat, row.Field<string>("ledger_entry_type__description"), Formatter.FormatInteger(row.Field<int>("entry_number")))
            : row["ledger_entry_type__description"];
        resultRow[ResultTableColumnNames.DueDate] = row["due_date"];
        resultRow[ResultTableColumnNames.Amount] = row["amount"];
        resultRow[ResultTableColumnNames.Open] = row["posted_open_amount"];
        ResultsTable.Rows.Add(resultRow);
      }
    }
  }
}
