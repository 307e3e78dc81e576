/*
 * Describes the Custom_Field_Type table as one shared schema object: a key and a description
 * column, both flagged ReadOnly, with the key as primary key and the description as identifier.
 * Callers go through Instance. The two-column descriptor list is built on its first read and then
 * kept, and two other tables are listed as referencing the key.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Table has one or more identity columns: CustomFieldTypeKey
	/// </summary>
	[System.CLSCompliant(false)]
	public class CustomFieldTypeEntity : EntityBase
	{
		/// <summary>
		/// Private, so Instance is the only object of this type.
		/// </summary>
		private CustomFieldTypeEntity()
		{
		}

		private static readonly CustomFieldTypeEntity _instance = new CustomFieldTypeEntity();
		public static CustomFieldTypeEntity Instance => _instance;

		public const string _TableName = "Custom_Field_Type";

		public override String TableName => _TableName;

		/// <summary>
		/// CustomFieldTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CustomFieldTypeKey = new DataColumnDescriptor("custom_field_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Description
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        250
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Converts the key descriptor to String; IdentifierName does the same with Description.
		/// </summary>
		public override String PrimaryKeyName => CustomFieldTypeKey;

		/// <summary>
		/// A new collection is built on each read; both Custom_Field and Integration_Custom_Value
		/// point at the key through a column named custom_field_type_KEY.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
				{
					new RelatedTableEntry("Custom_Field", "custom_field_type_KEY", _TableName, CustomFieldTypeKey),
					new RelatedTableEntry("Integration_Custom_Value", "custom_field_type_KEY", _TableName, CustomFieldTypeKey)
				});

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
					 		CustomFieldTypeKey,
					 		Description
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;


		public override Boolean HasIdentifier => true;

		public override String IdentifierName => Description;

		/// <summary>
		/// False, in line with the ReadOnly columns; the nullable override below is pinned to false
		/// rather than null.
		/// </summary>
		public override Boolean PersistChanges => false;

		public override Boolean? PrimaryKeyAutoNumberOverride => false;
	}
}
