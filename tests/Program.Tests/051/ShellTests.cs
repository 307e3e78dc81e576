/*
 * Builds a small shell in a form: a root MainWorkItem, a main menu bar and a main toolbar in an
 * UltraToolbarsManagerWorkspace, and a navigation bar. Each is registered as a UI extension site
 * under the name the Elements builder gives. Elements maps the test enums onto bars, menus and
 * groups, so a test adds an element by command, caption and position and RebuildUIElements places
 * it. The tests check that a tool runs its command, that commands are excluded before sign-in, and
 * that rebuilding duplicates neither tools nor navigation groups. They also check that an element
 * needs a command and a caption, and that the shell setup keeps a splash form type.
 */
using TelveTro.Common.Controls;
using System.Reflection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Practices.CompositeUI.WinForms.UIElements;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.UIElements;
using TelveTro.Common.Shell;
using TelveTro.Common.Shell.WorkItems;
using Xunit;

namespace Program.Tests.P051
{
    public class ShellTests
    {
        /// <summary>
        /// Enumerations used only as positions for the builder; the bar names become toolbar keys
        /// through ToString.
        /// </summary>
        public enum Bars { MainMenu, Main }
        public enum Menus { File }
        public enum Groups { Home, Reports }
        public enum Links { Report }
        public enum Places { RefreshButton, RefreshMenuItem }

        /// <summary>The application's half of the builder: its menus, bars and where each position goes.</summary>
        private sealed class Elements : UIElementBuilder
        {
            /// <summary>
            /// The one extra navigation group, Reports, with no image.
            /// </summary>
            protected override void AddNavigationBarGroups(Collection<NavigationBarGroupInfo> groups) => groups.Add(new NavigationBarGroupInfo("Reports", Groups.Reports, (System.Drawing.Image)null));
            protected override void AddTopLevelMenus(Collection<TopLevelMenuInfo> topMenus) => topMenus.Add(new TopLevelMenuInfo("File", Menus.File, true));
            protected override void AddSingleItem(Enum menuPosition) { }
            public override Enum TopLevelMenus => Menus.File;
            public override Enum NavigationBarGroups => Groups.Home;
            public override Enum ToolBars => Bars.Main;
            public override Enum MainToolBar => Bars.Main;
            public override Enum MainNavigationBar => Groups.Home;
            public override Enum TopLevelMenuToolBar => Bars.MainMenu;
            public override Enum NavigationPaneItem => Groups.Home;
            public override Enum GoToToolStripItem => Places.RefreshButton;
            public override Enum GoToSubmenu => Menus.File;
            /// <summary>
            /// Sorts positions by type: a Links value goes to the navigation bar, RefreshButton to
            /// a toolbar, and anything else, RefreshMenuItem included, to a menu.
            /// </summary>
            public override UIElementType DetermineUIElementTypeEnumeration(Enum mystery) => mystery is Links ? UIElementType.NavigationBar : Places.RefreshButton.Equals(mystery) ? UIElementType.ToolBar : UIElementType.Menu;
            /// <summary>
            /// Toolbar items go on the main bar; all others go under the File menu.
            /// </summary>
            public override Enum DetermineParentSiteEnum(Enum position, UIElementType uiElementType) => uiElementType == UIElementType.ToolBar ? (Enum)Bars.Main : Menus.File;
            public override Enum DetermineParentMenuEnum(Enum mystery) => Menus.File;
            /// <summary>
            /// Only a Menus value is a menu; anything else gives null.
            /// </summary>
            public override Enum DetermineMenuEnumeration(Enum menu) => menu is Menus ? menu : null;
            /// <summary>
            /// A link belongs to the Reports group, and a Groups value is its own group; anything
            /// else gives null.
            /// </summary>
            public override Enum DetermineGroupEnumeration(Enum group) => group is Links ? Groups.Reports : group is Groups ? group : null;
            public override Enum DetermineParentToolBarEnum(Enum mystery) => Bars.Main;
            /// <summary>
            /// Any value that is not a Bars member falls back to the main bar.
            /// </summary>
            public override Enum DetermineToolBarEnumeration(Enum toolbar) => toolbar is Bars ? toolbar : Bars.Main;
            /// <summary>
            /// No default items for the standard menus.
            /// </summary>
            public override Enum[] FileDefaults => null;
            public override Enum[] EditDefaults => null;
            public override Enum[] HelpDefaults => null;
            public override Enum[] UserPreferencesDefaults => null;
        }

        /// <summary>What the start does for the shell: the main bars in the manager, the navigation bar and the three base sites.</summary>
        private static MainWorkItem Shell(Form form, Elements elements, out UltraToolbarsManagerWorkspace toolbars)
        {
            var workItem = new MainWorkItem();
            // Root of the tree, with the builder that creates its commands and services.
            workItem.InitializeRootWorkItem(new Builder());
            // The manager docks into the form, so its toolbars appear as ToolStrips among the
            // form's controls, which the first test clicks through.
            toolbars = new UltraToolbarsManagerWorkspace { DockWithinContainer = form };
            // The toolbar keys are the enum names, the same text the tests use to look the bars
            // up.
            toolbars.Toolbars.Add(new UltraToolbar(Bars.MainMenu.ToString()) { IsMainMenuBar = true });
            toolbars.Toolbars.Add(new UltraToolbar(Bars.Main.ToString()));
            // Each site is registered under the name the builder derives for that bar, which is
            // where the builder looks when it places elements.
            workItem.UIExtensionSites.RegisterSite(elements.GetToolBarSiteName(Bars.MainMenu), new ToolsCollectionUIAdapter(toolbars.Toolbars[Bars.MainMenu.ToString()].Tools));
            workItem.UIExtensionSites.RegisterSite(elements.GetToolBarSiteName(Bars.Main), new ToolsCollectionUIAdapter(toolbars.Toolbars[Bars.Main.ToString()].Tools));
            // The navigation bar site is registered under Groups.Home, which the builder reports
            // as its main navigation bar.
            workItem.UIExtensionSites.RegisterSite(elements.GetNavigationBarSiteName(Groups.Home), new UltraExplorerBarUIAdapterFactory().GetAdapter(new UltraExplorerBar()));
            return workItem;
        }

        [Fact]
        public void TheBuilderAddsAToolThatRunsItsCommand()
        {
            using (var form = new Form())
            {
                var elements = new Elements();
                var shell = Shell(form, elements, out var toolbars);
                int runs = 0;
                // The handler is attached before the build, on the same command that the tool
                // later runs.
                shell.Commands["HelpAbout"].ExecuteAction += (s, e) => runs++;

                // RefreshButton maps to a toolbar, so this element lands on the main bar.
                elements.Add("HelpAbout", "About", Places.RefreshButton);
                elements.RebuildUIElements(shell, toolbars);

                var tool = toolbars.Toolbars[Bars.Main.ToString()].Tools.Cast<ToolBase>().Single();
                Assert.Equal("About", tool.SharedProps.Caption);
                Assert.True(toolbars.Toolbars[Bars.Main.ToString()].Visible);
                // Clicking the ToolStrip item that the manager shows in the form runs the command
                // exactly once.
                form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text == "About").PerformClick();
                Assert.Equal(1, runs);
            }
        }

        [Fact]
        public void BeforeSignInOnlyTheDefaultCommandsAreAvailable()
        {
            // Nobody is signed in, whatever an earlier test left behind.
            var tokenActive = typeof(CommonServiceManager).GetField("_isCurrentAuthorizationTokenActive", BindingFlags.NonPublic | BindingFlags.Static);
            var before = tokenActive.GetValue(null);
            // The static field holds a delegate. One that returns false makes every check see no
            // active token until finally puts the old delegate back.
            tokenActive.SetValue(null, (Func<bool>)(() => false));
            try
            {
            using (var form = new Form())
            {
                var elements = new Elements();
                var shell = Shell(form, elements, out var toolbars);
                elements.Add("Refresh", "Refresh", Places.RefreshButton);
                elements.RebuildUIElements(shell, toolbars);
                // Before sign-in the Refresh command is excluded and its tool is hidden.
                Assert.Equal(CommandStatus.Excluded, shell.Commands["Refresh"].Status);
                Assert.False(toolbars.Toolbars[Bars.Main.ToString()].Tools.Cast<ToolBase>().Single().SharedProps.Visible);
            }
            }
            finally { tokenActive.SetValue(null, before); }
        }

        [Fact]
        public void RebuildingDoesNotDuplicateTools()
        {
            using (var form = new Form())
            {
                var elements = new Elements();
                var shell = Shell(form, elements, out var toolbars);
                elements.Add("HelpAbout", "About", Places.RefreshButton);
                elements.RebuildUIElements(shell, toolbars);
                // The second build has to reuse the tool the first one added.
                elements.RebuildUIElements(shell, toolbars);
                Assert.Single(toolbars.Toolbars[Bars.Main.ToString()].Tools.Cast<ToolBase>());
            }
        }

        [Fact]
        public void EachBuildMakesTheNavigationBarGroupOfALink()
        {
            using (var form = new Form())
            {
                var elements = new Elements();
                var shell = Shell(form, elements, out var toolbars);
                // A link element whose handler always returns true; Links positions map to the
                // Reports group.
                elements.Add("Report", (info, workItem, type, position, separator) => true, Links.Report);
                elements.RebuildUIElements(shell, toolbars);
                elements.RebuildUIElements(shell, toolbars);
                // After two builds the home site holds exactly one group, captioned Reports, and
                // the Reports group has a site of its own.
                Assert.Equal("Reports", shell.UIExtensionSites[elements.GetNavigationBarSiteName(Groups.Home)].Cast<UltraExplorerBarGroup>().Single().Text);
                Assert.True(shell.UIExtensionSites.Contains(elements.GetNavigationBarSiteName(Groups.Reports)));
            }
        }

        [Fact]
        public void AnElementNeedsACommandAndACaption()
        {
            var elements = new Elements();
            // A null command and an empty caption each throw an ArgumentException or a subtype of
            // it.
            Assert.ThrowsAny<ArgumentException>(() => elements.Add(null, "Refresh", Places.RefreshButton));
            Assert.ThrowsAny<ArgumentException>(() => elements.Add("Refresh", "", Places.RefreshButton));
        }

        [Fact]
        public void TheShellSetupKeepsTheSplashFormType()
        {
            var setup = new ApplicationShellSetup();
            // SplashForm reports the type given as the generic argument.
            setup.SetSplashForm<Form>();
            Assert.Equal(typeof(Form), setup.SplashForm);
        }
    }
}
