/*
 * Describes the Engagement_Template table to the shared data service. It gives the table name, the
 * key and identifier columns, and the SQL type and default of each column. It also adds the
 * table's foreign-key relations to a DataSet and lists the tables whose rows point back at it. One
 * instance is exposed through Instance. The first read of Instance checks that the hard-coded
 * relation names still agree with the names DataSetTools.BuildRelationName builds from the same
 * table and column pairs. The column descriptors are static fields, and ColumnDescriptors gathers
 * them once into a cached collection.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	using System;
	using System.Data;
	using TelveTro.Common.DataService;
	using TelveTro.Common;
	
	/// <summary>
	/// Singleton entity: the private constructor leaves _instance as the only object, reached
	/// through Instance.
	/// </summary>
	[CLSCompliant(false)]
	public class EngagementTemplateEntity : EntityBase
	{
		public const string _TableName = "Engagement_Template";
		/// <summary>
		/// Static, so once set to true the relation-name checks are not run again for the life of
		/// the process.
		/// </summary>
		private static bool _performedSanityCheck = false;
		
		#region Instance

		private static readonly EngagementTemplateEntity _instance = new EngagementTemplateEntity();
		
		public static EngagementTemplateEntity Instance 
		{ 
			get 
			{ 	
				if (!_performedSanityCheck) 
				{ 
					// The flag is set before the comparisons run, so a mismatch throws on that
					// first read only, and later reads return the instance without checking again.
					_performedSanityCheck = true;
					// Each comparison is ordinal, so the constant must equal the built name
					// character for character, including case. A mismatch throws
					// InvalidOperationException carrying the name of the differing constant, so
					// renaming a column means changing its descriptor and relation constant
					// together.
					if (string.Compare(RelationToOfficeGroupingType, DataSetTools.BuildRelationName(_TableName, OfficeGroupingTypeKey, "Office_Grouping_Type", OfficeGroupingTypeEntity.OfficeGroupingTypeKey), StringComparison.Ordinal) != 0) {  throw new InvalidOperationException("RelationToOfficeGroupingType"); }
					// Three relations target Staff_Grouping_Type, one each for the biller, manager
					// and reviewer columns, so each of these constants carries its column name to
					// keep them apart.
					if (string.Compare(RelationToStaffGroupingTypeByBillerStaffGroupingTypeKey, DataSetTools.BuildRelationName(_TableName, BillerStaffGroupingTypeKey, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey), StringComparison.Ordinal) != 0) {  throw new InvalidOperationException("RelationToStaffGroupingTypeByBillerStaffGroupingTypeKey"); }
					if (string.Compare(RelationToStaffGroupingTypeByManagerStaffGroupingTypeKey, DataSetTools.BuildRelationName(_TableName, ManagerStaffGroupingTypeKey, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey), StringComparison.Ordinal) != 0) {  throw new InvalidOperationException("RelationToStaffGroupingTypeByManagerStaffGroupingTypeKey"); }
					if (string.Compare(RelationToStaffGroupingTypeByReviewerStaffGroupingTypeKey, DataSetTools.BuildRelationName(_TableName, ReviewerStaffGroupingTypeKey, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey), StringComparison.Ordinal) != 0) {  throw new InvalidOperationException("RelationToStaffGroupingTypeByReviewerStaffGroupingTypeKey"); }
				} 
				return _instance; 
			} 
		}

		private EngagementTemplateEntity () {}
		
		#endregion
		
		#region Relations

		/// <summary>
		/// Adds four relations to ds: office grouping type, then the biller, manager and reviewer
		/// staff grouping type columns. Each call names the referenced table and its key first and
		/// this table's column last, the reverse of the argument order BuildRelationName gets in
		/// Instance.
		/// </summary>
		public override void AddRelations ( DataSet ds )
		{
			DataSetTools.AddRelation(ds, "Office_Grouping_Type", OfficeGroupingTypeEntity.OfficeGroupingTypeKey, _TableName, OfficeGroupingTypeKey);
			DataSetTools.AddRelation(ds, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey, _TableName, BillerStaffGroupingTypeKey);
			DataSetTools.AddRelation(ds, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey, _TableName, ManagerStaffGroupingTypeKey);
			DataSetTools.AddRelation(ds, "Staff_Grouping_Type", StaffGroupingTypeEntity.StaffGroupingTypeKey, _TableName, ReviewerStaffGroupingTypeKey);
		}		
		
		/// <summary>
		/// Expected relation names, checked against DataSetTools.BuildRelationName on the first
		/// read of Instance.
		/// </summary>
		public const string RelationToOfficeGroupingType = "FK_Engagement_Template__Office_Grouping_Type";
		public const string RelationToStaffGroupingTypeByBillerStaffGroupingTypeKey = "FK_Engagement_Template__Staff_Grouping_Type__biller__staff_grouping_type_KEY";
		public const string RelationToStaffGroupingTypeByManagerStaffGroupingTypeKey = "FK_Engagement_Template__Staff_Grouping_Type__manager__staff_grouping_type_KEY";
		public const string RelationToStaffGroupingTypeByReviewerStaffGroupingTypeKey = "FK_Engagement_Template__Staff_Grouping_Type__reviewer__staff_grouping_type_KEY";
		
		#endregion
		
		#region Properties

		public override string TableName 
		{
			get { return _TableName; }
		}
		
		/// <summary>
		/// Returns a DataColumnDescriptor where a string is declared, which compiles only because
		/// the descriptor converts implicitly to string.
		/// </summary>
		public override string PrimaryKeyName 
		{
			get { return EngagementTemplateKey; }
		}
		
		public override string ReadSource 
		{
			get { return _TableName; }
		}

		public override bool HasIdentifier 
		{ 
			get { return true; }
		} 

		/// <summary>
		/// Rows carry a user-facing identifier, engagement_template_id, alongside the integer key.
		/// </summary>
		public override string IdentifierName 
		{ 
			get { return EngagementTemplateId; }
		} 
		
		public override RelatedTableEntryCollection RelatedTables 
		{
			// A new collection is built on every read. Each entry names a table whose column holds
			// an engagement template key; User_Preference uses entry__engagement_template_KEY
			// rather than the plain key name.
			get { return new RelatedTableEntryCollection(new RelatedTableEntry("Engagement", "engagement_template_KEY", _TableName, EngagementTemplateKey), new RelatedTableEntry("Project_Template", "engagement_template_KEY", _TableName, EngagementTemplateKey), new RelatedTableEntry("User_Preference", "entry__engagement_template_KEY", _TableName, EngagementTemplateKey)); }
		}

		/// <summary>
		/// Shared by all callers and filled on the first read of ColumnDescriptors.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors 
		{
			// The collection places reviewer before manager, unlike the field declarations below,
			// so its order differs from the source order.
			get { if (_columnDescriptors == null) _columnDescriptors = new DataColumnDescriptorCollection(EngagementTemplateKey, UpdateStaffKey, UpdateDateUtc, EngagementTemplateId, Description, EngagementTemplateIdSortable, OfficeGroupingTypeKey, BillerStaffGroupingTypeKey, ReviewerStaffGroupingTypeKey, ManagerStaffGroupingTypeKey, IsDefault); return _columnDescriptors; }
		}

		public override bool PersistChanges 
		{
			get { return true; }
		}
		
		#endregion


		// Column constants
		#region Columns

		public static readonly DataColumnDescriptor EngagementTemplateKey = new DataColumnDescriptor("engagement_template_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nothing);

		/// <summary>
		/// The two numbers after the type match SQL Server precision and scale: 10,0 for int here
		/// and 23,3 for datetime below.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// Latin1_General_CI_AS compares case-insensitively, while the sortable column below uses
		/// the case-sensitive Latin1_General_CS_AS; all three text columns default to an empty
		/// string.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementTemplateId = new DataColumnDescriptor("engagement_template_id", SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor EngagementTemplateIdSortable = new DataColumnDescriptor("engagement_template_id_sortable", SqlDbType.VarChar, 48, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Nothing);

		/// <summary>
		/// The four grouping-type keys default to 1000 and, unlike the update columns, lack
		/// AllowDBNull.
		/// </summary>
		public static readonly DataColumnDescriptor OfficeGroupingTypeKey = new DataColumnDescriptor("office_grouping_type_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor BillerStaffGroupingTypeKey = new DataColumnDescriptor("biller__staff_grouping_type_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor ReviewerStaffGroupingTypeKey = new DataColumnDescriptor("reviewer__staff_grouping_type_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Nothing);

		public static readonly DataColumnDescriptor ManagerStaffGroupingTypeKey = new DataColumnDescriptor("manager__staff_grouping_type_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Nothing);

		/// <summary>
		/// Bit column defaulting to false.
		/// </summary>
		public static readonly DataColumnDescriptor IsDefault = new DataColumnDescriptor("is_default", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Nothing);

		#endregion
	}
}
