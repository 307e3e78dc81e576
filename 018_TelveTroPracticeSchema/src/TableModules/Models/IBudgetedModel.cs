using System;

namespace TelveTro.PracticeSchema.TableModules.Models {
    /// <summary>
    /// You can't derive from Project or Task, as they are generated classes. So instead this interface gives you a virtual base class to use
    /// for consistently providing engagement/activity/etc info to share the code around updating Hours and Amount based
    /// on a double-base class it's called, and you can do something based on the engagement/activity/etc if it changed.
    /// </summary>
    public interface IBudgetedModel {
        /// <summary>
        /// Tells whether BudgetedAmount is computed rather than entered; it is settable so edits
        /// can change it.
        /// </summary>
        bool BudgetedAmountIsCalculated { get; set; }
        decimal BudgetedHours { get; set; }
        decimal BudgetedAmount { get; set; }
        /// <summary>
        /// The engagement, activity, tracking and staff keys are nullable because a record may lack
        /// them.
        /// </summary>
        int? EngagementKey { get; }
        int? ActivityKey { get; }
        DateTime? CurrentDueDate { get; }
        bool IsAssignedStaffMethod { get; }
        int? TrackingDescriptionKey { get; }
        int? PrimaryStaffAssignmentKey { get; }
    }
}
