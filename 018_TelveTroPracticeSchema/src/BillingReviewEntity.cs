/*
 * Describes the Billing_Review source to the data layer as a singleton with one column,
 * invoice_KEY, which is also its primary key name. PersistChanges is false.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingReviewEntity : EntityBase
		{

		public const string							_TableName									= @"Billing_Review";
		//{{Entity Generator}}

		public static BillingReviewEntity Instance => instance;

        /// <summary>
        /// InvoiceKey is declared below, but it is a const, so it is fixed at compile time and not
        /// affected by static initialization order.
        /// </summary>
        public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor =
			new DataColumnDescriptor(InvoiceKey,SqlDbType.Int,10,0,DBNull.Value,false,true);

		public const string				InvoiceKey										= @"invoice_KEY";


		private BillingReviewEntity()
			{}
		#region Properties
		public override string TableName
			{
			get {return _TableName;}
			}

		/// <summary>
		/// The key is the entity's only column.
		/// </summary>
		public override string PrimaryKeyName => InvoiceKey;

        private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{InvoiceKeyColumnDescriptor});
				return _columnDescriptors;
				}
			}

		private static readonly BillingReviewEntity instance = new BillingReviewEntity();

        public override bool PersistChanges => false;
        #endregion //Properties

		}
	}
