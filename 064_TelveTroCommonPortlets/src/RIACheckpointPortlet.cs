/*
 * Embeds a Checkpoint page in a dashboard portlet. RefreshData navigates the hidden browser to the
 * RIACheckpointLogon address, and a one-shot WebPageChanged handler then shows the browser and
 * hides the throbber. Clicking the header opens a full WebBrowserScreen at the RIACheckpoint
 * address, which is a different entry from the one the panel loads. The static members give the
 * localized title, exclude brand id "DT" and map four screens to one privilege.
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
	/// Summary description for RIACheckpointPortlet.
	/// </summary>
	[Serializable, Portlet("Checkpoint®", false)]
    [CLSCompliant(false)]
	public class RIACheckpointPortlet : PortletBase
	{
		#region Instance variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
        private InternalWebBrowser _internalWebBrowser;

		#endregion

		#region Constructors

		public RIACheckpointPortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Static properties
		public static string PortletName => PortletStrings.RIACheckpointPortlet_PortletName;
        /// <summary>
        /// Uses the same brand test as the other fixed-page portlets, so the portlet is hidden only
        /// for brand id "DT".
        /// </summary>
        public static bool IsAvailable => BrandManager.BrandId != "DT";

	    public static Hashtable ContextPrivileges
		{
			get
			{
                Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_RIACheck);
                
                // Each of the four screens maps to the one Privilege object fetched above.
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
            // Opens the RIACheckpoint address, not the logon address that RefreshData loads into
            // the panel.
            ShowScreen(this, "WebBrowserScreen", "TelveTro.Common.Controls", new WebBrowserLinkInfo(WebBrowserPageAddresses.Instance.RIACheckpoint, CaptionTextRoot));
		}


		public override void RefreshData()
		{
		    ThrobberVisible = true;
		    _internalWebBrowser.Visible = false;

            // The handler is attached before Navigate so it sees the resulting page change and
            // then removes itself.
            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;

            _internalWebBrowser.Navigate(WebBrowserPageAddresses.Instance.RIACheckpointLogon.Address, AddressBarEntryState.Go);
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
	        _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
	    }
        
	    private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
	    {
	        // Removing the handler first means later navigation inside the browser leaves the
	        // throbber state alone.
	        _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
	        ThrobberVisible = false;
	    }
	    #endregion

		#region Component Designer generated code

		/// <summary>
		/// The components container is disposed only when disposing is true, and both paths reach
		/// the base Dispose.
		/// </summary>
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
            this._internalWebBrowser = new InternalWebBrowser();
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
            // RIACheckpointPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "RIACheckpointPortlet";
            this.Size = new System.Drawing.Size(327, 163);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.ResumeLayout(false);
		}
		#endregion
		}
}
