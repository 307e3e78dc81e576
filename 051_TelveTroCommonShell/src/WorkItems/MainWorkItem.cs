/*
 * Runs the shell's startup and login sequence for the main work item. At run start it adds a
 * navigation pane controller when shell setup asks for one. On each activation it builds the
 * logged-out File and Help menus and, if no authorization token is active, starts licensing and
 * the login service. The LoginSuccess subscription then raises events in a fixed order, adds the
 * menu controller, the logged-in default menus and the go-to tools, and then rebuilds the UI
 * elements. The navigation pane controller stored under _navigationPaneController is the state
 * shared between run start and login.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Services;
using TelveTro.Common.Shell.Controllers.NavigationPane;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Win;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Shell.WorkItems
{
    /// <summary>
    /// Application specific main work item.
    /// </summary>
    public class MainWorkItem : WorkItem
    {
        /// <summary>
        /// Key into workitem state where we store the navigation pane controller.
        /// </summary>
        private const string _navigationPaneController = "_navigationPaneController";

        /// <summary>
        /// Constructor: creates a new instance of MainWorkItem.
        /// </summary>
        public MainWorkItem()
        {
            // Assigns this instance to the static WorkItem of the dropdown list manager during
            // construction, before any activation or login step runs; constructing a later
            // MainWorkItem would replace it.
            DropDownListManagerBase.WorkItem = this;
        }

        #region Events
        /// <summary>
        /// Event publication to signal that the status bar text has changed.
        /// </summary>
        [EventPublication("CommonShell/status update")]
        public event EventHandler<DataEventArgs<string>> UpdateStatusText;

        /// <summary>
        /// Event fired after login was successful.
        /// </summary>
        [EventPublication("ModuleLoginSuccess")]
        public event EventHandler ModuleLoginSuccess;
        #endregion

        #region Event subs/pubs
        /// <summary>
        /// Event fired after login was successful.
        /// Override this method to take specific action On Login success.
        /// </summary>
        [EventSubscription("LoginSuccess")]
        public void LoginSuccess(object sender, DataEventArgs<string> eventArgs)
        {
            // Copies the event to a local so that the null check and the call use the same
            // delegate list.
            var handler = InitializeUserPreferences;
            if (handler != null)
                handler(this, EventArgs.Empty);

            // The menu controller is added before the default menus are registered and before the
            // navigation pane is set up.
            Items.AddNew<MainMenuController>();
            SetupMenuToolNavBar();
            SetupNavigationPane();

            // The rebuild below runs only after every ModuleLoginSuccess subscriber has returned.
            ModuleLoginSuccess(this, new EventArgs());
            RebuildUIElements();
            LoadNavigatorSettings();
            UpdateStatusText(this, new DataEventArgs<string>("Ready"));

            // The login string carried by the event is passed on last, after the UI has been
            // rebuilt and the status reads Ready.
            TelveTro.Common.Controls.InstanceManagers.ApplicationShellSetupBase.TriggerLoginSuccess(eventArgs.Data);
        }

        /// <summary>
        /// User preferences need to be loaded before the controller is added else the
        /// grids won't initialize properly.
        /// </summary>
        [EventPublication("InitializeUserPreferences")]
        public event EventHandler InitializeUserPreferences;
        #endregion

        /// <summary>
        /// Contains logic executed when our run begins.
        /// Add our navigation pane controller while we are here.
        /// </summary>
        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            // Whether the controller is added here decides whether SetupNavigationPane and
            // LoadNavigatorSettings do anything after login, since both check Items for this key
            // first.
            AddNavigationPane();
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Logged-out menus are built on every activation, before the token check.
            BuildLoggedOutMenus();

            if (!CommonServiceManager.IsCurrentAuthorizationTokenActive)
            {
                LicenseInitialization.InitializeLicenseService(Services, TelveTro.Common.Controls.InstanceManagers.ApplicationShellSetupBase);

                // The null-conditional call does nothing when no ILoginService is registered.
                Services.Get<ILoginService>()?.RunLogin();
            }
        }

        protected override void OnActivating(CancelEventArgs args)
        {
            // While a token is active the base is not called and the activation is cancelled
            // instead.
            if (!CommonServiceManager.IsCurrentAuthorizationTokenActive)
            {
                base.OnActivating(args);
            }
            else
            {
                args.Cancel = true;
            }
        }

        private IUIElementBuilder ElementBuilder
        {
            // Resolved from Services on every access and may be null, so each caller checks it
            // before use.
            get { return Services.Get<IUIElementBuilder>(); }
        }

        private void RebuildUIElements()
        {
            if (ElementBuilder == null)
                return;

            // Both rebuild paths need the workspace registered under "_menuUltraToolbarsManager";
            // without it they return without building anything.
            UltraToolbarsManagerWorkspace toolBarsManagerWorkspace =
                Workspaces.Get<UltraToolbarsManagerWorkspace>("_menuUltraToolbarsManager");
            if (toolBarsManagerWorkspace == null)
                return;

            ElementBuilder.RebuildUIElements(this, toolBarsManagerWorkspace);
        }

        /// <summary>
        /// Replaces the logonController with the NavigationPaneController.
        /// </summary>
        private void SetupNavigationPane()
        {
            if (Items.Contains(_navigationPaneController))
                Items.Get<NavigationPaneController>(_navigationPaneController).SetupNavigationPane();
        }

        /// <summary>
        /// load custom navigator settings (if any)
        /// </summary>
        private void LoadNavigatorSettings()
        {
            if (Items.Contains(_navigationPaneController))
                Items.Get<NavigationPaneController>(_navigationPaneController).LoadNavigatorSettings();
        }

        private void AddNavigationPane()
        {
            if (ElementBuilder == null)
                return;

            ApplicationShellSetupBase applicationShellSetup = Services.Get<ApplicationShellSetupBase>();
            if (applicationShellSetup == null)
                return;

            if (applicationShellSetup.ShowNavigationPane)
            {
                Items.AddNew<NavigationPaneController>(_navigationPaneController);
            }
        }

        private void BuildLoggedOutMenus()
        {
            if (ElementBuilder == null)
                return;

            UltraToolbarsManagerWorkspace toolBarsManagerWorkspace =
                Workspaces.Get<UltraToolbarsManagerWorkspace>("_menuUltraToolbarsManager");
            if (toolBarsManagerWorkspace == null)
                return;

            // Only the File and Help defaults are added before login; SetupMenuToolNavBar also
            // adds the Edit and UserPreferences defaults.
            if (ElementBuilder.FileDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.FileDefaults);

            if (ElementBuilder.HelpDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.HelpDefaults);

            ElementBuilder.RebuildUIElements(this, toolBarsManagerWorkspace);
        }

        private void SetupGoToButtons()
        {
            const string gotoToolsWorkItemKey = "topic://gototoolscontroller";
            var gotoToolsController = Items.AddNew<Controllers.ViewGotoTools.GotoToolsController>(gotoToolsWorkItemKey);
            // The go-to tools controller is kept both in Items and in State under the same key.
            State[gotoToolsWorkItemKey] = gotoToolsController;

            var gotoTools = Items.AddNew<Controllers.ViewGotoTools.GotoTools>();
            gotoToolsController.InitializeGotoTools(gotoTools);
        }

        private void SetupMenuToolNavBar()
        {
            if (ElementBuilder == null)
                return;

            //Add in your logged-in-only menus
            if (ElementBuilder.FileDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.FileDefaults);

            if (ElementBuilder.EditDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.EditDefaults);

            if (ElementBuilder.HelpDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.HelpDefaults);

            if (ElementBuilder.UserPreferencesDefaults != null)
                ElementBuilder.AddDefaultMenuItems(ElementBuilder.UserPreferencesDefaults);

            // Reached only when an element builder exists, because of the early return at the top
            // of this method.
            SetupGoToButtons();
        }
    }
}
