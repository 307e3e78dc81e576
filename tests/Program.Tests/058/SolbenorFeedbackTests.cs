/*
 * Checks that the automated print feedback manager answers each file conflict with Replace, does
 * not abandon the upload, and records exceptions and plain messages as Error items in its
 * collector. It also checks that those items copy across to another collector.
 */
using System;
using System.Linq;
using TelveTro.Practice.Integration.SolbenorDocs;
using Xunit;

namespace Program.Tests.P058
{
    public class SolbenorFeedbackTests
    {
        [Fact]
        public void AutomatedManagerReplacesConflictsAndCollectsErrors()
        {
            var manager = new AutomatedPrintToDraleRenFeedbackManager();
            IDraleRenErrorHandler handler = manager;

            Assert.Equal(DraleRenFileConflictAction.Replace, handler.GetFileConflictInstruction("a.pdf"));
            Assert.False(manager.DetermineIfSolbenorUploadShouldBeAbandonedAfterProcessingOverrideOpportunity(null));
            handler.GeneralErrorHandler(new InvalidOperationException("boom"));
            handler.GeneralErrorHandler("second");
            // A note at Information level adds a third item, which the error filter below leaves
            // out.
            handler.FeedbackCollector.AddFeedback(-1, FeedbackSeverityLevel.Information, null, null, "note");

            var errors = handler.FeedbackCollector.Items.Where(i => i.Severity == FeedbackSeverityLevel.Error).Select(i => i.Text).ToList();
            Assert.Equal(new[] { "boom", "second" }, errors);

            var other = new FeedbackCollector();
            other.AppendFeedback(handler.FeedbackCollector.Items);
            Assert.Equal(3, other.Items.Count);
            // Every copied item, the two errors included, carries code -1.
            Assert.All(other.Items, i => Assert.Equal(-1, i.Code));
        }
    }
}
