/*
 * Declares a store of upload feedback items that is filled one item at a time from its parts, or
 * from a batch of finished items.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// Collects the messages of an upload.
    /// </summary>
    public interface IFeedbackCollector
    {
        ICollection<IFeedbackItem> Items { get; }

        /// <summary>
        /// The five arguments match the members of IFeedbackItem, in the same order.
        /// </summary>
        void AddFeedback(int code, FeedbackSeverityLevel severity, string id, string name, string text);

        void AppendFeedback(ICollection<IFeedbackItem> items);
    }
}
