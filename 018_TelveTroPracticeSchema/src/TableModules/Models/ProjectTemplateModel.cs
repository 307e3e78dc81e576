/*
 * Wraps one Project_Template row of a shared DataSet as a bindable model. BindData finds the row
 * by key, and every property then reads or writes that row's columns. Staff assignments are found
 * by scanning the same DataSet's Project_Template_Assignment table. The IDataErrorInfo members
 * turn column errors stored on rows into per-property and whole-set messages, with
 * PropertyToColumn translating property names into column names. DataSourceRow must be set, by
 * BindData or otherwise, before the properties, Error or the assignment members are used, since
 * they all start from that row and its DataSet. MergeScheduleItems is static and copies one
 * template and its assignments between DataSets without a model instance.
 */
namespace TelveTro.PracticeSchema.TableModules.Models {
    using TelveTro.Common;
    using TelveTro.Common.Models;
    using TelveTro.Common.Security;
    using TelveTro.PracticeSchema.Enumerations;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;

    public class ProjectTemplateModel : ModelBase, IAssignmentModel, IDataErrorInfo {
        /// <summary>
        /// The *PropertyName constants must match the property names exactly, because
        /// PropertyToColumn switches on them to resolve the strings that data binding passes to the
        /// indexer.
        /// </summary>
        public const string TargetStartDayPropertyName = "TargetStartDay";
        public const string TargetStartMonthPropertyName = "TargetStartMonth";
        public const string TargetCompleteDayPropertyName = "TargetCompleteDay";
        public const string TargetCompleteMonthPropertyName = "TargetCompleteMonth";
        public const string BudgetedHoursPropertyName = "BudgetedHours";
        public const string StaffAssignmentMethodPropertyName = "StaffAssignmentMethod";
        public const string StaffQualificationsFilterKeyPropertyName = "StaffQualificationsFilterKey";
        public const string IsAssignedStaffMethodPropertyName = "IsAssignedStaffMethod";
        public const string IsWorkQueueMethodPropertyName = "IsWorkQueueMethod";

        /// <summary>
        /// Binds to the Project_Template row whose key column equals taskTemplateKey; with no match
        /// it throws InvalidOperationException and any earlier DataSourceRow stays in place.
        /// </summary>
        public void BindData(DataSet sourceDataSet, int taskTemplateKey) {
            DataRow dataRow = DataSetTools.FindRow(sourceDataSet, "Project_Template", PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey, taskTemplateKey);
            if (dataRow == null) {
                throw new InvalidOperationException(StringFormatter.Format("This model must have one matching {0} row.", new string[] { "Project_Template" }));
            }
            this.DataSourceRow = dataRow;
        }

        /// <summary>
        /// The same filter text runs against both tables, so the assignment table must carry a
        /// column with the template key column's name; when no template row matches, no assignment
        /// rows are merged either.
        /// </summary>
        public static void MergeScheduleItems(DataSet sourceDataSet, object taskTemplateKey, DataSet destinationDataSet) {
            // For a key of 12 the filter is the key column name, then " = ", then whatever
            // DataSetExpressionFormatter.FormatItem returns for 12.
            string filter = new System.Text.StringBuilder(PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey).Append(" = ").Append(DataSetExpressionFormatter.FormatItem(taskTemplateKey)).ToString();
            DataRow[] projectTemplateRows = sourceDataSet.Tables["Project_Template"].Select(filter);
            if (projectTemplateRows.Length != 0) {
                destinationDataSet.Merge(projectTemplateRows);
                destinationDataSet.Merge(sourceDataSet.Tables["Project_Template_Assignment"].Select(filter));
            }
        }

        public int ProjectTemplateKey {
            get {
                return GetValue_Int(PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey);
            }
            set {
                SetValue_Int(PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey, value);
            }
        }

        /// <summary>
        /// The four target day and month values are read-only here and not mapped by
        /// PropertyToColumn, so the indexer never reports errors for them.
        /// </summary>
        public int TargetStartDay {
            get {
                return GetValue_Int(PracticeSchema.ProjectTemplateEntity.TargetStartDay);
            }
        }

        public int TargetStartMonth {
            get {
                return GetValue_Int(PracticeSchema.ProjectTemplateEntity.TargetStartMonth);
            }
        }

        public int TargetCompleteDay {
            get {
                return GetValue_Int(PracticeSchema.ProjectTemplateEntity.TargetCompleteDay);
            }
        }

        public int TargetCompleteMonth {
            get {
                return GetValue_Int(PracticeSchema.ProjectTemplateEntity.TargetCompleteMonth);
            }
        }

        public decimal BudgetedHours {
            get {
                return GetValue_Decimal(PracticeSchema.ProjectTemplateEntity.BudgetedHours);
            }
            set {
                SetValue_Decimal(PracticeSchema.ProjectTemplateEntity.BudgetedHours, value);
            }
        }

        public StaffAssignmentMethod StaffAssignmentMethod {
            get {
                return GetValue_Enum(PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey, StaffAssignmentMethod.ProjectAssignedStaff);
            }
            set {
                SetValue_Enum(PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey, value);
            }
        }

        /// <summary>
        /// True only for ProjectAssignedStaff. The setter writes nothing when the flag already
        /// matches; setting false from ProjectAssignedStaff switches to WorkQueue, and setting
        /// false on any other method leaves it unchanged.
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
        /// Delegates to IsAssignedStaffMethod with the opposite value: false always ends at
        /// ProjectAssignedStaff, while true switches to WorkQueue only from ProjectAssignedStaff.
        /// </summary>
        public bool IsWorkQueueMethod {
            get {
                return StaffAssignmentMethod == StaffAssignmentMethod.WorkQueue;
            }
            set {
                IsAssignedStaffMethod = !value;
            }
        }

        public int? StaffQualificationsFilterKey {
            get {
                return GetValue_NullableInt(PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey);
            }
            set {
                SetValue_NullableInt(PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey, value);
            }
        }

        /// <summary>
        /// Returns the bound row's error for the column behind propertyName; empty when no row is
        /// bound, the name is unmapped (TargetStartDay, for instance), or the table lacks the
        /// column.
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
        /// Takes the first row error anywhere in the bound row's DataSet, not just this row, and
        /// needs DataSourceRow to be set.
        /// </summary>
        public virtual string Error {
            get {
                return DataSetTools.GetFirstRowError(this.DataSourceRow.Table.DataSet);
            }
        }

        /// <summary>
        /// StaffKey of the first live assignment row flagged primary; null when none is flagged, or
        /// when that StaffKey is DBNull, because "as int?" yields null for a non-int.
        /// </summary>
        public int? PrimaryStaffAssignmentKey {
            get {
                return (from dataRow in GetAssignments()
                        where (bool)dataRow[ProjectTemplateAssignmentEntity.IsPrimaryAssignment]
                        select dataRow[ProjectTemplateAssignmentEntity.StaffKey] as int?).FirstOrDefault();
            }
            // Flags only the rows whose StaffKey equals value and clears the rest, writing only
            // rows whose flag must change; null, or a key with no row, clears every flag. Example:
            // staff 5 flagged and 7 not, setting 7 clears 5 and flags 7.
            set {
                foreach(DataRow row in GetAssignments()) {
                    bool isPrimary = value != null && (int)row[ProjectTemplateAssignmentEntity.StaffKey] == value;
                    bool isCurrentlyPrimary = row.Field<bool>(ProjectTemplateAssignmentEntity.IsPrimaryAssignment);
                    if (isCurrentlyPrimary != isPrimary) {
                        row[ProjectTemplateAssignmentEntity.IsPrimaryAssignment] = isPrimary;
                    }
                }
            }
        }

        /// <summary>
        /// Deferred query: it reruns on each enumeration. Deleted rows are skipped first because
        /// reading their current values throws, then rows are kept when their template key equals
        /// ProjectTemplateKey.
        /// </summary>
        private EnumerableRowCollection<DataRow> GetAssignments() {
            return (from DataRow assignmentRow in DataSourceRow.Table.DataSet.Tables["Project_Template_Assignment"].AsEnumerable()
                    where assignmentRow.RowState != DataRowState.Deleted
                       && (int)assignmentRow[ProjectTemplateAssignmentEntity.ProjectTemplateKey] == ProjectTemplateKey
                    select assignmentRow);
        }

        /// <summary>
        /// The three staff-method names share one column, so an error there shows on each of those
        /// bindings; unmapped names return an empty string, which the indexer treats as no error.
        /// </summary>
        private static string PropertyToColumn(string property) {
            switch (property) {
                case BudgetedHoursPropertyName:
                    return PracticeSchema.ProjectTemplateEntity.BudgetedHours;
                case IsAssignedStaffMethodPropertyName:
                case IsWorkQueueMethodPropertyName:
                case StaffAssignmentMethodPropertyName:
                    return PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey;
                case StaffQualificationsFilterKeyPropertyName:
                    return PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey;
                default:
                    return string.Empty;
            }
        }
    }
}
