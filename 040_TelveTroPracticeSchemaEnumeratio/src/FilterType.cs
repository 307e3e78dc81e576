/*
 * Filter targets with explicit values from 1 to 45 that skip numbers; no two names share a value.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FilterType
    {
        Staff = 1,
        Activity = 2,
        Expense = 3,
        Client = 4,
        Engagement = 5,
        Project = 6,
        Office = 7,
        Sheet_Entry = 8,
        /// <summary>
        /// Numbers skip, e.g. 9 to 11 have no name, so a new member needs an explicit value that is
        /// not in use.
        /// </summary>
        Invoice = 12,
        Ledger_Entry = 13,
        Engagement_List = 14,
        Statement_Selection = 15,
        Ledger_Entry_SC = 19,
        Task = 23,
        Project_Template = 24,
        Interaction = 26,
        Contact = 27,
        Project_Template_Definition = 29,
        /// <summary>
        /// Interaction2 is 30, separate from Interaction at 26.
        /// </summary>
        Interaction2 = 30,
        Payroll_Check = 31,
        Employee = 32,
        Integration_Sheet_Entry = 34,
        Schedule_Item = 35,
        Staff_Benefit = 37,
        Billing_Decision_Collection = 38,
        Staff_Education_Credit = 39,
        Staff_Education_Cost = 41,
        Portal_User = 42,
        File_Transfer = 43,
        Recorded_Event = 44,
        Ledger_Entry_Taxing_Authority_Summary = 45
    }
}
