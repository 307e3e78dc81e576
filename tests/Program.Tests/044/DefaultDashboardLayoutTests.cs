/*
 * Opens a firm whose user-preference table has no rows, gathers portlets from the infolets
 * assembly and shows a client dashboard screen on a form. The dashboard must then hold the client
 * information infolet and the key totals portlet. Type names are sorted before the comparison, so
 * their order on the dashboard does not matter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Presentation.View;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P044
{
    public class DefaultDashboardLayoutTests
    {
        /// <summary>
        /// Recursive: yields each child, then that child's own descendants.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control c) =>
            c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));

        [Fact]
        public void ADashboardWithNoSavedLayoutGetsTheDefaultPortlets()
        {
            var firm = new P037.Firm("Firm");
            UserPreferenceEntity.Instance.FillSchema(firm.Tables, false);   // the user has saved no layout
            firm.Open();
            Portlets.Instance.GatherPortlets("TelveTro.Practice.Infolets");
            using (P037.Firm.Brand())
            using (var form = new Form())
            using (var screen = new ClientDashboardScreen())
            {
                form.Controls.Add(screen);
                form.Show();

                var dashboard = Descendants(screen).OfType<DashboardControl>().Single();
                Assert.Equal(new[] { "ClientInformationInfolet", "KeyTotalsPortlet" },
                    dashboard.Portlets.Cast<object>().Select(p => p.GetType().Name).OrderBy(n => n));
            }
        }
    }
}
