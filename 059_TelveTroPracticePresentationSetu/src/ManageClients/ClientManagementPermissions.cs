using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    /// <summary>
    /// The privilege checks of the client management screens, for the signed-in user.
    /// </summary>
    public static class ClientManagementPermissions
    {
        public static bool HasInteractionAddPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Add);
        }

        public static bool HasInteractionEditPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Edit);
        }

        public static bool HasInteractionDeletePermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Delete);
        }
    }
}
