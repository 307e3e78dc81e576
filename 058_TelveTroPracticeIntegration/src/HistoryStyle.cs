namespace TelveTro.Practice.Integration
{
    /// <summary>
    /// Represents the possible values of the historyStyle attribute of a GlobalOptions element.
    /// </summary>
    public sealed class HistoryStyle
    {
        /// <summary>
        /// Indicates that the most important historical information is transferred when a change is imported.
        /// </summary>
        public const string CompleteHistory = "CompleteHistory";

        /// <summary>
        /// Indicates that the manner that status events were added, if required, is sufficient when a change is imported.
        /// </summary>
        public const string AddedStatusEvents = "AddedStatusEvents";

        /// <summary>
        /// Only holds string constants, so instances are never created.
        /// </summary>
        private HistoryStyle()
        {
        }
    }
}
