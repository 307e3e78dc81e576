/*
 * Describes the Project table to the data service layer as a single shared entity. It holds column
 * descriptors with their types, defaults and flags, the foreign-key relation names and the DataSet
 * relations built from them, the view it reads from, the tables that depend on it, and the way its
 * history is gathered. Instance hands out the one object and, on its first access, compares each
 * checked relation-name constant with the name DataSetTools.BuildRelationName produces, throwing
 * if one differs. AddRelations links parent tables such as priority, department and staff to
 * Project inside a DataSet, using the same parent-key and child-column pairs those checks use.
 * GetHistory collects the standard project history, then moves on to schedule items, extensions,
 * tasks, schedule item series, link groups and custom values, each with a restriction built over
 * History_Of_Project.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema {
    /// <remarks>
    /// This class is not thread safe.
    /// </remarks>
    [CLSCompliant(false)]
    public class ProjectEntity : EntityBase {

        /// <summary>
        /// Table name used at the data service layer
        /// </summary>
        public const string _TableName = "Project";

        /// <summary>
        /// Common relation name between Project and Prioritys
        /// </summary>
        public const string RelationToPriority = "FK_" + _TableName + "__" + "Priority";

        /// <summary>
        /// Common relation name between Project and Departments
        /// </summary>
        public const string RelationToDepartment = "FK_" + _TableName + "__" + "Department";

        /// <summary>
        /// Common relation name between Project and Gofileroom_Workflows
        /// </summary>
        public const string RelationToGofileroomWorkflow = "FK_" + _TableName + "__" + "Gofileroom_Workflow";

        /// <summary>
        /// Common relation name between Project and Project_Templates
        /// </summary>
        public const string RelationToProjectTemplate = "FK_" + _TableName + "__" + "Project_Template";

        /// <summary>
        /// Common relation name between Project and Schedule_Items
        /// </summary>
        public const string RelationToScheduleItem = "FK_" + _TableName + "__" + "Schedule_Item";

        /// <summary>
        /// Common relation name between Project and Budget_Generations
        /// </summary>
        public const string RelationToBudgetGeneration = "FK_" + _TableName + "__" + "Budget_Generation";

        /// <summary>
        /// Common relation name between Project and Tracking_Descriptions
        /// </summary>
        public const string RelationToTrackingDescription = "FK_" + _TableName + "__" + "Tracking_Description";

        /// <summary>
        /// Common relation name between Project and Staffs
        /// </summary>
        public const string RelationToStaffByAssignedStaffKey = "FK_" + _TableName + "__" + "Staff" + "__" + "assigned" + "__" + "staff_KEY";

        /// <summary>
        /// Common relation name between Project and Engagements
        /// </summary>
        public const string RelationToEngagement = "FK_" + _TableName + "__" + "Engagement";

        /// <summary>
        /// Common relation name between Project and Staffs
        /// </summary>
        public const string RelationToStaffByResponsibleStaffKey = "FK_" + _TableName + "__" + "Staff" + "__" + "responsible" + "__" + "staff_KEY";

        /// <summary>
        /// Static, so the relation-name checks in Instance run once per application domain rather
        /// than once per caller; it starts false and is only ever set to true.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Identifies if the underlying table schema includes a value that identifies a specific row.
        /// </summary>
        /// <value>
        /// Value: false
        /// </value>
        public override bool HasIdentifier => false;

        /// <summary>
        /// The name of the column that is used to identifier a row.
        /// </summary>
        /// <value>
        /// Value: "project_number"
        /// </value>
        public override string IdentifierName => ProjectNumber;

        /// <summary>
        /// Gets the history for the specified ID and updates the adherence result set with details
        /// </summary>
        /// <param name="context"></param>
        /// <param name="restriction"></param>
        /// <param name="parent"></param>
        public override void GetHistory(HistoryContext context, Common.DataService.Expression restriction, History parent) {

            // Standard history for the restricted projects comes first; the callback turns each
            // history row into an identity through GetHistoryIdentity, so each project entry is
            // identified by way of its schedule item key.
            GetStandardHistory(context, restriction, row => GetHistoryIdentity(context, row));

            // Schedule items qualify when their schedule_item_KEY is among the History_Of_Project
            // rows that match restriction, narrowed to that one column; the result is an
            // expression handed to the child entity.
            Common.DataService.Expression refreshRestriction = Fields.ScheduleItemKey.In(new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(Fields.ScheduleItemKey));
            // Passes null as the parent History, as every child call below also does.
            ScheduleItemEntity.Instance.GetHistory(context, refreshRestriction, null);

            // refresh ProjectExtensions associated with this Projecting.
            refreshRestriction = restriction;
            // The project restriction is reused unchanged; RelatedTables lists ProjectExtension
            // with a project_KEY column, the same name as Project's own key.
            ProjectExtensionEntity.Instance.GetHistory(context, refreshRestriction, null);

            // refresh Tasks associated with this Projecting.
            refreshRestriction = restriction;
            // Same unchanged restriction for tasks, which RelatedTables also lists with a
            // project_KEY column.
            TaskEntity.Instance.GetHistory(context, refreshRestriction, null);

            // refresh ScheduleItemSeries associated with this Projecting.
            refreshRestriction = Fields.ScheduleItemSeriesKey.In(
                    new TableReference("History_Of_" + ScheduleItemEntity._TableName).Restrict(
                        Fields.ScheduleItemKey.In(
                            new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(Fields.ScheduleItemKey))
                            ).DropAllBut(Fields.ScheduleItemSeriesKey));
            // Two levels of subquery: take the matching schedule_item_KEY values from
            // History_Of_Project, use them to restrict the schedule item history table, keep only
            // schedule_item_series_KEY, and refresh the series whose key is in that set.
            ScheduleItemSeriesEntity.Instance.GetHistory(context, refreshRestriction, null);

            // refresh LinkGroups associated with this Projecting.
            refreshRestriction =
                Fields.TableInformationKey == TableInfo.ScheduleItem.TableInformationKey &
                Fields.RowKey.In(new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(Fields.ScheduleItemKey));
            // Link groups are matched by a table_information_KEY and row_KEY pair, so the
            // restriction uses the & operator overload to join a match on the schedule item
            // table's information key with a row_KEY taken from the projects' schedule item keys.
            LinkGroupEntity.Instance.GetHistory(context, refreshRestriction, null);

            // Custom values qualify when their custom_field_KEY is among the fields whose history
            // records the Project table information key, and when their row_KEY is one of the
            // schedule_item_KEY values of the matching projects; both conditions must hold.
            refreshRestriction =
                Fields.CustomFieldKey.In(
                    new TableReference("History_Of_Custom_Field")
                    .Restrict(Fields.TableInformationKey == TableInfo.Project.TableInformationKey)
                    .DropAllBut(Fields.CustomFieldKey))
                 & Fields.RowKey.In(new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(Fields.ScheduleItemKey));

            // refresh CustomValues associated with this Projecting.
            CustomValueEntity.Instance.GetHistory(context, refreshRestriction, null);
        }

        /// <summary>
        /// Builds the identity for one project history row by delegating to ScheduleItemEntity,
        /// passing this entity, the context, the row's schedule item key, null, and
        /// ScheduleItemType.Project.
        /// </summary>
        private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow) {

            // Field<int> throws InvalidCastException on a DBNull value, so every history row
            // reaching here needs a schedule_item_KEY, even though the descriptor allows nulls.
            int scheduleItemKey = historyRow.Field<int>(ScheduleItemKey);

            return ScheduleItemEntity.GetHistoryIdentity(this, context, scheduleItemKey, null, ScheduleItemType.Project);
        }

        /// <summary>
        /// Static instance of the ProjectEntity class
        /// </summary>
        public static ProjectEntity Instance {
            // Getter for the single instance; _instance comes from a static field initializer, and
            // the private constructor keeps other code from making more.
            get {

                // The checks run only while the flag is still false.
                if (!_performedSanityCheck) {

                    // The flag is set before any comparison, so if a check throws, only that first
                    // access fails; every later access skips the checks and returns the instance.
                    _performedSanityCheck = true;

                    //______________ Make sure constants for relationships names are defined correctly _________________

                    if (String.Compare(RelationToPriority, DataSetTools.BuildRelationName(_TableName, PriorityKey, PriorityEntity._TableName, PriorityEntity.PriorityKey), StringComparison.Ordinal) != 0) {
                        // Thrown when the constant, which resolves to FK_Project__Priority,
                        // differs from the name built from Project's priority_KEY column and the
                        // Priority key; the message is just the constant's name.
                        throw new InvalidOperationException("RelationToPriority");
                    }

                    // Each check uses an ordinal, case-sensitive comparison of a constant against
                    // the built name, so a name that differs only in letter case still throws.
                    if (String.Compare(RelationToDepartment, DataSetTools.BuildRelationName(_TableName, DepartmentKey, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey), StringComparison.Ordinal) != 0) {
                        // The constant here resolves to FK_Project__Department.
                        throw new InvalidOperationException("RelationToDepartment");
                    }

                    // The constant resolves to FK_Project__Gofileroom_Workflow, and the built name
                    // has to match that exact underscore and casing form.
                    if (String.Compare(RelationToGofileroomWorkflow, DataSetTools.BuildRelationName(_TableName, GofileroomWorkflowKey, GofileroomWorkflowEntity._TableName, GofileroomWorkflowEntity.GofileroomWorkflowKey), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToGofileroomWorkflow");
                    }

                    if (String.Compare(RelationToProjectTemplate, DataSetTools.BuildRelationName(_TableName, ProjectTemplateKey, ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateKey), StringComparison.Ordinal) != 0) {
                        // The constant resolves to FK_Project__Project_Template.
                        throw new InvalidOperationException("RelationToProjectTemplate");
                    }

                    // This check runs before the schedule item check, a different order from the
                    // constants' declarations; the order only decides which exception appears
                    // first when several names differ.
                    if (String.Compare(RelationToTrackingDescription, DataSetTools.BuildRelationName(_TableName, TrackingDescriptionKey, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToTrackingDescription");
                    }

                    if (String.Compare(RelationToScheduleItem, DataSetTools.BuildRelationName(_TableName, ScheduleItemKey, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey), StringComparison.Ordinal) != 0) {
                        // The constant resolves to FK_Project__Schedule_Item.
                        throw new InvalidOperationException("RelationToScheduleItem");
                    }

                    // Staff is the parent of two relations, so these constants add the child
                    // column to the name, giving FK_Project__Staff__assigned__staff_KEY here; the
                    // parent key is passed as the literal staff_KEY rather than as a StaffEntity
                    // field.
                    if (String.Compare(RelationToStaffByAssignedStaffKey, DataSetTools.BuildRelationName(_TableName, AssignedStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToStaffByAssignedStaffKey");
                    }

                    // Same form for the second staff relation, giving
                    // FK_Project__Staff__responsible__staff_KEY; the two names differ only in the
                    // assigned or responsible segment.
                    if (String.Compare(RelationToStaffByResponsibleStaffKey, DataSetTools.BuildRelationName(_TableName, ResponsibleStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToStaffByResponsibleStaffKey");
                    }

                    // The constant resolves to FK_Project__Engagement and is checked against
                    // Project's engagement_KEY and the Engagement key.
                    if (String.Compare(RelationToEngagement, DataSetTools.BuildRelationName(_TableName, EngagementKey, EngagementEntity._TableName, EngagementEntity.EngagementKey), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToEngagement");
                    }

                }

                // Returned whether or not the checks ran on this call.
                return _instance;
            }
        }

        /// <summary>
        /// Create an instance of the ProjectEntity class
        /// </summary>
        private ProjectEntity() {
        }

        /// <summary>
        /// Add this entity's relationships to the parent entity tables in the dataset
        /// </summary>
        public override void AddRelations(DataSet ds) {

            //_____________________  Add Non-Child Relationships _____________________

            DataSetTools.AddRelation(ds, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey, _TableName, DepartmentKey);
            // Each call names the parent table and key first and the Project child column last;
            // the argument order is the reverse of the BuildRelationName checks in Instance, which
            // list Project first.
            DataSetTools.AddRelation(ds, GofileroomWorkflowEntity._TableName, GofileroomWorkflowEntity.GofileroomWorkflowKey, _TableName, GofileroomWorkflowKey);
            // The engagement relation runs from the Engagement key to Project's engagement_KEY,
            // the same pair behind RelationToEngagement.
            DataSetTools.AddRelation(ds, EngagementEntity._TableName, EngagementEntity.EngagementKey, _TableName, EngagementKey);
            DataSetTools.AddRelation(ds, PriorityEntity._TableName, PriorityEntity.PriorityKey, _TableName, PriorityKey);
            DataSetTools.AddRelation(ds, ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateKey, _TableName, ProjectTemplateKey);
            // The schedule item relation joins on schedule_item_KEY, the column GetHistory uses
            // for most of its restrictions.
            DataSetTools.AddRelation(ds, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
            // Staff is parent to two relations, on assigned__staff_KEY here and on
            // responsible__staff_KEY next, both keyed by the literal staff_KEY column.
            DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, AssignedStaffKey);
            DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, ResponsibleStaffKey);
            // The tracking description relation joins on tracking_description_KEY, whose
            // descriptor defaults to 1000 rather than DBNull.
            DataSetTools.AddRelation(ds, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey, _TableName, TrackingDescriptionKey);
        }

        /// <summary>
        /// Returns the _TableName constant, which also starts every relation name and every
        /// History_Of_ table reference here.
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// Points at project_KEY, whose descriptor is nullable with a DBNull default, so a new row
        /// starts with DBNull rather than a number.
        /// </summary>
        public override string PrimaryKeyName => ProjectKey;

        /// <summary>
        /// Reads use Project_View while TableName stays Project; many descriptors below, such as
        /// priority__description, carry the ReadOnly flag.
        /// </summary>
        public override string ReadSource => "Project_View";

        /// <summary>
        /// A new collection is built on every access because this is an expression-bodied getter;
        /// both entries join the child table's project_KEY to Project's project_KEY.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(
            new RelatedTableEntry(ProjectExtensionEntity._TableName, "project_KEY", _TableName, ProjectKey),
            new RelatedTableEntry(TaskEntity._TableName, "project_KEY", _TableName, ProjectKey)
        );

        /// <summary>
        /// Cached collection of <see cref="DataColumnDescriptor">DataColumnDescriptors</see>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Holds the descriptors the entity exposes as columns, with ProjectKey first.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            get {
                // Built on first access and then shared by every caller through the static field;
                // the descriptor fields are already set by then, because static field initializers
                // run before this member can be reached.
                if (_columnDescriptors == null) {
                    // The NotPersisted lookup descriptors at the end of the class are not among
                    // those listed here.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        ProjectKey,
                        UpdateStaffKey,
                        ProjectNumber,
                        Description,
                        LongDescription,
                        EngagementKey,
                        EngagementTemplateEngagementTemplateId,
                        EngagementClientGalsaVelscription,
                        EngagementClientClientId,
                        PriorityKey,
                        PriorityDescription,
                        PrioritySort,
                        TrackingDescriptionKey,
                        TrackingDescriptionDescription,
                        ResponsibleStaffKey,
                        ResponsibleStaffDescription,
                        ResponsibleStaffStaffId,
                        AssignedStaffKey,
                        AssignedStaffDescription,
                        AssignedStaffStaffId,
                        DepartmentKey,
                        Target,
                        CompletionEvent,
                        ExtensionEvent,
                        BudgetedBasedOnTasks,
                        BudgetedHours,
                        BudgetedHoursVariance,
                        IsOverBudgetedHours,
                        BudgetedAmount,
                        BudgetedAmountVariance,
                        IsOverBudgetedAmount,
                        PercentComplete,
                        RemainingHours,
                        HasTasks,
                        HasTimeWithoutTask,
                        HasRemainingHoursEntries,
                        ReceivedDate,
                        TargetStartDate,
                        TargetCompleteDate,
                        ActualStartDate,
                        ActualCompleteDate,
                        Comments,
                        RowVersion,
                        ProjectTemplateKey,
                        ProjectTemplateProjectTemplateId,
                        OriginalDueDate,
                        CurrentDueDate,
                        ExtensionNumber,
                        IsExtended,
                        EngagementClientKey,
                        Recurring,
                        PostedActualHours,
                        PostedActualAmount,
                        LiveActualHours,
                        LiveActualAmount,
                        SolutionTypeName,
                        CompletionEventRecordedDateUtc,
                        GenerateDescriptionsFromProject,
                        GenerateEngagementFromProject,
                        GenerateGroupingsFromProject,
                        GenerateAssignedFromProject,
                        GenerateNotesFromProject,
                        GenerateTasksFromProject,
                        GenerateCustomValuesFromProject,
                        GenerateLinksFromProject,
                        BudgetGenerationKey,
                        GenerateBudgetedHoursFactor,
                        GenerateBudgetedAmountFactor,
                        ScheduleItemKey,
                        AssignedStaffList,
                        BudgetedAmountIsCalculated,
                        PercentCompleteIsOverridden,
                        GofileroomWorkflowKey);

                }

                return _columnDescriptors;
            }
        }

        public override bool PersistChanges => true;

        /// <summary>
        /// Unique identifier for the newly inserted project.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectKey = new DataColumnDescriptor("project_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// The numeric arguments follow the precision and scale SQL Server reports for each type:
        /// 10 and 0 for int, 16 for smalldatetime, 23 and 3 for datetime, and the declared
        /// precision and scale for decimal.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectTemplateKey = new DataColumnDescriptor("project_template_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// Links the project to its schedule item row; GetHistory and GetHistoryIdentity both read
        /// this column.
        /// </summary>
        public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// Initialized in textual order after ProjectKey, ProjectTemplateKey and ScheduleItemKey
        /// but before the descriptors below; the constructor is empty, so it reads none of them.
        /// </summary>
        private static readonly ProjectEntity _instance = new ProjectEntity();

        /// <summary>
        /// Was update performed on behalf of a staff member?
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// Defaults to -1 rather than DBNull; IdentifierName returns this descriptor.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectNumber = new DataColumnDescriptor("project_number", SqlDbType.Int, 10, 0, null, -1, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// ReadOnly and not nullable, with an empty-string default; its collation is
        /// case-insensitive (CI), unlike the case-sensitive (CS) columns such as completion_event.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Same length argument as comments and assigned_staff_list; unlike description it has no
        /// ReadOnly flag.
        /// </summary>
        public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor("long_description", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// Flags combine with |, so this key is both nullable and ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementKey = new DataColumnDescriptor("engagement_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor EngagementTemplateEngagementTemplateId = new DataColumnDescriptor("engagement_template__engagement_template_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor EngagementClientGalsaVelscription = new DataColumnDescriptor("engagement__client__galsavelscription", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor EngagementClientClientId = new DataColumnDescriptor("engagement__client__client_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Defaults to 999 instead of DBNull, even though the column is nullable.
        /// </summary>
        public static readonly DataColumnDescriptor PriorityKey = new DataColumnDescriptor("priority_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor PriorityDescription = new DataColumnDescriptor("priority__description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Defaults to 10000, another non-null default on a nullable column.
        /// </summary>
        public static readonly DataColumnDescriptor PrioritySort = new DataColumnDescriptor("priority__sort", SqlDbType.Int, 10, 0, null, 10000, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Defaults to 1000; budget_generation_KEY below uses the same default.
        /// </summary>
        public static readonly DataColumnDescriptor TrackingDescriptionKey = new DataColumnDescriptor("tracking_description_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor TrackingDescriptionDescription = new DataColumnDescriptor("tracking_description__description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor ResponsibleStaffKey = new DataColumnDescriptor("responsible__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor ResponsibleStaffDescription = new DataColumnDescriptor("responsible__staff__description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor ResponsibleStaffStaffId = new DataColumnDescriptor("responsible__staff__staff_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Unlike ResponsibleStaffKey, this key is ReadOnly, though both feed relations in
        /// AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor AssignedStaffKey = new DataColumnDescriptor("assigned__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor AssignedStaffDescription = new DataColumnDescriptor("assigned__staff__description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor AssignedStaffStaffId = new DataColumnDescriptor("assigned__staff__staff_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor DepartmentKey = new DataColumnDescriptor("department_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", SqlDbType.NVarChar, 1000, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// Case-sensitive collation, as with extension_event and solution_type_name.
        /// </summary>
        public static readonly DataColumnDescriptor CompletionEvent = new DataColumnDescriptor("completion_event", SqlDbType.NVarChar, 50, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor ExtensionEvent = new DataColumnDescriptor("extension_event", SqlDbType.NVarChar, 50, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// Defaults to true, as recurring and budgeted_amount_is_calculated do.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedBasedOnTasks = new DataColumnDescriptor("budgeted_based_on_tasks", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.None);

        /// <summary>
        /// With precision 9 and scale 2, values range up to 9999999.99.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedHours = new DataColumnDescriptor("budgeted_hours", SqlDbType.Decimal, 9, 2, null, 0.0, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Precision 19 against budgeted_hours' 9 gives the variance ten more integer digits.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedHoursVariance = new DataColumnDescriptor("budgeted_hours_variance", SqlDbType.Decimal, 19, 2, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor IsOverBudgetedHours = new DataColumnDescriptor("is_over_budgeted_hours", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Unlike budgeted_hours, this amount has no ReadOnly flag.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedAmount = new DataColumnDescriptor("budgeted_amount", SqlDbType.Decimal, 9, 2, null, 0.0, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor BudgetedAmountVariance = new DataColumnDescriptor("budgeted_amount_variance", SqlDbType.Decimal, 19, 2, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor IsOverBudgetedAmount = new DataColumnDescriptor("is_over_budgeted_amount", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Precision 3 and scale 2 cap the value at 9.99, so a fraction such as 0.75 fits while
        /// 75.00 would not.
        /// </summary>
        public static readonly DataColumnDescriptor PercentComplete = new DataColumnDescriptor("percent_complete", SqlDbType.Decimal, 3, 2, null, 0.0, DataColumnDescriptorOptions.None);

        /// <summary>
        /// 38 is the largest precision SQL Server allows for decimal; the four actual-hours and
        /// amount columns below use it too.
        /// </summary>
        public static readonly DataColumnDescriptor RemainingHours = new DataColumnDescriptor("remaining_hours", SqlDbType.Decimal, 38, 2, null, 0.0, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor HasTasks = new DataColumnDescriptor("has_tasks", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor HasTimeWithoutTask = new DataColumnDescriptor("has_time_without_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor HasRemainingHoursEntries = new DataColumnDescriptor("has_remaining_hours_entries", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Smalldatetime, reported with precision 16; nullable with a DBNull default, like the
        /// other dates here.
        /// </summary>
        public static readonly DataColumnDescriptor ReceivedDate = new DataColumnDescriptor("received_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor TargetStartDate = new DataColumnDescriptor("target_start_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor TargetCompleteDate = new DataColumnDescriptor("target_complete_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor ActualStartDate = new DataColumnDescriptor("actual_start_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor ActualCompleteDate = new DataColumnDescriptor("actual_complete_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor Comments = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Timestamp with size 0 and a DBNull default.
        /// </summary>
        public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor ProjectTemplateProjectTemplateId = new DataColumnDescriptor("project_template__project_template_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor OriginalDueDate = new DataColumnDescriptor("original_due_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor CurrentDueDate = new DataColumnDescriptor("current_due_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Defaults to 0, though the column is nullable.
        /// </summary>
        public static readonly DataColumnDescriptor ExtensionNumber = new DataColumnDescriptor("extension_number", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IsNullable);

        public static readonly DataColumnDescriptor IsExtended = new DataColumnDescriptor("is_extended", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor EngagementClientKey = new DataColumnDescriptor("engagement__client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor Recurring = new DataColumnDescriptor("recurring", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor PostedActualHours = new DataColumnDescriptor("posted_actual_hours", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor PostedActualAmount = new DataColumnDescriptor("posted_actual_amount", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor LiveActualHours = new DataColumnDescriptor("live_actual_hours", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor LiveActualAmount = new DataColumnDescriptor("live_actual_amount", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor SolutionTypeName = new DataColumnDescriptor("solution_type_name", SqlDbType.NVarChar, 50, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// The only plain datetime here; 23 and 3 match datetime's reported precision and
        /// millisecond scale.
        /// </summary>
        public static readonly DataColumnDescriptor CompletionEventRecordedDateUtc = new DataColumnDescriptor("completion_event_recorded_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);

        /// <summary>
        /// This overload has no collation argument, so the false default comes directly after the
        /// scale; the next four descriptors are built the same way.
        /// </summary>
        public static readonly DataColumnDescriptor GenerateDescriptionsFromProject = new DataColumnDescriptor("generate_descriptions_from_project", SqlDbType.Bit, 1, 0, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateEngagementFromProject = new DataColumnDescriptor("generate_engagement_from_project", SqlDbType.Bit, 1, 0, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateGroupingsFromProject = new DataColumnDescriptor("generate_groupings_from_project", SqlDbType.Bit, 1, 0, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateAssignedFromProject = new DataColumnDescriptor("generate_assigned_from_project", SqlDbType.Bit, 1, 0, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateNotesFromProject = new DataColumnDescriptor("generate_notes_from_project", SqlDbType.Bit, 1, 0, false, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Same column shape as the five above, but built with the null collation argument present.
        /// </summary>
        public static readonly DataColumnDescriptor GenerateTasksFromProject = new DataColumnDescriptor("generate_tasks_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateCustomValuesFromProject = new DataColumnDescriptor("generate_custom_values_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor GenerateLinksFromProject = new DataColumnDescriptor("generate_links_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Defaults to 1000, and unlike most keys here it is not nullable.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetGenerationKey = new DataColumnDescriptor("budget_generation_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Precision 6 and scale 4 allow factors up to 99.9999; the default is 1.0.
        /// </summary>
        public static readonly DataColumnDescriptor GenerateBudgetedHoursFactor = new DataColumnDescriptor("generate_budgeted_hours_factor", SqlDbType.Decimal, 6, 4, null, 1.0, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Built with the shorter overload that has no collation argument.
        /// </summary>
        public static readonly DataColumnDescriptor GenerateBudgetedAmountFactor = new DataColumnDescriptor("generate_budgeted_amount_factor", SqlDbType.Decimal, 6, 4, 1.0, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Nullable and ReadOnly, with an empty-string default.
        /// </summary>
        public static readonly DataColumnDescriptor AssignedStaffList = new DataColumnDescriptor("assigned_staff_list", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsNullable | DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor BudgetedAmountIsCalculated = new DataColumnDescriptor("budgeted_amount_is_calculated", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Defaults to false and has no ReadOnly flag, so it stays writable like percent_complete.
        /// </summary>
        public static readonly DataColumnDescriptor PercentCompleteIsOverridden = new DataColumnDescriptor("percent_complete_is_overridden", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Nullable with no ReadOnly flag; AddRelations has no relation for this column, though
        /// RelationToGofileroomWorkflow names one.
        /// </summary>
        public static readonly DataColumnDescriptor GofileroomWorkflowKey = new DataColumnDescriptor("gofileroom_workflow_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsNullable);
        /// <summary>Lookup columns that setup screens add beside the stored ones (joined, not persisted).</summary>
        public static readonly DataColumnDescriptor PrincipalClientClientKey = new DataColumnDescriptor("principal_client__client_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.NotPersisted);
        /// <summary>
        /// NotPersisted, like PrincipalClientClientKey above.
        /// </summary>
        public static readonly DataColumnDescriptor PrincipalClientClientId = new DataColumnDescriptor("principal_client__client_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.NotPersisted);
        /// <summary>
        /// Also NotPersisted; DepartmentKey is the stored column it sits beside.
        /// </summary>
        public static readonly DataColumnDescriptor DepartmentDepartmentId = new DataColumnDescriptor("department__department_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.NotPersisted);

    }
}
