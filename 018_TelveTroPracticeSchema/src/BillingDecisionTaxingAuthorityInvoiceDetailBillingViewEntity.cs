/*
 * Describes Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View to the data layer as a
 * singleton with three columns, no primary key name and no identifier, and PersistChanges is
 * false. Each column appears twice, as a string constant and as a descriptor. The descriptors are
 * gathered lazily into one cached collection.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity : EntityBase
		{
		public const string						_TableName									= @"Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View";
		//{{EntityGenerator}}
		public const string				SheetEntryKey										= @"sheet_entry_KEY";
		public const string				TaxingAuthorityKey									= @"taxing_authority_KEY";
		public const string				OpenTaxAmount										= @"open_tax_amount";

		public static BillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity Instance => instance;

        /// <summary>
        /// The descriptor repeats the column name as a literal rather than using SheetEntryKey, so
        /// a rename has to change both.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor =
			new DataColumnDescriptor(@"sheet_entry_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		public static readonly DataColumnDescriptor TaxingAuthorityKeyColumnDescriptor =
			new DataColumnDescriptor(@"taxing_authority_KEY", SqlDbType.Int, 10, 0, 0, true, true);

		public static readonly DataColumnDescriptor OpenTaxAmountColumnDescriptor =
			new DataColumnDescriptor(@"open_tax_amount", SqlDbType.Decimal, 9, 2, DBNull.Value, true, true);

		//{{/EntityGenerator}}
		private BillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity()
			{}
		#region Properties
		public override string TableName
			{
			get {return _TableName;}
			}

		/// <summary>
		/// An empty string is returned as the key name, where the selection view entities return
		/// null.
		/// </summary>
		public override string PrimaryKeyName => string.Empty;

        public override bool HasIdentifier => false;

        private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Built on the first get and reused; the array order is the reported column order.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(//{{EntityGenerator}}
					new []{SheetEntryKeyColumnDescriptor, TaxingAuthorityKeyColumnDescriptor, OpenTaxAmountColumnDescriptor});//{{/EntityGenerator}}
				return _columnDescriptors;
				}
			}

		private static readonly BillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity instance = new BillingDecisionTaxingAuthorityInvoiceDetailBillingViewEntity();

        /// <summary>
        /// The view is not written back.
        /// </summary>
        public override bool PersistChanges => false;
        #endregion //Properties

		}
	}
