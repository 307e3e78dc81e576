/*
 * Decides whether the current user may edit scheduling for a given staff member, using the
 * privileges and staff key from the current data service's authorization.
 */
using System;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public static class CalendarSecurityHelper
    {
        public static bool CanEdit(Int32 otherStaffKey)
        {
            PrivilegesBase privileges = ServiceManager.CurrentDataService.Authorization.Privileges;

            // The for-others privilege alone is enough; the for-self privilege counts only when
            // otherStaffKey equals the authorization's own staff key.
            return privileges.HasRole(OtherPrivilege) || (privileges.HasRole(SelfPrivilege) && ServiceManager.CurrentDataService.Authorization.StaffKey == otherStaffKey);
        }

        private static Privilege SelfPrivilege => Privileges.CSP_Actions_ManStaff_Scheduling_ForSelf;

        private static Privilege OtherPrivilege => Privileges.CSP_Actions_ManStaff_Scheduling_ForOthers;
    }

}
