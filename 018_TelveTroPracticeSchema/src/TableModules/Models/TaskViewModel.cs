/*
 * Presents one task as a flat row joined with its client, schedule item, engagement, office,
 * principal client and priority data, and exposes each column as a typed property.
 * DefaultExpression defines that joined recordset, and CurrentStaffTaskExpression narrows it to
 * the tasks assigned to one staff key. TranslateFromPropertyToFieldName maps property names to the
 * same column names the getters and setters use, and GetDataPropertyName passes that map to the
 * base class with an empty string for unknown names. Several columns exist only because
 * DefaultExpression renames them, and the properties reach them by literal name. The expression,
 * the properties and the name map therefore have to change together.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    /// <summary>
    /// Each property reads and writes the column named in its own getter and setter. Nothing is
    /// cached in this class, so every read goes back to the bound row.
    /// </summary>
    public class TaskViewModel : ModelBaseForPractice, ISolutionModel
    {
        /// <summary>
        /// The default recordset expression for task view model objects
        /// </summary>
        [NotNull]
        public static Expression DefaultExpression
        {
            // The priority columns are renamed with a project__priority__ prefix, and
            // ProjectPriority reads one of them by that literal name. RemainingHours is redefined
            // so negative values read as zero: a task at -2.5 hours shows 0, and one at 3 shows 3.
            get
            {
                // A left join on the engagement client and its principal client keeps tasks that
                // have no client. The plain Join calls drop any task that lacks a matching schedule
                // item, engagement or priority.
                return Entities.Task
                    .LeftJoin(Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.Name1, Fields.PrincipalClientKey, Fields.Complexity)
                        .Rename(Fields.ClientKey, Fields.EngagementClientKey)
                        .Rename(Fields.Name1, Fields.ClientName1),

                        Fields.EngagementClientKey)
                    .Join(Entities.ScheduleItem
                        .DropAllBut(Fields.StaffAssignmentMethodKey, Fields.StaffQualificationsFilterDescription, Fields.ScheduleItemKey),

                        Fields.ScheduleItemKey)
                    .Join(Entities.Engagement
                        .DropAllBut(Fields.EngagementKey, Fields.OfficeKey),

                        Fields.EngagementKey)
                    .LeftJoin(Entities.Office
                    // Pull off columns, then re-add them as ones we want
                        .DropAllBut(Fields.OfficeKey, Fields.OfficeId, new FieldReference("office_id_sortable")),

                        Fields.OfficeKey)
                    .LeftJoin(Entities.Client
                    // Pull off columns, then re-add them as ones we want
                        .DropAllBut(Fields.ClientKey, Fields.ClientId, new FieldReference("client_id_sortable"))
                    // Perform renames in place
                        .Rename(Fields.ClientKey, Fields.PrincipalClientKey)
                        .Rename(Fields.ClientId, new FieldReference("principal__client_id"))
                        .Rename(new FieldReference("client_id_sortable"), new FieldReference("principal__client_id_sortable")),

                        Fields.PrincipalClientKey)
                    .Join(Entities.Priority
                    .Rename(Fields.PriorityKey, new FieldReference("project__priority_KEY"))
                    .Rename(Fields.Description, new FieldReference("project__priority__description"))
                    .Rename(Fields.Sort, new FieldReference("project__priority__sort")),

                        new FieldReference("project__priority_KEY"))
                    .Redefine(Fields.RemainingHours,
                        Expression.IfThenElse(Fields.RemainingHours > 0, Fields.RemainingHours, (Expression)0)

                    );

            }
        }


        /// <summary>
        /// Keeps a task only when its schedule item key is among the assignment rows for staffKey.
        /// Because this is a filter and not a join, a task assigned to several staff appears once
        /// in each of their lists, never twice in one list.
        /// </summary>
        [NotNull]
        public static Expression CurrentStaffTaskExpression(int staffKey)
        {
            // The subquery keeps only the ScheduleItemKey column, which the In test needs.
            return DefaultExpression.Restrict(Fields.ScheduleItemKey
                .In(Entities.ScheduleItemAssignment
                .Restrict(Fields.StaffKey == staffKey)
                .DropAllBut(Fields.ScheduleItemKey)));
        }

        /// <summary>
        /// TaskKey, ProjectKey and TaskNumber use the Int overload that takes no default value.
        /// </summary>
        public int TaskKey
        {
            get
            {
                return GetValue_Int(TaskEntity.TaskKey);
            }

            set
            {
                SetValue_Int(TaskEntity.TaskKey, value);
            }
        }

        public int ProjectKey
        {
            get
            {
                return GetValue_Int(TaskEntity.ProjectKey);
            }

            set
            {
                SetValue_Int(TaskEntity.ProjectKey, value);
            }
        }

        public int TaskNumber
        {
            get
            {
                return GetValue_Int(TaskEntity.TaskNumber);
            }

            set
            {
                SetValue_Int(TaskEntity.TaskNumber, value);
            }
        }

        /// <summary>
        /// Passes 1 as the default value, unlike the other integer properties above.
        /// </summary>
        public int CompletionOrder
        {
            get
            {
                return GetValue_Int(TaskEntity.CompletionOrder, 1);
            }

            set
            {
                SetValue_Int(TaskEntity.CompletionOrder, value);
            }
        }

        /// <summary>
        /// Passes false as the default value for the Ready column.
        /// </summary>
        public bool Ready
        {
            get
            {
                return GetValue_Bool(TaskEntity.Ready, false);
            }

            set
            {
                SetValue_Bool(TaskEntity.Ready, value);
            }
        }

        /// <summary>
        /// The string properties here pass string.Empty as the default. AssignedStaffId,
        /// AssignedStaffDescription, Comments and StaffQualificationsFilterDescription use the
        /// overload without one.
        /// </summary>
        public string Description
        {
            get
            {
                return GetValue_String(TaskEntity.Description, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.Description, value);
            }
        }

        public string ActivityId
        {
            get
            {
                return GetValue_String(TaskEntity.ActivityActivityId, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.ActivityActivityId, value);
            }
        }

        public string ActivityActivityDescription
        {
            get
            {
                return GetValue_String(TaskEntity.ActivityDescription, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.ActivityDescription, value);
            }
        }

        /// <summary>
        /// Reads a staff list column on the task entity. The ID list below uses a Fields name
        /// instead of a TaskEntity constant.
        /// </summary>
        public string AssignedStaffList
        {
            get
            {
                return GetValue_String(TaskEntity.AssignedStaffList, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.AssignedStaffList, value);
            }
        }

        /// <summary>
        /// The column name comes from Fields and not TaskEntity. TranslateFromPropertyToFieldName
        /// returns the same Fields name, so the two must stay in step.
        /// </summary>
        public string AssignedStaffIdList
        {
            get
            {
                return GetValue_String(Fields.AssignedStaffIdList.Name, string.Empty);
            }

            set
            {
                SetValue_String(Fields.AssignedStaffIdList.Name, value);
            }
        }

        /// <summary>
        /// The target and actual dates are nullable, so a task with no date reads null here instead
        /// of a default date.
        /// </summary>
        public DateTime? TargetStartDate
        {
            get
            {
                return GetValue_NullableDateTime(TaskEntity.TargetStartDate);
            }

            set
            {
                SetValue_NullableDateTime(TaskEntity.TargetStartDate, value);
            }
        }

        public DateTime? TargetCompleteDate
        {
            get
            {
                return GetValue_NullableDateTime(TaskEntity.TargetCompleteDate);
            }

            set
            {
                SetValue_NullableDateTime(TaskEntity.TargetCompleteDate, value);
            }
        }

        public string TrackingDescription
        {
            get
            {
                return GetValue_String(TaskEntity.TrackingDescriptionDescription, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.TrackingDescriptionDescription, value);
            }
        }

        public DateTime? ActualStartDate
        {
            get
            {
                return GetValue_NullableDateTime(TaskEntity.ActualStartDate);
            }

            set
            {
                SetValue_NullableDateTime(TaskEntity.ActualStartDate, value);
            }
        }

        public DateTime? ActualCompleteDate
        {
            get
            {
                return GetValue_NullableDateTime(TaskEntity.ActualCompleteDate);
            }

            set
            {
                SetValue_NullableDateTime(TaskEntity.ActualCompleteDate, value);
            }
        }

        public int ScheduleItemKey
        {
            get
            {
                return GetValue_Int(TaskEntity.ScheduleItemKey);
            }

            set
            {
                SetValue_Int(TaskEntity.ScheduleItemKey, value);
            }
        }

        /// <summary>
        /// SolutionTypeName and Target are plain task columns read and written like the others.
        /// </summary>
        public string SolutionTypeName
        {
            get
            {
                return GetValue_String(TaskEntity.SolutionTypeName, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.SolutionTypeName, value);
            }
        }

        public string Target
        {
            get
            {
                return GetValue_String(TaskEntity.Target, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.Target, value);
            }
        }

        /// <summary>
        /// The project number, template ID and description come from TaskEntity column constants
        /// that refer to project and project template columns.
        /// </summary>
        public int ProjectNumber
        {
            get
            {
                return GetValue_Int(TaskEntity.ProjectProjectNumber);
            }

            set
            {
                SetValue_Int(TaskEntity.ProjectProjectNumber, value);
            }
        }

        public string ProjectId
        {
            get
            {
                return GetValue_String(TaskEntity.ProjectTemplateProjectTemplateId, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.ProjectTemplateProjectTemplateId, value);
            }
        }

        public string ProjectDescription
        {
            get
            {
                return GetValue_String(TaskEntity.ProjectDescription, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.ProjectDescription, value);
            }
        }

        /// <summary>
        /// Reads the column created by the priority rename in DefaultExpression. The literal must
        /// match that rename and the literal returned for ProjectPriority in
        /// TranslateFromPropertyToFieldName.
        /// </summary>
        public string ProjectPriority
        {
            get
            {
                return GetValue_String("project__priority__description", string.Empty);
            }

            set
            {
                SetValue_String("project__priority__description", value);
            }
        }

        public string ClientId
        {
            get
            {
                return GetValue_String(TaskEntity.ClientClientId, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.ClientClientId, value);
            }
        }

        public string GalsaVelscription
        {
            get
            {
                return GetValue_String(TaskEntity.GalsaVelscription, string.Empty);
            }

            set
            {
                SetValue_String(TaskEntity.GalsaVelscription, value);
            }
        }

        /// <summary>
        /// Read-only. The getter uses ClientEntity.Complexity, while the name map returns
        /// Fields.Complexity.Name for this property.
        /// </summary>
        public string ClientComplexity
        {
            get
            {
                return GetValue_String(ClientEntity.Complexity, string.Empty);
            }
        }

        /// <summary>
        /// Read-only. It reads the column created by renaming Name1 in the engagement client left
        /// join of DefaultExpression.
        /// </summary>
        public string ClientName1
        {
            get
            {
                return GetValue_String(Fields.ClientName1.Name, string.Empty);
            }
        }

        /// <summary>
        /// Reads the column created by renaming ClientId in the principal client left join, which
        /// keeps it apart from the engagement client's ID.
        /// </summary>
        public string PrincipalClientId
        {
            get
            {
                return GetValue_String("principal__client_id", string.Empty);
            }

            set
            {
                SetValue_String("principal__client_id", value);
            }
        }

        /// <summary>
        /// Reads the column by its literal name, and the name map returns the same literal, so both
        /// must change together.
        /// </summary>
        public string OfficeId
        {
            get
            {
                return GetValue_String("office_id", string.Empty);
            }

            set
            {
                SetValue_String("office_id", value);
            }
        }

        /// <summary>
        /// AssignedStaffId and AssignedStaffDescription use the string overloads without a default
        /// value.
        /// </summary>
        public string AssignedStaffId
        {
            get
            {
                return GetValue_String(TaskEntity.StaffStaffId);
            }

            set
            {
                SetValue_String(TaskEntity.StaffStaffId, value);
            }
        }

        public string AssignedStaffDescription
        {
            get
            {
                return GetValue_String(Fields.StaffDescription.Name);
            }

            set
            {
                SetValue_String(Fields.StaffDescription.Name, value);
            }
        }

        /// <summary>
        /// The budget and posted figures are decimal columns read and written directly, with no
        /// rounding in this class.
        /// </summary>
        public decimal BudgetedHours
        {
            get
            {
                return GetValue_Decimal(TaskEntity.BudgetedHours);
            }

            set
            {
                SetValue_Decimal(TaskEntity.BudgetedHours, value);
            }
        }

        public decimal BudgetedAmount
        {
            get
            {
                return GetValue_Decimal(TaskEntity.BudgetedAmount);
            }

            set
            {
                SetValue_Decimal(TaskEntity.BudgetedAmount, value);
            }
        }

        public decimal PostedActualHours
        {
            get
            {
                return GetValue_Decimal(TaskEntity.PostedActualHours);
            }

            set
            {
                SetValue_Decimal(TaskEntity.PostedActualHours, value);
            }
        }

        public decimal PostedActualAmount
        {
            get
            {
                return GetValue_Decimal(TaskEntity.PostedActualAmount);
            }

            set
            {
                SetValue_Decimal(TaskEntity.PostedActualAmount, value);
            }
        }

        /// <summary>
        /// The two variance properties and the two over-budget flags below have no setters. They
        /// only read columns already present in the recordset.
        /// </summary>
        public decimal BudgetedHoursVariance
        {
            get
            {
                return GetValue_Decimal(TaskEntity.BudgetedHoursVariance);
            }
        }

        public decimal BudgetedAmountVariance
        {
            get
            {
                return GetValue_Decimal(TaskEntity.BudgetedAmountVariance);
            }
        }

        public bool IsOverBudgetedHours
        {
            get
            {
                return GetValue_Bool(TaskEntity.IsOverBudgetedHours);
            }
        }

        public bool IsOverBudgetedAmount
        {
            get
            {
                return GetValue_Bool(TaskEntity.IsOverBudgetedAmount);
            }
        }

        /// <summary>
        /// The setter stores the value as given. Negative values read as zero only when the
        /// recordset is built through DefaultExpression.
        /// </summary>
        public decimal RemainingHours
        {
            get
            {
                return GetValue_Decimal(TaskEntity.RemainingHours);
            }

            set
            {
                SetValue_Decimal(TaskEntity.RemainingHours, value);
            }
        }

        public string Comments
        {
            get
            {
                return GetValue_String(TaskEntity.Comments);
            }

            set
            {
                SetValue_String(TaskEntity.Comments, value);
            }
        }

        /// <summary>
        /// This column comes from the schedule item join in DefaultExpression, not from the task
        /// entity.
        /// </summary>
        public string StaffQualificationsFilterDescription
        {
                get { return GetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription);}
            set { SetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription, value); }
        }

        // Express as a boolean for databinding simplicity, even though the column is an int
        public bool IsInWorkQueue
        {
            get
            {
                // Any stored method other than WorkQueue reads false, and a missing value counts
                // as Manual and also reads false.
                return GetValue_Enum<StaffAssignmentMethod>(ScheduleItemEntity.StaffAssignmentMethodKey, StaffAssignmentMethod.Manual) == StaffAssignmentMethod.WorkQueue;
            }

            set
            {
                // Writing false always stores Manual, so any assignment method other than
                // WorkQueue or Manual is replaced on a false write.
                SetValue_Enum(ScheduleItemEntity.StaffAssignmentMethodKey, value ? StaffAssignmentMethod.WorkQueue : StaffAssignmentMethod.Manual);
            }
        }


        /// <summary>
        /// Unknown property names give an empty string here instead of the null that the name map
        /// returns.
        /// </summary>
        public override string GetDataPropertyName(string propertyName)
        {
            return TranslateFromPropertyToFieldName(propertyName) ?? string.Empty;
        }

        /// <summary>
        /// Gets the db Field Names for this particular entity.
        /// </summary>
        public static string TranslateFromPropertyToFieldName(string propertyName)
        {
            // Each case returns the column that the matching property reads, and any unlisted name
            // returns null. A property added above needs a case here too, or GetDataPropertyName
            // returns an empty string for it.
            switch (propertyName)
            {
                case "TaskKey":
                    return TaskEntity.TaskKey;
                case "ProjectKey":
                    return TaskEntity.ProjectKey;
                case "TaskNumber":
                    return TaskEntity.TaskNumber;
                case "CompletionOrder":
                    return TaskEntity.CompletionOrder;
                case "Description":
                    return TaskEntity.Description;
                // ReadyDescription has no property in this class, but it maps to the same Ready
                // column.
                case "Ready":
                case "ReadyDescription":
                    return TaskEntity.Ready;
		        case "ActivityId":
                    return TaskEntity.ActivityActivityId;
                case "ActivityActivityDescription":
                    return TaskEntity.ActivityDescription;
				case "AssignedStaffList":
					return TaskEntity.AssignedStaffList;
				case "TargetStartDate":
                    return TaskEntity.TargetStartDate;
                case "TargetCompleteDate":
                    return TaskEntity.TargetCompleteDate;
                case "TrackingDescription":
                    return TaskEntity.TrackingDescriptionDescription;
                case "ActualStartDate":
                    return TaskEntity.ActualStartDate;
                case "ActualCompleteDate":
                    return TaskEntity.ActualCompleteDate;
                case "ScheduleItemKey":
                    return TaskEntity.ScheduleItemKey;
                case "SolutionTypeName":
                    return TaskEntity.SolutionTypeName;
                case "Target":
                    return TaskEntity.Target;
                case "ProjectNumber":
                    return TaskEntity.ProjectProjectNumber;
                case "ProjectId":
                    return TaskEntity.ProjectTemplateProjectTemplateId;
                case "ProjectDescription":
                    return TaskEntity.ProjectDescription;
                case "ClientId":
                    return TaskEntity.ClientClientId;
                case "GalsaVelscription":
                    return TaskEntity.GalsaVelscription;
                case "ClientName1":
                    return Fields.ClientName1.Name;
                // These literals match the column names created by the renames in
                // DefaultExpression and read by the properties above.
                case "PrincipalClientId":
                    return "principal__client_id";
                case "OfficeId":
                    return "office_id";
                case "AssignedStaffId":
                    return TaskEntity.StaffStaffId;
		        case "AssignedStaffDescription":
			        return Fields.StaffDescription.Name;
		        case "AssignedStaffIdList":
			        return Fields.AssignedStaffIdList.Name;
                case "BudgetedHours":
                    return TaskEntity.BudgetedHours;
                case "PostedActualHours":
                    return TaskEntity.PostedActualHours;
                case "PostedActualAmount":
                    return TaskEntity.PostedActualAmount;
                case "BudgetedAmount":
                    return TaskEntity.BudgetedAmount;
                case "RemainingHours":
                    return TaskEntity.RemainingHours;
                case "Comments":
                    return TaskEntity.Comments;
                case "BudgetedHoursVariance":
                    return TaskEntity.BudgetedHoursVariance;
                case "BudgetedAmountVariance":
                    return TaskEntity.BudgetedAmountVariance;
                case "IsOverBudgetedHours":
                    return TaskEntity.IsOverBudgetedHours;
                case "IsOverBudgetedAmount":
                    return TaskEntity.IsOverBudgetedAmount;
                case "ProjectPriority":
                    return "project__priority__description";
                case "ClientComplexity":
                    return Fields.Complexity.Name;
                // IsInWorkQueue maps to the integer assignment method column, even though the
                // property is exposed as a bool.
                case "IsInWorkQueue":
                    return ScheduleItemEntity.StaffAssignmentMethodKey;
                case "StaffQualificationsFilterDescription":
                    return ScheduleItemEntity.StaffQualificationsFilterDescription;
                default:
                    return null;
            }
        }
    }
}
