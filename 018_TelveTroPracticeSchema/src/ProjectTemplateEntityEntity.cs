using System;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Provides metadata about the project_template_entity table.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ProjectTemplateEntityEntity : EntityBase
	{
		#region Constants

		/// <summary>
		/// The table name backing the entity.
		/// </summary>
		public const string _TableName = "Project_Template_Entity";

		/// <summary>
		/// The name of the relation to the entity (entity_KEY) table.
		/// </summary>
		public const string RelationToEntity = "FK_Project_Template_Entity__Entity";

		/// <summary>
		/// The name of the relation to the project_template (project_template_KEY) table.
		/// </summary>
		public const string RelationToProjectTemplate = "FK_Project_Template_Entity__Project_Template";

		#endregion

		#region Fields

		/// <summary>
		/// Stores the singleton instance of the metadata class.
		/// </summary>
		private static readonly ProjectTemplateEntityEntity _instance = new ProjectTemplateEntityEntity();

		/// <summary>
		/// The column descriptor for the project_template_entity_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateEntityKey = new DataColumnDescriptor(
			@"project_template_entity_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, DBNull.Value
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the update__staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
			@"update__staff_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 0
			, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// The column descriptor for the update_date_utc column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
			@"update_date_utc"
			, System.Data.SqlDbType.DateTime
			, 23
			, 3
			, null
			, DBNull.Value
			, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// The column descriptor for the project_template_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateKey = new DataColumnDescriptor(
			@"project_template_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, DBNull.Value
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the entity_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor EntityKey = new DataColumnDescriptor(
			@"entity_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, DBNull.Value
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the row_version column.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor(
			@"row_version"
			, System.Data.SqlDbType.Timestamp
			, 0
			, 0
			, null
			, DBNull.Value
			, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// The column descriptors backing the entity.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Sanity check performed flag.
		/// </summary>
		private static bool _performedSanityCheck;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the singleton instance of the metadata class.
		/// </summary>
		public static ProjectTemplateEntityEntity Instance
		{
			get
			{
				// The first read verifies both relation name constants against the names derived
				// from their foreign key columns. Each mismatch throws InvalidOperationException
				// naming the constant. The check runs once, without locking.
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;

					// Entity is compared with the EntityEntity table and its key. The comparison
					// is ordinal, so case counts.
					if (string.Compare(RelationToEntity, DataSetTools.BuildRelationName(_TableName, EntityKey, EntityEntity._TableName, EntityEntity.EntityKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToEntity");

					if (string.Compare(RelationToProjectTemplate, DataSetTools.BuildRelationName(_TableName, ProjectTemplateKey, ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToProjectTemplate");
				}

				return _instance;
			}
		}

		#endregion

		#region Construction
 
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectTemplateEntityEntity"/> class.
		/// </summary>
		private ProjectTemplateEntityEntity()
		{
		}

		#endregion

		#region EntityBase Overrides

		/// <summary>
		/// Adds relations to the dataset.
		/// </summary>
		/// <param name="ds">The dataset into which to add relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// Both parent tables, the entity table and the project template table, must be in ds
			// before their relations are added. The child column for each is taken from this
			// table.
			DataSetTools.AddRelation(ds, EntityEntity._TableName, EntityEntity.EntityKey, _TableName, EntityKey);
			DataSetTools.AddRelation(ds, ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateKey, _TableName, ProjectTemplateKey);
		}

		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>
		/// the name of the table.
		/// </value>
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		/// <summary>
		/// Gets the name of the primary key column.
		/// </summary>
		/// <value>The name of the primary key column.</value>
		public override string PrimaryKeyName
		{
			get
			{
				return ProjectTemplateEntityKey;
			}
		}

		/// <summary>
		/// Gets the Source Table/View used for query based read operations.
		/// </summary>
		/// <value>The source of the query.</value>
		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}

		/// <summary>
		/// Gets the column descriptors for the entity.
		/// </summary>
		/// <value>The column descriptors for the entity.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built lazily with no lock, so concurrent first reads may build
				// duplicates.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						ProjectTemplateEntityKey,
						UpdateStaffKey,
						UpdateDateUtc,
						ProjectTemplateKey,
						EntityKey,
						RowVersion);
				}

				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets a value indicating whether changes for this entity can ever be persisted to the database.
		/// </summary>
		/// <value><c>true</c> if this instance can persist changes; otherwise, <c>false</c>.</value>
		public override bool PersistChanges
		{
			get
			{
				// Unlike the other three entities, this class does not override
				// PrimaryKeyAutoNumberOverride, so whether the key is auto-incremented comes from
				// the descriptor.
				return true;
			}
		}

		#endregion
	}
}
