/*
 * Describes the Custom_Fieldview table as one shared schema object with five columns: its key, two
 * Audit columns, a foreign key to Custom_Fieldview_Type and a description. On first access,
 * Instance checks that the relation name DataSetTools builds for that foreign key equals
 * RelationToCustomFieldviewType, then returns the object. AddRelations adds the same link to a
 * DataSet. Its columns carry None or Audit options rather than ReadOnly, and PersistChanges is
 * true.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class CustomFieldviewEntity : EntityBase
	{
		/// <summary>
		/// Set before the check runs, so a mismatch throws only on the first Instance read; later
		/// reads return the instance without checking.
		/// </summary>
		private static bool _performedSanityCheck;

		private CustomFieldviewEntity()
		{
		}

		/// <summary>
		/// The referenced table and its key come first, then this table and its foreign key column,
		/// the same shape as the BuildRelationName call in Instance.
		/// </summary>
		public override void AddRelations(System.Data.DataSet ds)
		{
			TelveTro.Common.DataSetTools.AddRelation(ds, "Custom_Fieldview_Type", CustomFieldviewTypeEntity.CustomFieldviewTypeKey, _TableName, CustomFieldviewTypeKey);
		}

		private static readonly CustomFieldviewEntity _instance = new CustomFieldviewEntity();

		public static CustomFieldviewEntity Instance
		{
        	get
        	{
	        		if (!_performedSanityCheck)
	        		{
	        			_performedSanityCheck = true;
	        
		// Ordinal comparison: the literal must equal the built name character for character.
		// Renaming the table, either key column or the type table changes the built name and makes
		// this throw.
		if (!String.Equals(String.Intern("FK_Custom_Fieldview__Custom_Fieldview_Type"), TelveTro.Common.DataSetTools.BuildRelationName(_TableName, CustomFieldviewTypeKey, "Custom_Fieldview_Type", CustomFieldviewTypeEntity.CustomFieldviewTypeKey), StringComparison.Ordinal))
		{
			// The message is the name of the constant whose value failed to match.
			throw new InvalidOperationException("RelationToCustomFieldviewType");
		}
	}
				return _instance;
				}
		}

		public const string _TableName = "Custom_Fieldview";

		public override String TableName => _TableName;

		/// <summary>
		/// CustomFieldviewKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CustomFieldviewKey = new DataColumnDescriptor("custom_fieldview_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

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
		/// CustomFieldviewTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor CustomFieldviewTypeKey = new DataColumnDescriptor("custom_fieldview_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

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

		public override String PrimaryKeyName => CustomFieldviewKey;

		/// <summary>
		/// Instance verifies this value against DataSetTools.BuildRelationName, so keep it and the
		/// literal in that check in step.
		/// </summary>
		public const string RelationToCustomFieldviewType = "FK_Custom_Fieldview__Custom_Fieldview_Type";

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 // Filled on the first read and reused; the order follows the field
					 // declarations.
					 if (_columnDescriptors == null)
					 {
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		CustomFieldviewKey,
					 		UpdateStaffKey,
					 		UpdateDateUtc,
					 		CustomFieldviewTypeKey,
					 		Description
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;


		public override Boolean HasIdentifier => true;

		/// <summary>
		/// Description is the identifier column for this entity.
		/// </summary>
		public override String IdentifierName => Description;

		/// <summary>
		/// True, and unlike the lookup entities no column here is flagged ReadOnly.
		/// </summary>
		public override Boolean PersistChanges => true;

	}
}
