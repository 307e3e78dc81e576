using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Datasharing_Group</para>
	///</summary>
	[CLSCompliant(false)]
	public class DatasharingGroupEntity : EntityBase
	{
		public const string _TableName = "Datasharing_Group";

		#region Column Descriptors
		/// <summary>
		/// The only column is the key, so rows carry no other data.
		/// </summary>
		public static readonly DataColumnDescriptor DatasharingGroupKey = new DataColumnDescriptor("datasharing_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		private static readonly DatasharingGroupEntity _instance = new DatasharingGroupEntity();
		public static DatasharingGroupEntity Instance
		{
			get
			{
				return DatasharingGroupEntity._instance;
			}
		}

		private DatasharingGroupEntity()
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
				return DatasharingGroupKey;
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
		

		/// <summary>
		/// The collection of tables that reference this one.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Datasharing_Path.datasharing_group_KEY refers to this key; keep it in step with
				// DatasharingPathEntity.AddRelations.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[] {
					new RelatedTableEntry("Datasharing_Path", "datasharing_group_KEY", DatasharingGroupEntity._TableName, DatasharingGroupEntity.DatasharingGroupKey)});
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
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { DatasharingGroupEntity.DatasharingGroupKey });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The key is not auto-numbered, so inserted rows must carry their own key.
		/// </summary>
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
