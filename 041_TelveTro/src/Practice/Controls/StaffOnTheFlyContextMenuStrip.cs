/*
 * Sets the edit, delete and add permissions on a staff record's context menu from the current
 * user's roles, before the base class applies its own checks. For another staff member's key, edit
 * needs the edit-others role, and delete and add each need their own role. For the user's own key,
 * edit needs only the view role and delete is always off. When PopupValue is not an int, neither
 * branch runs and the permissions keep their earlier values.
 */
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A specialized OnTheFlyContextMenuStrip that provides additional functionality related to managing Therapists.
    /// </summary>
    public class StaffOnTheFlyContextMenuStrip : TelveTro.Common.Controls.Grid.OnTheFlyContextMenuStrip
    {
        /// <summary>
        /// Performs security checks based on the current context and privileges.
        /// </summary>
        protected override void PerformSecurity()
        {
            if (PopupValue is int key &&
                key != ServiceManager.CurrentAuthorization.StaffKey)
            {
                AllowEdit =
                    ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others);
                AllowDelete =
                    ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
                AllowAdd =
                    ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
            }
            else if (PopupValue is int ownKey &&
                ownKey == ServiceManager.CurrentAuthorization.StaffKey)
            {
                AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View);
                AllowDelete = false;
                AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
            }
            base.PerformSecurity();
        }
    }
}
