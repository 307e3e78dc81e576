namespace TelveTro.PracticeSchema
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using JetBrains.Annotations;
	
	/// <summary>
	/// Describes the read-only Scheduled_Benefit_Status lookup table. Schedule_Item rows refer to
	/// it.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ScheduledBenefitStatusEntity : EntityBase
	{
		/// <summary>
		/// Used as the table name, as the read source and as the parent name in RelatedTables.
		/// </summary>
		public const string _TableName = "Scheduled_Benefit_Status";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduledBenefitStatusKey = new DataColumnDescriptor("scheduled_benefit_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Built on the first ColumnDescriptors access and reused after that.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created eagerly, so Instance always returns the same non-null object.
		/// </summary>
		private static readonly ScheduledBenefitStatusEntity _instance = new ScheduledBenefitStatusEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static ScheduledBenefitStatusEntity Instance
		{
			get { return _instance; }
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private ScheduledBenefitStatusEntity()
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
			get { return ScheduledBenefitStatusKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return ScheduledBenefitStatusEntity._TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			// Statuses are identified by description, which defaults to an empty string rather
			// than null.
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
				// Schedule_Item points here through scheduled_benefit_status_KEY. A new collection
				// is returned on each read.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
				                                       	{ new RelatedTableEntry("Schedule_Item", "scheduled_benefit_status_KEY", ScheduledBenefitStatusEntity._TableName, ScheduledBenefitStatusKey)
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
				// Not locked, so two first reads may each build a collection. Both contain the
				// same two descriptors.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ ScheduledBenefitStatusKey, Description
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
			// Status rows are never saved back: no transaction is started and PersistData is not
			// called.
			get { return false;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// False, not null, so the key is never auto-numbered.
				return false;
			}
		}
	}
}
