/*
 * Drives one shared MainWindow, with the in-memory firm open, through its menu tools. Each Click
 * clears the window's Dialogs and Errors, calls the toolbar's click handler, and lets messages
 * run. A test then checks what the click left behind: the current screen, the dialogs the window's
 * timer closed, or the thread exceptions it noted. Tests that change state the others read, such
 * as the UI language or the help launcher, put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using Xunit;

namespace Program.Tests.P025
{
    /// <summary>
    /// Tests in the same named xUnit collection never run in parallel with one another.
    /// </summary>
    [Collection("037 firm")]
    public class MainWindowTests : IClassFixture<MainWindow>
    {
        private readonly MainWindow _window;
        /// <summary>
        /// xUnit builds the MainWindow once for the class and passes the same instance to every
        /// test, so one test's screen or language is still there for the next.
        /// </summary>
        public MainWindowTests(MainWindow window) { _window = window; }

        /// <summary>
        /// Depth first: each control comes before its own children, and then the next sibling
        /// follows.
        /// </summary>
        private static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void TheFirmOpensToTheEnd()
        {
            // FirmOpen holds whatever InstallNewGlobalDataService or HandleFirmOpened threw, so
            // null means both ran through.
            Assert.Null(_window.FirmOpen);
            Assert.NotNull(_window.Field<TimerPopupForm>("_timersForm"));   // made among the last steps
        }

        [Fact]
        public void TheWindowShowsItsOwnScreenPanelWithNothingOfTheShellsOverIt()
        {
            var own = _window.Field<Panel>("_screenPanel");

            // Of the main window's visible children, only the screen panel itself may overlap the
            // screen panel's bounds.
            Assert.Equal(new Control[] { own }, _window.Main.Controls.Cast<Control>().Where(c => c.Visible && c.Bounds.IntersectsWith(own.Bounds)));
        }

        /// <summary>
        /// Some tools open a screen in the container and others open a modal form, which the
        /// window's timer closes and records in Dialogs.
        /// </summary>
        [Theory]
        [InlineData("ActionsManageStaff", typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ManageStaffScreen))]
        [InlineData("FileExportCustomFormats", typeof(TelveTro.Practice.Presentation.File.Export.Report.ExportReportScreen))]
        [InlineData("FileExportClients", typeof(TelveTro.Practice.Presentation.File.Export.Client.ExportClientScreen))]
        [InlineData("FileExportStaff", typeof(TelveTro.Practice.Presentation.File.Export.Staff.ExportStaffScreen))]
        [InlineData("FileExportGLtoCSA", typeof(TelveTro.Practice.Presentation.File.Export.GL.ExportGLEntryScreen))]
        [InlineData("FileExportRemoteTimeEntryData", typeof(TelveTro.Practice.Presentation.File.Export.Client.ExportTimeEntryClientScreen))]
        [InlineData("ActionsAssessServiceCharges", typeof(TelveTro.Practice.Presentation.AssessServiceCharges.AssessServiceChargesScreen))]
        [InlineData("FileRestore", typeof(TelveTro.Practice.Presentation.File.RestoreFirmForm))]
        [InlineData("FileImportCustomFormats", typeof(TelveTro.Practice.Presentation.File.Import.Report.ImportReportForm))]
        public void AMenuItemOpensItsScreenOrDialog(string tool, Type screen)
        {
            _window.Click(tool);

            Assert.Empty(_window.Errors);
            // A modal form is found among the closed dialogs and a screen as CurrentScreen, so the
            // expected type may turn up in either one.
            Assert.Contains(_window.Dialogs.Cast<Control>().Concat(new[] { _window.CurrentScreen }), shown => screen.IsInstanceOfType(shown));
        }

        [Fact]
        public void ManageStaffsScheduleItemsTabShowsItsUrgentItems()
        {
            _window.Click("ActionsManageStaff");
            // Searches the whole control tree and takes the first tab control that has a
            // ScheduleItems tab.
            var tabs = All(_window.Main).OfType<UltraTabControl>().First(t => t.Tabs.Exists("ScheduleItems"));
            tabs.SelectedTab = tabs.Tabs["ScheduleItems"];
            // Lets the handlers for the tab change run before Errors is read.
            Application.DoEvents();

            Assert.Empty(_window.Errors);
            var items = All(tabs.SelectedTab.TabPage).OfType<TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ScheduleItemUrgentTabControl>().Single();
            Assert.True(items.UrgentGrid.DisplayLayout.Bands.Exists("UrgentDescription"));
        }

        [Fact]
        public void ManageStaffShowsItsTabsTexts()
        {
            _window.Click("ActionsManageStaff");

            var tabs = ((TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ManageStaffScreen)_window.CurrentScreen).Controls.OfType<UltraTabControl>().Single().Tabs;
            // Assert.Subset takes the superset first, so all three expected texts must be among
            // the tab texts, and other tabs are allowed.
            Assert.Subset(new HashSet<string>(tabs.Cast<UltraTab>().Select(t => t.Text)), new HashSet<string> { "Assignments", "Schedules", "Targets" });
        }

        [Fact]
        public void FileChangeToALanguageTakesIt()
        {
            try
            {
                // The culture follows the bar in the tool key; fr-CA is one of the two languages
                // the window registers for its brand.
                _window.Click("FileChangeTo|fr-CA");

                Assert.Equal("fr-CA", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("fr-CA", Formatter.CurrentUICulture.Name);
            }
            finally
            {
                // Goes back to en-US even if an assertion failed, because later tests on the
                // shared window read English tab texts.
                _window.Click("FileChangeTo|en-US");
            }
        }

        [Fact]
        public void HelpTopicsOpensTheBrandsHelpInTheBrowser()
        {
            var launched = new List<Uri>();
            var help = ZenlelixHelp.Default.GetHelpUri();   // as the firm open configured it
            ZenlelixHelp.Default.Configure(help, launched.Add);   // the browser launch, in place of a browser
            try
            {
                _window.Click("HelpTopics");
            }
            finally
            {
                // Configures the same help address again without the capturing launcher, so later
                // clicks no longer add to the local list.
                ZenlelixHelp.Default.Configure(help);
            }

            // The click must launch the configured help address exactly once.
            Assert.Equal(help, launched.Single());
            Assert.StartsWith("https://help.example/", help.AbsoluteUri);
        }
    }
}
