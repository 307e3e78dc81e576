using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Presentation.Main;
using TelveTro.Practice.Presentation.Setup;
using Xunit;

namespace Program.Tests.P025
{
    [Collection("037 firm")]
    public class MenuScreenTests
    {
        private static T Field<T>(MainApp main, string name) => (T)typeof(MainApp).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);

        /// <summary>Clicks the tool as the toolbar reports it: the main window's ToolClick handler gets the tool.</summary>
        private static void Click(MainApp main, string key)
        {
            var tool = Field<UltraToolbarsManager>(main, "_menuUltraToolbarsManager").Tools[key];
            typeof(MainApp).GetMethod("MenuUltraToolbarsManager_ToolClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { tool.ToolbarsManager, new ToolClickEventArgs(tool) });
        }

        [Theory]
        [InlineData("ActionsManageStaff", typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ManageStaffScreen))]
        [InlineData("FileExportCustomFormats", typeof(TelveTro.Practice.Presentation.File.Export.Report.ExportReportScreen))]
        public void AMenuItemOpensItsPartsScreenInTheMainWindow(string tool, System.Type screen)
        {
            var firm = new Program.Tests.P037.Firm("Practice_ab12");
            var root = new WorkItem();
            root.InitializeRootWorkItem(new Builder());
            root.Services.Add<TelveTro.Common.DataService.ICommonDataService>(firm.Open());
            var before = SetupControl.WorkItem;
            SetupControl.WorkItem = root;   // as the start hands it on before the main window
            TelveTro.PracticeSchema.Settings.UserPreferences.AvailableStartupWindows.Clear();   // one main window per process
            try
            {
                using (Program.Tests.P037.Firm.Brand())
                using (var main = new MainApp())
                {
                    main.Show();
                    Application.DoEvents();
                    Click(main, tool);
                    Application.DoEvents();

                    var shown = Field<ScreenContainerPanel>(main, "_screenContainerPanel").CurrentScreen;
                    Assert.IsType(screen, shown);
                    Assert.True(shown.Visible);
                }
            }
            finally
            {
                root.Dispose();
                SetupControl.WorkItem = before;
            }
        }
    }
}
