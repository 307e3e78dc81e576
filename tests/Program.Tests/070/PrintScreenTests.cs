using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using Xunit;

namespace Program.Tests.P070
{
    public class PrintScreenTests
    {
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

        // Standard reports take their names from description resources by guid; here each name is its resource key.
        private sealed class Named : System.Resources.ResourceManager
        {
            public override string GetString(string name, System.Globalization.CultureInfo culture) => name;
        }

        // The report keys File > Print Reports (or Print Labels & Letters) lists for a firm holding a report, a label and an invoice format.
        private static IEnumerable<object> Listed(ReportingScreen screen)
        {
            var firm = new P037.Firm("T");
            P037.Firm.Add(ReportCategoryEntity.Instance.FillSchema(firm.Tables, false), ("report_category_KEY", 1), ("description", "Clients"));
            var definitions = ReportDefinitionEntity.Instance.FillSchema(firm.Tables, false);
            foreach (var (key, type) in new[] { (10, ReportType.StandardReport), (11, ReportType.StandardLabel), (12, ReportType.Invoice) })
                P037.Firm.Add(definitions, ("report_definition_KEY", key), ("report_type_KEY", (int)type), ("report_category_KEY", 1), ("description", "R" + key), ("report_definition_guid", Guid.NewGuid()));
            firm.Open();
            var factory = ResourceManagers.ResourceManagerFactory;
            ResourceManagers.ResourceManagerFactory = (name, assembly) => new Named();
            try
            {
                using (P037.Firm.Brand())
                using (var form = new Form())
                {
                    form.Controls.Add(screen);
                    form.Show();
                    typeof(ReportingScreen).GetMethod("LoadAvailableReportsAndProfiles", Any).Invoke(screen, null);
                    var tree = (UltraTree)typeof(ReportingScreen).GetField("_availableReportsUltraTree", Any).GetValue(screen);
                    return tree.Nodes.Cast<UltraTreeNode>().SelectMany(category => category.Nodes.Cast<UltraTreeNode>()).Select(n => n.DataKey).ToList();
                }
            }
            finally { ResourceManagers.ResourceManagerFactory = factory; }
        }

        [Fact]
        public void PrintReportsListsTheStandardReports() => Assert.Equal(new object[] { 10 }, Listed(new ReportingScreen()));

        [Fact]
        public void PrintLabelsAndLettersListsTheLabels() => Assert.Equal(new object[] { 11 }, Listed(new PrintLabelScreen()));
    }
}
