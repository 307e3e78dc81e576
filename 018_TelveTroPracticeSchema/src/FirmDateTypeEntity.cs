/*
 * Describes the Firm_Date_Type lookup table. Its three columns are all flagged ReadOnly,
 * Description serves as the identifier, and Firm_Date is listed as the referencing table. Reads go
 * to a separately named source rather than to TableName, and the entity reports false for both
 * PersistChanges and PrimaryKeyAutoNumberOverride.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Firm_Date_Type</para>
	///</summary>
	[CLSCompliant(false)]
	public class FirmDateTypeEntity : EntityBase
	{
		public const string _TableName = "Firm_Date_Type";

		#region Column Descriptors
		public static readonly DataColumnDescriptor FirmDateTypeKey = new DataColumnDescriptor("firm_date_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// int with 10000 as its default value, ReadOnly like the other columns.
		/// </summary>
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, 10000, DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		private static readonly FirmDateTypeEntity _instance = new FirmDateTypeEntity();
		public static FirmDateTypeEntity Instance
		{
			get
			{
				return FirmDateTypeEntity._instance;
			}
		}

		private FirmDateTypeEntity()
		{
		}
		#endregion

		#region EntityBase members
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		public override string PrimaryKeyName
		{
			get
			{
				return FirmDateTypeKey;
			}
		}

		/// <summary>
		/// The source of the DataSet used for all read operations (View or Table)
		/// </summary>
		public override string ReadSource
		{
			get
			{
				// Reads use a name different from TableName, so the read source and the table name
				// are two separate strings that must each be kept correct.
				return "Firm_Date_Type_View";
			}
		}

		public override Boolean HasIdentifier
		{
			get
			{
				return true;
			}
		}

		public override String IdentifierName
		{
			get
			{
				// Description is the identifier column, returned through the descriptor's string
				// conversion.
				return FirmDateTypeEntity.Description;
			}
		}

		/// <summary>
		/// The collection of tables that reference this one.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// A new collection on each read; it names Firm_Date and its firm_date_type_KEY
				// column as the reference to this table's key.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[] {
					new RelatedTableEntry("Firm_Date", "firm_date_type_KEY", FirmDateTypeEntity._TableName, FirmDateTypeEntity.FirmDateTypeKey)});
			}
		}
		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Cached in the static field, in the order key, sort, description.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { FirmDateTypeEntity.FirmDateTypeKey, FirmDateTypeEntity.Sort, FirmDateTypeEntity.Description });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				// False, in line with the ReadOnly flag on every column.
				return false;
			}
		}

		public override Nullable<Boolean> PrimaryKeyAutoNumberOverride
		{
			get 
			{
				return false;
			}
		}
		#endregion
	}
}
