/*
 * Describes the Project_Template table as one shared ProjectTemplateEntity object for the
 * EntityBase data layer: its column descriptors, foreign-key relation names, child tables and
 * table-level settings. Callers reach the object only through Instance. On its first read,
 * Instance checks each hard-coded relation name against the name DataSetTools.BuildRelationName
 * builds from the same column pair. AddRelations then registers those same eleven parent-child
 * pairs in a DataSet. ColumnDescriptors builds the full column list once and caches it in a static
 * field. All state is static, so every caller shares the same descriptors, cache and check flag.
 */
namespace TelveTro.PracticeSchema {
    using System;
    using System.ComponentModel;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Schema;

    /// <summary>Templates for the creation of new projects.</summary>
    [CLSCompliant(false)]
    public class ProjectTemplateEntity : EntityBase {
		#region Static Fields

		/// <summary>
		/// Records that the relation-name check in Instance has run. It is set to true before any
		/// comparison, so a mismatch throws only on that first read; later reads skip the
		/// comparisons and return the instance.
		/// </summary>
		private static     bool       _performedSanityCheck;

		/// <summary>
		/// Physical table name, returned by TableName. It is the child table in every relation
		/// built or checked below. Reads use the view named in ReadSource instead.
		/// </summary>
		public const string _TableName							= "Project_Template";

/// <summary>
/// Each relation-name constant must equal, by ordinal comparison, what
/// DataSetTools.BuildRelationName returns for its child column and parent key. If a column or key
/// changes without this string changing, the first read of Instance throws
/// InvalidOperationException carrying the constant's name.
/// </summary>
public const string RelationToDepartment = "FK_Project_Template__Department";
public const string RelationToDepartmentGroupingType = "FK_Project_Template__Department_Grouping_Type";
public const string RelationToEngagementTemplate = "FK_Project_Template__Engagement_Template";
public const string RelationToFilterByStaffQualificationsFilterKey = "FK_Project_Template__Filter__staff_qualifications__filter_KEY";
public const string RelationToPriority = "FK_Project_Template__Priority";
public const string RelationToScheduleItemSeries = "FK_Project_Template__Schedule_Item_Series";
public const string RelationToStaffByResponsibleStaffKey = "FK_Project_Template__Staff__responsible__staff_KEY";
public const string RelationToStaffAssignmentMethod = "FK_Project_Template__Staff_Assignment_Method";
/// <summary>
/// These two relations share parent table and parent key. They differ only in the child column
/// written into the name: assigned__staff_grouping_type_KEY versus
/// responsible__staff_grouping_type_KEY.
/// </summary>
public const string RelationToStaffGroupingTypeByAssignedStaffGroupingTypeKey = "FK_Project_Template__Staff_Grouping_Type__assigned__staff_grouping_type_KEY";
public const string RelationToStaffGroupingTypeByResponsibleStaffGroupingTypeKey = "FK_Project_Template__Staff_Grouping_Type__responsible__staff_grouping_type_KEY";
public const string RelationToTrackingDescription = "FK_Project_Template__Tracking_Description";
		
		/// <summary>
		/// Stays null until the first read of ColumnDescriptors fills it. From then on that one
		/// collection is returned.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Descriptor arguments are, in order: column name, SqlDbType, precision or length, scale,
		/// collation (null for non-text types), default value and option flags. Integer keys use
		/// 10, the digit count of a SQL int. This key defaults to DBNull and allows null, so a
		/// template can exist without an engagement template.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementTemplateKey = new DataColumnDescriptor("engagement_template_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Unlike EngagementTemplateKey, this key defaults to a fixed key value of 1000, though it
		/// still allows null. It is the child column of the tracking description relation.
		/// </summary>
		public static readonly DataColumnDescriptor TrackingDescriptionKey = new DataColumnDescriptor("tracking_description_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		#endregion Static Fields
		#region Static Constructor

		/// <summary>
		/// The only way to get an instance from outside the class, since the constructor is
		/// private. _instance is set by a static initializer before any static member is used, so
		/// this never returns null.
		/// </summary>
		public static ProjectTemplateEntity Instance {
			get {
				// The comparisons run on the first read only. The flag is not guarded against
				// concurrent first reads.
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;
					// BuildRelationName takes the child side first (_TableName, department_KEY
					// descriptor), then the parent side (DepartmentEntity._TableName and its key).
					// That is the reverse of the argument order AddRelation uses. The result must
					// match "FK_Project_Template__Department" exactly, including case, or the
					// exception message names RelationToDepartment.
					if (String.Compare(RelationToDepartment, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.DepartmentKey, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToDepartment");
					}
					if (String.Compare(RelationToDepartmentGroupingType, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.DepartmentGroupingTypeKey, DepartmentGroupingTypeEntity._TableName, DepartmentGroupingTypeEntity.DepartmentGroupingTypeKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToDepartmentGroupingType");
					}
					if (String.Compare(RelationToEngagementTemplate, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.EngagementTemplateKey, EngagementTemplateEntity._TableName, EngagementTemplateEntity.EngagementTemplateKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToEngagementTemplate");
					}
					// The child column here is StaffQualificationsFilterKey, not a column named
					// after the filter key. The constant therefore carries the child column part
					// "staff_qualifications__filter_KEY".
					if (String.Compare(RelationToFilterByStaffQualificationsFilterKey, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.StaffQualificationsFilterKey, FilterEntity._TableName, FilterEntity.FilterKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToFilterByStaffQualificationsFilterKey");
					}
					if (String.Compare(RelationToPriority, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.PriorityKey, PriorityEntity._TableName, PriorityEntity.PriorityKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToPriority");
					}
					if (String.Compare(RelationToScheduleItemSeries, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.ScheduleItemSeriesKey, ScheduleItemSeriesEntity._TableName, ScheduleItemSeriesEntity.ScheduleItemSeriesKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToScheduleItemSeries");
					}
					if (String.Compare(RelationToStaffAssignmentMethod, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.StaffAssignmentMethodKey, StaffAssignmentMethodEntity._TableName, StaffAssignmentMethodEntity.StaffAssignmentMethodKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToStaffAssignmentMethod");
					}
					// The staff relation is built from ResponsibleStaffKey. AssignedStaffKey takes
					// part in no relation, either here or in AddRelations.
					if (String.Compare(RelationToStaffByResponsibleStaffKey, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.ResponsibleStaffKey, StaffEntity._TableName, StaffEntity.StaffKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToStaffByResponsibleStaffKey");
					}
					// This check and the next use the same parent table and key with different
					// child columns. Passing both proves that the two constants stay distinct and
					// each matches its own column.
					if (String.Compare(RelationToStaffGroupingTypeByAssignedStaffGroupingTypeKey, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.AssignedStaffGroupingTypeKey, StaffGroupingTypeEntity._TableName, StaffGroupingTypeEntity.StaffGroupingTypeKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToStaffGroupingTypeByAssignedStaffGroupingTypeKey");
					}
					if (String.Compare(RelationToStaffGroupingTypeByResponsibleStaffGroupingTypeKey, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey, StaffGroupingTypeEntity._TableName, StaffGroupingTypeEntity.StaffGroupingTypeKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToStaffGroupingTypeByResponsibleStaffGroupingTypeKey");
					}
					if (String.Compare(RelationToTrackingDescription, DataSetTools.BuildRelationName(_TableName, ProjectTemplateEntity.TrackingDescriptionKey, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey), StringComparison.Ordinal) != 0) {
						throw new System.InvalidOperationException("RelationToTrackingDescription");
					}
				}
				// Returned on every read, whether or not the checks ran during this call.
				return _instance;
			}
		}
		#endregion Static Constructor
		#region Construction

		/// <summary>
		/// Has no body and no instance fields, so all behavior comes from static members. The
		/// single object is _instance.
		/// </summary>
		private ProjectTemplateEntity () {
		}
		#endregion Construction
		#region Behavior Overrides

		/// <summary>
		/// Adds eleven relations to ds, each with the parent table and key first and the
		/// Project_Template child column second. They are the same eleven pairs Instance checks.
		/// Because an instance exists only through Instance, the name check has already run, or
		/// thrown, before this can be called.
		/// </summary>
		public override void AddRelations (DataSet ds) {
			DataSetTools.AddRelation(ds, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey, _TableName, DepartmentKey);
			DataSetTools.AddRelation(ds, DepartmentGroupingTypeEntity._TableName, DepartmentGroupingTypeEntity.DepartmentGroupingTypeKey, _TableName, DepartmentGroupingTypeKey);
			DataSetTools.AddRelation(ds, EngagementTemplateEntity._TableName, EngagementTemplateEntity.EngagementTemplateKey, _TableName, EngagementTemplateKey);
			DataSetTools.AddRelation(ds, FilterEntity._TableName, FilterEntity.FilterKey, _TableName, StaffQualificationsFilterKey);
			DataSetTools.AddRelation(ds, PriorityEntity._TableName, PriorityEntity.PriorityKey, _TableName, PriorityKey);
			DataSetTools.AddRelation(ds, ScheduleItemSeriesEntity._TableName, ScheduleItemSeriesEntity.ScheduleItemSeriesKey, _TableName, ScheduleItemSeriesKey);
			// The staff parent links through responsible__staff_KEY only. The read-only
			// assigned__staff_KEY column gets no relation.
			DataSetTools.AddRelation(ds, StaffEntity._TableName, StaffEntity.StaffKey, _TableName, ResponsibleStaffKey);
			DataSetTools.AddRelation(ds, StaffAssignmentMethodEntity._TableName, StaffAssignmentMethodEntity.StaffAssignmentMethodKey, _TableName, StaffAssignmentMethodKey);
			DataSetTools.AddRelation(ds, StaffGroupingTypeEntity._TableName, StaffGroupingTypeEntity.StaffGroupingTypeKey, _TableName, AssignedStaffGroupingTypeKey);
			// A second relation from the StaffGroupingType parent, this time to the responsible
			// grouping column. Both relations therefore share one parent key.
			DataSetTools.AddRelation(ds, StaffGroupingTypeEntity._TableName, StaffGroupingTypeEntity.StaffGroupingTypeKey, _TableName, ResponsibleStaffGroupingTypeKey);
			DataSetTools.AddRelation(ds, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey, _TableName, TrackingDescriptionKey);
		}

		public override String TableName {
			get { return _TableName; }
		}

		/// <summary>
		/// ProjectTemplateKey is a DataColumnDescriptor returned as String, which compiles only
		/// through a conversion that DataColumnDescriptor defines to String. The same holds for
		/// IdentifierName.
		/// </summary>
		public override String PrimaryKeyName {
			get { return ProjectTemplateKey; }
		}

		/// <summary>
		/// Reads come from this view, while TableName names the base table. The ReadOnly,
		/// BulkCopyIgnored descriptors such as priority__description sit beside the keys they pair
		/// with, such as priority_KEY.
		/// </summary>
		public override String ReadSource {
			get { return "Project_Template_View"; }
		}

		public override Boolean HasIdentifier {
			get { return true; }
		}

		/// <summary>
		/// project_template_id is NVarChar(11) under Latin1_General_CI_AS, a case-insensitive
		/// collation. Two identifiers that differ only in letter case compare equal in SQL Server.
		/// </summary>
		public override String IdentifierName {
			get { return ProjectTemplateId; }
		}

		/// <summary>
		/// Builds a new collection on every read, unlike ColumnDescriptors, which caches. Each of
		/// the five entries names a table and its project_template_KEY column, then
		/// Project_Template and its own project_template_KEY.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables {
			get { return new RelatedTableEntryCollection(new RelatedTableEntry[] {
				new RelatedTableEntry("Project", "project_template_KEY", "Project_Template", "project_template_KEY"),
				new RelatedTableEntry("Project_Template_Assignment", "project_template_KEY", "Project_Template", "project_template_KEY"),
				new RelatedTableEntry("Project_Template_Entity", "project_template_KEY", "Project_Template", "project_template_KEY"),
				new RelatedTableEntry("Project_Template_Extension", "project_template_KEY", "Project_Template", "project_template_KEY"),
				new RelatedTableEntry("Task_Template", "project_template_KEY", "Project_Template", "project_template_KEY")
			}); }
		}

		/// <summary>
		/// The list holds 65 descriptors, one for each DataColumnDescriptor field declared in the
		/// class, including the two declared near the top (positions 8 and 12). A new column field
		/// is absent from this collection until it is added to the list. List order is the
		/// collection's order.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				return _columnDescriptors ??
					(_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
                        ProjectTemplateKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        ProjectTemplateId,
                        ProjectTemplateIdSortable,
                        Description,
                        LongDescription,
                        EngagementTemplateKey,
                        EngagementTemplateEngagementTemplateId,
                        PriorityKey,
                        PriorityDescription,
                        TrackingDescriptionKey,
                        TrackingDescriptionDescription,
                        ResponsibleStaffGroupingTypeKey,
                        ResponsibleStaffKey,
                        ResponsibleStaffStaffId,
                        AssignedStaffGroupingTypeKey,
                        AssignedStaffGroupingTypeDescription,
                        AssignedStaffKey,
                        AssignedStaffStaffId,
                        AssignedStaffList,
                        AssignedStaffIdList,
                        DepartmentKey,
                        DepartmentDepartmentId,
                        Target,
                        CompletionEvent,
                        BudgetedBasedOnTasks,
                        BudgetedHours,
                        BudgetedAmount,
                        ScheduleItemSeriesKey,
                        ProjectGenerationMethodKey,
                        ProjectGenerationMethodDescription,
                        GenerationMonth,
                        GenerationDay,
                        RecurrenceRule,
                        DueDateBasedOnFiscalYearEnd,
                        DueDateMustOccurOnWeekdays,
                        TargetStartMonth,
                        TargetStartDay,
                        StartTargetDateMethodKey,
                        StartTargetDateMethodDescription,
                        TargetCompleteMonth,
                        TargetCompleteDay,
                        CompleteTargetDateMethodKey,
                        CompleteTargetDateMethodDescription,
                        RowVersion,
                        DepartmentGroupingTypeKey,
                        DepartmentGroupingTypeDescription,
                        SolutionTypeName,
                        GenerateDescriptionsFromProject,
                        GenerateEngagementFromProject,
                        GenerateGroupingsFromProject,
                        GenerateAssignedFromProject,
                        GenerateNotesFromProject,
                        GenerateTasksFromProject,
                        GenerateCustomValuesFromProjectTemplate,
                        GenerateLinksFromProject,
                        BudgetGenerationKey,
                        GenerateBudgetedHoursFactor,
                        GenerateBudgetedAmountFactor,
                        StaffAssignmentMethodKey,
						StaffQualificationsFilterKey,
                        BudgetedAmountIsCalculated,
                        ExtensionEvent,
                        AssignedStaffDescription
                    }));
			}
		}

		public override Boolean PersistChanges {
			get { return true; }
		}

		/// <summary>
		/// The Nullable&lt;Boolean&gt; return type allows null, but this override always gives a
		/// definite false.
		/// </summary>
		public override Nullable<Boolean> PrimaryKeyAutoNumberOverride {
			get { return false; }
		}
		#endregion Behavior Overrides

		#region Static Fields

		// Column objects
		public static readonly DataColumnDescriptor ProjectTemplateKey = 		new DataColumnDescriptor("project_template_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Allows null, yet the default is 0 rather than DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = 			new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int,  10, 0,  null,  0, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Precision 23 and scale 3 match SQL Server datetime. That type stores milliseconds
		/// rounded to increments of .000, .003 or .007 seconds.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = 			new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime,  23, 3,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		/// <summary>
		/// This is the column IdentifierName returns. It is required, with an empty-string default
		/// and a length of 11 characters.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateId = 		new DataColumnDescriptor("project_template_id", SqlDbType.NVarChar,  11, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Uses the case-sensitive Latin1_General_CS_AS collation, so ordering on this column
		/// separates letter case, unlike the case-insensitive project_template_id.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTemplateIdSortable = new DataColumnDescriptor("project_template_id_sortable", SqlDbType.VarChar,  48, 0,  "Latin1_General_CS_AS",  "", DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor Description = 				new DataColumnDescriptor("description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.Required);
		/// <summary>
		/// 1073741823 is 2^30 − 1, the character limit of nvarchar(max). The other long text
		/// columns below use the same length.
		/// </summary>
		public static readonly DataColumnDescriptor LongDescription = 			new DataColumnDescriptor("long_description", SqlDbType.NVarChar,  1073741823, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.Required);
		/// <summary>
		/// A display column for engagement_template_KEY, flagged ReadOnly and BulkCopyIgnored. The
		/// double underscore separates the related table from its column, the same pattern used by
		/// the other *__description and *__id columns.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementTemplateEngagementTemplateId = new DataColumnDescriptor("engagement_template__engagement_template_id", SqlDbType.NVarChar,  11, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Unlike the nullable EngagementTemplateKey, PriorityKey disallows null and defaults to
		/// the fixed key 999.
		/// </summary>
		public static readonly DataColumnDescriptor PriorityKey = 				new DataColumnDescriptor("priority_KEY", SqlDbType.Int,  10, 0,  null,  999, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor PriorityDescription = 		new DataColumnDescriptor("priority__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor TrackingDescriptionDescription = new DataColumnDescriptor("tracking_description__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Required and not nullable, with default key 1000. AssignedStaffGroupingTypeKey has the
		/// same settings.
		/// </summary>
		public static readonly DataColumnDescriptor ResponsibleStaffGroupingTypeKey = new DataColumnDescriptor("responsible__staff_grouping_type_KEY", SqlDbType.Int,  10, 0,  null,  1000, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor ResponsibleStaffKey = 		new DataColumnDescriptor("responsible__staff_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor ResponsibleStaffStaffId = 	new DataColumnDescriptor("responsible__staff__staff_id", SqlDbType.NVarChar,  11, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor AssignedStaffGroupingTypeKey = new DataColumnDescriptor("assigned__staff_grouping_type_KEY", SqlDbType.Int,  10, 0,  null,  1000, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor AssignedStaffGroupingTypeDescription = new DataColumnDescriptor("assigned__staff_grouping_type__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Read-only and nullable, unlike the writable ResponsibleStaffKey. It takes part in no
		/// relation in AddRelations.
		/// </summary>
		public static readonly DataColumnDescriptor AssignedStaffKey = 			new DataColumnDescriptor("assigned__staff_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor AssignedStaffStaffId = 		new DataColumnDescriptor("assigned__staff__staff_id", SqlDbType.NVarChar,  11, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Flagged Required while also ReadOnly and BulkCopyIgnored, with the case-sensitive
		/// collation. assigned_staff_id_list has the same flags.
		/// </summary>
		public static readonly DataColumnDescriptor AssignedStaffList = 		new DataColumnDescriptor("assigned_staff_list", SqlDbType.NVarChar,  1073741823, 0,  "Latin1_General_CS_AS",  "", DataColumnDescriptorOptions.Required | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor AssignedStaffIdList = 		new DataColumnDescriptor("assigned_staff_id_list", SqlDbType.NVarChar,  1073741823, 0,  "Latin1_General_CS_AS",  "", DataColumnDescriptorOptions.Required | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor DepartmentKey = 			new DataColumnDescriptor("department_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor DepartmentDepartmentId = 	new DataColumnDescriptor("department__department_id", SqlDbType.NVarChar,  11, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor Target = 					new DataColumnDescriptor("target", SqlDbType.NVarChar,  1000, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor CompletionEvent = 			new DataColumnDescriptor("completion_event", SqlDbType.NVarChar,  50, 0,  "Latin1_General_CS_AS",  "", DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor BudgetedBasedOnTasks = 		new DataColumnDescriptor("budgeted_based_on_tasks", SqlDbType.Bit,  1, 0,  null,  true, DataColumnDescriptorOptions.Required);
		/// <summary>
		/// decimal(9,2) keeps two fractional digits, so the largest value is 9,999,999.99. The
		/// default is written as a double literal 0d. BudgetedAmount has the same shape.
		/// </summary>
		public static readonly DataColumnDescriptor BudgetedHours = 			new DataColumnDescriptor("budgeted_hours", SqlDbType.Decimal,  9, 2,  null,  0d, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor BudgetedAmount = 			new DataColumnDescriptor("budgeted_amount", SqlDbType.Decimal,  9, 2,  null,  0d, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor ScheduleItemSeriesKey = 	new DataColumnDescriptor("schedule_item_series_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor ProjectGenerationMethodKey = 		new DataColumnDescriptor("project_generation_method_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor ProjectGenerationMethodDescription = new DataColumnDescriptor("project_generation_method__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerationMonth = 			new DataColumnDescriptor("generation_month", SqlDbType.Int,  10, 0,  null,  2, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerationDay = 			new DataColumnDescriptor("generation_day", SqlDbType.Int,  10, 0,  null,  15, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// The default is iCalendar text whose lines end in CRLF. The X- line is an iCalendar
		/// extension property. In the RRULE, FREQ=YEARLY with BYMONTH=1 and BYMONTHDAY=-1 picks the
		/// last day of January each year, since a negative BYMONTHDAY counts back from the month's
		/// end.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceRule = 			new DataColumnDescriptor("recurrence_rule", SqlDbType.NVarChar,  1073741823, 0,  "Latin1_General_CI_AS",  "X-MINEREXCS-RECURRENCETYPE:Yearly\r\nRRULE:FREQ=YEARLY;BYMONTH=1;BYMONTHDAY=-1\r\n", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor DueDateBasedOnFiscalYearEnd = 		new DataColumnDescriptor("due_date_based_on_fiscal_year_end", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor DueDateMustOccurOnWeekdays = 		new DataColumnDescriptor("due_date_must_occur_on_weekdays", SqlDbType.Bit,  1, 0,  null,  true, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor TargetStartMonth = 			new DataColumnDescriptor("target_start_month", SqlDbType.Int,  10, 0,  null,  1, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor TargetStartDay = 			new DataColumnDescriptor("target_start_day", SqlDbType.Int,  10, 0,  null,  0, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor StartTargetDateMethodKey = 		new DataColumnDescriptor("start__target_date_method_KEY", SqlDbType.Int,  10, 0,  null,  999, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor StartTargetDateMethodDescription = new DataColumnDescriptor("start__target_date_method__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor TargetCompleteMonth = 		new DataColumnDescriptor("target_complete_month", SqlDbType.Int,  10, 0,  null,  0, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor TargetCompleteDay = 		new DataColumnDescriptor("target_complete_day", SqlDbType.Int,  10, 0,  null,  1, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor CompleteTargetDateMethodKey = 	new DataColumnDescriptor("complete__target_date_method_KEY", SqlDbType.Int,  10, 0,  null,  999, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor CompleteTargetDateMethodDescription = new DataColumnDescriptor("complete__target_date_method__description", SqlDbType.NVarChar,  250, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// SqlDbType.Timestamp is SQL Server rowversion, an 8-byte value the server sets and
		/// changes on every update of the row. That is why no length is given.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersion = 				new DataColumnDescriptor("row_version", SqlDbType.Timestamp,  0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Required, not nullable, with default key 998. It is the child column of
		/// RelationToDepartmentGroupingType.
		/// </summary>
		public static readonly DataColumnDescriptor DepartmentGroupingTypeKey = new DataColumnDescriptor("department_grouping_type_KEY", SqlDbType.Int, 10, 0, null, 998, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor DepartmentGroupingTypeDescription = new DataColumnDescriptor("department_grouping_type__description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor SolutionTypeName = new DataColumnDescriptor("solution_type_name", SqlDbType.NVarChar,  50, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Each generate_* flag from here through generate_links_from_project is a nullable,
		/// read-only bit that defaults to false.
		/// </summary>
		public static readonly DataColumnDescriptor GenerateDescriptionsFromProject = 		new DataColumnDescriptor("generate_descriptions_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateEngagementFromProject = 		new DataColumnDescriptor("generate_engagement_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateGroupingsFromProject = 			new DataColumnDescriptor("generate_groupings_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateAssignedFromProject = 			new DataColumnDescriptor("generate_assigned_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateNotesFromProject = 				new DataColumnDescriptor("generate_notes_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateTasksFromProject = 				new DataColumnDescriptor("generate_tasks_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateCustomValuesFromProjectTemplate = new DataColumnDescriptor("generate_custom_values_from_project_template", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateLinksFromProject = 					new DataColumnDescriptor("generate_links_from_project", SqlDbType.Bit,  1, 0,  null,  false, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Read-only, with default key 1000. It takes part in no relation.
		/// </summary>
		public static readonly DataColumnDescriptor BudgetGenerationKey = 						new DataColumnDescriptor("budget_generation_KEY", SqlDbType.Int,  10, 0,  null,  1000, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// decimal(6,4) leaves two integer digits, so values run up to 99.9999. The hours factor
		/// defaults to DBNull and allows null. The amount factor below defaults to 1 and does not
		/// allow null.
		/// </summary>
		public static readonly DataColumnDescriptor GenerateBudgetedHoursFactor = 				new DataColumnDescriptor("generate_budgeted_hours_factor", SqlDbType.Decimal,  6, 4,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor GenerateBudgetedAmountFactor = 				new DataColumnDescriptor("generate_budgeted_amount_factor", SqlDbType.Decimal,  6, 4,  null,  1d, DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Required, with default key 1. It is the child column of RelationToStaffAssignmentMethod.
		/// </summary>
		public static readonly DataColumnDescriptor StaffAssignmentMethodKey = 				new DataColumnDescriptor("staff_assignment_method_KEY", SqlDbType.Int,  10, 0,  null,  1, DataColumnDescriptorOptions.Required);
		/// <summary>
		/// Nullable with DBNull as default, so a template needs no staff qualifications filter. The
		/// column is still checked against FilterEntity.FilterKey through
		/// RelationToFilterByStaffQualificationsFilterKey.
		/// </summary>
		public static readonly DataColumnDescriptor StaffQualificationsFilterKey = 			new DataColumnDescriptor("staff_qualifications__filter_KEY", SqlDbType.Int,  10, 0,  null,  DBNull.Value, DataColumnDescriptorOptions.AllowNull | DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor BudgetedAmountIsCalculated = 				new DataColumnDescriptor("budgeted_amount_is_calculated", SqlDbType.Bit,  1, 0,  null,  true, DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor ExtensionEvent = 							new DataColumnDescriptor("extension_event", SqlDbType.NVarChar,  50, 0,  "Latin1_General_CS_AS",  "", DataColumnDescriptorOptions.Required);
		public static readonly DataColumnDescriptor AssignedStaffDescription = 				new DataColumnDescriptor("assigned__staff__description", SqlDbType.NVarChar,  1073741823, 0,  "Latin1_General_CI_AS",  "", DataColumnDescriptorOptions.BulkCopyIgnored | DataColumnDescriptorOptions.ReadOnly);
		/// <summary>
		/// Static initializers run in textual order, so this is created after every descriptor. The
		/// empty constructor reads no fields, so the position has no effect. It is set before
		/// Instance can be read.
		/// </summary>
		private static readonly ProjectTemplateEntity _instance = new ProjectTemplateEntity();
        #endregion Static Fields
	}
}
