/*
 * Describes the Engagement_Type table to the shared data service. It gives the table name, the key
 * and identifier columns, and the SQL type and default of each column. It also names the one
 * table, Engagement, whose engagement_type_KEY column refers back to it. One instance is reached
 * through Instance, which just returns the stored object. Unlike the template entity, this class
 * runs no first-use name check and does not override AddRelations.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Singleton: the private constructor leaves _instance as the only object.
	/// </summary>
	[CLSCompliant(false)]
	public class EngagementTypeEntity : EntityBase
	{
		public const string _TableName = "Engagement_Type";
		
		#region Instance

		private static readonly EngagementTypeEntity _instance = new EngagementTypeEntity();
		
		public static EngagementTypeEntity Instance 
		{ 
			get 
			{ 	
				return _instance; 
			} 
		}

		private EngagementTypeEntity () {}
		
		#endregion
		
		#region Properties

		public override string TableName 
		{
			get { return _TableName; }
		}
		
		public override string PrimaryKeyName 
		{
			get { return EngagementTypeKey; }
		}
		
		public override string ReadSource 
		{
			get { return _TableName; }
		}

		public override bool HasIdentifier 
		{ 
			get { return true; }
		} 

		public override string IdentifierName 
		{ 
			// Returns a descriptor where a string is declared, relying on its implicit conversion
			// to string.
			get { return EngagementTypeId; }
		} 
		
		public override RelatedTableEntryCollection RelatedTables 
		{
			// Built anew on every read; Engagement is the only table listed.
			get { return new RelatedTableEntryCollection(new RelatedTableEntry("Engagement", "engagement_type_KEY", _TableName, EngagementTypeKey)); }
		}

		/// <summary>
		/// Filled on the first read of ColumnDescriptors and then shared by every caller.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors 
		{
			get { if (_columnDescriptors == null) _columnDescriptors = new DataColumnDescriptorCollection(EngagementTypeKey, UpdateStaffKey, UpdateDateUtc, EngagementTypeId, Description, EngagementTypeIdSortable, LongDescription); return _columnDescriptors; }
		}

		public override bool PersistChanges 
		{
			get { return true; }
		}
		
		#endregion


		// Column constants
		#region Columns

		public static readonly DataColumnDescriptor EngagementTypeKey = new DataColumnDescriptor("engagement_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// Identifier column returned by IdentifierName: 11 characters, case-insensitive collation,
		/// empty-string default.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementTypeId = new DataColumnDescriptor("engagement_type_id", SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor EngagementTypeIdSortable = new DataColumnDescriptor("engagement_type_id_sortable", SqlDbType.VarChar, 48, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Nothing);

		/// <summary>
		/// The length 1073741823 is 2^30 − 1. Like the sortable id column, this one uses the
		/// case-sensitive Latin1_General_CS_AS collation.
		/// </summary>
		public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor("long_description", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Nothing);

		#endregion
	}
}
