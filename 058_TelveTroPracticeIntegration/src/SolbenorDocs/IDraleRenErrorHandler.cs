using System;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// Receives the errors of an upload to the document store and answers its questions.
    /// </summary>
    public interface IDraleRenErrorHandler
    {
        IFeedbackCollector FeedbackCollector { get; }

        void GeneralErrorHandler(Exception ex);

        void GeneralErrorHandler(string message);

        /// <summary>
        /// What to do when a document of the same name is already stored.
        /// </summary>
        DraleRenFileConflictAction GetFileConflictInstruction(string fileName);
    }
}
