namespace TelveTro.PracticeSchema
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using JetBrains.Annotations;
	
	/// <summary>
	/// Describes the read-only Benefit_Type lookup table. Changes are never saved through this
	/// entity, and other tables point at its key.
	/// </summary>
	[System.CLSCompliant(false)]
	public class BenefitTypeEntity : EntityBase
	{
		/// <summary>
		/// Used as the table name, as the read source and as the parent name in RelatedTables, so
		/// renaming it changes all three.
		/// </summary>
		public const string _TableName = "Benefit_Type";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor BenefitTypeKey = new DataColumnDescriptor("benefit_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Filled lazily on first access to ColumnDescriptors and shared by every caller
		/// afterwards.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created when the type is initialised, so Instance never returns null.
		/// </summary>
		private static readonly BenefitTypeEntity _instance = new BenefitTypeEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static BenefitTypeEntity Instance
		{
			get { return _instance; }
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private BenefitTypeEntity()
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
			// The key descriptor is returned where a string is expected, so the key column name
			// follows the descriptor's own name.
			get { return BenefitTypeKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return BenefitTypeEntity._TableName; }
		}

		/// <summary>
		/// True because the description column below serves as the readable identifier for each
		/// row.
		/// </summary>
		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			// Rows are identified to users by description, which defaults to an empty string
			// rather than null.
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
				// Benefit rows refer to this table through their benefit_type_KEY column. A new
				// collection is built on every read.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
				                                       	{ new RelatedTableEntry("Benefit", "benefit_type_KEY", BenefitTypeEntity._TableName, BenefitTypeKey)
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
				// Not locked, so two threads arriving at once may each build a collection. Both
				// hold the same descriptors in the same order.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ BenefitTypeKey, Description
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
			// Lookup data only: the system starts no transaction and never calls PersistData for
			// this table.
			get { return false;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// A fixed false, not null, so the key is never treated as auto-numbered, whatever
				// the shared layer would otherwise infer.
				return false;
			}
		}
	}
}
