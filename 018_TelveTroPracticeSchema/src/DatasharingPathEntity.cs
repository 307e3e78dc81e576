/*
 * Describes the Datasharing_Path table, a child that ties a Datasharing_Group row and a
 * Datasharing_Application row to a target string. Beyond the shared instance, the column
 * descriptors and the name overrides, it holds two foreign-key relation names as constants. The
 * first read of Instance checks each constant against DataSetTools.BuildRelationName and throws on
 * a mismatch. AddRelations then adds both parent relations to a DataSet, taking the table and key
 * from the parent entity classes so the names stay in step.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Datasharing_Path</para>
	///</summary>
	[CLSCompliant(false)]
	public class DatasharingPathEntity : EntityBase
	{
		public const string _TableName = "Datasharing_Path";

		#region Column Descriptors
		public static readonly DataColumnDescriptor DatasharingPathKey = new DataColumnDescriptor("datasharing_path_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Foreign key to Datasharing_Group; its column name equals that parent's key column name,
		/// which the parent's RelatedTables entry also lists.
		/// </summary>
		public static readonly DataColumnDescriptor DatasharingGroupKey = new DataColumnDescriptor("datasharing_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Foreign key to Datasharing_Application, named the same as that parent's key column.
		/// </summary>
		public static readonly DataColumnDescriptor DatasharingApplicationKey = new DataColumnDescriptor("datasharing_application_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// nvarchar with a length of 260.
		/// </summary>
		public static readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", SqlDbType.NVarChar, 260, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		#endregion

		/// <summary>
		/// Records that the relation-name check in Instance has run, so the check happens once per
		/// process.
		/// </summary>
		private static Boolean _performedSanityCheck;
		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		/// <summary>
		/// Provides the constant string used for accessing the relation to DatasharingApplication
		/// </summary>
		public const string RelationToDatasharingApplication = "FK_Datasharing_Path__Datasharing_Application";

		/// <summary>
		/// Provides the constant string used for accessing the relation to DatasharingGroup
		/// </summary>
		public const string RelationToDatasharingGroup = "FK_Datasharing_Path__Datasharing_Group";

		private static readonly DatasharingPathEntity _instance = new DatasharingPathEntity();
		public static DatasharingPathEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// The flag is set before the comparisons, so if a check throws, only that
					// first read fails; later reads skip the check and return the instance.
					_performedSanityCheck = true;
					// Ordinal, case-sensitive comparison against the name built from child table,
					// child key, parent table and parent key, in that order; on a mismatch the
					// exception message is the constant's name.
					if (String.Compare(RelationToDatasharingApplication, DataSetTools.BuildRelationName(DatasharingPathEntity._TableName, DatasharingPathEntity.DatasharingApplicationKey, DatasharingApplicationEntity._TableName, DatasharingApplicationEntity.DatasharingApplicationKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToDatasharingApplication");
					}
					if (String.Compare(RelationToDatasharingGroup, DataSetTools.BuildRelationName(DatasharingPathEntity._TableName, DatasharingPathEntity.DatasharingGroupKey, DatasharingGroupEntity._TableName, DatasharingGroupEntity.DatasharingGroupKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToDatasharingGroup");
					}
				}
				return DatasharingPathEntity._instance;
			}
		}

		private DatasharingPathEntity()
		{
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Adds relation(s) with parent tables to a DataSet.
		/// </summary>
		/// <param name="ds">DataSet to receive relations.</param>
		public override void AddRelations(System.Data.DataSet ds)
		{
			// AddRelation takes the parent table and key first and then the child, the reverse of
			// the BuildRelationName argument order above; the application relation is added before
			// the group relation.
			DataSetTools.AddRelation(ds, DatasharingApplicationEntity._TableName, DatasharingApplicationEntity.DatasharingApplicationKey, DatasharingPathEntity._TableName, DatasharingPathEntity.DatasharingApplicationKey);
			DataSetTools.AddRelation(ds, DatasharingGroupEntity._TableName, DatasharingGroupEntity.DatasharingGroupKey, DatasharingPathEntity._TableName, DatasharingPathEntity.DatasharingGroupKey);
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
				return DatasharingPathKey;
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
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Built once and cached; the order is key, group key, application key, then
					// target.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { DatasharingPathEntity.DatasharingPathKey, DatasharingPathEntity.DatasharingGroupKey, DatasharingPathEntity.DatasharingApplicationKey, DatasharingPathEntity.Target });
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

		public override Nullable<Boolean> PrimaryKeyAutoNumberOverride
		{
			get 
			{
				// Returns a non-null false in place of the base value.
				return false;
			}
		}
		#endregion
	}
}
