using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class CustomGroupingEntity : EntityBase
	{
		private static bool _performedSanityCheck;

		private CustomGroupingEntity()
		{
		}

		public override void AddRelations(System.Data.DataSet ds)
		{
			// Custom_Field must already be in the DataSet; CustomFieldKey is not nullable, so each
			// grouping belongs to one custom field.
			TelveTro.Common.DataSetTools.AddRelation(ds, "Custom_Field", CustomFieldEntity.CustomFieldKey, _TableName, CustomFieldKey);
		}

		private static readonly CustomGroupingEntity _instance = new CustomGroupingEntity();

		public static CustomGroupingEntity Instance
		{
        	get
        	{
	        		if (!_performedSanityCheck)
	        		{
	        			_performedSanityCheck = true;
	        
		// The built name must equal RelationToCustomField ordinally; a mismatch throws on the
		// first access only, since the flag is already set by then.
		if (!String.Equals(String.Intern("FK_Custom_Grouping__Custom_Field"), TelveTro.Common.DataSetTools.BuildRelationName(_TableName, CustomFieldKey, "Custom_Field", CustomFieldEntity.CustomFieldKey), StringComparison.Ordinal))
		{
			throw new InvalidOperationException("RelationToCustomField");
		}
	}
				return _instance;
				}
		}

		public const string _TableName = "Custom_Grouping";

		public override String TableName => _TableName;

		/// <summary>
		/// CustomGroupingKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CustomGroupingKey = new DataColumnDescriptor("custom_grouping_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// UpdateStaffKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Audit);

		/// <summary>
		/// UpdateDateUtc
		/// </summary>
		/// <remarks>
		/// Data Type:   DateTime
		/// Size:        23
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Audit);

		/// <summary>
		/// CustomFieldKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor CustomFieldKey = new DataColumnDescriptor("custom_field_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// CustomGroupingId
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        11
		/// Nullable:    No
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor CustomGroupingId = new DataColumnDescriptor("custom_grouping_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Description
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        250
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// CustomGroupingIdSortable
		/// </summary>
		/// <remarks>
		/// Data Type:   VarChar
		/// Size:        48
		/// Nullable:    No
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor CustomGroupingIdSortable = new DataColumnDescriptor("custom_grouping_id_sortable", SqlDbType.VarChar, 48, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);

		public override String PrimaryKeyName => CustomGroupingKey;

		public const string RelationToCustomField = "FK_Custom_Grouping__Custom_Field";

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 if (_columnDescriptors == null)
					 {
					 	// CustomGroupingIdSortable uses a case-sensitive collation, unlike
					 	// CustomGroupingId, so ordering by it distinguishes case.
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		CustomGroupingKey,
					 		UpdateStaffKey,
					 		UpdateDateUtc,
					 		CustomFieldKey,
					 		CustomGroupingId,
					 		Description,
					 		CustomGroupingIdSortable
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;


		public override Boolean HasIdentifier => true;

		/// <summary>
		/// Groupings are identified by their 11-character id rather than by the description, which
		/// may be null.
		/// </summary>
		public override String IdentifierName => CustomGroupingId;

		public override Boolean PersistChanges => true;

		/// <summary>
		/// Saved rows do not treat the key as auto-numbered, so inserts must supply it.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride => false;
	}
}
