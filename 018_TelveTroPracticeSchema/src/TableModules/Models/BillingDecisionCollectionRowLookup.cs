/*
 * Finds or creates rows in a billing decision collection DataTable keyed by sheet entry, ledger
 * entry, from-ledger entry and collection-source ledger entry. The constructor rejects a null
 * table, and any table whose primary key is not exactly those four columns in that order, because
 * FindOrAddRow passes the key values by position to DataRowCollection.Find. A row that isn't found
 * is created with its key values and zeroed amount columns, added to the table and returned.
 */
using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class BillingDecisionCollectionRowLookup
    {
        private readonly DataTable DataTable;

        public BillingDecisionCollectionRowLookup([NotNull] DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            // SequenceEqual requires the same columns in the same order and count, so a key with
            // extra or reordered columns is refused.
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
                        columns[BillingDecisionCollectionEntity.SheetEntryKey],
                        columns[BillingDecisionCollectionEntity.LedgerEntryKey],
                        columns[BillingDecisionCollectionEntity.FromLedgerEntryKey],
                        columns[BillingDecisionCollectionEntity.CollectionSourceLedgerEntryKey]
                    });
        }

        public DataRow FindOrAddRow(object sheetEntryKey, object ledgerEntryKey, object fromLedgerEntryKey, object collectionSourceLedgerEntryKey)
        {
            DataTable dataTable = DataTable;
            DataRowCollection rows = dataTable.Rows;
            // The order of the values must match the primary key order checked in
            // VerifyPrimaryKey.
            DataRow row = rows.Find(new[] { sheetEntryKey, ledgerEntryKey, fromLedgerEntryKey, collectionSourceLedgerEntryKey });
            if (row == null)
            {
                row = dataTable.NewRow();
                // Every amount column starts at 0.00, so a new row reads as nothing collected yet
                // rather than DBNull.
                row[BillingDecisionCollectionEntity.Collected] = 0.00M;
                row[BillingDecisionCollectionEntity.FromLedgerEntryKey] = fromLedgerEntryKey;
                row[BillingDecisionCollectionEntity.SheetEntryKey] = sheetEntryKey;
                row[BillingDecisionCollectionEntity.CollectionSourceLedgerEntryKey] = collectionSourceLedgerEntryKey;
                row[BillingDecisionCollectionEntity.LedgerEntryKey] = ledgerEntryKey;
                row[BillingDecisionCollectionEntity.BillAmountCollected] = 0.00M;
                row[BillingDecisionCollectionEntity.SurchargeCollected] = 0.00M;
                row[BillingDecisionCollectionEntity.SalesTaxCollected] = 0.00M;
                row[BillingDecisionCollectionEntity.ServiceTaxCollected] = 0.00M;
                row[BillingDecisionCollectionEntity.DiscountCollected] = 0.00M;
                // Find returned null for this key, so the new row adds no duplicate, and it enters
                // the table in the Added state.
                rows.Add(row);
                return row;
            }
            return row;
        }
    }
}
