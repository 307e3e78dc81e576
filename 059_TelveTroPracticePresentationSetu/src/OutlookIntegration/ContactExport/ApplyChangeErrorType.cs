/*
 * Classifies why applying a contact synchronization change failed. It covers None, failures to
 * create, find, commit or delete Outlook and practice contacts, COM errors, a general error, and
 * missing import or export permissions.
 */
namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public enum ApplyChangeErrorType
    {
        None,
        CouldNotCreateNewContactItem,
        CouldNotCommitChangeToOutlookContact,
        CouldNotCommitChangeToPracticeContact,
        CouldNotFindOutlookContactToDelete,
        CouldNotFindOutlookContactToUpdate,
        CouldNotFindPracticeContact,
        CouldNotDeleteOutlookContact,
        OutlookComError,
        Error,
        UserLacksPracticeSecurityPermissionImportAdd,
        UserLacksPracticeSecurityPermissionImportEdit,
        UserLacksPracticeSecurityPermissionExport
    }
}
