/*
 * Opens the main window for a firm and checks that the home screen holds one dashboard whose only
 * portlet is the system information portlet, and that this portlet is visible. All walks the
 * control tree depth-first, each control before its descendants.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Presentation.View;
using Xunit;

namespace Program.Tests.P044
{
    /// <summary>
    /// Joins the xUnit collection named "037 firm", so this test never runs in parallel with other
    /// tests in that collection.
    /// </summary>
    [Collection("037 firm")]
    public class DashboardScreenTests
    {
        private static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void TheHomeDashboardShowsItsDefaultPortletsAfterAFirmOpen()
        {
            using (var window = new P025.MainWindow())
            {
                var home = Assert.IsType<HomeDashboardScreen>(window.CurrentScreen);
                var dashboard = All(home).OfType<DashboardControl>().Single();
                Assert.Equal(new[] { "SystemInformationPortlet" }, dashboard.Portlets.Cast<object>().Select(p => p.GetType().Name));
                Assert.Contains((Control)dashboard.Portlets[0], All(dashboard).Where(c => c.Visible));
            }
        }
    }
}
