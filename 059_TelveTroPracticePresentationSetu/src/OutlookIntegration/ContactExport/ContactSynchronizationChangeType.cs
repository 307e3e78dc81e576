/*
 * Describes one synchronization change: none, add, modify or delete in Outlook, add or modify in
 * practice, or error.
 */
namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public enum ContactSynchronizationChangeType
    {
        None,
        AddToOutlook,
        DeleteFromOutlook,
        ModifyInOutlook,
        AddToPractice,
        ModifyInPractice,
        Error
    }
}
