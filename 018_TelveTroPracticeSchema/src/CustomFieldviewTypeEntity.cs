using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Table has one or more identity columns: CustomFieldviewTypeKey
	/// </summary>
	[System.CLSCompliant(false)]
	public class CustomFieldviewTypeEntity : EntityBase
	{
		private CustomFieldviewTypeEntity()
		{
		}

		private static readonly CustomFieldviewTypeEntity _instance = new CustomFieldviewTypeEntity();
		/// <summary>
		/// Single shared instance; no relation check because this table holds no foreign keys.
		/// </summary>
		public static CustomFieldviewTypeEntity Instance => _instance;

		public const string _TableName = "Custom_Fieldview_Type";

		public override String TableName => _TableName;

		/// <summary>
		/// CustomFieldviewTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CustomFieldviewTypeKey = new DataColumnDescriptor("custom_fieldview_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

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
		/// Description
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        250
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		public override String PrimaryKeyName => CustomFieldviewTypeKey;

		/// <summary>
		/// Custom_Fieldview is the only table listed as pointing at this key, so rows still
		/// referenced there are its dependants.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
				{
					new RelatedTableEntry("Custom_Fieldview", "custom_fieldview_type_KEY", _TableName, CustomFieldviewTypeKey)
				});

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 if (_columnDescriptors == null)
					 {
					 	// The update staff and date columns are flagged Audit, unlike the key and
					 	// description.
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		CustomFieldviewTypeKey,
					 		UpdateStaffKey,
					 		UpdateDateUtc,
					 		Description
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;


		public override Boolean HasIdentifier => true;

		/// <summary>
		/// Description is nullable, so a type may have no identifying text.
		/// </summary>
		public override String IdentifierName => Description;

		/// <summary>
		/// Unlike the other type tables here, these rows are saved, and the key column is not
		/// marked read only.
		/// </summary>
		public override Boolean PersistChanges => true;

	}
}
