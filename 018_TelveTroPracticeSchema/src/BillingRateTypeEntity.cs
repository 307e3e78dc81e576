/*
 * Describes the Billing_Rate_Type table to the data layer as a singleton with four columns, using
 * Description as the identifier column. RelatedTables lists the five tables whose columns point at
 * billing_rate_type_KEY. The column descriptors are cached after first use, but RelatedTables
 * builds a new collection on every call.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingRateTypeEntity : EntityBase
		{
		public const string							_TableName									= @"Billing_Rate_Type";

		public static BillingRateTypeEntity Instance => _instance;

		/// <summary>
		/// Name of Primary Key
		/// </summary>
		public static readonly DataColumnDescriptor BillingRateTypeKey =
			new DataColumnDescriptor(@"billing_rate_type_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.None);

		/// <summary>
		/// Records who updated this record last
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey =
			new DataColumnDescriptor(@"update__staff_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.Nullable);

		/// <summary>
		/// Records when updated
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc =
			new DataColumnDescriptor(@"update_date_utc",SqlDbType.DateTime,23,3,null,DBNull.Value,DataColumnDescriptorOptions.Nullable);

		/// <summary>
		/// The only text column. It carries a collation name and is the column IdentifierName
		/// returns.
		/// </summary>
		public static readonly DataColumnDescriptor Description =
			new DataColumnDescriptor(@"description",SqlDbType.NVarChar,250,0,@"Latin1_General_CI_AS",@"",DataColumnDescriptorOptions.None);

		//{{/EntityGenerator}}
		private BillingRateTypeEntity()
            {}
		#region Properties

		public override string TableName => _TableName;

		public override string PrimaryKeyName => BillingRateTypeKey;

        /// <summary>
        /// Reads come straight from the table itself, not from a view.
        /// </summary>
        public override string ReadSource => _TableName;

		#region Identifier Information

		public override bool HasIdentifier => true;

		/// <summary>
		/// Like PrimaryKeyName, this returns the descriptor as a string through its implicit
		/// conversion.
		/// </summary>
		public override string IdentifierName => Description;


		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				// A new collection is built on each get. In every entry only the second argument
				// varies between tables, and User_Preference uses
				// entry_expense__billing_rate_type_KEY instead of the key's own name; a new
				// referencing table needs an entry added here.
				var rt	= new RelatedTableEntryCollection(new []{
					new RelatedTableEntry(@"Activity",BillingRateTypeKey,_TableName,BillingRateTypeKey),
					new RelatedTableEntry(@"Engagement",BillingRateTypeKey,_TableName,BillingRateTypeKey),
					new RelatedTableEntry(@"Staff_Billing_Rate",BillingRateTypeKey,_TableName,BillingRateTypeKey),
					new RelatedTableEntry(@"Staff_Target_Range",BillingRateTypeKey,_TableName,BillingRateTypeKey),
					new RelatedTableEntry(@"User_Preference",@"entry_expense__billing_rate_type_KEY",_TableName,BillingRateTypeKey)});
				return rt;

				}
			}

		#endregion

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Cached after the first get; the array order is the reported column order.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{BillingRateTypeKey,UpdateStaffKey,UpdateDateUtc,Description});
				return _columnDescriptors;
				}
			}

		private static readonly BillingRateTypeEntity _instance = new BillingRateTypeEntity();

		public override bool PersistChanges => true;
		#endregion //Properties

		//{{EntityGenerator}}

		}
	}
