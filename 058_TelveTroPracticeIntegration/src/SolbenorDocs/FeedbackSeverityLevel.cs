/*
 * The severity that an upload message carries as IFeedbackItem.Severity.
 */
namespace TelveTro.Practice.Integration.SolbenorDocs
{
    public enum FeedbackSeverityLevel
    {
        Information,
        Warning,
        Error,
    }
}
