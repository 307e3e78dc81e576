/*
 * Maps the Task table with one lazily created static descriptor per column, gathered into a cached
 * ColumnDescriptors collection, plus Task-specific row rules. DataValidation runs the base checks,
 * the ordering check on the actual start and complete dates, and the shared tracking-description
 * check from ProjectTemplate. CanDelete refuses a key that InUse reports against Sheet_Entry. The
 * static CloseTasks works without an instance: it walks one project's Task rows in a supplied
 * DataSet and wraps each in a TaskModel. On rows still open, it either stamps an actual complete
 * date or overwrites the tracking key.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System;
    using System.Data;
    using System.Linq;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Resources;
    using TelveTro.PracticeSchema.TableModules.Models;
    using JetBrains.Annotations;

    public class Task : TableModuleBase
    {
        /// <summary>
        /// Every descriptor field is static and stays null until the first read of its property,
        /// after which one set of descriptor objects serves all Task instances.
        /// </summary>
        private static KeyColumnDescriptor _projectKeyColumnDescriptor;
        private static IntegerColumnDescriptor _completionOrderColumnDescriptor;
        private static KeyColumnDescriptor _activityKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffKeyColumnDescriptor;
        private static KeyColumnDescriptor _trackingDescriptionKeyColumnDescriptor;
        private static DecimalColumnDescriptor _budgetedHoursColumnDescriptor;
        private static DecimalColumnDescriptor _budgetedAmountColumnDescriptor;
        private static StringColumnDescriptor _targetColumnDescriptor;
        private static DateTimeColumnDescriptor _targetStartDateColumnDescriptor;
        private static DateTimeColumnDescriptor _targetCompleteDateColumnDescriptor;
        private static DateTimeColumnDescriptor _actualStartDateColumnDescriptor;
        private static DateTimeColumnDescriptor _actualCompleteDateColumnDescriptor;
        private static StringColumnDescriptor _completionEventColumnDescriptor;
        private static StringColumnDescriptor _commentsColumnDescriptor;
        private static KeyColumnDescriptor _taskTemplateKeyColumnDescriptor;
        private static StringColumnDescriptor _solutionTypeNameColumnDescriptor;
        private static DateTimeColumnDescriptor _completionEventRecordedDateUtcColumnDescriptor;
        private static IntegerColumnDescriptor _taskNumberColumnDescriptor;

        /// <summary>
        /// Cached collection returned by ColumnDescriptors, built once from the properties below
        /// and reused afterwards.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Binds this module to the table named "Task" in the given DataSet. DataValidation and
        /// ValidateDates later cast the same dataService to ICommonDataService, so it must
        /// implement that interface or those calls throw InvalidCastException.
        /// </summary>
        public Task(DataSet data, IDataService dataService)
            : base(data, "Task", dataService)
        {
        }

        /// <summary>
        /// Key descriptors name the table they point at by string, here "Project", and every key
        /// descriptor in this file passes false for all three booleans.
        /// </summary>
        public static KeyColumnDescriptor ProjectKeyColumnDescriptor
        {
            get
            {
                if (_projectKeyColumnDescriptor == null)
                {
                    _projectKeyColumnDescriptor = new KeyColumnDescriptor(TaskEntity.ProjectKey, false, false, false, "Project");
                }
                return _projectKeyColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor CompletionOrderColumnDescriptor
        {
            get
            {
                if (_completionOrderColumnDescriptor == null)
                {
                    // Passes 1 and int.MaxValue as its last two arguments, where TaskNumber below
                    // passes -1 and int.MaxValue.
                    _completionOrderColumnDescriptor = new IntegerColumnDescriptor(TaskEntity.CompletionOrder, false, false, 1, int.MaxValue);
                }
                return _completionOrderColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivityKeyColumnDescriptor
        {
            get
            {
                if (_activityKeyColumnDescriptor == null)
                {
                    _activityKeyColumnDescriptor = new KeyColumnDescriptor(TaskEntity.ActivityKey, false, false, false, "Activity");
                }
                return _activityKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffKeyColumnDescriptor
        {
            get
            {
                if (_staffKeyColumnDescriptor == null)
                {
                    _staffKeyColumnDescriptor = new KeyColumnDescriptor(TaskEntity.StaffKey, false, false, false, "Staff");
                }
                return _staffKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor TrackingDescriptionKeyColumnDescriptor
        {
            get
            {
                if (_trackingDescriptionKeyColumnDescriptor == null)
                {
                    _trackingDescriptionKeyColumnDescriptor = new KeyColumnDescriptor(TaskEntity.TrackingDescriptionKey, false, false, false, "Tracking_Description");
                }
                return _trackingDescriptionKeyColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor BudgetedHoursColumnDescriptor
        {
            get
            {
                if (_budgetedHoursColumnDescriptor == null)
                {
                    // The hours and amount budget descriptors are built identically, each passing
                    // 0 and decimal.MaxValue with the same flags.
                    _budgetedHoursColumnDescriptor = new DecimalColumnDescriptor(TaskEntity.BudgetedHours, false, false, 0, decimal.MaxValue, false);
                }
                return _budgetedHoursColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor BudgetedAmountColumnDescriptor
        {
            get
            {
                if (_budgetedAmountColumnDescriptor == null)
                {
                    _budgetedAmountColumnDescriptor = new DecimalColumnDescriptor(TaskEntity.BudgetedAmount, false, false, 0, decimal.MaxValue, false);
                }
                return _budgetedAmountColumnDescriptor;
            }
        }

        public static StringColumnDescriptor TargetColumnDescriptor
        {
            get
            {
                if (_targetColumnDescriptor == null)
                {
                    // Target, CompletionEvent, Comments and SolutionTypeName share the arguments
                    // false, false, 0, true.
                    _targetColumnDescriptor = new StringColumnDescriptor(TaskEntity.Target, false, false, 0, true);
                }
                return _targetColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor TargetStartDateColumnDescriptor
        {
            get
            {
                if (_targetStartDateColumnDescriptor == null)
                {
                    // All five date descriptors in this class take only the entity member and two
                    // false flags.
                    _targetStartDateColumnDescriptor = new DateTimeColumnDescriptor(TaskEntity.TargetStartDate, false, false);
                }
                return _targetStartDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor TargetCompleteDateColumnDescriptor
        {
            get
            {
                if (_targetCompleteDateColumnDescriptor == null)
                {
                    _targetCompleteDateColumnDescriptor = new DateTimeColumnDescriptor(TaskEntity.TargetCompleteDate, false, false);
                }
                return _targetCompleteDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor ActualStartDateColumnDescriptor
        {
            get
            {
                if (_actualStartDateColumnDescriptor == null)
                {
                    _actualStartDateColumnDescriptor = new DateTimeColumnDescriptor(TaskEntity.ActualStartDate, false, false);
                }
                return _actualStartDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor ActualCompleteDateColumnDescriptor
        {
            get
            {
                if (_actualCompleteDateColumnDescriptor == null)
                {
                    _actualCompleteDateColumnDescriptor = new DateTimeColumnDescriptor(TaskEntity.ActualCompleteDate, false, false);
                }
                return _actualCompleteDateColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CompletionEventColumnDescriptor
        {
            get
            {
                if (_completionEventColumnDescriptor == null)
                {
                    _completionEventColumnDescriptor = new StringColumnDescriptor(TaskEntity.CompletionEvent, false, false, 0, true);
                }
                return _completionEventColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            get
            {
                if (_commentsColumnDescriptor == null)
                {
                    _commentsColumnDescriptor = new StringColumnDescriptor(TaskEntity.Comments, false, false, 0, true);
                }
                return _commentsColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor TaskTemplateKeyColumnDescriptor
        {
            get
            {
                if (_taskTemplateKeyColumnDescriptor == null)
                {
                    _taskTemplateKeyColumnDescriptor = new KeyColumnDescriptor(TaskEntity.TaskTemplateKey, false, false, false, "Task_Template");
                }
                return _taskTemplateKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor SolutionTypeNameColumnDescriptor
        {
            get
            {
                if (_solutionTypeNameColumnDescriptor == null)
                {
                    _solutionTypeNameColumnDescriptor = new StringColumnDescriptor(TaskEntity.SolutionTypeName, false, false, 0, true);
                }
                return _solutionTypeNameColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor CompletionEventRecordedDateUtcColumnDescriptor
        {
            get
            {
                if (_completionEventRecordedDateUtcColumnDescriptor == null)
                {
                    _completionEventRecordedDateUtcColumnDescriptor = new DateTimeColumnDescriptor(TaskEntity.CompletionEventRecordedDateUtc, false, false);
                }

                return _completionEventRecordedDateUtcColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor TaskNumberColumnDescriptor
        {
            get
            {
                if (_taskNumberColumnDescriptor == null)
                {
                    // The only Task descriptor whose second boolean argument is true and whose
                    // lower numeric argument is -1.
                    _taskNumberColumnDescriptor = new IntegerColumnDescriptor(TaskEntity.TaskNumber, false, true, -1, int.MaxValue);
                }
                return _taskNumberColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Listing a property here reads it, so building the collection creates every
                    // descriptor not yet created. The list order, which puts the four date
                    // descriptors before Target, is the collection's order, not the field
                    // declaration order.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                        {
                            ProjectKeyColumnDescriptor, 
                            CompletionOrderColumnDescriptor, 
                            ActivityKeyColumnDescriptor, 
                            StaffKeyColumnDescriptor, 
                            TrackingDescriptionKeyColumnDescriptor, 
                            BudgetedHoursColumnDescriptor, 
                            BudgetedAmountColumnDescriptor, 
                            TargetStartDateColumnDescriptor, 
                            TargetCompleteDateColumnDescriptor, 
                            ActualStartDateColumnDescriptor, 
                            ActualCompleteDateColumnDescriptor, 
                            TargetColumnDescriptor, 
                            CompletionEventColumnDescriptor,
                            CommentsColumnDescriptor,
                            TaskTemplateKeyColumnDescriptor,
                            SolutionTypeNameColumnDescriptor,
                            CompletionEventRecordedDateUtcColumnDescriptor, 
                            TaskNumberColumnDescriptor, 
                        });
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// The non-short-circuit &amp; evaluates all three checks even after one returns false, so
        /// each gets its chance to record errors on the row, and the result is true only if all
        /// three are true. The tracking key column name comes from casting
        /// TaskEntity.TrackingDescriptionKey to string.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            return base.DataValidation(row) & this.ValidateDates(row) & ProjectTemplate.ValidateTrackingDescriptionKey((string)TaskEntity.TrackingDescriptionKey, row, ((ICommonDataService)this.DataService).LanguageProvider.Language);
        }

        /// <summary>
        /// Deletion is allowed only when InUse does not report the key as referenced from the
        /// Sheet_Entry table; no other table is checked here.
        /// </summary>
        public override bool CanDelete(int key)
        {
            return !this.InUse(key, new[] { "Sheet_Entry" });
        }

        /*
         * CloseTasks - This is used when the user wants to quickly close a Project and mark all open tasks as closed.
         * Tasks that are already Completed or Not Required are left unchanged.
         * dataService - The current dataservice to use.
         * dataSet - the DataSet to use.
         * projectKey - the Project to update
         * closeValue - The Tracking value to set.
         * completeDate - The ActualCompleteDate value to set instead when the closeValue is Completed.
         * 
         * returns - true if at least one Task has been updated.
         */

        public static bool CloseTasks(ICommonDataService dataService, DataSet dataSet, int projectKey, Enumerations.TrackingDescription closeValue, DateTime? completeDate)
        {
            // Starts false and becomes true once any row qualifies, so a project with no Task rows
            // returns false.
            bool retVal = false;

            // Make sure the Task table exists (it should).
            DataTable taskTable = dataSet.Tables["Task"];

            // A DataSet without a Task table is not treated as an error; the method simply returns
            // false.
            if (taskTable != null)
            {
                // We need a string that can be used for filtering Task rows related to the projectKey
                string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.ProjectKey, projectKey);
                // Select returns an array of the matching rows, so writing to those rows through
                // TaskModel inside the loop does not disturb the enumeration. Rows belonging to
                // other projects are never touched.
                foreach (DataRow dataRow in taskTable.Select(filter))
                {
                    // create a new TaskModel
                    TaskModel task = new TaskModel(dataService) { DataSourceRow = dataRow };

                    // dispose the model object automatically when called is exited
                    using (task)
                    {
                        // The key is read as a boxed object, so the Equals checks below match only
                        // when it holds an int equal to the enum value. A DBNull or other-typed
                        // value counts as open and gets closed, and a null would throw on the
                        // Equals call.
                        object trackingKey = task.TrackingDescriptionKey;

                        // Only update both Incomplete and Scheduled tasks to support closing a project
                        if (!trackingKey.Equals((int)Enumerations.TrackingDescription.Completed) && !trackingKey.Equals((int)Enumerations.TrackingDescription.NotRequired))
                        {
                            // if closeValue is Completed and completeDate has value then ...
                            if (closeValue == Enumerations.TrackingDescription.Completed && completeDate != null)
                            {
                                // do not set the tracking key, set the completeDate
                                task.ActualCompleteDate = completeDate;
                            }
                            else
                            {
                                // set the tracking key to the closeValue
                                task.TrackingDescriptionKey = (int)closeValue;
                            }

                            // Set for every open row whether the date or the key was written, so
                            // true means at least one row was changed, not that its key now equals
                            // closeValue. For example, closeValue Completed with a date writes
                            // only ActualCompleteDate and still returns true. Completed without a
                            // date, or any other closeValue such as NotRequired, writes the key.
                            retVal = true;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks only added or modified rows; unchanged and deleted rows pass. It fails only when
        /// both actual dates hold DateTime values and the start is strictly later than the
        /// completion, so a missing date or two equal dates pass.
        /// </summary>
        private bool ValidateDates([NotNull] DataRow row)
        {
            bool retVal = true;

            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                // Columns are looked up on the row's own table by the names that TaskEntity's
                // members convert to.
                DataColumn actualStartDate = row.Table.Columns[(string)TaskEntity.ActualStartDate];
                DataColumn actualCompleteDate = row.Table.Columns[(string)TaskEntity.ActualCompleteDate];

                object actualStart = row[actualStartDate];
                // The is-test skips DBNull and any non-DateTime value, which leaves the row valid
                // when either date is empty.
                if (actualStart is DateTime)
                {
                    DateTime start = (DateTime)actualStart;

                    object actualComplete = row[actualCompleteDate];
                    if (actualComplete is DateTime)
                    {
                        DateTime complete = (DateTime)actualComplete;
                        // Example: a start one day after the completion gives CompareTo 1 and
                        // fails, while the same instant gives 0 and passes.
                        if (start.CompareTo(complete) > 0)
                        {
                            // Assigning RowError replaces any row-level message already present.
                            // The text comes from a Project-named resource, localized to the
                            // language from the data service's LanguageProvider.
                            row.RowError = PracticeSchemaStrings.Project_StartDateMustBeLessThanCompleteError(((ICommonDataService)this.DataService).LanguageProvider.Language);
                            retVal = false;
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
