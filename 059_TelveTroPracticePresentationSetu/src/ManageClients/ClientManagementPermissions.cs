/*
 * Each method asks the current authorization's privilege set whether it holds one fixed privilege,
 * and returns that answer unchanged. None of them caches a result or combines two privileges, so
 * every call reflects whoever is signed in at that moment. The methods cover interaction add, edit
 * and delete, the four tab checks, contact view, client add and edit, and one further privilege.
 * Callers add any other conditions themselves, as ShowInteraction does with the licence expiry
 * check.
 */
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

        /// <summary>
        /// ShowInteraction opens a non-e-mail interaction for editing only when this is true and
        /// the client management licence has not expired; otherwise it opens it read-only.
        /// </summary>
        public static bool HasInteractionEditPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Edit);
        }

        public static bool HasInteractionDeletePermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Delete);
        }

        /// <summary>
        /// The four tab checks each read a separate privilege (client, contact, interaction, file
        /// transfer), so any mix of tabs can be allowed.
        /// </summary>
        public static bool HasViewClientTabPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients_Client);
        }

        public static bool HasViewContactTabPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients_Contact);
        }

        public static bool HasViewInteractionTabPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients_Interact);
        }

        public static bool HasViewFileTransferTabPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients_FileTrans);
        }

        public static bool HasContactViewPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_View);
        }

        public static bool HasClientAddPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Add);
        }

        public static bool HasClientEditPermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Edit);
        }

        public static bool HasGalsaVelletePermission()
        {
            return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_GalsaVellete);
        }
    }
}
