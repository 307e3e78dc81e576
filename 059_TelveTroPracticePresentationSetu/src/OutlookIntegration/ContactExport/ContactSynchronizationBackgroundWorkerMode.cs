/*
 * Selects a background worker's task: calculating changes for all contacts or for one contact, or
 * applying changes.
 */
namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public enum ContactSynchronizationBackgroundWorkerMode
    {
        CalculateChangesForAllContacts,
        CalculateChangesOneOutlookContact,
        CalculateChangesOnePracticeContact,
        ApplyChanges
    }
}
