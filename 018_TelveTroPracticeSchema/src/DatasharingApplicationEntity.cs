/*
 * Describes the Datasharing_Application lookup table. Both of its columns are flagged ReadOnly,
 * and the Description column serves as the row identifier. Datasharing_Path is listed as the one
 * table that references it. The single instance from Instance supplies the table, key and
 * read-source names, and it reports false for both PersistChanges and
 * PrimaryKeyAutoNumberOverride.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Datasharing_Application</para>
	///</summary>
	[CLSCompliant(false)]
	public class DatasharingApplicationEntity : EntityBase
	{
		public const string _TableName = "Datasharing_Application";

		#region Column Descriptors
		/// <summary>
		/// ReadOnly key; the column name must match the one that Datasharing_Path uses as its
		/// foreign key, as the RelatedTables entry below shows.
		/// </summary>
		public static readonly DataColumnDescriptor DatasharingApplicationKey = new DataColumnDescriptor("datasharing_application_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		private static readonly DatasharingApplicationEntity _instance = new DatasharingApplicationEntity();
		public static DatasharingApplicationEntity Instance
		{
			get
			{
				return DatasharingApplicationEntity._instance;
			}
		}

		private DatasharingApplicationEntity()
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
				return DatasharingApplicationKey;
			}
		}

		/// <summary>
		/// The source of the DataSet used for all read operations (View or Table)
		/// </summary>
		public override string ReadSource
		{
			get
			{
				return _TableName;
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
				// The Description column is returned as a string through the descriptor's
				// conversion, making it the identifier that HasIdentifier advertises.
				return DatasharingApplicationEntity.Description;
			}
		}

		/// <summary>
		/// The collection of tables that reference this one.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// A new collection is created on every read, unlike ColumnDescriptors. The entry
				// pairs the child table and column with this table and key, and it has to agree
				// with the relation that DatasharingPathEntity.AddRelations builds.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[] {
					new RelatedTableEntry("Datasharing_Path", "datasharing_application_KEY", DatasharingApplicationEntity._TableName, DatasharingApplicationEntity.DatasharingApplicationKey)});
			}
		}
		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Cached in the static field after the first read, listing the key column before
				// Description.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { DatasharingApplicationEntity.DatasharingApplicationKey, DatasharingApplicationEntity.Description });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				// False, in line with the ReadOnly flag on every column above.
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
