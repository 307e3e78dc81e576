using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Provides metadata about the project_template_definition_imported table.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ProjectTemplateDefinitionImportedEntity : EntityBase
	{
		#region Constants

		/// <summary>
		/// The table name backing the entity.
		/// </summary>
		public const string _TableName = "Project_Template_Definition_Imported";

		/// <summary>
		/// The name of the relation to the project_template_definition (project_template_definition_KEY) table.
		/// </summary>
		public const string RelationToProjectTemplateDefinition = "FK_Project_Template_Definition_Imported__Project_Template_Definition";

		#endregion

		#region Fields

		/// <summary>
		/// Stores the singleton instance of the metadata class.
		/// </summary>
		private static readonly ProjectTemplateDefinitionImportedEntity _instance = new ProjectTemplateDefinitionImportedEntity();

		/// <summary>
		/// The column descriptor for the project_template_definition_imported_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateDefinitionImportedKey = new DataColumnDescriptor(
			@"project_template_definition_imported_KEY"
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
		/// The column descriptor for the project_template_definition_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateDefinitionKey = new DataColumnDescriptor(
			@"project_template_definition_KEY"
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
		public static ProjectTemplateDefinitionImportedEntity Instance
		{
			get
			{
				// The first read checks that the relation name constant still equals the name
				// derived from the foreign key and the parent key, comparing ordinally. A mismatch
				// throws InvalidOperationException naming the constant.
				if (!_performedSanityCheck)
				{
					// The flag is set before the comparison, so a failure is reported once and not
					// on later reads.
					_performedSanityCheck = true;

					if (string.Compare(RelationToProjectTemplateDefinition, DataSetTools.BuildRelationName(_TableName, ProjectTemplateDefinitionKey, ProjectTemplateDefinitionEntity._TableName, ProjectTemplateDefinitionEntity.ProjectTemplateDefinitionKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToProjectTemplateDefinition");
				}

				return _instance;
			}
		}

		#endregion

		#region Construction
 
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectTemplateDefinitionImportedEntity"/> class.
		/// </summary>
		private ProjectTemplateDefinitionImportedEntity()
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
			// Project_Template_Definition must already be present in ds before this relation can
			// be added.
			DataSetTools.AddRelation(ds, ProjectTemplateDefinitionEntity._TableName, ProjectTemplateDefinitionEntity.ProjectTemplateDefinitionKey, _TableName, ProjectTemplateDefinitionKey);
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
				return ProjectTemplateDefinitionImportedKey;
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
				// The collection is built lazily with no lock, so concurrent first reads may each
				// build a copy of the same columns.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						ProjectTemplateDefinitionImportedKey,
						UpdateStaffKey,
						UpdateDateUtc,
						ProjectTemplateDefinitionKey,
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
				return true;
			}
		}

		/// <summary>
		/// Returns a value indicating whether or not the primary key column is an auto incremented column.  Override this to specify a value different from the descriptor.
		/// </summary>
		/// <value>
		/// The flag indicating if the primary key is an auto incremented column.
		/// </value>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get
			{
				// The primary key is reported as not auto-incremented, overriding the descriptor.
				return false;
			}
		}

		#endregion
	}
}
