using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("037 firm")]
    public class ManageStaffTabsTests
    {
        [Fact]
        public void ManageStaffShowsItsTabsTexts()
        {
            using (var window = new P025.MainWindow())
            {
                window.Click("ActionsManageStaff");

                var tabs = ((ManageStaffScreen)window.CurrentScreen).Controls.OfType<UltraTabControl>().Single().Tabs;
                Assert.Subset(new HashSet<string>(tabs.Cast<UltraTab>().Select(t => t.Text)), new HashSet<string> { "Assignments", "Schedules", "Targets" });
            }
        }
    }
}
