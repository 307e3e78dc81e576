/*
 * Shows a fixed home page inside a dashboard portlet through an embedded browser that stays hidden
 * behind a throbber until the page reports a change. RefreshData starts the load and attaches a
 * one-shot WebPageChanged handler that reveals the browser and then detaches itself. Clicking the
 * header opens the same address in a full WebBrowserScreen. The static members give the dashboard
 * the title, say the portlet is always offered, and name the privilege that guards it on each
 * screen.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Security;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Presentation;

namespace TelveTro.Common.Portlets
{
	/// <summary>
	/// Summary description for CSHomePagePortlet.
	/// </summary>
	[Serializable, Portlet("CS Home Page", false)]
    [CLSCompliant(false)]
	public class CSHomePagePortlet : PortletBase
	{
		#region Instance variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
        private InternalWebBrowser _internalWebBrowser;

		#endregion

		#region Constructors

		public CSHomePagePortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Static properties
        /// <summary>
        /// Uses the branded "Home_Page" text for the current UI culture and falls back to "CS Home
        /// Page" when the brand supplies none.
        /// </summary>
        public static string PortletName => BrandManager.GetString("Home_Page", Formatter.CurrentUICulture) ?? "CS Home Page";
        public static bool IsAvailable => true;

	    public static Hashtable ContextPrivileges
		{
			get
			{
                Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_CSHomePage);
                
                // The same privilege guards all four screens, and the values stored here are
                // Privilege instances, not names.
                return new Hashtable
                {
                    {ScreenNames.Home, privilege},
                    {ScreenNames.Firm,privilege}, 
                    {ScreenNames.Staff,privilege}, 
                    {ScreenNames.Client,privilege}
                };
			}
		}
		#endregion

		#region PortletBase implementation

		public override void HeaderClickAction()
		{
            ShowScreen(this, "WebBrowserScreen", "TelveTro.Common.Controls", new WebBrowserLinkInfo(WebBrowserPageAddresses.Instance.TelveTroHomePage, CaptionTextRoot));
		}

		public override void RefreshData()
		{
		    ThrobberVisible = true;
		    _internalWebBrowser.Visible = false;

            // Attached right before navigating so the handler reacts to the page change that this
            // navigation causes.
            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;

            _internalWebBrowser.Navigate(WebBrowserPageAddresses.Instance.TelveTroHomePage.Address, AddressBarEntryState.Go);
		}
		public override void PerformTranslation()
		{
			base.PerformTranslation();
		    _internalWebBrowser.PerformTranslation();
		}
		#endregion

		#region Event handlers

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Hands the portlet's dashboard context menu to the browser once the base
            // initialization has run.
            _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
        }
        
        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
        {
            // Detaching first makes the handler act once per refresh, so later page changes inside
            // the browser leave the throbber alone.
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }
		#endregion

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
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
            this._internalWebBrowser.Size = new System.Drawing.Size(327, 163);
            this._internalWebBrowser.TabIndex = 1;
            this._internalWebBrowser.Visible = false;
            // 
            // CSHomePagePortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "CSHomePagePortlet";
            this.Size = new System.Drawing.Size(327, 163);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
