/*
 * Drives the print screens through their private members. Listed builds an in-memory firm whose
 * one report category holds a standard report, a label and an invoice format, shows a screen on a
 * form, loads its tree of available reports and returns the report keys under each category node.
 * Resource lookups are swapped for one that returns the key, so report names need no resources,
 * and the old factory is restored afterwards. Two more tests check how a profile's report key is
 * read from a tree node key, and that statement selections are reloaded when preferences change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.Resources;
using Xunit;

namespace Program.Tests.P070
{
    public class PrintScreenTests
    {
        /// <summary>
        /// Any finds the screens' non-public instance members by reflection.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

        // Standard reports take their names from description resources by guid; here each name is its resource key.
        private sealed class Named : System.Resources.ResourceManager
        {
            /// <summary>
            /// Returns the requested key itself, so a lookup never fails for want of a resource.
            /// </summary>
            public override string GetString(string name, System.Globalization.CultureInfo culture) => name;
        }

        // The report keys File > Print Reports (or Print Labels & Letters) lists for a firm holding a report, a label and an invoice format.
        private static IEnumerable<object> Listed(ReportingScreen screen)
        {
            var firm = new P037.Firm("T");
            P037.Firm.Add(ReportCategoryEntity.Instance.FillSchema(firm.Tables, false), ("report_category_KEY", 1), ("description", "Clients"));
            var definitions = ReportDefinitionEntity.Instance.FillSchema(firm.Tables, false);
            // Keys 10, 11 and 12 are a standard report, a label and an invoice, all in category 1.
            foreach (var (key, type) in new[] { (10, ReportType.StandardReport), (11, ReportType.StandardLabel), (12, ReportType.Invoice) })
                P037.Firm.Add(definitions, ("report_definition_KEY", key), ("report_type_KEY", (int)type), ("report_category_KEY", 1), ("description", "R" + key), ("report_definition_guid", Guid.NewGuid()));
            // The firm is opened after its tables are filled, so the screen loads these rows.
            firm.Open();
            var factory = ResourceManagers.ResourceManagerFactory;
            // Every resource manager made while the screen loads is a Named one; the finally puts
            // the old factory back.
            ResourceManagers.ResourceManagerFactory = (name, assembly) => new Named();
            try
            {
                using (P037.Firm.Brand())
                using (var form = new Form())
                {
                    form.Controls.Add(screen);
                    // Showing the form creates the screen's controls before the loader is called.
                    form.Show();
                    typeof(ReportingScreen).GetMethod("LoadAvailableReportsAndProfiles", Any).Invoke(screen, null);
                    var tree = (UltraTree)typeof(ReportingScreen).GetField("_availableReportsUltraTree", Any).GetValue(screen);
                    // Nodes are read two levels deep, categories then reports, and materialized
                    // with ToList inside the using, before the form and its tree are disposed.
                    return tree.Nodes.Cast<UltraTreeNode>().SelectMany(category => category.Nodes.Cast<UltraTreeNode>()).Select(n => n.DataKey).ToList();
                }
            }
            finally { ResourceManagers.ResourceManagerFactory = factory; }
        }

        [Fact]
        public void PrintReportsListsTheStandardReports() => Assert.Equal(new object[] { 10 }, Listed(new ReportingScreen()));

        [Fact]
        public void PrintLabelsAndLettersListsTheLabels() => Assert.Equal(new object[] { 11 }, Listed(new PrintLabelScreen()));

        [Fact]
        public void SavingProfileOneTakesNoReportOfProfileTen()
        {
            // Builds a node key of profile 10 from the screen's own ProfileTag.
            string ofProfile = typeof(ReportingScreen).GetField("ProfileTag", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) + ".10.1.55";
            var profileKeyOf = typeof(ReportingScreen).GetMethod("GetReportProfileReportDefinitionKey", BindingFlags.NonPublic | BindingFlags.Static);

            // Profile 1 must not match a key of profile 10, even though "10" begins with "1";
            // profile 10 gets report key "55".
            Assert.Null(profileKeyOf.Invoke(null, new object[] { 1, new UltraTreeNode(ofProfile, "R") }));
            Assert.Equal("55", profileKeyOf.Invoke(null, new object[] { 10, new UltraTreeNode(ofProfile, "R") }));
        }

        [Fact]
        public void StatementsOfTheLastSelectionAreNotKeptOnceNoInclusionIsOn()
        {
            var firm = new P037.Firm("T");
            // One client with a credit balance of −20 is selected for statements.
            P037.Firm.Add(StatementSelectionEntity.Instance.FillSchema(firm.Tables, false), ("client_KEY", 5), ("posted_open_amount", -20m));
            var options = new UserReportOptions { DetailLine1 = new DetailLineOption(DetailDateRange.NoBalanceForward, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)) };
            firm.Open();
            var presenter = new PrintInvoiceStatementPresenter();
            foreach (var credits in new[] { true, false })
            {
                // Only credit inclusion changes between the two runs; every other inclusion is
                // off.
                firm.Preferences(("statement_include_credits", credits), ("statement_include_debits", false), ("statement_include_zero_balance_with_current_activity", false), ("statement_exclude_current_invoice_activity_clients", false));
                // Refreshed so the presenter reads the new preferences.
                UserPreferences.Instance.Refresh();
                presenter.LoadStatementSelectionsByFilter(null, options);
                // With credits included the client is selected; once credits are off, the same
                // presenter returns no rows, so the first load's result is not kept.
                Assert.Equal(credits ? 1 : 0, presenter.StatementDataSet.Tables[0].Rows.Count);
            }
        }
    }
}
