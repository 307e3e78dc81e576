/*
 * Describes the columns of the Project_Template table and adds row checks on top of the base
 * class. Each column descriptor is a static property that builds its descriptor on first read and
 * caches it in the private static field declared right after it, so all instances share one set.
 * ColumnDescriptors collects them into a cached collection by reading each property.
 * DataValidation runs the base checks and then three column checks, taking the message language
 * from the data service. It reports any failure both as a column error on the row and as a false
 * result. ValidateTrackingDescriptionKey is internal and static and takes a column name, so other
 * code in the assembly can call it.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Globalization;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Resources;


    #endregion

    /// <summary>
    ///     Defines the ProjectTemplate table.
    /// </summary>
    public class ProjectTemplate : TableModuleBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the ProjectTemplate class.
        /// </summary>
        /// <param name="data">The containing DataSet.</param>
        /// <param name="dataService">The data service.</param>
        public ProjectTemplate(DataSet data, IDataService dataService)
            : base(data, "Project_Template", dataService)
        {}

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the project template identifier column descriptor.
        /// </summary>
        /// <value>The project template identifier column descriptor.</value>
        public static StringColumnDescriptor ProjectTemplateIdColumnDescriptor
        {
            get
            {
                if (_projectTemplateIdColumnDescriptor == null)
                {
                    // The identifier is the only string column here created with true for both
                    // leading flags, 1 in the numeric position, false after it, the AlphaNumeric
                    // style and Upper casing. The other string columns pass 0, true, General and
                    // Normal.
                    _projectTemplateIdColumnDescriptor =
                        new StringColumnDescriptor(
                            PracticeSchema.ProjectTemplateEntity.ProjectTemplateId,
                            true,
                            true,
                            1,
                            false,
                            StringColumnDescriptor.Style.AlphaNumeric,
                            CharacterCasing.Upper);
                }
                return _projectTemplateIdColumnDescriptor;
            }
        }

        /// <summary>
        /// Cache for ProjectTemplateIdColumnDescriptor. In this class each field is declared after
        /// its property and stays null until that getter first runs.
        /// </summary>
        private static StringColumnDescriptor _projectTemplateIdColumnDescriptor;

        /// <summary>
        ///     Gets the description column descriptor.
        /// </summary>
        /// <value>The description column descriptor.</value>
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_descriptionColumnDescriptor == null)
                {
                    // Description differs from LongDescription below only in its first flag, which
                    // is true here and false there.
                    _descriptionColumnDescriptor =
                        new StringColumnDescriptor(
                            PracticeSchema.ProjectTemplateEntity.Description,
                            true,
                            false,
                            0,
                            true,
                            StringColumnDescriptor.Style.General,
                            CharacterCasing.Normal);
                }
                return _descriptionColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _descriptionColumnDescriptor;

        /// <summary>
        ///     Gets the long description column descriptor.
        /// </summary>
        /// <value>The long description column descriptor.</value>
        public static StringColumnDescriptor LongDescriptionColumnDescriptor
        {
            get
            {
                if (_longDescriptionColumnDescriptor == null)
                {
                    _longDescriptionColumnDescriptor =
                        new StringColumnDescriptor(
                            PracticeSchema.ProjectTemplateEntity.LongDescription,
                            false,
                            false,
                            0,
                            true,
                            StringColumnDescriptor.Style.General,
                            CharacterCasing.Normal);
                }
                return _longDescriptionColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _longDescriptionColumnDescriptor;

        /// <summary>
        ///     Gets the engagement template key column descriptor.
        /// </summary>
        /// <value>The engagement template key column descriptor.</value>
        public static KeyColumnDescriptor EngagementTemplateKeyColumnDescriptor
        {
            get
            {
                if (_engagementTemplateKeyColumnDescriptor == null)
                {
                    // EngagementTemplateKey is the only key column in this table created with true
                    // as its first flag; every other key descriptor here passes false for all
                    // three.
                    _engagementTemplateKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.EngagementTemplateKey, true, false,
                                                false, "Engagement_Template");
                }
                return _engagementTemplateKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _engagementTemplateKeyColumnDescriptor;

        /// <summary>
        ///     Gets the priority key column descriptor.
        /// </summary>
        /// <value>The priority key column descriptor.</value>
        public static KeyColumnDescriptor PriorityKeyColumnDescriptor
        {
            get
            {
                if (_priorityKeyColumnDescriptor == null)
                {
                    _priorityKeyColumnDescriptor = new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.PriorityKey,
                                                                           false, false, false,
                                                                           "Priority");
                }
                return _priorityKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _priorityKeyColumnDescriptor;

        /// <summary>
        ///     Gets the tracking description key column descriptor.
        /// </summary>
        /// <value>The tracking description key column descriptor.</value>
        public static KeyColumnDescriptor TrackingDescriptionKeyColumnDescriptor
        {
            get
            {
                if (_trackingDescriptionKeyColumnDescriptor == null)
                {
                    // TrackingDescriptionKey is also checked in DataValidation through
                    // ValidateTrackingDescriptionKey. That check rejects the value when it is null
                    // on a new row or when it has been cleared on an edited row.
                    _trackingDescriptionKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.TrackingDescriptionKey, false, false,
                                                false, "Tracking_Description");
                }
                return _trackingDescriptionKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _trackingDescriptionKeyColumnDescriptor;

        /// <summary>
        ///     Gets the responsible staff grouping type key column descriptor.
        /// </summary>
        /// <value>
        ///     The responsible staff grouping type key column descriptor.
        /// </value>
        public static KeyColumnDescriptor ResponsibleStaffGroupingTypeKeyColumnDescriptor
        {
            get
            {
                if (_responsibleStaffGroupingTypeKeyColumnDescriptor == null)
                {
                    // The responsible and assigned staff grouping type columns pass the same final
                    // argument, "Staff_Grouping_Type", and the two staff key columns both pass
                    // "Staff". They are still separate columns bound to different entity names.
                    _responsibleStaffGroupingTypeKeyColumnDescriptor =
                        new KeyColumnDescriptor(
                            PracticeSchema.ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey,
                            false, false, false,
                            "Staff_Grouping_Type");
                }
                return _responsibleStaffGroupingTypeKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _responsibleStaffGroupingTypeKeyColumnDescriptor;

        /// <summary>
        ///     Gets the responsible staff key column descriptor.
        /// </summary>
        /// <value>The responsible staff key column descriptor.</value>
        public static KeyColumnDescriptor ResponsibleStaffKeyColumnDescriptor
        {
            get
            {
                if (_responsibleStaffKeyColumnDescriptor == null)
                {
                    _responsibleStaffKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.ResponsibleStaffKey, false,
                                                false, false, "Staff");
                }
                return _responsibleStaffKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _responsibleStaffKeyColumnDescriptor;

        /// <summary>
        ///     Gets the assigned staff grouping type key column descriptor.
        /// </summary>
        /// <value>
        ///     The assigned staff grouping type key column descriptor.
        /// </value>
        public static KeyColumnDescriptor AssignedStaffGroupingTypeKeyColumnDescriptor
        {
            get
            {
                if (_assignedStaffGroupingTypeKeyColumnDescriptor == null)
                {
                    _assignedStaffGroupingTypeKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.AssignedStaffGroupingTypeKey,
                                                false, false, false, "Staff_Grouping_Type");
                }
                return _assignedStaffGroupingTypeKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _assignedStaffGroupingTypeKeyColumnDescriptor;

        /// <summary>
        ///     Gets the assigned staff key column descriptor.
        /// </summary>
        /// <value>The assigned staff key column descriptor.</value>
        public static KeyColumnDescriptor AssignedStaffKeyColumnDescriptor
        {
            get
            {
                if (_assignedStaffKeyColumnDescriptor == null)
                {
                    _assignedStaffKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.AssignedStaffKey, false, false,
                                                false, "Staff");
                }
                return _assignedStaffKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _assignedStaffKeyColumnDescriptor;

        /// <summary>
        ///     Gets the department key column descriptor.
        /// </summary>
        /// <value>The department key column descriptor.</value>
        public static KeyColumnDescriptor DepartmentKeyColumnDescriptor
        {
            get
            {
                if (_departmentKeyColumnDescriptor == null)
                {
                    _departmentKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.DepartmentKey, false, false,
                                                false, "Department");
                }
                return _departmentKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _departmentKeyColumnDescriptor;

        /// <summary>
        ///     Gets the target column descriptor.
        /// </summary>
        /// <value>The target column descriptor.</value>
        public static StringColumnDescriptor TargetColumnDescriptor
        {
            get
            {
                if (_targetColumnDescriptor == null)
                {
                    // Target, CompletionEvent, SolutionTypeName and ExtensionEvent use the same
                    // settings as LongDescription: false, false, 0, true, General style and Normal
                    // casing.
                    _targetColumnDescriptor =
                        new StringColumnDescriptor(PracticeSchema.ProjectTemplateEntity.Target, false, false, 0, true,
                                                   StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _targetColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _targetColumnDescriptor;

        /// <summary>
        ///     Gets the completion event column descriptor.
        /// </summary>
        /// <value>The completion event column descriptor.</value>
        public static StringColumnDescriptor CompletionEventColumnDescriptor
        {
            get
            {
                if (_completionEventColumnDescriptor == null)
                {
                    _completionEventColumnDescriptor =
                        new StringColumnDescriptor(PracticeSchema.ProjectTemplateEntity.CompletionEvent, false, false, 0,
                                                   true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _completionEventColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _completionEventColumnDescriptor;

        /// <summary>
        ///     Gets the budgeted based on tasks column descriptor.
        /// </summary>
        /// <value>The budgeted based on tasks column descriptor.</value>
        public static BooleanColumnDescriptor BudgetedBasedOnTasksColumnDescriptor
        {
            get
            {
                if (_budgetedBasedOnTasksColumnDescriptor == null)
                {
                    // BudgetedBasedOnTasks is the only boolean column of the table and passes
                    // false for both flags.
                    _budgetedBasedOnTasksColumnDescriptor =
                        new BooleanColumnDescriptor(PracticeSchema.ProjectTemplateEntity.BudgetedBasedOnTasks, false,
                                                    false);
                }
                return _budgetedBasedOnTasksColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _budgetedBasedOnTasksColumnDescriptor;

        /// <summary>
        ///     Gets the budgeted hours column descriptor.
        /// </summary>
        /// <value>The budgeted hours column descriptor.</value>
        public static DecimalColumnDescriptor BudgetedHoursColumnDescriptor
        {
            get
            {
                if (_budgetedHoursColumnDescriptor == null)
                {
                    // BudgetedHours and BudgetedAmount are built with identical arguments (false,
                    // false, 0m, decimal.MaxValue, false) and differ only in the column they are
                    // bound to.
                    _budgetedHoursColumnDescriptor =
                        new DecimalColumnDescriptor(PracticeSchema.ProjectTemplateEntity.BudgetedHours, false, false, 0m,
                                                    decimal.MaxValue, false);
                }
                return _budgetedHoursColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _budgetedHoursColumnDescriptor;

        /// <summary>
        ///     Gets the budgeted amount column descriptor.
        /// </summary>
        /// <value>The budgeted amount column descriptor.</value>
        public static DecimalColumnDescriptor BudgetedAmountColumnDescriptor
        {
            get
            {
                if (_budgetedAmountColumnDescriptor == null)
                {
                    // This descriptor is bound to the BudgetedAmount entity column.
                    _budgetedAmountColumnDescriptor =
                        new DecimalColumnDescriptor(PracticeSchema.ProjectTemplateEntity.BudgetedAmount, false, false, 0m,
                                                    decimal.MaxValue, false);
                }
                return _budgetedAmountColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _budgetedAmountColumnDescriptor;

        /// <summary>
        ///     Gets the department grouping type key column descriptor.
        /// </summary>
        /// <value>
        ///     The department grouping type key column descriptor.
        /// </value>
        public static KeyColumnDescriptor DepartmentGroupingTypeKeyColumnDescriptor
        {
            get
            {
                if (_departmentGroupingTypeKeyColumnDescriptor == null)
                {
                    // DepartmentGroupingTypeKey is declared after the budget columns, so in
                    // ColumnDescriptors, which follows declaration order, it does not sit next to
                    // DepartmentKey.
                    _departmentGroupingTypeKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.DepartmentGroupingTypeKey,
                                                false, false, false,
                                                "Department_Grouping_Type");
                }
                return _departmentGroupingTypeKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _departmentGroupingTypeKeyColumnDescriptor;

        /// <summary>
        ///     Gets the solution type name column descriptor.
        /// </summary>
        /// <value>The solution type name column descriptor.</value>
        public static StringColumnDescriptor SolutionTypeNameColumnDescriptor
        {
            get
            {
                if (_solutionTypeNameColumnDescriptor == null)
                {
                    _solutionTypeNameColumnDescriptor =
                        new StringColumnDescriptor(PracticeSchema.ProjectTemplateEntity.SolutionTypeName, false, false, 0,
                                                   true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _solutionTypeNameColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _solutionTypeNameColumnDescriptor;

        /// <summary>
        ///     Gets the extension event column descriptor.
        /// </summary>
        /// <value>The extension event column descriptor.</value>
        public static StringColumnDescriptor ExtensionEventColumnDescriptor
        {
            get
            {
                if (_extensionEventColumnDescriptor == null)
                {
                    _extensionEventColumnDescriptor =
                        new StringColumnDescriptor(PracticeSchema.ProjectTemplateEntity.ExtensionEvent, false, false, 0,
                                                   true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _extensionEventColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _extensionEventColumnDescriptor;

        /// <summary>
        ///     Gets the filter key column descriptor.
        /// </summary>
        /// <value>The filter key column descriptor.</value>
        public static KeyColumnDescriptor FilterKeyColumnDescriptor
        {
            get
            {
                if (_filterKeyColumnDescriptor == null)
                {
                    // The property is named for a filter key but binds the
                    // StaffQualificationsFilterKey column. DataValidation passes that same column
                    // to ScheduleItem.ValidateStaffQualificationsFilterKey.
                    _filterKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey, false,
                                                false, false,
                                                "Filter");
                }
                return _filterKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _filterKeyColumnDescriptor;

        /// <summary>
        /// Gets the staff assignment method key column descriptor.
        /// </summary>
        /// <value>The staff assignment method key column descriptor.</value>
        public static KeyColumnDescriptor StaffAssignmentMethodKeyColumnDescriptor
        {
            get
            {
                if (_staffAssignmentMethodKeyColumnDescriptor == null)
                {
                    // The StaffAssignmentMethodKey column is also checked in DataValidation
                    // through ScheduleItem.ValidateStaffAssignmentMethod.
                    _staffAssignmentMethodKeyColumnDescriptor =
                        new KeyColumnDescriptor(PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey, false,
                                                false, false,
                                                "Staff_Assignment_Method");
                }
                return _staffAssignmentMethodKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _staffAssignmentMethodKeyColumnDescriptor;
        #endregion

        #region ITableModule Members

        /// <summary>
        ///     Gets the <see
        ///      cref="T:TelveTro.Common.DataService.ColumnDescriptorCollection" />
        ///     for this table module.
        /// </summary>
        /// <value>The column descriptors.</value>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The array lists all 21 descriptor properties of this class, one each, in
                    // declaration order. Reading them here builds each cached descriptor before
                    // the collection is created.
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                            {
                                ProjectTemplateIdColumnDescriptor, DescriptionColumnDescriptor,
                                LongDescriptionColumnDescriptor, EngagementTemplateKeyColumnDescriptor,
                                PriorityKeyColumnDescriptor, TrackingDescriptionKeyColumnDescriptor,
                                ResponsibleStaffGroupingTypeKeyColumnDescriptor, ResponsibleStaffKeyColumnDescriptor,
                                AssignedStaffGroupingTypeKeyColumnDescriptor, AssignedStaffKeyColumnDescriptor,
                                DepartmentKeyColumnDescriptor, TargetColumnDescriptor,
                                CompletionEventColumnDescriptor, BudgetedBasedOnTasksColumnDescriptor,
                                BudgetedHoursColumnDescriptor, BudgetedAmountColumnDescriptor,
                                DepartmentGroupingTypeKeyColumnDescriptor,
                                SolutionTypeNameColumnDescriptor, ExtensionEventColumnDescriptor,
                                FilterKeyColumnDescriptor, StaffAssignmentMethodKeyColumnDescriptor
                            });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        /// <summary>
        /// Cache for ColumnDescriptors. Being private and static to this class, it is separate from
        /// the field of the same name in the other table modules.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Performs additional data validation, using the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>
        /// True if the row is OK; otherwise, false.
        /// </returns>
        public override bool DataValidation(DataRow row)
        {
            // The base result starts the running flag, but a base failure does not stop the checks
            // below from running.
            var isRowOK = base.DataValidation(row);

            // This language is passed to each check and decides the text of any column error it
            // sets.
            CultureInfo language = DataService.LanguageProvider.Language;
            // The non-short-circuit & makes every check run even after one has failed, so each can
            // set its own column error. With && a false result would skip the rest and their
            // errors would never appear. The row passes only when all four return true. Example:
            // base true, tracking false, the two ScheduleItem checks true gives false.
            isRowOK = isRowOK
                      & ValidateTrackingDescriptionKey(PracticeSchema.ProjectTemplateEntity.TrackingDescriptionKey, row,
                                                       language)
                      & ScheduleItem.ValidateStaffQualificationsFilterKey(DataService, row,
                                                                          PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey,
                                                                          language)
                      & ScheduleItem.ValidateStaffAssignmentMethod(DataService, row,
                                                                   PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey,
                                                                   language);

            return isRowOK;
        }

        /// <summary>
        /// Sets a required-field error on the named column when its current value is null and
        /// differs from the value the row started with, and returns false only in that case. The
        /// message is the resource text in the given language, formatted with the column's Caption.
        /// </summary>
        internal static bool ValidateTrackingDescriptionKey(string columnName, DataRow row, CultureInfo language)
        {
            // Unchanged, Deleted and Detached rows return true without any check, so the rule
            // applies only to pending inserts and edits.
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                DataColumn keyColumn = row.Table.Columns[columnName];
                // If the column already has an error (GetColumnError returns an empty string when
                // it has none), that error is kept and the method returns true. An earlier message
                // is not overwritten, and this check does not count it as its own failure.
                if (row.GetColumnError(keyColumn).Length == 0)
                {
                    object originalKey;
                    // An added row has no Original version, and reading one would throw. The boxed
                    // 0 used instead never equals DBNull, so a null key on an added row always
                    // fails.
                    if (row.RowState == DataRowState.Added)
                    {
                        originalKey = 0;
                    }
                    else
                    {
                        // For an edited row the value as loaded is compared. A key that was
                        // already null when loaded and is still null passes; a key cleared during
                        // editing fails.
                        originalKey = row[keyColumn, DataRowVersion.Original];
                    }
                    object key = row[keyColumn];
                    // Both conditions are needed: a non-null key always passes, and a null key
                    // passes only if it was null originally. Examples: an added row with a null
                    // key gives 0 against DBNull, unequal and null, so it fails. A modified row
                    // with original DBNull and current DBNull is equal, so it passes. A modified
                    // row with original 5 and current DBNull fails.
                    if (!originalKey.Equals(key) && row.IsNull(keyColumn))
                    {
                        row.SetColumnError(keyColumn, StringFormatter.Format(PracticeSchemaStrings.ProjectTemplate_RequiredFieldError(language), new[] { keyColumn.Caption }));
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
