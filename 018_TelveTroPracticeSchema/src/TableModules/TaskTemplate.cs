/*
 * Maps the Task_Template table with lazily built static descriptors per column, including month
 * and day offsets and target-date-method keys for start and completion, cached into one
 * ColumnDescriptors collection. DataValidation chains the base checks, ValidateDates, and shared
 * checks from ProjectTemplate and ScheduleItem for tracking description, staff qualifications
 * filter and staff assignment method. ValidateDates turns the month and day offsets into dates
 * counted from today. Only when the start and complete methods match, it requires the start to be
 * no later than the completion, with that test reversed for method 999.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System;
    using System.Data;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Resources;
    using JetBrains.Annotations;

    public class TaskTemplate : TableModuleBase
    {
        /// <summary>
        /// Every field is static and set on first read of its property, so all TaskTemplate
        /// instances share the same descriptor objects.
        /// </summary>
        private static KeyColumnDescriptor _projectTemplateKeyColumnDescriptor;
        private static IntegerColumnDescriptor _completionOrderColumnDescriptor;
        private static KeyColumnDescriptor _activityKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffKeyColumnDescriptor;
        private static KeyColumnDescriptor _trackingDescriptionKeyColumnDescriptor;
        private static DecimalColumnDescriptor _budgetedHoursColumnDescriptor;
        private static DecimalColumnDescriptor _budgetedAmountColumnDescriptor;
        private static IntegerColumnDescriptor _targetStartMonthColumnDescriptor;
        private static IntegerColumnDescriptor _targetStartDayColumnDescriptor;
        private static KeyColumnDescriptor _startTargetDateMethodKeyColumnDescriptor;
        private static IntegerColumnDescriptor _targetCompleteMonthColumnDescriptor;
        private static IntegerColumnDescriptor _targetCompleteDayColumnDescriptor;
        private static KeyColumnDescriptor _completeTargetDateMethodKeyColumnDescriptor;
        private static StringColumnDescriptor _targetColumnDescriptor;
        private static StringColumnDescriptor _completionEventColumnDescriptor;
        private static StringColumnDescriptor _commentsColumnDescriptor;
        private static StringColumnDescriptor _solutionTypeNameColumnDescriptor;
        private static KeyColumnDescriptor _staffGroupingTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffQualificationsFilterKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffAssignmentMethodKeyColumnDescriptor;

        /// <summary>
        /// Cached collection for ColumnDescriptors, built once from the properties below.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// The dataService must implement ICommonDataService, because DataValidation and
        /// ValidateDates cast it to that interface to reach the language provider.
        /// </summary>
        public TaskTemplate(DataSet data, IDataService dataService)
            : base(data, "Task_Template", dataService)
        {
        }

        public static KeyColumnDescriptor ProjectTemplateKeyColumnDescriptor
        {
            get
            {
                if (_projectTemplateKeyColumnDescriptor == null)
                {
                    // These descriptors take TaskTemplateEntity members whose names end in
                    // ColumnDescriptor, except the staff qualifications filter key further down.
                    _projectTemplateKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.ProjectTemplateKeyColumnDescriptor, false, false, false, "Project_Template");
                }
                return _projectTemplateKeyColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor CompletionOrderColumnDescriptor
        {
            get
            {
                if (_completionOrderColumnDescriptor == null)
                {
                    // Same 1 and int.MaxValue arguments as the Task completion order descriptor.
                    _completionOrderColumnDescriptor = new IntegerColumnDescriptor(TaskTemplateEntity.CompletionOrderColumnDescriptor, false, false, 1, int.MaxValue);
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
                    _activityKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.ActivityKeyColumnDescriptor, false, false, false, "Activity");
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
                    _staffKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.StaffKeyColumnDescriptor, false, false, false, "Staff");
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
                    _trackingDescriptionKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.TrackingDescriptionKeyColumnDescriptor, false, false, false, "Tracking_Description");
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
                    // Budget hours and amount pass 0 and decimal.MaxValue, matching the Task
                    // budget descriptors.
                    _budgetedHoursColumnDescriptor = new DecimalColumnDescriptor(TaskTemplateEntity.BudgetedHoursColumnDescriptor, false, false, 0, decimal.MaxValue, false);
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
                    _budgetedAmountColumnDescriptor = new DecimalColumnDescriptor(TaskTemplateEntity.BudgetedAmountColumnDescriptor, false, false, 0, decimal.MaxValue, false);
                }
                return _budgetedAmountColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor TargetStartMonthColumnDescriptor
        {
            get
            {
                if (_targetStartMonthColumnDescriptor == null)
                {
                    // Month offsets pass 0 and 12, and the day offsets below pass 0 and 31.
                    // ValidateDates adds these stored values to today with AddMonths and AddDays.
                    _targetStartMonthColumnDescriptor = new IntegerColumnDescriptor(TaskTemplateEntity.TargetStartMonthColumnDescriptor, false, false, 0, 12);
                }
                return _targetStartMonthColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor TargetStartDayColumnDescriptor
        {
            get
            {
                if (_targetStartDayColumnDescriptor == null)
                {
                    _targetStartDayColumnDescriptor = new IntegerColumnDescriptor(TaskTemplateEntity.TargetStartDayColumnDescriptor, false, false, 0, 31);
                }
                return _targetStartDayColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StartTargetDateMethodKeyColumnDescriptor
        {
            get
            {
                if (_startTargetDateMethodKeyColumnDescriptor == null)
                {
                    // Start and complete method keys both point at the Target_Date_Method table,
                    // and ValidateDates compares their stored values with each other and against
                    // 999.
                    _startTargetDateMethodKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.StartTargetDateMethodKeyColumnDescriptor, false, false, false, "Target_Date_Method");
                }
                return _startTargetDateMethodKeyColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor TargetCompleteMonthColumnDescriptor
        {
            get
            {
                if (_targetCompleteMonthColumnDescriptor == null)
                {
                    _targetCompleteMonthColumnDescriptor = new IntegerColumnDescriptor(TaskTemplateEntity.TargetCompleteMonthColumnDescriptor, false, false, 0, 12);
                }
                return _targetCompleteMonthColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor TargetCompleteDayColumnDescriptor
        {
            get
            {
                if (_targetCompleteDayColumnDescriptor == null)
                {
                    _targetCompleteDayColumnDescriptor = new IntegerColumnDescriptor(TaskTemplateEntity.TargetCompleteDayColumnDescriptor, false, false, 0, 31);
                }
                return _targetCompleteDayColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor CompleteTargetDateMethodKeyColumnDescriptor
        {
            get
            {
                if (_completeTargetDateMethodKeyColumnDescriptor == null)
                {
                    _completeTargetDateMethodKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.CompleteTargetDateMethodKeyColumnDescriptor, false, false, false, "Target_Date_Method");
                }
                return _completeTargetDateMethodKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor TargetColumnDescriptor
        {
            get
            {
                if (_targetColumnDescriptor == null)
                {
                    // Target, completion event, comments and solution type name share the
                    // arguments false, false, 0, true.
                    _targetColumnDescriptor = new StringColumnDescriptor(TaskTemplateEntity.TargetColumnDescriptor, false, false, 0, true);
                }
                return _targetColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CompletionEventColumnDescriptor
        {
            get
            {
                if (_completionEventColumnDescriptor == null)
                {
                    _completionEventColumnDescriptor = new StringColumnDescriptor(TaskTemplateEntity.CompletionEventColumnDescriptor, false, false, 0, true);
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
                    _commentsColumnDescriptor = new StringColumnDescriptor(TaskTemplateEntity.CommentsColumnDescriptor, false, false, 0, true);
                }
                return _commentsColumnDescriptor;
            }
        }

        public static StringColumnDescriptor SolutionTypeNameColumnDescriptor
        {
            get
            {
                if (_solutionTypeNameColumnDescriptor == null)
                {
                    _solutionTypeNameColumnDescriptor = new StringColumnDescriptor(TaskTemplateEntity.SolutionTypeNameColumnDescriptor, false, false, 0, true);
                }
                return _solutionTypeNameColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffGroupingTypeKeyColumnDescriptor
        {
            get
            {
                if (_staffGroupingTypeKeyColumnDescriptor == null)
                {
                    // Staff grouping, qualifications filter and assignment method keys belong only
                    // to the template column set; the Task collection has no counterparts.
                    _staffGroupingTypeKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.StaffGroupingTypeKeyColumnDescriptor, false, false, false, "Staff_Grouping_Type");
                }
                return _staffGroupingTypeKeyColumnDescriptor;
            }
        }
        
        public static KeyColumnDescriptor StaffQualificationsFilterKeyColumnDescriptor
        {
            get
            {
                if (_staffQualificationsFilterKeyColumnDescriptor == null)
                {
                    // DataValidation passes this column to
                    // ScheduleItem.ValidateStaffQualificationsFilterKey under the name this entity
                    // member converts to. The descriptor refers to the table named "Filter".
                    _staffQualificationsFilterKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.StaffQualificationsFilterKey, false, false, false, "Filter");
                }
                return _staffQualificationsFilterKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffAssignmentMethodKeyColumnDescriptor
        {
            get
            {
                if (_staffAssignmentMethodKeyColumnDescriptor == null)
                {
                    // DataValidation checks this column through
                    // ScheduleItem.ValidateStaffAssignmentMethod, naming it by the literal
                    // "staff_assignment_method_KEY".
                    _staffAssignmentMethodKeyColumnDescriptor = new KeyColumnDescriptor(TaskTemplateEntity.StaffAssignmentMethodKeyColumnDescriptor, false, false, false, "Staff_Assignment_Method");
                }
                return _staffAssignmentMethodKeyColumnDescriptor;
            }
        }
        
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Reading each property here creates any descriptor not yet built, and the
                    // order listed is the collection's order.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                        {
                            ProjectTemplateKeyColumnDescriptor, 
                            CompletionOrderColumnDescriptor, 
                            ActivityKeyColumnDescriptor, 
                            StaffKeyColumnDescriptor, 
                            TrackingDescriptionKeyColumnDescriptor, 
                            BudgetedHoursColumnDescriptor, 
                            BudgetedAmountColumnDescriptor, 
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
                            StaffQualificationsFilterKeyColumnDescriptor, 
                            StaffAssignmentMethodKeyColumnDescriptor
                        });
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Each &amp; evaluates both operands, so all five checks run and may record errors even
        /// after an earlier one fails, and the row is valid only when every check returns true. Two
        /// column names are passed as string literals and one through the entity member's string
        /// conversion.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            return base.DataValidation(row) 
                & this.ValidateDates(row)
                & ProjectTemplate.ValidateTrackingDescriptionKey("tracking_description_KEY", row, ((ICommonDataService)this.DataService).LanguageProvider.Language) 
                & ScheduleItem.ValidateStaffQualificationsFilterKey(this.DataService, row, (string)TaskTemplateEntity.StaffQualificationsFilterKey, ((ICommonDataService)this.DataService).LanguageProvider.Language) 
                & ScheduleItem.ValidateStaffAssignmentMethod(this.DataService, row, "staff_assignment_method_KEY", ((ICommonDataService)this.DataService).LanguageProvider.Language);
        }

        /// <summary>
        /// Only added or modified rows are checked; other row states return true. The comparison
        /// runs only when none of the six method, month and day columns carries a column error, so
        /// it never works from a value already flagged.
        /// </summary>
        private bool ValidateDates([NotNull] DataRow row)
        {
            // Starts true and turns false only in the single failing branch below.
            bool retVal = true;

            /*
           ' Valid values for StartTargetDateMethodKey (Tax_Template.[target_date_method_KEY]) and CompleteTargetDateMethodKeyColumnDescriptor (Tax_Template.[complete__target_date_method_KEY])
           'Default = 0, Completion = 998, Due = 999, Scheduled = 1 

            */
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                // These six names must match the table's column names exactly, since the lookups
                // use string literals rather than entity members.
                DataColumn startTargetDateMethod = row.Table.Columns["start__target_date_method_KEY"];
                DataColumn completeTargetDateMethod = row.Table.Columns["complete__target_date_method_KEY"];

                DataColumn targetStartMonth = row.Table.Columns["target_start_month"];
                DataColumn targetStartDay = row.Table.Columns["target_start_day"];
                DataColumn targetCompleteMonth = row.Table.Columns["target_complete_month"];
                DataColumn targetCompleteDay = row.Table.Columns["target_complete_day"];

                // GetColumnError returns an empty string for a column with no error, so Length > 0
                // means an error is already recorded; the three empty branches only skip the
                // comparison.
                if (row.GetColumnError(startTargetDateMethod).Length > 0 || row.GetColumnError(completeTargetDateMethod).Length > 0)
                {
                    // don't check Schedule Dates when individual columns have errors
                }
                else if (row.GetColumnError(targetStartMonth).Length > 0 || row.GetColumnError(targetStartDay).Length > 0)
                {
                    // don't check Schedule Dates when individual columns have errors
                }
                else if (row.GetColumnError(targetCompleteMonth).Length > 0 || row.GetColumnError(targetCompleteDay).Length > 0)
                {
                    // don't check Schedule Dates when individual columns have errors
                }
                else
                {
                    // Values are compared as boxed objects, so Equals is true only for the same
                    // type and value in both method columns. When the methods differ, no
                    // comparison is made and the row passes.
                    object startAs = row[startTargetDateMethod];
                    object completeAs = row[completeTargetDateMethod];

                    if (startAs.Equals(completeAs))
                    {
                        // Both dates start from the same today, so the result depends on the
                        // offsets. The exception is near a month's end, where AddMonths clamps to
                        // the shorter month's last day before AddDays runs.
                        DateTime today = DateTime.Today;
                        // The unboxing casts need int values in all four month and day columns,
                        // and a DBNull there throws InvalidCastException. Example: a start offset
                        // of 1 month 0 days and a complete offset of 0 months 15 days put the
                        // start after the completion, so CompareTo returns 1.
                        DateTime startDate = today.AddMonths((int)row[targetStartMonth]).AddDays((int)row[targetStartDay]);
                        DateTime completeDate = today.AddMonths((int)row[targetCompleteMonth]).AddDays((int)row[targetCompleteDay]);

                        /*
                       ' Valid values for StartTargetDateMethodKey (Tax_Template.[target_date_method_KEY]) and CompleteTargetDateMethodKeyColumnDescriptor (Tax_Template.[complete__target_date_method_KEY])
                       'Default = 0, Completion = 998, Due = 999, Scheduled = 1 

                        */
                        int result = startDate.CompareTo(completeDate);

                        // if we're dealing with a due date, positive values are closer together
                        // otherwise, positive values mean that the complete date is sooner than the start
                        if (startAs.Equals(999))
                        {
                            // Negating the sign for method 999 flips the test. A start offset of
                            // 10 days and a complete offset of 5 days give CompareTo 1, negated to
                            // -1, so the row passes, while swapping the offsets makes it fail.
                            // Equal dates give 0 and pass either way. Since the two methods are
                            // equal here, checking startAs alone covers both.
                            result = result * -1;
                        }
                        if (result > 0)
                        {
                            // The message depends on the shared method: 999 gets the
                            // complete-before-start message, and any other method gets the
                            // start-before-complete message. Assigning RowError replaces any
                            // message already on the row.
                            if (startAs.Equals(999))
                            {
                                row.RowError = PracticeSchemaStrings.TaskTemplate_TargetCompleteMustBeLessThanStart(((ICommonDataService)this.DataService).LanguageProvider.Language);
                            }
                            else
                            {
                                row.RowError = PracticeSchemaStrings.TaskTemplate_TargetStartMustBeLessThanComplete(((ICommonDataService)this.DataService).LanguageProvider.Language);
                            }

                            retVal = false;
                        }
                    }
                }
            }

            return retVal;
        }
    }
}
