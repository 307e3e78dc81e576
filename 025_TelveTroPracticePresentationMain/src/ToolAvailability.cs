using TelveTro.Common;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main
{
    /// <summary>
    /// Every predicate takes the same (privileges, license) pair so all of them share one
    /// signature; many ignore one or both arguments.
    /// </summary>
    internal static class ToolAvailability
    {
        #region Utility Functions

        public static bool AddClientManagementItems([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            // A null privileges always hides the item, whatever the license allows.
            if (privileges == null)
                return false;

            // The feature must be licensed, unexpired and granted by role; an expired licence
            // hides the item even for a user with the role.
            return license.IsClientManagementEnabled && !license.IsClientManagementExpired &&
                   privileges.HasRole(Privileges.CSP_Data_Interact_Add);
        }

        public static bool AddItems([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            // True when any one of the four add groups qualifies; evaluation stops at the first
            // true result.
            return AddClientManagementItems(privileges, license) || AddOutlookItems(privileges, license) ||
                   AddProjectManagementItems(privileges, license) || AddStaffManagementItems(privileges, license);
        }

        /// <summary>
        /// Depends only on Outlook being installed; privileges and license play no part, so a null
        /// privileges still yields true when Outlook is present.
        /// </summary>
        public static bool AddOutlookItems([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return OutlookManager.IsOutlookInstalled;
        }

        public static bool AddProjectManagementItems([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            if (privileges == null)
                return false;

            return license.IsProjectManagementEnabled && !license.IsProjectManagementExpired &&
                   privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add);
        }

        public static bool AddStaffManagementItems([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            if (privileges == null)
                return false;

            return license.IsStaffManagementEnabled && !license.IsStaffManagementExpired &&
                   privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Add);
        }

        /// <summary>
        /// Determine if whatever is checking this is a CS Brand item
        /// </summary>
        public static bool CSBrand([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return BrandManager.BrandId == "CS";
        }

        /// <summary>
        /// Determine if whatever is checking this is not a Digital Tax brand item.
        /// </summary>
        public static bool NotDTBrand([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return BrandManager.BrandId != "DT";
        }

        /// <summary>
        /// Determine if whatever is checking this is a Digital Practice Management brand item.
        /// </summary>
        public static bool DigitaBrand([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return BrandManager.BrandId == "DPM";
        }

        /// <summary>
        /// Determine if whatever is checking this item is not a Digital Practice Management brand item.
        /// </summary>
        public static bool NotDigitaBrand([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return BrandManager.BrandId != "DPM";
        }

        /// <summary>
        /// Determine if language selection will be allowed.
        /// </summary>
        public static bool LanguageSelectionAllowed([CanBeNull] PrivilegesBase privileges = null, [CanBeNull] PracticeLicenseData license = null)
        {
            // The DT brand always allows language selection; other brands allow it only in debug
            // mode. Both arguments are optional so callers can omit them.
            return BrandManager.BrandId == "DT" || Debug(privileges, license);
        }

        /// <summary>
        /// Checks to see if Client Management is available.
        /// </summary>
        public static bool ClientManagement([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsClientManagementEnabled;
        }

        /// <summary>
        /// Checks to see if Client Management is available and if the client portal is active.
        /// </summary>
        public static bool ClientManagementAndNetFirm([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsPracticePortal && license.IsClientManagementEnabled;
        }

        /// <summary>
        /// Checks to see if Client Management is available and Outlook is installed.
        /// </summary>
        public static bool ClientManagementAndOutlook([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsClientManagementEnabled && TelveTro.Common.Office.Outlook.OutlookManager.IsOutlookInstalled;
        }

        /// <summary>
        /// Determine if Client Management is enabled, a client portal is active, and the current
        /// database is not a disconnected database.
        /// </summary>
        public static bool ClientManagementAndNetFirmAndNotDisconnectOpen([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            // The non-short-circuit & means IsDisconnectedDatabase is always called, even when the
            // portal or Client Management check is already false.
            return ClientManagementAndNetFirm(privileges, license) & !ServiceManager.CurrentAuthorization.IsDisconnectedDatabase();
        }

        /// <summary>
        /// Determine if custom portlets are available.
        /// </summary>
        public static bool CustomPortlets([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            if (privileges == null)
                return false;

            // The RSS news and web browser portlets count only outside the virtual office
            // environment, while firm news and report view count in either environment.
            bool haveWidescreenPortlets = !ZenlelixEnvironment.ZenlelixVirtualOffice && (privileges.HasRole(Privileges.CSP_View_HomeDash_CustPort_RSSNews) ||
                                privileges.HasRole(Privileges.CSP_View_HomeDash_WebBrowser));

            // Both the config switch and the custom portlet view role must allow it before any
            // portlet role is considered.
            if (!AppConfigFile.CustomPortletsDisable && privileges.HasRole(Privileges.CSP_Data_CustPort_View))
            {
                return (privileges.HasRole(Privileges.CSP_View_HomeDash_CustPort_FirmNews) ||
                    privileges.HasRole(Privileges.CSP_View_HomeDash_CustPort_ReportView)) || haveWidescreenPortlets;
            }

            return false;
        }

        /// <summary>
        /// Checks to see if debug mode is on.
        /// </summary>
        public static bool Debug([CanBeNull] PrivilegesBase privileges, [CanBeNull] PracticeLicenseData license)
        {
            return ProgramInitializationHelpers.InDebugMode();
        }

        /// <summary>
        /// Check to see if a disconnected data source exists.
        /// </summary>
        public static bool DisconnectedAvailable([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return MainApp.DisconnectedDataSourceExists();
        }

        /// <summary>
        /// Check to see if there is a disconnected data source and if the current
        /// database is the disconnected one.
        /// </summary>
        public static bool DisconnectedAvailableAndOpen([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return MainApp.DisconnectedDataSourceExists() && ServiceManager.CurrentAuthorization.IsDisconnectedDatabase();
        }

        public static bool GoFileRoom([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return Integration.GoFileRoom.Utilities.DisplayMenuItems;
        }

        /// <summary>
        /// Check if virtual office environment is not enabled
        /// </summary>
        public static bool NotVirtualOffice([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return !ZenlelixEnvironment.ZenlelixVirtualOffice;
        }

        /// <summary>
        /// Checks to see if Outlook is installed.
        /// </summary>
        public static bool OutlookInstalled([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return OutlookManager.IsOutlookInstalled;
        }

        /// <summary>
        /// Checks to see if Export to Solbenor is enabled.
        /// </summary>
        public static bool ExportToSolbenor([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return ExportToSolbenorManager.IsAvailable;
        }

        /// <summary>
        /// Checks to see if Project Management is available.
        /// </summary>
        public static bool ProjectManagement([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsProjectManagementEnabled;
        }

        /// <summary>
        /// Checks to see if Project or Staff Management is available.
        /// </summary>
        public static bool ProjectManagementOrStaffManagement([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsProjectManagementEnabled || license.IsStaffManagementEnabled;
        }

        /// <summary>
        /// Checks to see if security is enabled.
        /// </summary>
        public static bool SecurityEnabled([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return ServiceManager.CurrentAuthorization.SecurityEnabled;
        }

        /// <summary>
        /// Checks to see if Staff Management is available.
        /// </summary>
        public static bool StaffManagement([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return license.IsStaffManagementEnabled;
        }

        /// <summary>
        /// Checks to see if security is enabled and administrator privileges are available.
        /// </summary>
        public static bool SecurityEnabledAndAdministrator([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            return SecurityEnabled(privileges, license) && Administrator(privileges, license);
        }

        /// <summary>
        /// Checks to see if administrator privileges are available.
        /// </summary>
        public static bool Administrator([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            // Administrator means the role string is all '1' characters for exactly
            // MaxNumberOfStaticRoles positions, e.g. "1111" when there are four static roles; any
            // '0' or a length difference fails.
            return privileges != null && privileges.ToString() == new string('1', privileges.MaxNumberOfStaticRoles);
        }

        /// <summary>
        /// Checks to see if the time and expense entry form is available.
        /// </summary>
        public static bool TimeAndExpenseEntry([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            if (privileges == null)
                return false;

            // Review alone grants access only when a data service exists and the firm requires
            // sheet approval; the data service check comes first so FirmSettings is not read
            // without one.
            return privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) ||
                privileges.HasRole(Privileges.CSP_Actions_TEEntry_Integrated) ||
                (privileges.HasRole(Privileges.CSP_Actions_TEEntry_Review) &&
                 !ServiceManager.IsCurrentDataServiceNull() &&
                 PracticeSchema.Settings.FirmSettings.Instance.RequireSheetApproval);
        }

        /// <summary>
        /// Checks to see if the VAT period entry form is available.
        /// </summary>
        public static bool DigitaVatPeriodsEntry([CanBeNull] PrivilegesBase privileges, PracticeLicenseData license)
        {
            if (privileges == null)
                return false;

            // VAT periods are offered only under the DPM brand, even to users holding the VAT
            // period role.
            if (!DigitaBrand(privileges, license))
                return false;

            return privileges.HasRole(Privileges.CSP_Actions_VATPeriod);
        }

        #endregion
    }
}
