namespace TelveTro.PracticeSchema
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using JetBrains.Annotations;
	
	/// <summary>
	/// Describes the read-only Billing_Method lookup table. User_Preference refers to it.
	/// </summary>
	[System.CLSCompliant(false)]
	public class BillingMethodEntity : EntityBase
	{
		/// <summary>
		/// Used as the table name, as the read source and as the parent name in RelatedTables.
		/// </summary>
		public const string _TableName = "Billing_Method";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor BillingMethodKey = new DataColumnDescriptor("billing_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Filled on the first ColumnDescriptors access and reused after that.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created eagerly, so Instance is never null.
		/// </summary>
		private static readonly BillingMethodEntity _instance = new BillingMethodEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static BillingMethodEntity Instance
		{
			get { return _instance; }
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private BillingMethodEntity()
		{
		}
		
		/// <summary>
		/// Writable data table's name.
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}
		
		/// <summary>
		/// Primary key column name in data set. (same as TableName + '_KEY' with no trailing '_KEY' in Data Service.)
		/// </summary>
		public override string PrimaryKeyName
		{
			// The key descriptor is returned as the string key name.
			get { return BillingMethodKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return BillingMethodEntity._TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			// Each method is identified by its description, which defaults to an empty string.
			get { return Description; }
		}
		

		/// <summary>
		/// The related tables.
		/// </summary>
		/// <remarks>
		/// This doesn't include all possibilities, just the ones that have been referenced.
		/// </remarks>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// User_Preference points here through billing__billing_method_KEY, whose prefix
				// differs from this key's name. A new collection is built on each read.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
				                                       	{ new RelatedTableEntry("User_Preference", "billing__billing_method_KEY", BillingMethodEntity._TableName, BillingMethodKey)
				                                       	});
			}
		}
		
		/// <summary>
		/// Metadata for this table.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Not locked, so concurrent first reads may each build a collection. Both hold the
				// same descriptors in the same order.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ BillingMethodKey, Description
					                                                        	});
				}
				return _columnDescriptors;
			}
		}
		
		/// <summary>
		/// If true, the overall system should start a transaction and call PersistData.
		/// </summary>
		public override bool PersistChanges
		{
			// Lookup data is never saved: no transaction is started and PersistData is not called.
			get { return false;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// False, never null, so the key is not treated as auto-numbered.
				return false;
			}
		}
	}
}
