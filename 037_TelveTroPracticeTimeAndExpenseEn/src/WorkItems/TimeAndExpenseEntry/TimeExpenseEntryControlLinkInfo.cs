/*
 * Carries what is needed to open the time and expense entry control: a staff key, sheet date,
 * sheet entry key and a tab index that starts at -1.
 */
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class TimeExpenseEntryControlLinkInfo
    {
        private int _tabSelectedIndex = -1;

        public TimeExpenseEntryControlLinkInfo()
        {
            TelveTro.Common.Security.AuthorizationToken authorization = TelveTro.PracticeSchema.ServiceManager.TryGetCurrentAuthorization;
            // Uses the signed-in staff key only when an authorization exists and it grants entry
            // for self; otherwise the key is -1.
            if (authorization != null && authorization.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
            {
                StaffKey = authorization.StaffKey;
                return;
            }
            StaffKey = -1;
        }

        public System.Int32 StaffKey { get; set; }
        public System.Object SheetDate { get; set; }
        public System.Int32 TabSelectedIndex { get { return _tabSelectedIndex; } set { _tabSelectedIndex = value; } }
        public System.Int32 SheetEntryKey { get; set; }
    }
}
