using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Provides metadata about the project_template_definition table.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ProjectTemplateDefinitionEntity : EntityBase
	{
		#region Constants

		/// <summary>
		/// The table name backing the entity.
		/// </summary>
		public const string _TableName = "Project_Template_Definition";

		/// <summary>
		/// The name of the relation to the recurrence_generation_method (recurrence_generation_method_KEY) table.
		/// </summary>
		public const string RelationToRecurrenceGenerationMethod = "FK_Project_Template_Definition__Recurrence_Generation_Method";

		/// <summary>
		/// The name of the relation to the target_date_method (complete__target_date_method_KEY) table.
		/// </summary>
		public const string RelationToTargetDateMethodByCompleteTargetDateMethodKey = "FK_Project_Template_Definition__Target_Date_Method__complete__target_date_method_KEY";

		/// <summary>
		/// The name of the relation to the target_date_method (start__target_date_method_KEY) table.
		/// </summary>
		public const string RelationToTargetDateMethodByStartTargetDateMethodKey = "FK_Project_Template_Definition__Target_Date_Method__start__target_date_method_KEY";

		#endregion

		#region Fields

		/// <summary>
		/// Stores the singleton instance of the metadata class.
		/// </summary>
		private static readonly ProjectTemplateDefinitionEntity _instance = new ProjectTemplateDefinitionEntity();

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
		/// The column descriptor for the project_template_definition_id column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateDefinitionId = new DataColumnDescriptor(
			@"project_template_definition_id"
			, System.Data.SqlDbType.NVarChar
			, 11
			, 0
			, @"Latin1_General_CI_AS"
			, ""
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the description column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
			@"description"
			, System.Data.SqlDbType.NVarChar
			, 250
			, 0
			, @"Latin1_General_CI_AS"
			, ""
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the long_description column.
		/// </summary>
		public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor(
			@"long_description"
			, System.Data.SqlDbType.NVarChar
			, 1073741823
			, 0
			, @"Latin1_General_CI_AS"
			, ""
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the recurrence_rule column.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceRule = new DataColumnDescriptor(
			@"recurrence_rule"
			, System.Data.SqlDbType.NVarChar
			, 1073741823
			, 0
			, @"Latin1_General_CI_AS"
			, "X-VALDARA-RECURRENCETYPE:Yearly\r\nRRULE:FREQ=YEARLY;BYMONTH=1;BYMONTHDAY=-1\r\n"
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the due_date_based_on_fiscal_year_end column.
		/// </summary>
		public static readonly DataColumnDescriptor DueDateBasedOnFiscalYearEnd = new DataColumnDescriptor(
			@"due_date_based_on_fiscal_year_end"
			, System.Data.SqlDbType.Bit
			, 1
			, 0
			, null
			, false
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the due_date_must_occur_on_weekdays column.
		/// </summary>
		public static readonly DataColumnDescriptor DueDateMustOccurOnWeekdays = new DataColumnDescriptor(
			@"due_date_must_occur_on_weekdays"
			, System.Data.SqlDbType.Bit
			, 1
			, 0
			, null
			, true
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
		/// The column descriptor for the project_template_definition_id_sortable column.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateDefinitionIdSortable = new DataColumnDescriptor(
			@"project_template_definition_id_sortable"
			, System.Data.SqlDbType.VarChar
			, 48
			, 0
			, @"Latin1_General_CS_AS"
			, ""
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the recurrence_generation_method_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceGenerationMethodKey = new DataColumnDescriptor(
			@"recurrence_generation_method_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 998
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the generation_month column.
		/// </summary>
		public static readonly DataColumnDescriptor GenerationMonth = new DataColumnDescriptor(
			@"generation_month"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 2
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the generation_day column.
		/// </summary>
		public static readonly DataColumnDescriptor GenerationDay = new DataColumnDescriptor(
			@"generation_day"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 15
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the target_start_month column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetStartMonth = new DataColumnDescriptor(
			@"target_start_month"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 1
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the target_start_day column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetStartDay = new DataColumnDescriptor(
			@"target_start_day"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 0
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the start__target_date_method_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor StartTargetDateMethodKey = new DataColumnDescriptor(
			@"start__target_date_method_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 999
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the target_complete_month column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetCompleteMonth = new DataColumnDescriptor(
			@"target_complete_month"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 0
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the target_complete_day column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetCompleteDay = new DataColumnDescriptor(
			@"target_complete_day"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 1
			, DataColumnDescriptorOptions.None);

		/// <summary>
		/// The column descriptor for the complete__target_date_method_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor CompleteTargetDateMethodKey = new DataColumnDescriptor(
			@"complete__target_date_method_KEY"
			, System.Data.SqlDbType.Int
			, 10
			, 0
			, null
			, 999
			, DataColumnDescriptorOptions.None);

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
		public static ProjectTemplateDefinitionEntity Instance
		{
			// The first read checks that each hand-written relation name constant still matches
			// the name DataSetTools.BuildRelationName derives from the table and key columns. A
			// renamed table or column therefore fails here with the constant's name as the
			// message, before any relation is built under a stale name.
			get
			{
				// The check runs at most once per process, and only when Instance is read. Code
				// that reaches the static descriptors or _instance without going through this
				// getter never triggers it.
				if (!_performedSanityCheck)
				{
					// The flag is set before the comparisons, so a mismatch throws once and later
					// reads return _instance without rechecking. The flag is a plain static bool
					// with no lock, so two threads racing on the first read may both run the
					// checks.
					_performedSanityCheck = true;

					// The comparison is ordinal, so the constant must match the built name
					// exactly, including case. Project_Template_Definition and
					// Recurrence_Generation_Method give the expected
					// FK_Project_Template_Definition__Recurrence_Generation_Method.
					if (string.Compare(RelationToRecurrenceGenerationMethod, DataSetTools.BuildRelationName(_TableName, RecurrenceGenerationMethodKey, RecurrenceGenerationMethodEntity._TableName, RecurrenceGenerationMethodEntity.RecurrenceGenerationMethodKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToRecurrenceGenerationMethod");

					// Both date-method foreign keys point at the same parent table. Their names
					// carry the child column as a suffix so that the two relations stay distinct
					// in one DataSet. This check holds the complete key's suffix.
					if (string.Compare(RelationToTargetDateMethodByCompleteTargetDateMethodKey, DataSetTools.BuildRelationName(_TableName, CompleteTargetDateMethodKey, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToTargetDateMethodByCompleteTargetDateMethodKey");

					// This is the same check for the start key. If its constant were swapped with
					// the complete one, this check and the one above would both fail.
					if (string.Compare(RelationToTargetDateMethodByStartTargetDateMethodKey, DataSetTools.BuildRelationName(_TableName, StartTargetDateMethodKey, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException(@"RelationToTargetDateMethodByStartTargetDateMethodKey");
				}

				return _instance;
			}
		}

		#endregion

		#region Construction
 
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectTemplateDefinitionEntity"/> class.
		/// </summary>
		private ProjectTemplateDefinitionEntity()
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
			// Each relation runs from the parent key to the child column, and each parent table
			// named here is expected to be loaded into ds. The two target_date_method relations
			// share a parent and differ only in the child column.
			DataSetTools.AddRelation(ds, RecurrenceGenerationMethodEntity._TableName, RecurrenceGenerationMethodEntity.RecurrenceGenerationMethodKey, _TableName, RecurrenceGenerationMethodKey);
			DataSetTools.AddRelation(ds, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey, _TableName, CompleteTargetDateMethodKey);
			DataSetTools.AddRelation(ds, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey, _TableName, StartTargetDateMethodKey);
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
				return ProjectTemplateDefinitionKey;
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
				// Query reads come from Project_Template_Definition_View, while TableName names
				// the base table. Columns that the view adds are not listed in ColumnDescriptors.
				return @"Project_Template_Definition_View";
			}
		}

		/// <summary>
		/// Gets a value indicating whether this entity has an entity identifier.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has identifier; otherwise, <c>false</c>.
		/// </value>
		public override bool HasIdentifier
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the name of the entity identifier column.
		/// </summary>
		/// <value>
		/// The name of the entity identifier column.
		/// </value>
		public override string IdentifierName
		{
			get
			{
				// project_template_definition_id is an NVarChar(11) with case-insensitive
				// collation. project_template_definition_id_sortable is a separate VarChar(48)
				// with case-sensitive collation, and nothing here keeps the two in step.
				return ProjectTemplateDefinitionId;
			}
		}

		/// <summary>
		/// Returns the collection of related tables for this entity.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// A new collection is built on every read. Both child tables are joined back
				// through project_template_definition_KEY.
				return new RelatedTableEntryCollection(
					new [] {
						new RelatedTableEntry(ProjectTemplateDefinitionExtensionEntity._TableName, ProjectTemplateDefinitionEntity.ProjectTemplateDefinitionKey, _TableName, ProjectTemplateDefinitionKey),
						new RelatedTableEntry(ProjectTemplateDefinitionImportedEntity._TableName, ProjectTemplateDefinitionEntity.ProjectTemplateDefinitionKey, _TableName, ProjectTemplateDefinitionKey)});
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
				// build one and the last assignment wins. The order of arguments sets the column
				// order.
				if (_columnDescriptors == null)
				{
					// New rows take these descriptor defaults. A new row defaults to yearly
					// recurrence on the last day of January, from BYMONTHDAY=-1. Generation
					// defaults to month 2, day 15. Start and complete method keys default to 999,
					// and the generation method key defaults to 998.
					_columnDescriptors = new DataColumnDescriptorCollection(
						ProjectTemplateDefinitionKey,
						UpdateStaffKey,
						UpdateDateUtc,
						ProjectTemplateDefinitionId,
						Description,
						LongDescription,
						RecurrenceRule,
						DueDateBasedOnFiscalYearEnd,
						DueDateMustOccurOnWeekdays,
						RowVersion,
						ProjectTemplateDefinitionIdSortable,
						RecurrenceGenerationMethodKey,
						GenerationMonth,
						GenerationDay,
						TargetStartMonth,
						TargetStartDay,
						StartTargetDateMethodKey,
						TargetCompleteMonth,
						TargetCompleteDay,
						CompleteTargetDateMethodKey);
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
				// The primary key is reported as not auto-incremented whatever the descriptor
				// says, so the key value has to come from the caller.
				return false;
			}
		}

		#endregion
	}
}
