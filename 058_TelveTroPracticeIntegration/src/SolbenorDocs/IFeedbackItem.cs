namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// One message of an upload; Code -1 marks a general message, Id and Name the item it is about.
    /// </summary>
    public interface IFeedbackItem
    {
        int Code { get; }
        FeedbackSeverityLevel Severity { get; }
        string Id { get; }
        string Name { get; }
        string Text { get; }
    }
}
