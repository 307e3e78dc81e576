/*
 * Describes the Billing_Decision_Taxing_Authority table to the data layer as a singleton
 * EntityBase. It holds the table's columns as static DataColumnDescriptor fields and the two
 * foreign-key relations it adds to a DataSet. It also gives the names used to read and to persist
 * the table. The relation names are string constants, and the first access to Instance checks each
 * one against what DataSetTools.BuildRelationName returns for the same tables and columns, so the
 * constants cannot drift from the builder's output. The column descriptors are gathered once into
 * a cached collection, and their array order is the column order that ColumnDescriptors reports.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;

namespace TelveTro.PracticeSchema
	{
	/// <summary>
	/// Summary description for BillingDecisionTaxingAuthorityEntity</summary>
	// ReSharper disable once InconsistentNaming
	[CLSCompliant(false)]
	public class BillingDecisionTaxingAuthorityEntity : EntityBase
		{
		#region Properties
		public const string			_TableName					= @"Billing_Decision_Taxing_Authority";
		/// <summary>
		/// Must equal the name BuildRelationName gives for this table's billing_decision_KEY column
		/// referencing Billing_Decision's billing_decision_KEY, or Instance throws on first access.
		/// </summary>
		public const string			RelationToBillingDecision	= @"FK_Billing_Decision_Taxing_Authority__Billing_Decision";
		public const string			RelationToTaxingAuthority	= @"FK_Billing_Decision_Taxing_Authority__Taxing_Authority";

		public static BillingDecisionTaxingAuthorityEntity Instance
			{
			get
				{
				if (!_performedSanityCheck)
					{
					// The flag is set before the comparisons, so the checks run only on the first
					// access to Instance.
					_performedSanityCheck = true;
					// Ordinal comparison, so the names must match exactly, case included; on a
					// mismatch the exception message is the name of the failing constant.
					if (string.Compare(RelationToBillingDecision, DataSetTools.BuildRelationName(_TableName, BillingDecisionKey, @"Billing_Decision", @"billing_decision_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(nameof(RelationToBillingDecision));
					// The referenced column comes from TaxingAuthorityEntity, so renaming that key
					// changes the relation name expected here as well.
					if (string.Compare(RelationToTaxingAuthority, DataSetTools.BuildRelationName(_TableName, TaxingAuthorityKey, @"Taxing_Authority", TaxingAuthorityEntity.TaxingAuthorityKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(nameof(RelationToTaxingAuthority));
					}
				return _instance;
				}
			}

		/// <summary>
		/// Name of Primary Key
		/// </summary>
		public static readonly DataColumnDescriptor BillingDecisionTaxingAuthorityKey =
			new DataColumnDescriptor(@"billing_decision_taxing_authority_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.None);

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
        

		public static readonly DataColumnDescriptor BillingDecisionKey =
			new DataColumnDescriptor(@"billing_decision_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TaxingAuthorityKey =
			new DataColumnDescriptor(@"taxing_authority_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.None);

		/// <summary>
		/// The only key column flagged both Nullable and ReadOnly.
		/// </summary>
		public static readonly DataColumnDescriptor SheetEntryKey =
			new DataColumnDescriptor(@"sheet_entry_KEY",SqlDbType.Int,10,0,null,DBNull.Value,DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Amount passes 0d where the nullable columns pass DBNull.Value, and it is not nullable;
		/// CalculatedAmount beside it is.
		/// </summary>
		public static readonly DataColumnDescriptor Amount =
			new DataColumnDescriptor(@"amount",SqlDbType.Decimal,9,2,null,0d,DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor CalculatedAmount =
			new DataColumnDescriptor(@"calculated_amount",SqlDbType.Decimal,9,2,null,DBNull.Value,DataColumnDescriptorOptions.Nullable);

		public static readonly DataColumnDescriptor AmountIsOverridden =
			new DataColumnDescriptor(@"amount_is_overridden",SqlDbType.Bit,1,0,null,false,DataColumnDescriptorOptions.None);

		/// <summary>
		/// Built through a six-argument constructor overload, unlike every other column here, and
		/// flagged ReadOnly.
		/// </summary>
		public static readonly DataColumnDescriptor AmountCollected =
			new DataColumnDescriptor(@"amount_collected",SqlDbType.Decimal,9,2,0d,DataColumnDescriptorOptions.ReadOnly);

		#endregion
		#region Constructor
		private BillingDecisionTaxingAuthorityEntity()
            {
            }

        /// <summary>
        /// Static initializers run in textual order, so every descriptor field above is already set
        /// when this constructor runs.
        /// </summary>
        private static readonly BillingDecisionTaxingAuthorityEntity _instance = new BillingDecisionTaxingAuthorityEntity();
		#endregion

		public override void AddRelations(System.Data.DataSet ds)
            {
            // Billing_Decision's parent column is a literal here and in the Instance check, so the
            // two literals must change together; Taxing_Authority's comes from
            // TaxingAuthorityEntity in both places.
            DataSetTools.AddRelation(ds,@"Billing_Decision",@"billing_decision_KEY",_TableName,BillingDecisionKey);
			DataSetTools.AddRelation(ds,@"Taxing_Authority",TaxingAuthorityEntity.TaxingAuthorityKey,_TableName,TaxingAuthorityKey);
			}

		public override string TableName
			{
			get { return _TableName; }
			}

		/// <summary>
		/// Returning the descriptor as a string relies on DataColumnDescriptor's implicit
		/// conversion to string.
		/// </summary>
		public override string PrimaryKeyName => BillingDecisionTaxingAuthorityKey;
		/// <summary>
		/// Reads name a view, which differs from TableName, while PersistChanges below is true.
		/// </summary>
		public override string ReadSource => @"Billing_Decision_Taxing_Authority_View";
		
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Built on the first get and the same collection returned afterwards; a column
				// left out of this array is not reported even though its field exists.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{BillingDecisionTaxingAuthorityKey,UpdateStaffKey,UpdateDateUtc,BillingDecisionKey,TaxingAuthorityKey,SheetEntryKey,Amount,CalculatedAmount,AmountIsOverridden,AmountCollected});
				return _columnDescriptors;
				}
			}

		/// <summary>
		/// Marks the table as written back, unlike the view entities in this schema.
		/// </summary>
		public override bool PersistChanges => true;
        
		//{{EntityGenerator}}
		private static bool _performedSanityCheck;
        }
	}
