/*
 * Provides a non-interactive handler for printing to DraleRen: it never asks to abandon the
 * upload, ignores the not-logged-in report, always answers file conflicts with Replace, and
 * records errors instead of showing them. Each error becomes a FeedbackItem with code -1 and Error
 * severity in the FeedbackCollector that each manager creates for itself. Callers read the
 * recorded errors through FeedbackCollector.Items.
 */
using System;
using System.Collections.ObjectModel;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    public class AutomatedPrintToDraleRenFeedbackManager : IPrintToDraleRenFeedbackManager, IDraleRenErrorHandler
    {
        public bool DetermineIfSolbenorUploadShouldBeAbandonedAfterProcessingOverrideOpportunity(ISolbenorPrintingDialogModel model)
        {
            return false;
        }

        public void ReportInabilityToBeLoggedInToSolbenor()
        {
            return;
        }

        public AutomatedPrintToDraleRenFeedbackManager()
        {
            this.FeedbackCollector = new FeedbackCollector();
        }
        
        public IFeedbackCollector FeedbackCollector { get; private set; }

        public void GeneralErrorHandler(Exception ex)
        {
            // Only the exception's message is kept; the id and name stay null.
            FeedbackCollector.AddFeedback(-1, FeedbackSeverityLevel.Error, null, null, ex.Message);
        }

        public void GeneralErrorHandler(string message)
        {
            FeedbackCollector.AddFeedback(-1, FeedbackSeverityLevel.Error, null, null, message);
        }

        public DraleRenFileConflictAction GetFileConflictInstruction(string fileName)
        {
            // Existing files are replaced without prompting.
            return DraleRenFileConflictAction.Replace;
        }
    }

    public class FeedbackItem : IFeedbackItem
    {
        public int Code { get; set; }
        public FeedbackSeverityLevel Severity { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class FeedbackCollector : IFeedbackCollector
    {
        public FeedbackCollector()
        {
            Items = new Collection<IFeedbackItem>();
        }

        public System.Collections.Generic.ICollection<IFeedbackItem> Items { get; private set; }
        
        public void AddFeedback(int code, FeedbackSeverityLevel severity, string id, string name, string text)
        {
            var feedbackItem = new FeedbackItem { Code = code, Severity = severity, Id = id, Name = name, Text = text };
            Items.Add(feedbackItem);
        }

        /// <summary>
        /// Each item is copied into a new FeedbackItem rather than added by reference.
        /// </summary>
        public void AppendFeedback(System.Collections.Generic.ICollection<IFeedbackItem> items)
        {
            foreach (var item in items)
            {
                AddFeedback(item.Code, item.Severity, item.Id, item.Name, item.Text);
            }
        }
    }
}
