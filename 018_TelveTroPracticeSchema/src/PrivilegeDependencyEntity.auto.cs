#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region PrivilegeDependencyEntity

	/// <summary>
	/// Encapsulates access to data stored in privilege dependency table.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class cannot be instantiated; use the <see cref="PrivilegeDependencyEntity.Instance"/> singleton
	/// to access its functionality.
	/// </para>
	/// <para>
	/// Following is a description of the properties and operations for this logical entity:
	/// </para>
	/// <para>
	/// Entity PrivilegeDependency, a(n) WITH IDENTITY KEY ACCESS, read only.
	/// </para>
	/// </remarks>
	[global::System.CLSCompliantAttribute( false )]
	public class PrivilegeDependencyEntity : EntityBase
	{
		#region Inner Classes
		#endregion

		#region Identifiers

		/// <summary>
		/// Name of the main table for this entity.
		/// </summary>
		public const string _TableName = "Privilege_Dependency";

		/// <summary>
		/// Name of relation to Privilege entity via foreign key Dependent Privilege Key.
		/// </summary>
		public const string RelationToPrivilegeByDependentPrivilegeKey = "FK_Privilege_Dependency__Privilege__dependent__privilege_KEY";

		/// <summary>
		/// Name of relation to Privilege entity via foreign key Privilege Key.
		/// </summary>
		public const string RelationToPrivilege = "FK_Privilege_Dependency__Privilege";
		#endregion

		#region Fields

		/// <summary>
		/// A reference to a singleton instance of this entity.
		/// </summary>
		private static readonly PrivilegeDependencyEntity _instance = new PrivilegeDependencyEntity();

		/// <summary>
		/// Filled on the first read of ColumnDescriptors and kept for the life of the AppDomain.
		/// </summary>
		private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// True if we have performed sanity checking for this entity.
		/// </summary>
		private static bool _performedSanityCheck;

		/// <summary>
		/// Descriptor for the Privilege Dependency Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				PrivilegeDependencyKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"privilege_dependency_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		/// <summary>
		/// Descriptor for the Privilege Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				PrivilegeKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"privilege_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		/// <summary>
		/// Descriptor for the Dependent Privilege Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DependentPrivilegeKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"dependent__privilege_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.IsView);

		#endregion

		#region Logical-Physical Access
		/// <summary>
		/// Gets the singleton instance of this type.
		/// </summary>
		public static PrivilegeDependencyEntity Instance
		{
			// Both relations point at the Privilege table. Their parent key is taken from
			// PrivilegeEntity.PrivilegeKey rather than a literal, so renaming that column shows up
			// here on the first read of Instance.
			get
			{
				// This runs at most once per AppDomain and without a lock. A concurrent duplicate
				// run only repeats the string comparisons.
				if ( false == _performedSanityCheck )
				{
					// The flag is set first, so if a comparison throws, only the first caller sees
					// the InvalidOperationException. Later callers get the instance without the
					// check.
					_performedSanityCheck = true;

					// privilege_KEY has the same name as the parent key, so the expected relation
					// name is the short FK_Privilege_Dependency__Privilege.
					if ( System.String.Compare( RelationToPrivilege, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, PrivilegeKey.ColumnName, "Privilege", PrivilegeEntity.PrivilegeKey.ColumnName ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToPrivilege" );
					}

					// dependent__privilege_KEY has a different name from the parent key, so its
					// relation name carries the column suffix. That keeps the two Privilege
					// relations distinct.
					if ( System.String.Compare( RelationToPrivilegeByDependentPrivilegeKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, DependentPrivilegeKey.ColumnName, "Privilege", PrivilegeEntity.PrivilegeKey.ColumnName ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToPrivilegeByDependentPrivilegeKey" );
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Private to enforce use of singleton <see cref="Instance"/> property.
		/// </summary>
		private PrivilegeDependencyEntity()
			: base()
		{
		}
		#endregion

		#region EntityBase Implementation

		/// <summary>
		/// Use this method to add relations for this entity to the provided data set.
		/// </summary>
		/// <param name="ds">
		/// Data set to which this entity's relations are to be added.
		/// </param>
		public override void AddRelations(global::System.Data.DataSet ds)
		{
			// The same Privilege table is the parent of both columns, so one privilege row can be
			// the parent through either link. The Privilege table must already be in the data set
			// with the key column named by PrivilegeEntity.
			TelveTro.Common.DataSetTools.AddRelation( ds, "Privilege", PrivilegeEntity.PrivilegeKey.ColumnName, PrivilegeDependencyEntity._TableName, DependentPrivilegeKey.ColumnName );
			TelveTro.Common.DataSetTools.AddRelation( ds, "Privilege", PrivilegeEntity.PrivilegeKey.ColumnName, PrivilegeDependencyEntity._TableName, PrivilegeKey.ColumnName );
		}

		#region Names

		/// <summary>
		/// Gets the name of the primary database table for this entity.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key column for this entity.
		/// </summary>
		public override string PrimaryKeyName { get { return PrivilegeDependencyKey.ColumnName; } }

		/// <summary>
		/// Gets the source from which rows should be read.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }
		#endregion

		#region Columns

		/// <summary>
		/// Gets descriptors for columns used by this entity.
		/// </summary>
		public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
		{
			// Column order is key, privilege, then dependent privilege. All three are IsView,
			// although ReadSource is the table name.
			get
			{
				if ( null == _columnDescriptors )
				{
					// The array is built once and cached. The static descriptors it holds are the
					// same objects used in the relation checks.
					_columnDescriptors
						= new TelveTro.Common.DataService.DataColumnDescriptorCollection( new TelveTro.Common.DataService.DataColumnDescriptor[]
							{
										PrivilegeDependencyKey,
										PrivilegeKey,
										DependentPrivilegeKey} );
				}
				return _columnDescriptors;
			}
		}
		#endregion

		#region Character Data

		#endregion

		#region Other Properties

		/// <summary>
		/// If <b>true</b>, call stored procedures to write data.
		/// </summary>
		public override bool PersistChanges { get { return false; } }
		#endregion
		#endregion

	}
	#endregion

}

#pragma warning restore 1591
