/*
 * Describes the Task_Template table to the shared data layer as a single EntityBase object. It
 * holds the column names and their DataColumnDescriptor metadata, the foreign-key relations to add
 * to a DataSet, the one child table that points back here, and the primary key. Callers reach the
 * object through Instance; the constructor is private, so no second copy can exist. AddRelations
 * makes this table the child in seven relations to six parent tables, while RelatedTables names
 * the table that is a child of this one. ColumnDescriptors is built on its first read and cached
 * in a static field, so every later caller gets the same collection.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.Common.DataService;
using Debug=System.Diagnostics.Debug;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Marked non-CLS-compliant. Every public member is either static or an override of EntityBase,
    /// and the static instance field creates the one object.
    /// </summary>
    [CLSCompliant(false)]
    public class
        TaskTemplateEntity : EntityBase
    {
        /// <summary>
        ///   Defines the SQL table name that is used to populate the underlying typed DataSet.
        /// </summary>
        /// <remarks>
        ///   You should never be referencing the underlying table name to make filters or sorts!
        /// </remarks>
        public const String _TableName = "Task_Template";

        /// <summary>
        /// This field is initialized before the descriptor fields below, because static
        /// initializers run in textual order. The private constructor must therefore not read any
        /// of those fields, which are still null at that moment.
        /// </summary>
        private static readonly TaskTemplateEntity instance = new TaskTemplateEntity();

        /// <summary>
        /// The key column is an int with precision 10 and scale 0, the figures SQL Server reports
        /// for int, and has no default. It is built through the overload that takes a
        /// DataColumnDescriptorOptions value instead of two trailing flags. Its name constant is
        /// declared further down, which works because a const is fixed at compile time.
        /// </summary>
        public static readonly DataColumnDescriptor TaskTemplateKeyColumnDescriptor =
            new DataColumnDescriptor(TaskTemplateKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     DBNull.Value,
                                     DataColumnDescriptorOptions.PersistValueToDB);

        /// <summary>
        /// The concatenation happens at compile time, so the value is exactly "task_template_KEY".
        /// PrimaryKeyName returns it, and the Task_Template_Assignment entry in RelatedTables pairs
        /// with it.
        /// </summary>
        public const String TaskTemplateKey = "task_template" + "_KEY";


        /// <summary>
        /// Defaults to 0 rather than DBNull.Value, with both trailing flags true.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor =
            new DataColumnDescriptor(UpdateStaffKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     0,
                                     true,
                                     true);

        /// <summary>
        /// Yields "update__staff_KEY" with a double underscore, the same name the tax entities give
        /// their own update-staff descriptors.
        /// </summary>
        public const String UpdateStaffKey = "update__" + "staff_KEY";


        /// <summary>
        /// Precision 23 and scale 3 are the figures SQL Server reports for datetime, whose fraction
        /// of a second is kept to three digits.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor =
            new DataColumnDescriptor(UpdateDateUtc,
                                     SqlDbType.DateTime,
                                     23,
                                     3,
                                     DBNull.Value,
                                     true,
                                     true);

        public const String UpdateDateUtc = "update_date_utc";


        /// <summary>
        /// Unlike the other key columns with flags, the sixth argument here is false. This column
        /// is the child side of the Project_Template relation in AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectTemplateKeyColumnDescriptor =
            new DataColumnDescriptor(ProjectTemplateKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     DBNull.Value,
                                     false,
                                     true);

        public const String ProjectTemplateKey = "project_template" + "_KEY";


        public static readonly DataColumnDescriptor CompletionOrderColumnDescriptor =
            new DataColumnDescriptor(CompletionOrder,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     1, // Default value if none specified.
                                     true, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String CompletionOrder = "completion_order";


        /// <summary>
        /// Has no default, and is the child column of the Activity relation added in AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityKeyColumnDescriptor =
            new DataColumnDescriptor(ActivityKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     DBNull.Value,
                                     true,
                                     true);

        public const String ActivityKey = "activity" + "_KEY";


        /// <summary>
        /// The only descriptor in this class that combines two option values with a bitwise OR, so
        /// DataColumnDescriptorOptions is used as a set of flags. It is the child column of the
        /// Staff relation.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKeyColumnDescriptor =
            new DataColumnDescriptor(StaffKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     DBNull.Value,
                                     DataColumnDescriptorOptions.PersistValueToDB |
                                     DataColumnDescriptorOptions.PrimaryGetValueKey);

        public const String StaffKey = "staff" + "_KEY";


        /// <summary>
        /// New rows get 1000 when no value is supplied. This column links to Tracking_Description
        /// in AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor TrackingDescriptionKeyColumnDescriptor =
            new DataColumnDescriptor(TrackingDescriptionKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     1000, // Default value if none specified.
                                     true, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String TrackingDescriptionKey = "tracking_description" + "_KEY";


        /// <summary>
        /// Precision 9 with scale 2 allows at most seven digits before the point and two after, so
        /// the largest value is 9999999.99.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedHoursColumnDescriptor =
            new DataColumnDescriptor(BudgetedHours,
                                     SqlDbType.Decimal,
                                     9,
                                     2,
                                     0.0, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String BudgetedHours = "budgeted_hours";


        /// <summary>
        /// Has the same decimal(9,2) shape as BudgetedHours, so 12345678.5 would need eight integer
        /// digits and does not fit.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedAmountColumnDescriptor =
            new DataColumnDescriptor(BudgetedAmount,
                                     SqlDbType.Decimal,
                                     9,
                                     2,
                                     0.0, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String BudgetedAmount = "budgeted_amount";


        /// <summary>
        /// Built through the other seven-argument overload: the fifth slot is null, and the tax
        /// entities fill that slot with a collation name for text columns. Options are None instead
        /// of two trailing flags.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedAmountIsCalculatedColumnDescriptor =
            new DataColumnDescriptor(BudgetedAmountIsCalculated,
                                     SqlDbType.Bit,
                                     1,
                                     0,
                                     null,
                                     true, // Default value if none specified.
                                     DataColumnDescriptorOptions.None);

        public const String BudgetedAmountIsCalculated = "budgeted_amount_is_calculated";


        /// <summary>
        /// The start and complete target pairs use opposite defaults: start month 1 with start day
        /// 0, and complete month 0 with complete day 1.
        /// </summary>
        public static readonly DataColumnDescriptor TargetStartMonthColumnDescriptor =
            new DataColumnDescriptor(TargetStartMonth,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     1, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String TargetStartMonth = "target_start_month";


        public static readonly DataColumnDescriptor TargetStartDayColumnDescriptor =
            new DataColumnDescriptor(TargetStartDay,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     0, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String TargetStartDay = "target_start_day";


        /// <summary>
        /// Defaults to 999. This column and CompleteTargetDateMethodKey both point at
        /// Target_Date_Method, which is why AddRelations adds two relations to that table.
        /// </summary>
        public static readonly DataColumnDescriptor StartTargetDateMethodKeyColumnDescriptor =
            new DataColumnDescriptor(StartTargetDateMethodKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     999, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String StartTargetDateMethodKey = "start__target_date_" + "method_KEY";


        public static readonly DataColumnDescriptor TargetCompleteMonthColumnDescriptor =
            new DataColumnDescriptor(TargetCompleteMonth,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     0, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String TargetCompleteMonth = "target_complete_month";


        public static readonly DataColumnDescriptor TargetCompleteDayColumnDescriptor =
            new DataColumnDescriptor(TargetCompleteDay,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     1, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String TargetCompleteDay = "target_complete_day";


        public static readonly DataColumnDescriptor CompleteTargetDateMethodKeyColumnDescriptor =
            new DataColumnDescriptor(CompleteTargetDateMethodKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     999, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String CompleteTargetDateMethodKey = "complete__target_date_" + "method_KEY";


        /// <summary>
        /// A text column of up to 1000 characters, defaulting to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor TargetColumnDescriptor =
            new DataColumnDescriptor(Target,
                                     SqlDbType.NVarChar,
                                     1000,
                                     0,
                                     "", // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String Target = "target";


        public static readonly DataColumnDescriptor CompletionEventColumnDescriptor =
            new DataColumnDescriptor(CompletionEvent,
                                     SqlDbType.NVarChar,
                                     50,
                                     0,
                                     "", // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String CompletionEvent = "completion_event";


        /// <summary>
        /// 1073741823 is the character limit SQL Server reports for nvarchar(max). Like the key,
        /// this descriptor uses the options overload, here with None.
        /// </summary>
        public static readonly DataColumnDescriptor CommentsColumnDescriptor =
            new DataColumnDescriptor(Comments,
                                     SqlDbType.NVarChar,
                                     1073741823,
                                     0,
                                     "", // Default value if none specified.
                                     DataColumnDescriptorOptions.None);

        public const String Comments = "comments";


        public static readonly DataColumnDescriptor SolutionTypeNameColumnDescriptor =
            new DataColumnDescriptor(SolutionTypeName,
                                     SqlDbType.NVarChar,
                                     50,
                                     0,
                                     "", // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String SolutionTypeName = "solution_type" + "_name";


        /// <summary>
        /// Defaults to 1000 when no value is given on insert.
        /// </summary>
        public static readonly DataColumnDescriptor StaffGroupingTypeKeyColumnDescriptor =
            new DataColumnDescriptor(StaffGroupingTypeKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     1000, // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String StaffGroupingTypeKey = "staff_grouping_type_KEY";


        /// <summary>
        /// Together with StaffDescription, the only descriptors here whose seventh argument is
        /// false while the sixth is true.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityDescriptionColumnDescriptor =
            new DataColumnDescriptor(ActivityDescription,
                                     SqlDbType.NVarChar,
                                     30,
                                     0,
                                     "", // Default value if none specified.
                                     true, // this column may be inserted into (thus has a default value clause).
                                     false);

        public const String ActivityDescription = "activity" + "__description";


        /// <summary>
        /// Uses the same nvarchar(max) length as Comments.
        /// </summary>
        public static readonly DataColumnDescriptor StaffDescriptionColumnDescriptor =
            new DataColumnDescriptor(StaffDescription,
                                     SqlDbType.NVarChar,
                                     1073741823,
                                     0,
                                     "", // Default value if none specified.
                                     true, // this column may be inserted into (thus has a default value clause).
                                     false);

        public const String StaffDescription = "staff" + "__description";


        public static readonly DataColumnDescriptor DescriptionColumnDescriptor =
            new DataColumnDescriptor(Description,
                                     SqlDbType.NVarChar,
                                     250,
                                     0,
                                     "", // Default value if none specified.
                                     false, // this column may be inserted into (thus has a default value clause).
                                     true);

        public const String Description = "description";


        /// <summary>
        /// Uses the same null-collation overload as BudgetedAmountIsCalculated, here with a default
        /// of 1.
        /// </summary>
        public static readonly DataColumnDescriptor StaffAssignmentMethodKeyColumnDescriptor =
            new DataColumnDescriptor(StaffAssignmentMethodKey,
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     null,
                                     1, // Default value if none specified.
                                     DataColumnDescriptorOptions.None);

        public const String StaffAssignmentMethodKey = "staff_assignment_" + "method_KEY";

        /// <summary>
        /// Each relation name begins with "FK_Task_Template__" followed by the parent table name.
        /// </summary>
        public const String RelationToActivity = "FK_Task_Template__Activity";


        public const String RelationToFilter = "FK_Task_Template__Filter";


        public const String RelationToProjectTemplate = "FK_Task_Template__Project_Template";


        public const String RelationToStaff = "FK_Task_Template__Staff";


        /// <summary>
        /// The two Target_Date_Method relations share a parent table, so these names also carry the
        /// child column. This one concatenates to
        /// "FK_Task_Template__Target_Date_Method__complete__target_date_method_KEY".
        /// </summary>
        public const String RelationToTargetDateMethodByCompleteTargetDateMethodKey =
            "FK_Task_Template__Target_Date_Method" +
            "__complete__target_date_method_KEY";


        public const String RelationToTargetDateMethodByStartTargetDateMethodKey =
            "FK_Task_Template__Target_Date_Method__" +
            "start__target_date_method_KEY";


        public const String RelationToTrackingDescription = "FK_Task_Template__Tracking_Description";


        /// <summary>
        /// Declared directly as a descriptor with a literal column name and no separate name
        /// constant. AddRelations passes this descriptor where the other calls pass a string
        /// constant.
        /// </summary>
        public static readonly DataColumnDescriptor StaffQualificationsFilterKey =
            new DataColumnDescriptor("staff_qualifications__filter_KEY",
                                     SqlDbType.Int,
                                     10,
                                     0,
                                     DBNull.Value,
                                     true,
                                     true);

        /// <summary>
        /// Stays null until the first read of ColumnDescriptors fills it.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;


        /// <summary>
        /// Returns the object built during static initialization. Unlike the two tax entities that
        /// declare checked relation constants, no relation-name check runs here.
        /// </summary>
        public static TaskTemplateEntity Instance
        {
            get
            {                
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private TaskTemplateEntity()
        {
        }
        /// <summary>
        /// Each call names the parent table and parent key column first, then this table and its
        /// child column. The Staff call passes this class's own StaffKey as the parent column, so
        /// it relies on the Staff table's key also being named "staff_KEY". Target_Date_Method is
        /// added twice, with the same parent key and different child columns.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                                     "Activity",
                                     ActivityEntity.ActivityKey,
                                     _TableName,
                                     ActivityKey);

            DataSetTools.AddRelation(ds,
                                     "Project_Template",
                                     ProjectTemplateEntity.ProjectTemplateKey,
                                     _TableName,
                                     ProjectTemplateKey);

            DataSetTools.AddRelation(ds,
                                     "Staff",
                                     StaffKey,
                                     _TableName,
                                     StaffKey);

            DataSetTools.AddRelation(ds,
                                     "Target_Date_Method",
                                     TargetDateMethodEntity.TargetDateMethodKey,
                                     _TableName,
                                     CompleteTargetDateMethodKey);

            DataSetTools.AddRelation(ds,
                                     "Target_Date_Method",
                                     TargetDateMethodEntity.TargetDateMethodKey,
                                     _TableName,
                                     StartTargetDateMethodKey);

            DataSetTools.AddRelation(ds,
                                     "Tracking_Description",
                                     TrackingDescriptionEntity.TrackingDescriptionKey,
                                     _TableName,
                                     TrackingDescriptionKey);

            // The parent column is the literal "filter_KEY" and the child column is the
            // StaffQualificationsFilterKey descriptor. The Filter table's key name is therefore
            // fixed here rather than taken from an entity class.
            DataSetTools.AddRelation(ds,
                                     "Filter",
                                     "filter_KEY",
                                     _TableName,
                                     StaffQualificationsFilterKey);
        }

        /// <summary>
        /// Lists the tables that hold a foreign key to this one. Unlike ColumnDescriptors, the
        /// collection and its array are rebuilt on every read.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Task_Template_Assignment's TaskTemplateKey column is paired with this table's
                // TaskTemplateKey column.
                return
                    new RelatedTableEntryCollection(
                        new[]
                            {
                                new RelatedTableEntry("Task_Template_Assignment",
                                                      TaskTemplateAssignmentEntity.TaskTemplateKey,
                                                      _TableName,
                                                      TaskTemplateKey)
                            });
            }
        }

        public override String TableName
        {
            get
            {
                return _TableName;
            }
        }

        /// <summary>
        /// Returns the string constant rather than a descriptor, so no conversion is needed.
        /// </summary>
        public override String PrimaryKeyName
        {
            get
            {
                return TaskTemplateEntity.TaskTemplateKey;
            }
        }

        /// <summary>
        /// The first read builds the collection from 27 descriptors in the order listed, and later
        /// reads return that cached instance.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The order differs from declaration order: DescriptionColumnDescriptor comes
                    // before StaffDescriptionColumnDescriptor, and StaffQualificationsFilterKey is
                    // last. Each descriptor declared in this class appears exactly once.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                            new[] {TaskTemplateKeyColumnDescriptor,
                            UpdateStaffKeyColumnDescriptor,
                            UpdateDateUtcColumnDescriptor,
                            ProjectTemplateKeyColumnDescriptor,
                            CompletionOrderColumnDescriptor,
                            ActivityKeyColumnDescriptor,
                            StaffKeyColumnDescriptor,
                            TrackingDescriptionKeyColumnDescriptor,
                            BudgetedHoursColumnDescriptor,
                            BudgetedAmountColumnDescriptor,
                            BudgetedAmountIsCalculatedColumnDescriptor,
                            TargetStartMonthColumnDescriptor,
                            TargetStartDayColumnDescriptor,
                            StartTargetDateMethodKeyColumnDescriptor,
                            TargetCompleteMonthColumnDescriptor,
                            TargetCompleteDayColumnDescriptor,
                            CompleteTargetDateMethodKeyColumnDescriptor,
                            TargetColumnDescriptor,
                            CompletionEventColumnDescriptor,
                            CommentsColumnDescriptor,
                            SolutionTypeNameColumnDescriptor,
                            StaffGroupingTypeKeyColumnDescriptor,
                            ActivityDescriptionColumnDescriptor,
                            DescriptionColumnDescriptor,
                            StaffDescriptionColumnDescriptor,
                            StaffAssignmentMethodKeyColumnDescriptor,
                            StaffQualificationsFilterKey});
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// A constant true, as in the three tax entities.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns false rather than null, which the bool? type also allows. None of the tax
        /// entities overrides this member.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
