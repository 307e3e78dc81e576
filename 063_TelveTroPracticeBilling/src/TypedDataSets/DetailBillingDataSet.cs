// Stand-in for the missing typed DataSet DetailBillingDataSet (its .xsd is absent), written from this
// program's calls: callers only create, merge, copy and clear it, and read its tables by name. It carries
// the invoice tables keyed on their _KEY columns so merges of invoice data match rows; the other
// columns arrive with the merged data.
using System.Data;

namespace TelveTro.Practice.Billing.TypedDataSets
{
    public class DetailBillingDataSet : DataSet
    {
        public DetailBillingDataSet()
        {
            DataSetName = "DetailBillingDataSet";
            AddKeyedTable("Invoice", "invoice_KEY");
            AddKeyedTable("Billing_Decision", "billing_decision_KEY");
            AddKeyedTable("Sheet_Entry", "sheet_entry_KEY");
            AddKeyedTable("Ledger_Entry", "ledger_entry_KEY");
            AddKeyedTable("Billing_Decision_Taxing_Authority", "billing_decision_taxing_authority_KEY");
        }

        private void AddKeyedTable(string tableName, string keyColumnName)
        {
            var table = Tables.Add(tableName);
            table.PrimaryKey = new[] { table.Columns.Add(keyColumnName, typeof(int)) };
        }
    }
}
