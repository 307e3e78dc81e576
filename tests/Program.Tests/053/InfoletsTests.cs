using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Infolets.FinancialSummary;
using Xunit;

namespace Program.Tests.P053
{
    public class InfoletsTests
    {
        [Theory]
        [InlineData("FirmLinksPortlet", "Firm")]
        [InlineData("StaffLinksInfolet", "Staff")]
        [InlineData("ClientLinksInfolet", "Client")]
        public void TheLibraryLoadsByItsNameAndOffersEachLinksPortletOnItsDashboard(string portlet, string dashboard)
        {
            var type = Assembly.Load("TelveTro.Practice.Infolets").GetType("TelveTro.Practice.Infolets.SolutionsPortlet." + portlet, true);
            Assert.Single(type.GetCustomAttributes(typeof(PortletAttribute), false));
            var contexts = (Hashtable)type.GetProperty("ContextPrivileges").GetValue(null);
            Assert.Equal(new[] { dashboard }, contexts.Keys.Cast<string>());
        }

        [Fact]
        public void TheInteractionsPortletKeepsItsThirtyDayOptionInItsState()
        {
            using (var options = new InteractionsPortletOptionsControl())
            {
                var changes = 0;
                options.ShowLastThirtyDaysOnlyChanged += (s, e) => changes++;
                options.State = "<Options><ShowLastThirtyDaysOnly>true</ShowLastThirtyDaysOnly></Options>";
                Assert.True(options.ShowLastThirtyDaysOnly);
                Assert.Equal(1, changes);

                var saved = options.State;
                options.State = null;
                Assert.False(options.ShowLastThirtyDaysOnly);
                options.State = saved;
                Assert.True(options.ShowLastThirtyDaysOnly);
            }
        }

        [Fact]
        public void ShowingDetailsOpensTheDetailPaneAndLetsTheDetailGridBeGrouped()
        {
            using (var container = new SplitContainer())
            using (var grid = new UltraGrid())
            using (var options = new DetailGridOptionsControl { GridContainer = container, Grid = grid })
            {
                options.ShowDetails = true;
                Assert.False(container.Panel2Collapsed);

                options.GroupingEnabled = true;
                Assert.Equal(ViewStyleBand.OutlookGroupBy, grid.DisplayLayout.ViewStyleBand);
                Assert.Equal(DefaultableBoolean.True, grid.DisplayLayout.Override.AllowGroupBy);

                options.ShowDetails = false;
                Assert.True(container.Panel2Collapsed);
            }
        }

        [Fact]
        public void InvoiceDetailLinesFlagTheCustomValuesOfTheirOwnSheetEntries()
        {
            var memory = P059.MemoryDataService.Install();
            string query = null;
            memory.Answers["QueryTable"] = call => { query = Regex.Replace(call.Args[0].ToString(), @"\s+", " "); return new DataTable(); };

            PriorInvoicesData.GetDetail(5, null);

            Assert.Contains("(Restrict #<Custom_Value> (And (= table_information_KEY 120) (= row_KEY sheet_entry_KEY)))", query);
        }

        [Fact]
        public void ThePortletTextsComeFromTheEmbeddedStrings()
        {
            Assert.False(string.IsNullOrEmpty(PortletStrings.SolutionsPortlet_Default_New_Group_Name));
            Assert.Contains("{1}", PortletStrings.SolutionData_SolutionGroupNameAndNumber);
        }
    }
}
