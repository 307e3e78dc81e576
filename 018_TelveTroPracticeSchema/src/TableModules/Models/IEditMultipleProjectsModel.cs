/*
 * A read-only view of a project used when editing many projects at once. It exposes ids,
 * descriptions, dates, budget figures, and staff assignment and recurrence text, plus the custom
 * field access inherited from IModelBaseWithCustomFields. Only DataSourceRow has a setter; every
 * other member is get-only.
 */
using System;
using System.ComponentModel;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface IEditMultipleProjectsModel : IModelBaseWithCustomFields {
        int ProjectNumber { get; }
        string LongDescription { get; }
        string Description { get; }
        string EngagementClientClientId { get; }
        string EngagementTemplateEngagementTemplateId { get; }
        string EngagementClientGalsaVelscription { get; }
        int PriorityKey { get; }
        DateTime? TargetStartDateUtc { get; }
        DateTime? TargetCompleteDateUtc { get; }
        DateTime? ActualStartDate { get; }
        DateTime? ActualCompleteDate { get; }
        int ExtensionNumber { get; }
        int? TrackingDescriptionKey { get; }
        string SolutionTypeName { get; }
        string ExtensionEvent { get; }
        string CompletionEvent { get; }
        string Target { get; }
        string ResponsibleStaffDescription { get; }
        string AssignedStaffList { get; }
        string DepartmentId { get; }
        string StaffQualificationsFilterDescription { get; }
        string StaffAssignmentMethodDescription { get; }
        string PriorityDescription { get; }
        string TrackingDescriptionDescription { get; }
        bool Reminder { get; }
        DateTime? ReminderDateLocal { get; }
        decimal BudgetedHours { get; }
        decimal BudgetedAmount { get; }
        bool BudgetedAmountIsCalculated { get; }
        decimal RemainingHours { get; }
        bool BudgetedBasedOnTasks { get; }
        int? CustomValueRowKey { get; }
        int ScheduleItemKey { get; }
        DateTime? CurrentDueDate { get; }
        DateTime? ReceivedDate { get; }
        string RecurrenceMethodDescription { get; }

        /// <summary>
        /// The indexer takes a property name and is marked CanBeNull, so callers must handle a null
        /// result; it has the same shape as IDataErrorInfo's indexer, though this interface does
        /// not derive from it.
        /// </summary>
        [CanBeNull]
        string this[ string propertyName ] { get; }

        /// <summary>
        /// Marked NotNull yet settable, so the row backing the model can be replaced but never
        /// cleared.
        /// </summary>
        [NotNull]
        DataRow DataSourceRow { get; set; }
    }
}
