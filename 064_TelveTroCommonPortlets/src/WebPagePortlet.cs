namespace TelveTro.Common.Portlets {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Dashboard;
    using DataSource;
    using Enumerations;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDock;
    using Models;
    using Presentation;
    using Properties;
    using Security;

    /// <summary>
    /// Used to show a web page
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    [Portlet("<<<Web Page Portlet>>>", true)]
    public class WebPagePortlet : PortletBase {
        #region Fields (12)

        private CustomPortletModel _customPortlet;
        private string _state;

        private IContainer components;
        private InternalWebBrowser _internalWebBrowser;
        private Panel _warningPanel;
        private UltraLabel _warningUltraLabel;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the WebPagePortlet class.
        /// </summary>
        public WebPagePortlet() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties (12)

        /// <summary>
        /// Gets IsAvailable.
        /// </summary>
        /// <value>The available.</value>
        public static bool IsAvailable {
            get {
                return !ZenlelixEnvironment.ZenlelixVirtualOffice;
            }
        }

        /// <summary>
        /// Sets the context privileges.
        /// </summary>
        /// <value>The context privileges.</value>
        public static System.Collections.Hashtable ContextPrivileges {
            get {
                Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_WebPage);
                return new System.Collections.Hashtable {
					{"Home", privilege},
					{"Firm", privilege},
					{"Staff", privilege},
					{"Client", privilege}
				};
            }
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public override string State {
            get {
                return _state;
            }
            set {
                // Assigning State always reloads, even when the value is unchanged.
                _state = value;
                RefreshData();
            }
        }

        #endregion Properties

        #region Methods (13)

        /// <summary>
        /// Performs translations of the portlet, its web browser and its warning.
        /// </summary>
        public override void PerformTranslation() {
            base.PerformTranslation();
            _internalWebBrowser.PerformTranslation();
            // The warning text is set here, not in the designer, so it follows the current UI
            // culture on each translation.
            _warningUltraLabel.Text = PortletStrings.WebPagePortlet_PortletMissingWarning;
        }

        /// <summary>
        /// Invoked to refresh the data.  Provides sub-classes a chance to attempt
        /// reloading of data.
        /// </summary>
        public override void RefreshData() {
            // Pane is null until the tile is docked; setting State before then stores the value
            // without loading anything.
            if (Pane == null) return;

            DockablePaneBase dockablePane = Pane;
            // The pane caption shows the raw state key, which may be empty.
            dockablePane.Text = _state;

            ThrobberVisible = true;
            _internalWebBrowser.Visible = false;
            _warningPanel.Visible = false;

            // An empty or null key cannot be loaded, so the warning panel is shown instead of a
            // browser.
            if (string.IsNullOrEmpty(_state)) {
                ThrobberVisible = false;
                _warningPanel.Visible = true;
                return;
            }

            // The handler is attached before the early return for a missing model, so when Load
            // returns null it stays attached until some later page change fires it. If the model
            // is not a WebPagePortletModel, nothing is navigated and the throbber stays visible.
            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
            // A null result means the saved setup has been removed, so the tile falls back to the
            // same warning.
            _customPortlet = DataSourceManager.Instance.Load(_state);
            if (_customPortlet == null) {
                ThrobberVisible = false;
                _warningPanel.Visible = true;
                return;
            } // if
            WebPagePortletModel webPage = _customPortlet as WebPagePortletModel;
            if (webPage != null) _internalWebBrowser.Navigate(webPage.Url, AddressBarEntryState.Go);
        }

        /// <summary>
        /// Handles the <see cref="E:TelveTro.Common.Dashboard.PortletBase.Initialized"/> event.
        /// </summary>
        protected override void OnInitialized() {
            base.OnInitialized();
            _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
        }

        #region Event Handling (1)

        /// <summary>
        /// Handles WebPageChanged event of the _internalWebBrowser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e) {
            // Detaching here means only the first page change after a refresh toggles visibility.
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }

        /// <summary>
        /// Handles Resize event of the _warningpanel panel.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _warningPanel_Resize(object sender, EventArgs e) {
            // Keeps the warning label centred. For example, a 354x324 panel and a 182x23 label
            // give a position of (86, 150).
            _warningUltraLabel.Location = new Point((_warningPanel.Width - _warningUltraLabel.Width) / 2, (_warningPanel.Height - _warningUltraLabel.Height) / 2);
        }

        #endregion Event Handling

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._warningPanel = new System.Windows.Forms.Panel();
            this._warningUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this._internalWebBrowser = new Presentation.InternalWebBrowser();
            this._warningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _warningPanel
            // 
            this._warningPanel.Controls.Add(this._warningUltraLabel);
            this._warningPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._warningPanel.Location = new System.Drawing.Point(0, 0);
            this._warningPanel.Name = "_warningPanel";
            this._warningPanel.Size = new System.Drawing.Size(354, 324);
            this._warningPanel.TabIndex = 2;
            this._warningPanel.Visible = false;
            this._warningPanel.Resize += new System.EventHandler(this._warningPanel_Resize);
            // 
            // _warningUltraLabel
            // 
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            appearance1.Image = global::TelveTro.Common.Portlets.Properties.Resources.Warning16x16;
            appearance1.TextVAlign = VAlign.Middle;
            this._warningUltraLabel.Appearance = appearance1;
            this._warningUltraLabel.Location = new System.Drawing.Point(89, 147);
            this._warningUltraLabel.Name = "_warningUltraLabel";
            this._warningUltraLabel.Size = new System.Drawing.Size(182, 23);
            this._warningUltraLabel.TabIndex = 4;
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._internalWebBrowser.Location = new System.Drawing.Point(0, 0);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.Size = new System.Drawing.Size(354, 324);
            this._internalWebBrowser.TabIndex = 1;
            this._internalWebBrowser.Visible = false;
            // 
            // WebPagePortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._warningPanel);
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "WebPagePortlet";
            this.Size = new System.Drawing.Size(354, 324);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.Controls.SetChildIndex(this._warningPanel, 0);
            this._warningPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion Methods
    }
}
