/*
 * Describes the Recurrence_Expiration_Method table to the data layer through one shared instance.
 * Reads go to Recurrence_Expiration_Method_View, while TableName and the related-table entry use
 * the table name itself. Three column descriptors are static fields that ColumnDescriptors gathers
 * on first use. RelatedTables names the Schedule_Item_Series column that refers to this key. Rows
 * are not written back, and the key is not auto-numbered.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>Represents data in the DAL and provides static meta-data information about the table.</summary>
	[CLSCompliant(false)]
	public class RecurrenceExpirationMethodEntity : EntityBase
	{
		public const string _TableName = "Recurrence_Expiration_Method";

		private static readonly RecurrenceExpirationMethodEntity _instance = new RecurrenceExpirationMethodEntity();

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>Gets a singleton instance of the <see cref="RecurrenceExpirationMethodEntity" /> class.</summary>
		public static RecurrenceExpirationMethodEntity Instance => _instance;

		#region [====== Constructors ======]

		private RecurrenceExpirationMethodEntity()
		{
		}

		#endregion
		#region [====== EntityBase Overrides ======]

		public override string TableName => _TableName;

		public override string PrimaryKeyName => RecurrenceExpirationMethodKey;

		public override string ReadSource => "Recurrence_Expiration_Method_View";

		public override bool HasIdentifier => true;

		public override string IdentifierName => Description;

		/// <summary>
		/// A new collection is built on every read. Its one entry pairs
		/// Schedule_Item_Series.recurrence_expiration_method_KEY with this table's key column.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection
		(
			new[]
			{ 
				new RelatedTableEntry("Schedule_Item_Series", "recurrence_expiration_method_KEY", _TableName, RecurrenceExpirationMethodKey)
			}
		);
		#region [====== Data Column Descriptors ======]

		public static readonly DataColumnDescriptor RecurrenceExpirationMethodKey = new DataColumnDescriptor("recurrence_expiration_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Sort passes 10000 as its default value, where the key defaults to DBNull and the
		/// description defaults to an empty string.
		/// </summary>
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, 10000, default(DataColumnDescriptorOptions));

		/// <summary>
		/// Latin1_General_CI_AS compares descriptions case-insensitively, unlike the case-sensitive
		/// collation on History_Action's description.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", default(DataColumnDescriptorOptions));

		#endregion

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built once on the first read from the three descriptors in declaration order,
				// then reused.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							RecurrenceExpirationMethodKey
							, Sort
							, Description
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		#endregion
	}
}
