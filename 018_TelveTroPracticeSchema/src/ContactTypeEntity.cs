/*
 * Describes the Contact_Type table as one shared schema object with a key column and a description
 * column, both flagged ReadOnly. The key serves as primary key and the description as identifier.
 * Callers reach the object through Instance, and the descriptor list is built on its first read
 * and kept.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Table has one or more identity columns: ContactTypeKey
	/// </summary>
	[System.CLSCompliant(false)]
	public class ContactTypeEntity : EntityBase
	{
		/// <summary>
		/// Private, so Instance is the only object of this type.
		/// </summary>
		private ContactTypeEntity()
		{
		}

		private static readonly ContactTypeEntity _instance = new ContactTypeEntity();
		public static ContactTypeEntity Instance => _instance;

		public const string _TableName = "Contact_Type";

		public override String TableName => _TableName;

		/// <summary>
		/// ContactTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor ContactTypeKey = new DataColumnDescriptor("contact_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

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
		/// Hands back the key descriptor converted to String; IdentifierName does the same with
		/// Description.
		/// </summary>
		public override String PrimaryKeyName => ContactTypeKey;

		/// <summary>
		/// A new collection is built on each read: two tables hold foreign keys to ContactTypeKey,
		/// and one of them stores it under a column name other than contact_type_KEY.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
				{
					new RelatedTableEntry("Contact", "contact_type_KEY", _TableName, ContactTypeKey),
					new RelatedTableEntry("Outlook_Contact_Synchronization_Profile", "import_as__contact_type_KEY", _TableName, ContactTypeKey)
				});

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 // Filled on the first read and reused afterwards; the order follows the field
					 // declarations.
					 if (_columnDescriptors == null)
					 {
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		ContactTypeKey,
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
		/// False, matching the ReadOnly flag on both columns; PrimaryKeyAutoNumberOverride below
		/// likewise pins auto-numbering to false rather than leaving it unset.
		/// </summary>
		public override Boolean PersistChanges => false;

		public override Boolean? PrimaryKeyAutoNumberOverride => false;
	}
}
