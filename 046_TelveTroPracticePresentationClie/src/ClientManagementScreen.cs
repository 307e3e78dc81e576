/*
 * Hosts the client-management screen, a tab control with pages for clients, contacts, interactions
 * and file transfer, each backed by its own view. Every view is wired to a presenter and a task
 * that share the current data service, and the screen itself serves as the views' add-on-the-fly
 * data source. When the screen becomes visible it rebuilds the tab pages from permissions,
 * restores saved link state and refreshes only the selected page. When the screen is left, each
 * view's link state and the selected tab are saved back into the link info. A static setup-screen
 * event triggers refreshes while this screen is current.
 */
using JetBrains.Annotations;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Settings;
using TelveTro.Practice.Presentation.ClientManagement.Views;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.ClientManagement {
    [Screen("Manage Clients", typeof(ManageClientsLinkInfo))]
    public class ClientManagementScreen : ApplicationScreenBase, IAddOnTheFlyData {
        #region Data Members
        ClientView _clientView;
        /// <summary>
        /// The client task is passed straight to its presenter, while the contact and interaction
        /// tasks are also kept in fields.
        /// </summary>
        readonly ClientViewPresenter _clientPresenter;

        readonly ContactTask _contactTask;
        ContactView _contactView;
        readonly ContactViewPresenter _contactPresenter;

        InteractionView _interactionView;
        readonly InteractionTask _interactionTask;
        readonly InteractionViewPresenter _interactionPresenter;
        #endregion

        #region Constructors

        /// <summary>
        /// Unsubscribing from the static event matters because the subscription would otherwise
        /// keep this screen reachable after disposal. The presenters are disposed here because the
        /// constructor created them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                TelveTro.Practice.Presentation.Setup.ManageClients.InteractionSetupScreen.DataUpdated -= InteractionSetupScreen_DataUpdated;
                _clientPresenter.Dispose();
                _contactPresenter.Dispose();
                _interactionPresenter.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the views the presenters are built
        /// around.
        /// </summary>
        public ClientManagementScreen() {
            InitializeComponent();
            LinkInfo = new ManageClientsLinkInfo();
            _clientView.AddOnTheFlyData = this;
            _clientPresenter = new ClientViewPresenter(
                _clientView,
                new ClientTask(ServiceManager.CurrentDataService));
            _contactTask = new ContactTask(ServiceManager.CurrentDataService);
            _contactView.AddOnTheFlyData = this;
            _contactPresenter = new ContactViewPresenter(_contactView, _contactTask);

            _interactionTask = new InteractionTask(ServiceManager.CurrentDataService);
            _interactionView.AddOnTheFlyData = this;
            _interactionPresenter = new InteractionViewPresenter(_interactionView, _interactionTask);
            // Subscribed through the type, so the handler fires for any update raised there, not
            // only updates started from this screen.
            InteractionSetupScreen.DataUpdated += InteractionSetupScreen_DataUpdated;

            _fileTransferControl.DataService = ServiceManager.CurrentDataService;
        }


        #endregion

        #region Message Handlers

        /// <summary>
        /// Refreshes only the selected page, so updated setup data reaches the page the user is
        /// looking at.
        /// </summary>
        private void InteractionSetupScreen_DataUpdated(object sender, EventArgs e) {
            // Updates are ignored while another screen is shown; OnScreenVisible refreshes the
            // page when the user comes back.
            if (!IsCurrentScreen) { return; }

            // The selected page is matched by tab, not by position, since InitPermissions skips
            // any tab the user may not see.
            switch (SelectedTabKind(_manageClientsTabControl)) {
                case 0:
                    _clientPresenter.RefreshInteractions(false);
                    break;
                case 1:
                    _contactPresenter.RefreshInteractions(false);
                    break;
                case 2:
                    _interactionPresenter.RefreshView();
                    break;
                case 3:
                    _fileTransferControl.RefreshData();
                    break;
            }
        }
        #endregion

        #region Screen Members

        /// <summary>
        /// Tab and header texts come from glossary terms, so renamed terms appear in the titles.
        /// </summary>
        public override void PerformTranslation() {
            base.PerformTranslation();

            var clientTerm =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
            // The screen title and header use the same formatted text, with the client plural
            // filled into the resource format.
            var manageClientsTitle = string.Format(Formatter.CurrentCulture, ClientManagementStrings.ClientManagementScreen_ManageClientScreenTitle, clientTerm.Plural);
            _manageClientsHeaderLabel.Text = manageClientsTitle;
            Text = manageClientsTitle;

            _clientsTabPage.Text = clientTerm.Plural;

            var contactTerm =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
            _contactsTabPage.Text = contactTerm.Plural;

            var interactionTerm =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Interaction);
            _interactionsTabPage.Text = interactionTerm.Plural;

          _fileTransferTab.Text = ClientManagementStrings.ClientManagementScreen_FileTransferTabText;
        }

        /// <summary>
        /// This screen has no user preferences to apply.
        /// </summary>
        public override void HandleUserPreferences() {}
        #endregion

        #region IAddOnTheFlyData Members

        /// <summary>
        /// Only InteractionModel data is handled, and it goes to the view on the selected tab. The
        /// file transfer tab (kind 3), no selection (-1) and any other data type all return false.
        /// </summary>
        public bool GetData(object data) {
            InteractionModel model = data as InteractionModel;
            if (model != null) {
                switch (SelectedTabKind(_manageClientsTabControl)) {
                    case 0:
                        return _clientView.GetData(model);
                    case 1:
                        return _contactView.GetData(model);
                    case 2:
                        return _interactionView.GetData(model);
                }
            }

            return false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Saves each view's state into the link info, so that LoadLinkInfo can restore it when the
        /// screen is shown again.
        /// </summary>
        protected override void OnScreenChanging(ScreenChangingEventArgs e) {
            base.OnScreenChanging(e);
			//to disable the timers
			_interactionPresenter.IsActive = false;

            // A missing or differently typed link info gets a fresh object, so the saves below
            // never hit null.
            var linkInfo = LinkInfo as ManageClientsLinkInfo;
            if (linkInfo == null) {
                linkInfo = new ManageClientsLinkInfo();
            }

            linkInfo.ClientLinkInfo = _clientView.LinkInfo;
            linkInfo.ContactLinkInfo = _contactView.LinkInfo;
            linkInfo.InteractionLinkInfo = _interactionView.LinkInfo;
            _fileTransferControl.GetLinkInfo(linkInfo.FileTransferLinkInfo);
            // The index is a position among the tabs that InitPermissions left visible, so it may
            // point at a different page if permissions change.
            linkInfo.SelectedTabIndex = _manageClientsTabControl.SelectedIndex;
        }

        /// <summary>
        /// The order matters. InitPermissions must run first so that LoadLinkInfo checks the saved
        /// index against the visible tab count. RefreshData runs last so that the restored tab is
        /// the one refreshed.
        /// </summary>
        protected override void OnScreenVisible() {
            base.OnScreenVisible();
            InitPermissions();
            LoadLinkInfo();
            RefreshData();
        }

        /// <summary>
        /// Only the selected page is refreshed, which avoids loading data for hidden tabs.
        /// </summary>
        public override void RefreshData() {
            base.RefreshData();
            switch (SelectedTabKind(_manageClientsTabControl)) {
                case 0:
                    _clientPresenter.RefreshView();
                    break;
                case 1:
                    _contactPresenter.RefreshView();
                    break;
                case 2:
                    _interactionPresenter.RefreshView();
                    break;
                case 3:
                    _fileTransferControl.RefreshData();
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The interaction presenter is switched off first and back on only when the interactions
        /// tab is selected. It is active only while that tab is shown.
        /// </summary>
        private void manageClientsTabControl_SelectedIndexChanged(object sender, EventArgs e) {
            // The cast yields null for a sender that is not a TabControl, and then nothing is
            // refreshed.
            var tabControl = sender as TabControl;

			//disable interaction tab timers from ticking during tab changes
			_interactionPresenter.IsActive = false;

            if (tabControl != null)
            {

                switch (SelectedTabKind(tabControl))
                {
                    case 0:
                        _clientPresenter.RefreshView();
                        break;
                    case 1:
                        _contactPresenter.RefreshView();
                        break;
                    case 2:
                        // The presenter is turned on before its refresh, so the refresh runs with
                        // the presenter active.
                        _interactionPresenter.IsActive = true;
                        _interactionPresenter.RefreshView();
                        break;
                    case 3:
                        _fileTransferControl.RefreshData();
                        break;
                }
            }           
        }

        /// <summary>
        /// Maps the selected page to 0 clients, 1 contacts, 2 interactions, 3 file transfer, or -1.
        /// </summary>
        private int SelectedTabKind(TabControl tabControl) {
            // Matching page objects instead of indexes keeps the kind stable when InitPermissions
            // leaves out earlier tabs.
            var tab = tabControl.SelectedTab;
            if (tab == null) { return -1; }
            if (tab == _clientsTabPage) { return 0; }
            if (tab == _contactsTabPage) { return 1; }
            if (tab == _interactionsTabPage) { return 2; }
            if (tab == _fileTransferTab) { return 3; }
            return -1;
        }

        /// <summary>
        /// Copies the saved state back into the views and selects the saved tab. Without a
        /// ManageClientsLinkInfo it leaves everything unchanged.
        /// </summary>
        void LoadLinkInfo() {
            var linkInfo = LinkInfo as ManageClientsLinkInfo;
            if (linkInfo == null) {
                return;
            }

            _clientView.LinkInfo = linkInfo.ClientLinkInfo;
            _contactView.LinkInfo = linkInfo.ContactLinkInfo;
            _interactionView.LinkInfo = linkInfo.InteractionLinkInfo;
            _fileTransferControl.SetLinkInfo(linkInfo.FileTransferLinkInfo);

            // An out-of-range index falls back to the first visible tab. For example, a saved
            // index of 3 with only two visible tabs becomes 0, and the corrected value is written
            // back into the link info.
            if (linkInfo.SelectedTabIndex < 0 || linkInfo.SelectedTabIndex >= _manageClientsTabControl.TabCount) {
                linkInfo.SelectedTabIndex = 0;
            }
            // Changing the selection may raise SelectedIndexChanged, which refreshes the newly
            // chosen page.
            _manageClientsTabControl.SelectedIndex = linkInfo.SelectedTabIndex;
        }

        /// <summary>
        /// Rebuilds the visible tabs on each call, so permission changes take effect the next time
        /// the screen is shown.
        /// </summary>
        void InitPermissions()
        {
          // All pages are removed first, and the allowed ones are re-added in a fixed order:
          // clients, contacts, interactions, file transfer.
          _manageClientsTabControl.TabPages.Clear();
          if (ClientManagementPermissions.HasViewClientTabPermission())
          {
            _manageClientsTabControl.TabPages.Add(_clientsTabPage);
            _clientView.InitPermissions();
          }
          if (ClientManagementPermissions.HasViewContactTabPermission())
          {
            _manageClientsTabControl.TabPages.Add(_contactsTabPage);
            _contactView.InitPermissions();
          }
          if (ClientManagementPermissions.HasViewInteractionTabPermission())
          {
            _manageClientsTabControl.TabPages.Add(_interactionsTabPage);
          }
          // The file transfer tab needs its permission, a practice-portal license and a brand id
          // other than the one compared here.
          if (ClientManagementPermissions.HasViewFileTransferTabPermission() &&
            ServiceManager.CurrentDataService.License.IsPracticePortal && BrandManager.BrandId != "DPM")
          {
            _manageClientsTabControl.TabPages.Add(_fileTransferTab);
          }
        }

        #endregion

        #region Generated Code

        #region Component Designer methods

        OutlookNavPaneHeaderLabel _manageClientsHeaderLabel;
        TabControl _manageClientsTabControl;
        TabPage _clientsTabPage;
        TabPage _contactsTabPage;
		TabPage _fileTransferTab;
    	FileTransferControl _fileTransferControl;
    	TabPage _interactionsTabPage;

        /// <summary>
        /// All four pages are added at design time. InitPermissions later replaces this set with
        /// the pages the user may see.
        /// </summary>
        void InitializeComponent() {
            _manageClientsHeaderLabel = new OutlookNavPaneHeaderLabel();
            _manageClientsTabControl = new TabControl();
            _clientsTabPage = new TabPage();
            _clientView = new ClientView();
            _contactsTabPage = new TabPage();
            _contactView = new ContactView();
            _interactionsTabPage = new TabPage();
            _interactionView = new InteractionView();
			_fileTransferTab = new TabPage();
    	    _fileTransferControl = new FileTransferControl();
			_manageClientsTabControl.SuspendLayout();
            _clientsTabPage.SuspendLayout();
            _contactsTabPage.SuspendLayout();
            _interactionsTabPage.SuspendLayout();
						_fileTransferTab.SuspendLayout();
            SuspendLayout();
            // 
            // _manageClientsHeaderLabel
            // 
            _manageClientsHeaderLabel.Dock = DockStyle.Top;
            _manageClientsHeaderLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            _manageClientsHeaderLabel.ForeColor = Color.White;
            _manageClientsHeaderLabel.Location = new Point(0, 0);
            _manageClientsHeaderLabel.Name = "_manageClientsHeaderLabel";
            _manageClientsHeaderLabel.Size = new Size(714, 26);
            _manageClientsHeaderLabel.TabIndex = 0;
            // 
            // _manageClientsTabControl
            // 
            _manageClientsTabControl.Controls.Add(_clientsTabPage);
            _manageClientsTabControl.Controls.Add(_contactsTabPage);
            _manageClientsTabControl.Controls.Add(_interactionsTabPage);
			      _manageClientsTabControl.Controls.Add(_fileTransferTab);
            _manageClientsTabControl.Dock = DockStyle.Fill;
            _manageClientsTabControl.Location = new Point(0, 26);
            _manageClientsTabControl.Name = "_manageClientsTabControl";
            _manageClientsTabControl.SelectedIndex = 0;
            _manageClientsTabControl.Size = new Size(714, 449);
            _manageClientsTabControl.TabIndex = 0;
            _manageClientsTabControl.SelectedIndexChanged += manageClientsTabControl_SelectedIndexChanged;
            // 
            // _clientsTabPage
            // 
            _clientsTabPage.Controls.Add(_clientView);
            _clientsTabPage.Location = new Point(4, 22);
            _clientsTabPage.Name = "_clientsTabPage";
            _clientsTabPage.Padding = new Padding(3);
            _clientsTabPage.Size = new Size(706, 423);
            _clientsTabPage.TabIndex = 0;
            _clientsTabPage.UseVisualStyleBackColor = true;
            // 
            // _clientView
            // 
            _clientView.ClientsLoading = false;
            _clientView.Dock = DockStyle.Fill;
            _clientView.InteractionsLoading = false;
            _clientView.Location = new Point(3, 3);
            _clientView.MinimumSize = new Size(640, 480);
            _clientView.Name = "_clientView";
            _clientView.Size = new Size(700, 480);
            _clientView.TabIndex = 0;
            // 
            // _contactsTabPage
            // 
            _contactsTabPage.Controls.Add(_contactView);
            _contactsTabPage.Location = new Point(4, 22);
            _contactsTabPage.Name = "_contactsTabPage";
            _contactsTabPage.Padding = new Padding(3);
            _contactsTabPage.Size = new Size(706, 423);
            _contactsTabPage.TabIndex = 1;
            _contactsTabPage.UseVisualStyleBackColor = true;
            // 
            // _contactView
            // 
            _contactView.ContactsLoading = false;
            _contactView.Dock = DockStyle.Fill;
            _contactView.InteractionsLoading = false;
            _contactView.Location = new Point(3, 3);
            _contactView.MinimumSize = new Size(640, 480);
            _contactView.Name = "_contactView";
            _contactView.Size = new Size(700, 480);
            _contactView.TabIndex = 0;
            // 
            // _interactionsTabPage
            // 
            _interactionsTabPage.Controls.Add(_interactionView);
            _interactionsTabPage.Location = new Point(4, 22);
            _interactionsTabPage.Name = "_interactionsTabPage";
            _interactionsTabPage.Size = new Size(706, 423);
            _interactionsTabPage.TabIndex = 2;
            _interactionsTabPage.UseVisualStyleBackColor = true;
            // 
            // _interactionView
            // 
            _interactionView.Dock = DockStyle.Fill;
            _interactionView.GridSettingsKey = "InteractionView.Interactions";
            _interactionView.InteractionGridText = "";
            _interactionView.LoadingIndicatorVisible = false;
            _interactionView.Location = new Point(0, 0);
            _interactionView.MinimumSize = new Size(640, 480);
            _interactionView.Name = "_interactionView";
            _interactionView.Padding = new Padding(3);
            _interactionView.Size = new Size(706, 480);
            _interactionView.TabIndex = 0;
						// 
            // _fileTransferTab
            // 
            _fileTransferTab.Controls.Add(_fileTransferControl);
            _fileTransferTab.Location = new Point(4, 22);
            _fileTransferTab.Name = "_fileTransferTab";
            _fileTransferTab.Padding = new Padding(3);
            _fileTransferTab.Size = new Size(706, 423);
            _fileTransferTab.TabIndex = 3;
            _fileTransferTab.UseVisualStyleBackColor = true;

            // 
            // _fileTransferControl
            // 
            _fileTransferControl.AutoSize = true;
            _fileTransferControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _fileTransferControl.Location = new System.Drawing.Point(3, 3);
            _fileTransferControl.Name = "_fileTransferControl";
            _fileTransferControl.Size = new System.Drawing.Size(700, 417);
            _fileTransferControl.TabIndex = 0;

 
            // 
            // ClientManagementScreen
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_manageClientsTabControl);
            Controls.Add(_manageClientsHeaderLabel);
            Name = "ClientManagementScreen";
            Size = new Size(714, 475);
            _manageClientsTabControl.ResumeLayout(false);
            _clientsTabPage.ResumeLayout(false);
            _contactsTabPage.ResumeLayout(false);
            _interactionsTabPage.ResumeLayout(false);
						_fileTransferTab.ResumeLayout(false);
            _fileTransferTab.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
