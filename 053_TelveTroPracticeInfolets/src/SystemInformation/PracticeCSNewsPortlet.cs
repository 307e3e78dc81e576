/*
 * Shows a dashboard portlet that loads a news feed into an embedded browser and hides it behind a
 * busy indicator until the page arrives. Loading the control calls RefreshData, which hides the
 * browser, shows the throbber, attaches a one-time page-changed handler and starts navigation.
 * When the page changes, the handler detaches itself and swaps the throbber for the browser.
 * Clicking the header opens an external product page in a web browser screen, and translation and
 * the context menu are passed on to the embedded browser.
 */
using System;
using System.Collections;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.PracticeSchema;
using StringFormatter = TelveTro.Common.StringFormatter;

namespace TelveTro.Practice.Infolets.SystemInformation
{
    public class PracticeCSNewsPortlet : PortletBase, ITranslator
    {
        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Portlets.Presentation.InternalWebBrowser _internalWebBrowser;

        public PracticeCSNewsPortlet()
        {
            InitializeComponent();
            // Refreshing on Load means the feed is first fetched once the control is being shown,
            // not when it is constructed.
            Load += PracticeCSNewsPortlet_Load;
        }

        public static string PortletName { get { return StringFormatter.Format(PortletStrings.PracticeCSNewsPortlet_PortletName, BrandManager.GetProductName(Formatter.CurrentUICulture)); } }

        /// <summary>
        /// The portlet is hidden for exactly two brand ids and offered for every other brand.
        /// </summary>
        public static  bool IsAvailable { get { return BrandManager.BrandId != "DT" && BrandManager.BrandId != "DPM"; } }

        /// <summary>
        /// Builds a new table on every read, mapping each of the four dashboard contexts to the
        /// same view privilege.
        /// </summary>
        public static Hashtable ContextPrivileges {
            get {
                Hashtable htPrivs = new Hashtable();
                htPrivs.Add("Home", Privileges.CSP_View_HomeDash_PCSNews);
                htPrivs.Add("Firm", Privileges.CSP_View_HomeDash_PCSNews);
                htPrivs.Add("Staff", Privileges.CSP_View_HomeDash_PCSNews);
                htPrivs.Add("Client", Privileges.CSP_View_HomeDash_PCSNews);
                return htPrivs;
            }
        }

        /// <summary>
        /// Open the actual CS page when the portlet header is clicked
        /// </summary>
        public override void HeaderClickAction()
        {
            const string url = "https://www.vendor.example/products/practice-cs";
            // The link is raised through the screen container that holds this portlet and reuses
            // the portlet's formatted name as the page title.
            ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(WebBrowserScreen), new WebBrowserLinkInfo(new WebBrowserPage(StringFormatter.Format(PortletStrings.PracticeCSNewsPortlet_PortletName, BrandManager.GetProductName(Formatter.CurrentUICulture)), url, WebBrowserPageType.ExternalPage), CaptionTextRoot));
        }

        /// <summary>
        /// Refresh the contents of the portlet
        /// </summary>
        public override void RefreshData()
        {
            // The browser stays hidden while it loads, so a stale or half-drawn page is not shown
            // under the throbber.
            ThrobberVisible = true;
            _internalWebBrowser.Visible = false;

            // The handler must be attached before Navigate, or a page change raised during the
            // call would be missed and the throbber would stay on.
            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Navigate("http://feeds.vendor.example/support/programs/feeds/practicecs/news.xml",AddressBarEntryState.None);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Runs after base initialization so the browser gets the dashboard's context menu once
            // that menu is available.
            _internalWebBrowser.DashboardContextMenu = this.DashboardContextMenu;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _internalWebBrowser.PerformTranslation();
        }

        #region Private Methods

        private void PracticeCSNewsPortlet_Load(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
        {
             // The handler removes itself, so later page changes don't toggle visibility again;
             // each RefreshData attaches it anew.
             _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }

        #endregion

        #region FormBase Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._internalWebBrowser = new TelveTro.Common.Portlets.Presentation.InternalWebBrowser();
            this.SuspendLayout();
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.AllowAddressBarVisibility = false;
            this._internalWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._internalWebBrowser.Location = new System.Drawing.Point(0, 0);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.Size = new System.Drawing.Size(344, 180);
            this._internalWebBrowser.TabIndex = 1;
            // 
            // PracticeCSNewsPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "PracticeCSNewsPortlet";
            this.Size = new System.Drawing.Size(344, 180);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.ResumeLayout(false);

        }

         #endregion
        #endregion
    }
}
