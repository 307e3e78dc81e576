namespace TelveTro.Common.Portlets {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Controls.Web;
    using Dashboard;
    using Enumerations;
    using Presentation;
    using Security;

    /// <summary>
    /// The ARNE2 portlet class
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    [Portlet("The ARNE Community", false)]
    public class Arne2Portlet : PortletBase {
        #region Fields (1)

        private IContainer components;
        private InternalWebBrowser _internalWebBrowser;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the ARNE2 class.
        /// </summary>
        public Arne2Portlet() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets the portlet name.
        /// </summary>
        /// <value>The portlet name.</value>
        public static string PortletName {
            get { 
                return PortletStrings.Arne2Portlet_PortletName; 
            }
        }

        /// <summary>
        /// Gets IsAvailable.
        /// </summary>
        /// <value>The available.</value>
        public static bool IsAvailable {
            get {
                // The tile is offered for every brand except "DT".
                return BrandManager.BrandId != "DT";
            }
        }

        /// <summary>
        /// Sets the context privileges.
        /// </summary>
        /// <value>The context privileges.</value>
        public static System.Collections.Hashtable ContextPrivileges {
            get {
                // One privilege guards all four dashboard contexts; a context missing from the
                // table would not be covered by it.
                Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_Arne2);
                return new System.Collections.Hashtable {
					{"Home", privilege},
					{"Firm", privilege},
					{"Staff", privilege},
					{"Client", privilege}
				};
            }
        }

        #endregion Properties

        #region Methods (7)

        /// <summary>
        /// Handles the <see cref="E:TelveTro.Common.Dashboard.PortletBase.Initialized"/> event.
        /// </summary>
        protected override void OnInitialized() {
            base.OnInitialized();
            // The menu is assigned here rather than in the constructor because the dashboard
            // context menu is only set once the base initialization has run.
            _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
        }

        /// <summary>
        /// Performed when user clicks on the header.
        /// </summary>
        public override void HeaderClickAction() {
            // The header opens the same community address in a full web browser screen instead of
            // the tile.
            ShowScreen(this, "WebBrowserScreen", "TelveTro.Common.Controls", new WebBrowserLinkInfo(WebBrowserPageAddresses.Instance.Arne2, null));
        }

        /// <summary>
        /// Invoked to refresh the data.  Provides sub-classes a chance to attempt
        /// reloading of data.
        /// </summary>
        public override void RefreshData() {
            ThrobberVisible = true;
            _internalWebBrowser.Visible = false;
            // The handler is attached before navigating so the first WebPageChanged reveals the
            // browser and hides the throbber. Each refresh adds it again, and the handler detaches
            // itself after one firing so repeated refreshes do not stack handlers.
            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Navigate(WebBrowserPageAddresses.Instance.Arne2.Address, AddressBarEntryState.Go);
        }

        /// <summary>
        /// Performs translations of the portlet and its web browser.
        /// </summary>
        public override void PerformTranslation() {
            base.PerformTranslation();
            _internalWebBrowser.PerformTranslation();
        }

        /// <summary>
        /// Handles WebPageChanged event of the _internalWebBrowser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e) {
            // Detaching first makes this a one-shot reaction to the navigation started in
            // RefreshData; later page changes inside the browser leave visibility alone.
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._internalWebBrowser = new Presentation.InternalWebBrowser();
            this.SuspendLayout();
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.AllowAddressBarVisibility = false;
            this._internalWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._internalWebBrowser.Location = new System.Drawing.Point(0, 0);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.Size = new System.Drawing.Size(327, 163);
            this._internalWebBrowser.TabIndex = 1;
            this._internalWebBrowser.Visible = false;
            // 
            // Arne2Portlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "Arne2Portlet";
            this.Size = new System.Drawing.Size(327, 163);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion Methods
    }
}
