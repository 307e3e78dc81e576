/*
 * Builds the report designer's summary property panel by reflection, runs its translation, and
 * checks that the summary-function label's text starts with the expected prefix.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.Design;
using Xunit;

namespace Program.Tests.P015
{
    public class AttributeStringsTests
    {
        [Fact]
        public void TheSummaryPanelLabelsItsSettingsWithTheirDescriptions()
        {
            // The panel type is found by full name in the assembly that holds
            // DesignAttributeResourceManager, so the test needs no compile-time reference to it.
            var type = typeof(DesignAttributeResourceManager).Assembly.GetType("TelveTro.Practice.Reports.Design.DesignerSummaryPropertyPanel");
            using (var panel = (Control)Activator.CreateInstance(type))
            {
                ((ITranslator)panel).PerformTranslation();
                var label = panel.Controls.Find("_summaryFunctionLabel", true).Single();
                Assert.StartsWith("Summary Function - ", label.Text);
            }
        }
    }
}
