/*
 * Wraps one Task_Template row as an editable, validatable model whose column names are written as
 * literals. BindData finds and binds the row; the properties then read and write its columns, and
 * staff assignments come from the Task_Template_Assignment table of the same DataSet. The
 * IDataErrorInfo members expose column errors per property through PropertyToColumn, and for the
 * whole DataSet through Error. GetAssignments and Error check for an unbound model and then yield
 * no rows and an empty message.
 */
namespace TelveTro.PracticeSchema.TableModules.Models {
    using TelveTro.Common;
    using TelveTro.Common.Models;
    using TelveTro.Common.Security;
    using TelveTro.PracticeSchema.Enumerations;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;

    public class TaskTemplateModel : ModelBase, IAssignmentModel, IDataErrorInfo {
        public const string TargetStartDayPropertyName = "TargetStartDay";
        public const string TargetStartMonthPropertyName = "TargetStartMonth";
        public const string TargetCompleteDayPropertyName = "TargetCompleteDay";
        public const string TargetCompleteMonthPropertyName = "TargetCompleteMonth";
        public const string BudgetedHoursPropertyName = "BudgetedHours";
        public const string StaffAssignmentMethodPropertyName = "StaffAssignmentMethod";
        public const string CommentsPropertyName = "Comments";
        public const string FilterKeyPropertyName = "FilterKey";
        public const string IsAssignedStaffMethodPropertyName = "IsAssignedStaffMethod";
        public const string IsWorkQueueMethodPropertyName = "IsWorkQueueMethod";

        /// <summary>
        /// Binds to the Task_Template row whose task_template_KEY equals taskTemplateKey; throws
        /// InvalidOperationException when none is found, leaving any earlier binding unchanged.
        /// </summary>
        public void BindData(DataSet sourceDataSet, int taskTemplateKey) {
            DataRow dataRow = DataSetTools.FindRow(sourceDataSet, "Task_Template", "task_template_KEY", taskTemplateKey);
            if (dataRow == null) {
                throw new InvalidOperationException(StringFormatter.Format("This model must have one matching {0} row.", new string[] { "Task_Template" }));
            }
            this.DataSourceRow = dataRow;
        }

        /// <summary>
        /// One filter on task_template_KEY serves both tables, so both must have that column; with
        /// no matching template row, no assignment rows are copied either.
        /// </summary>
        public static void MergeScheduleItems(DataSet sourceDataSet, object taskTemplateKey, DataSet destinationDataSet) {
            string filter = new System.Text.StringBuilder("task_template_KEY").Append(" = ").Append(DataSetExpressionFormatter.FormatItem(taskTemplateKey)).ToString();
            DataRow[] taskTemplateRows = sourceDataSet.Tables["Task_Template"].Select(filter);
            if (taskTemplateRows.Length != 0) {
                destinationDataSet.Merge(taskTemplateRows);
                destinationDataSet.Merge(sourceDataSet.Tables["Task_Template_Assignment"].Select(filter));
            }
        }

        public int TaskTemplateKey {
            get {
                return GetValue_Int("task_template_KEY");
            }
            set {
                SetValue_Int("task_template_KEY", value);
            }
        }

        /// <summary>
        /// The four target day and month fields are writable here and are mapped in
        /// PropertyToColumn, so their column errors reach bound controls.
        /// </summary>
        public int TargetStartDay {
            get {
                return GetValue_Int("target_start_day");
            }
            set {
                SetValue_Int("target_start_day", value);
            }
        }

        public int TargetStartMonth {
            get {
                return GetValue_Int("target_start_month");
            }
            set {
                SetValue_Int("target_start_month", value);
            }
        }

        public int TargetCompleteDay {
            get {
                return GetValue_Int("target_complete_day");
            }
            set {
                SetValue_Int("target_complete_day", value);
            }
        }

        public int TargetCompleteMonth {
            get {
                return GetValue_Int("target_complete_month");
            }
            set {
                SetValue_Int("target_complete_month", value);
            }
        }

        public decimal BudgetedHours {
            get {
                return GetValue_Decimal("budgeted_hours");
            }
            set {
                SetValue_Decimal("budgeted_hours", value);
            }
        }

        public StaffAssignmentMethod StaffAssignmentMethod {
            get {
                // IsAssignedStaffMethod and IsWorkQueueMethod are derived from this value, and all
                // three properties share one column for error reporting.
                return GetValue_Enum<StaffAssignmentMethod>("staff_assignment_method_KEY", StaffAssignmentMethod.ProjectAssignedStaff);
            }
            set {
                SetValue_Enum("staff_assignment_method_KEY", value);
            }
        }

        /// <summary>
        /// Writes nothing when the flag already matches. True selects ProjectAssignedStaff; false
        /// selects WorkQueue only when switching away from ProjectAssignedStaff.
        /// </summary>
        public bool IsAssignedStaffMethod {
            get {
                return StaffAssignmentMethod == StaffAssignmentMethod.ProjectAssignedStaff;
            }
            set {
                if (IsAssignedStaffMethod != value) {
                    if (value) {
                        StaffAssignmentMethod = StaffAssignmentMethod.ProjectAssignedStaff;
                    } else {
                        StaffAssignmentMethod = StaffAssignmentMethod.WorkQueue;
                    }
                }
            }
        }

        /// <summary>
        /// Inverts through IsAssignedStaffMethod: false always ends at ProjectAssignedStaff, while
        /// true switches to WorkQueue only from ProjectAssignedStaff.
        /// </summary>
        public bool IsWorkQueueMethod {
            get {
                return StaffAssignmentMethod == StaffAssignmentMethod.WorkQueue;
            }
            set {
                IsAssignedStaffMethod = !value;
            }
        }

        public string Comments {
            get {
                return GetValue_String("comments");
            }
            set {
                SetValue_String("comments", value);
            }
        }

        /// <summary>
        /// Errors on this column are reported under the property name FilterKey, the constant that
        /// PropertyToColumn maps to it; the name StaffQualificationsFilterKey gets an empty string
        /// from the indexer.
        /// </summary>
        public int? StaffQualificationsFilterKey {
            get {
                return GetValue_NullableInt(TaskTemplateEntity.StaffQualificationsFilterKey);
            }
            set {
                SetValue_NullableInt(TaskTemplateEntity.StaffQualificationsFilterKey, value);
            }
        }

        /// <summary>
        /// Returns the bound row's error for the column behind propertyName, or an empty string
        /// when no row is bound, the name is unmapped, or the table lacks the column.
        /// </summary>
        public virtual string this[string propertyName] {
            get {
                DataRow sourceDataRow = this.DataSourceRow;
                if (sourceDataRow != null) {
                    string columnName = PropertyToColumn(propertyName);
                    if (columnName.Length > 0 && sourceDataRow.Table.Columns.Contains(columnName)) {
                        return sourceDataRow.GetColumnError(columnName);
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// First row error anywhere in the bound row's DataSet, so errors on assignment rows or
        /// other tables appear here too.
        /// </summary>
        public virtual string Error {
            get {
                if(this.DataSourceRow == null) {
                    return string.Empty;
                }
                return DataSetTools.GetFirstRowError(this.DataSourceRow.Table.DataSet);
            }
        }

        /// <summary>
        /// StaffKey of the first live assignment flagged primary; null when none is flagged, when
        /// the model is unbound, or when that StaffKey is DBNull.
        /// </summary>
        public int? PrimaryStaffAssignmentKey {
            get {
                return (from dataRow in GetAssignments()
                        where (bool)dataRow[TaskTemplateAssignmentEntity.IsPrimaryAssignment]
                        select dataRow[TaskTemplateAssignmentEntity.StaffKey] as int?).FirstOrDefault();
            }
            // Flags only rows whose StaffKey equals value, clears all others, and writes only rows
            // whose flag must change. Example: staff 3 flagged and 8 not; setting 8 writes both
            // rows, setting 3 writes neither.
            set {
                foreach(DataRow row in GetAssignments()) {
                    // With value null, the && short-circuits before the cast, so rows are simply
                    // cleared; a DBNull StaffKey makes the cast throw only when value is non-null.
                    bool isPrimary = value != null && (int)row[TaskTemplateAssignmentEntity.StaffKey] == value;
                    bool isCurrentlyPrimary = row.Field<bool>(TaskTemplateAssignmentEntity.IsPrimaryAssignment);
                    if (isCurrentlyPrimary != isPrimary) {
                        row[TaskTemplateAssignmentEntity.IsPrimaryAssignment] = isPrimary;
                    }
                }
            }
        }

        /// <summary>
        /// Deferred query that reruns on each enumeration. It skips Deleted rows, whose current
        /// values cannot be read, and keeps rows whose template key equals TaskTemplateKey.
        /// </summary>
        private IEnumerable<DataRow> GetAssignments() {
            if(this.DataSourceRow == null) {
                return Enumerable.Empty<DataRow>();
            }
            return from DataRow assignmentRow in DataSourceRow.Table.DataSet.Tables["Task_Template_Assignment"].AsEnumerable()
                   where assignmentRow.RowState != DataRowState.Deleted
                      && (int)assignmentRow[TaskTemplateAssignmentEntity.TaskTemplateKey] == TaskTemplateKey
                   select assignmentRow;
        }

        /// <summary>
        /// The three staff-method names share the method column, so one error marks all three
        /// bindings; any unlisted name returns empty, which the indexer treats as no error.
        /// </summary>
        private static string PropertyToColumn(string property) {
            switch (property) {
                case BudgetedHoursPropertyName:
                    return "budgeted_hours";
                case IsAssignedStaffMethodPropertyName:
                case IsWorkQueueMethodPropertyName:
                case StaffAssignmentMethodPropertyName:
                    return "staff_assignment_method_KEY";
                case CommentsPropertyName:
                    return "comments";
                case TargetStartDayPropertyName:
                    return "target_start_day";
                case TargetStartMonthPropertyName:
                    return "target_start_month";
                case TargetCompleteDayPropertyName:
                    return "target_complete_day";
                case TargetCompleteMonthPropertyName:
                    return "target_complete_month";
                case FilterKeyPropertyName:
                    return TaskTemplateEntity.StaffQualificationsFilterKey;
                default:
                    return string.Empty;
            }
        }
    }
}
