/*
 * Finds or creates rows in a billing decision tax collection DataTable whose primary key is sheet
 * entry, ledger entry, from-ledger entry, collection-source ledger entry and taxing authority, in
 * that order. The constructor checks that exact key because FindOrAddRow passes its five values by
 * position to DataRowCollection.Find. A missing row is created with its key values and
 * AmountCollected set to 0.00, then added to the table.
 */
using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    internal class BillingDecisionTaxCollectionRowLookup
    {
        private readonly DataTable DataTable;

        public BillingDecisionTaxCollectionRowLookup([NotNull] DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            // A table keyed any other way, such as without TaxingAuthorityKey, is refused here
            // rather than failing later in Find.
            if (!VerifyPrimaryKey(dataTable))
            {
                throw new ArgumentException(@"Primary key was not as expected.", "dataTable");
            }

            DataTable = dataTable;
        }

        private static bool VerifyPrimaryKey(DataTable dataTable)
        {
            DataColumnCollection columns = dataTable.Columns;
            return
                dataTable.PrimaryKey.SequenceEqual(
                    new[]
                    {
                        columns[BillingDecisionTaxCollectionEntity.SheetEntryKey],
                        columns[BillingDecisionTaxCollectionEntity.LedgerEntryKey],
                        columns[BillingDecisionTaxCollectionEntity.FromLedgerEntryKey],
                        columns[BillingDecisionTaxCollectionEntity.CollectionSourceLedgerEntryKey],
                        columns[BillingDecisionTaxCollectionEntity.TaxingAuthorityKey]
                    });
        }

        public DataRow FindOrAddRow(object sheetEntryKey, object ledgerEntryKey, object fromLedgerEntryKey, object collectionSourceLedgerEntryKey, object taxingAuthorityKey)
        {
            DataTable dataTable = DataTable;
            DataRowCollection rows = dataTable.Rows;
            // The values must follow the column order checked by VerifyPrimaryKey.
            DataRow row = rows.Find(new[] { sheetEntryKey, ledgerEntryKey, fromLedgerEntryKey, collectionSourceLedgerEntryKey, taxingAuthorityKey });
            if (row == null)
            {
                row = dataTable.NewRow();
                row[BillingDecisionTaxCollectionEntity.TaxingAuthorityKey] = taxingAuthorityKey;
                // AmountCollected starts at 0.00 so a new row holds a number instead of DBNull.
                row[BillingDecisionTaxCollectionEntity.AmountCollected] = 0.00M;
                row[BillingDecisionTaxCollectionEntity.FromLedgerEntryKey] = fromLedgerEntryKey;
                row[BillingDecisionTaxCollectionEntity.SheetEntryKey] = sheetEntryKey;
                row[BillingDecisionTaxCollectionEntity.CollectionSourceLedgerEntryKey] = collectionSourceLedgerEntryKey;
                row[BillingDecisionTaxCollectionEntity.LedgerEntryKey] = ledgerEntryKey;
                // The row is added only after all key columns are filled, because the table
                // enforces its primary key on Add.
                rows.Add(row);
                return row;
            }
            return row;
        }
    }
}
