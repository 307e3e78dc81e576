/*
 * Decides whether the current user may export, import-add or import-edit a contact, using role
 * checks on the current data service. Company and standalone contacts are judged only by role
 * helpers on ContactMultipleSelectionScreen. For client and staff contacts, lacking the base role
 * denies at once and holding the second role grants at once. Otherwise, and for any other contact
 * type, the contact row is read by key and the Contact table module's office-rights check decides.
 * Export uses view roles and rights, import-edit uses edit roles and rights, and import-add uses
 * only the add role.
 */
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;

static class ContactSynchronizationSecurityManager
{
    /// <summary>
    /// Returns true when the contact may be exported. Example: for a client contact, a user with
    /// Client_View but not Client_View_MOSO falls through to the per-office check on that contact's
    /// row.
    /// </summary>
    public static bool CanExport(int contactKey, ContactType contactType)
    {
        if (contactType == ContactType.Company || contactType == ContactType.Standalone)
        {
            return ContactMultipleSelectionScreen.HasBasicViewRole(contactType);
        }

        var dataService = ServiceManager.CurrentDataService;

        if (contactType == ContactType.Client)
        {
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_View))
            {
                return false;
            }

            if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_View_MOSO))
            {
                return true;
            }
        }
        else if (contactType == ContactType.Staff)
        {
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View))
            {
                return false;
            }

            if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSO))
            {
                return true;
            }
        }

        // Only these five columns are fetched for the office-rights check. A key with no matching
        // row makes QueryRow yield null, so the method returns false.
        var columnsToSelect = new[] { Fields.ContactKey, Fields.ClientOfficeKey, Fields.StaffOfficeKey, Fields.StaffKey, Fields.ContactTypeKey };
        var expression = Entities.Contact.Restrict(Fields.ContactKey == contactKey);
        var reader = dataService.QueryRow(expression.DropAllBut(columnsToSelect));
        return reader != null && PracticeSchema.TableModules.Contact.HasOfficeViewRights(dataService, reader);
    }

    public static bool CanImportAdd(ContactType contactType)
    {
        return HasAddRole(contactType);
    }

    /// <summary>
    /// Mirrors CanExport step for step, with edit roles in place of view roles and the office
    /// edit-rights check at the end.
    /// </summary>
    public static bool CanImportEdit(int contactKey, ContactType contactType)
    {
        if (contactType == ContactType.Company || contactType == ContactType.Standalone)
        {
            return ContactMultipleSelectionScreen.HasBasicEditRole(contactType);
        }

        var dataService = ServiceManager.CurrentDataService;

        if (contactType == ContactType.Client)
        {
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit))
            {
                return false;
            }

            if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit_MOSO))
            {
                return true;
            }
        }
        else if (contactType == ContactType.Staff)
        {
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit))
            {
                return false;
            }

            if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSO))
            {
                return true;
            }
        }

        var columnsToSelect = new[] { Fields.ContactKey, Fields.ClientOfficeKey, Fields.StaffOfficeKey, Fields.StaffKey, Fields.ContactTypeKey };
        var expression = Entities.Contact.Restrict(Fields.ContactKey == contactKey);
        var reader = dataService.QueryRow(expression.DropAllBut(columnsToSelect));
        return reader != null && PracticeSchema.TableModules.Contact.HasOfficeEditRights(dataService, reader);
    }

    internal static bool HasAddRole(ContactType contactType)
    {
        return ContactMultipleSelectionScreen.HasAddRole(contactType);
    }

    /// <summary>
    /// True when ContactMultipleSelectionScreen reports a basic view role for any contact type.
    /// </summary>
    internal static bool CanExportAtLeastOneContactType()
    {
        return ContactMultipleSelectionScreen.HasAnyBasicViewRole();
    }
}
