/*
 * Describes the key columns of this collection entity for TableModuleBase and recomputes the
 * collected totals of its rows. Four static key descriptors are created on first read and shared
 * by every instance, and ColumnDescriptors gathers them into one collection that is also built
 * once. UpdateCollectedColumnAndDeleteZeroAmountRecords is a standalone step over a DataTable. It
 * removes rows whose five collected amounts are all zero and sets the Collected column of the rest
 * to their net sum.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
	//// Description: Module for the Billing_Decision_Collection table in the Ledger_Entry data set.
	public class BillingDecisionCollection : TableModuleBase
	{
		private static KeyColumnDescriptor _sheetEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _ledgerEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _collectionSourceLedgerEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _fromLedgerEntryKeyColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;

		public BillingDecisionCollection(DataSet data, IDataService dataService)
			: base(data, Entities.BillingDecisionCollection.Name, dataService)
		{
		}

		/// <summary>
		/// SheetEntryKey and FromLedgerEntryKey name other entities (SheetEntry, LedgerEntry) as
		/// their last argument. LedgerEntryKey and CollectionSourceLedgerEntryKey name this
		/// collection entity itself.
		/// </summary>
		public static KeyColumnDescriptor SheetEntryKeyColumnDescriptor
		{
			get
			{
				if (_sheetEntryKeyColumnDescriptor == null)
				{
					_sheetEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionCollectionEntity.SheetEntryKey, false, false, true, Entities.SheetEntry.Name);
				}
				return _sheetEntryKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor LedgerEntryKeyColumnDescriptor
		{
			get
			{
				if (_ledgerEntryKeyColumnDescriptor == null)
				{
					_ledgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionCollectionEntity.LedgerEntryKey, false, false, true, Entities.BillingDecisionCollection.Name);
				}
				return _ledgerEntryKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor CollectionSourceLedgerEntryKeyColumnDescriptor
		{
			get
			{
				if (_collectionSourceLedgerEntryKeyColumnDescriptor == null)
				{
					_collectionSourceLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionCollectionEntity.CollectionSourceLedgerEntryKey, false, false, true, Entities.BillingDecisionCollection.Name);
				}
				return _collectionSourceLedgerEntryKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor FromLedgerEntryKeyColumnDescriptor
		{
			get
			{
				if (_fromLedgerEntryKeyColumnDescriptor == null)
				{
					_fromLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionCollectionEntity.FromLedgerEntryKey, false, false, true, Entities.LedgerEntry.Name);
				}
				return _fromLedgerEntryKeyColumnDescriptor;
			}
		}

		public override ColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// The array order becomes the collection order: sheet entry, ledger entry,
					// collection source, from ledger entry.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
						{
							BillingDecisionCollection.SheetEntryKeyColumnDescriptor,
							BillingDecisionCollection.LedgerEntryKeyColumnDescriptor,
							BillingDecisionCollection.CollectionSourceLedgerEntryKeyColumnDescriptor,
							BillingDecisionCollection.FromLedgerEntryKeyColumnDescriptor,
						});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for a null table, and does nothing for an empty one. All
		/// five amount columns must hold decimals, because a DBNull cell makes the casts below
		/// throw.
		/// </summary>
		public static void UpdateCollectedColumnAndDeleteZeroAmountRecords([NotNull] DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
            //// Recalculate AmountDue column and delete zero-amount entries
            var columns = table.Columns;
            var billAmountCollectedColumn = columns[BillingDecisionCollectionEntity.BillAmountCollected];
            var surchargeCollectedColumn = columns[BillingDecisionCollectionEntity.SurchargeCollected];
            var serviceTaxCollectedColumn = columns[BillingDecisionCollectionEntity.ServiceTaxCollected];
            var salesTaxCollectedColumn = columns[BillingDecisionCollectionEntity.SalesTaxCollected];
            var discountCollectedColumn = columns[BillingDecisionCollectionEntity.DiscountCollected];
            var collectedColumn = columns[BillingDecisionCollectionEntity.Collected];
            //// use reverse order to avoid hitting invisible deleted rows
			foreach (DataRow r in table.AsEnumerable().Reverse())
			{
				// Enumerable.Reverse buffers all rows before yielding any, so deleting rows does
				// not disturb the walk, even though deleting an added row removes it from the
				// table outright. Rows already marked Deleted are skipped, because reading their
				// current values throws.
				if (r.RowState == DataRowState.Deleted)
				{
					continue;
				}
			    var billAmountCollected = (decimal)r[billAmountCollectedColumn];
                var surchargeCollected = (decimal)r[surchargeCollectedColumn];
                var serviceTaxCollected = (decimal)r[serviceTaxCollectedColumn];
                var salesTaxCollected = (decimal)r[salesTaxCollectedColumn];
                var discountCollected = (decimal)r[discountCollectedColumn];
				if (billAmountCollected == 0m && surchargeCollected == 0m && serviceTaxCollected == 0m && salesTaxCollected == 0m && discountCollected == 0m)
				{
					r.Delete();
					continue;
				}
				// Discount is subtracted: bill 100, surcharge 5, service tax 2, sales tax 8 and
				// discount 10 give 105.
				var amtDue = billAmountCollected + surchargeCollected + serviceTaxCollected + salesTaxCollected - discountCollected;
				// The cell is written only when it differs, so rows that already hold the right
				// total are left untouched. Decimal equality ignores scale, so a stored 105.00
				// matches 105.
				if (!amtDue.Equals(r[collectedColumn]))
				{
					r[collectedColumn] = amtDue;
				}
			}
		}
	}
}
