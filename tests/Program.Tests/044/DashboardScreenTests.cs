using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Presentation.View;
using Xunit;

namespace Program.Tests.P044
{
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
                Assert.Equal(new[] { "SystemInformationPortlet" },
                    All(home).OfType<DashboardControl>().SelectMany(d => d.Portlets.Cast<object>()).Select(p => p.GetType().Name));
            }
        }
    }
}
