/*
 * Tracks an import's status from none and pending through in progress to success, failure or
 * cancellation.
 */
namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public enum ImportStatus
    {
        None,
        Pending,
        InProgress,
        Success,
        Failed,
        Cancelled
    }
}
