/*
 * Describes the five key columns of this tax collection entity for TableModuleBase. Each key
 * descriptor is created on first read and cached in a static field, so every instance shares it,
 * and ColumnDescriptors builds its collection from them once. The layout follows
 * BillingDecisionCollection, with an added taxing authority key.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
	//// Description: Module for the Billing_Decision_Tax_Collection table in the Ledger_Entry data set.
	public class BillingDecisionTaxCollection : TableModuleBase
	{
		private static KeyColumnDescriptor _sheetEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _taxingAuthorityKeyColumnDescriptor;
		private static KeyColumnDescriptor _ledgerEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _collectionSourceLedgerEntryKeyColumnDescriptor;
		private static KeyColumnDescriptor _fromLedgerEntryKeyColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;

		public BillingDecisionTaxCollection(DataSet data, IDataService dataService)
			: base(data, Entities.BillingDecisionTaxCollection.Name, dataService)
		{
		}

		public static KeyColumnDescriptor SheetEntryKeyColumnDescriptor
		{
			get
			{
				if (_sheetEntryKeyColumnDescriptor == null)
				{
					_sheetEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionTaxCollectionEntity.SheetEntryKey, false, false, true, Entities.SheetEntry.Name);
				}
				return _sheetEntryKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// The taxing authority key names this tax collection entity as its last argument, as do
		/// the ledger entry and collection source keys. Only the sheet entry and from ledger entry
		/// keys name other entities.
		/// </summary>
		public static KeyColumnDescriptor TaxingAuthorityKeyColumnDescriptor
		{
			get
			{
				if (_taxingAuthorityKeyColumnDescriptor == null)
				{
					_taxingAuthorityKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionTaxCollectionEntity.TaxingAuthorityKey, false, false, true, Entities.BillingDecisionTaxCollection.Name);
				}
				return _taxingAuthorityKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor LedgerEntryKeyColumnDescriptor
		{
			get
			{
				if (_ledgerEntryKeyColumnDescriptor == null)
				{
					_ledgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionTaxCollectionEntity.LedgerEntryKey, false, false, true, Entities.BillingDecisionTaxCollection.Name);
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
					_collectionSourceLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionTaxCollectionEntity.CollectionSourceLedgerEntryKey, false, false, true, Entities.BillingDecisionTaxCollection.Name);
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
					_fromLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionTaxCollectionEntity.FromLedgerEntryKey, false, false, true, Entities.LedgerEntry.Name);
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
					// The taxing authority descriptor comes last in the collection, after the four
					// keys shaped like those of BillingDecisionCollection, although its property
					// is declared second.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
						{
							BillingDecisionTaxCollection.SheetEntryKeyColumnDescriptor,
							BillingDecisionTaxCollection.LedgerEntryKeyColumnDescriptor,
							BillingDecisionTaxCollection.CollectionSourceLedgerEntryKeyColumnDescriptor,
							BillingDecisionTaxCollection.FromLedgerEntryKeyColumnDescriptor,
							BillingDecisionTaxCollection.TaxingAuthorityKeyColumnDescriptor,
						});
				}
				return _columnDescriptors;
			}
		}
	}
}
