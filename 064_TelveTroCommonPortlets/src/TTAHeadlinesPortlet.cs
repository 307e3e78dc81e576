/*
 * Shows the CyvaVio headlines address in a dashboard portlet whose embedded browser stays hidden
 * behind a throbber until a self-removing WebPageChanged handler reveals it. RefreshData starts
 * each load, PerformTranslation repeats it after a language change, and the header opens the full
 * CyvaVio page in a WebBrowserScreen. The static members build the title from a branded suite
 * name, exclude brand id "DT" and give all four context screens the same privilege.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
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
	/// Summary description for TTAHeadlinesPortlet.
	/// </summary>
	[Serializable, Portlet("CS Professional Suite - CyvaVio", false)]
    [CLSCompliant(false)]
	public class TTAHeadlinesPortlet : PortletBase
	{
		#region Instance variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
        private InternalWebBrowser _internalWebBrowser;

		#endregion

		#region Constructors

		public TTAHeadlinesPortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Static properties
        /// <summary>
        /// Fills the PortletStrings template with the branded "CS_Professional_Suite" text for the
        /// current culture, or with "CS Professional Suite" when the brand returns null.
        /// </summary>
        public static string PortletName => StringFormatter.Format(PortletStrings.TTAHeadlinesPortlet_PortletName, BrandManager.GetString("CS_Professional_Suite", Formatter.CurrentUICulture) ?? "CS Professional Suite");
        public static bool IsAvailable => BrandManager.BrandId != "DT";

	    public static Hashtable ContextPrivileges
		{
			get
			{
                Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_TTAHead);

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
            // The header opens the full CyvaVio page, while the panel shows only the headlines
            // address.
            ShowScreen(this, "WebBrowserScreen", "TelveTro.Common.Controls", new WebBrowserLinkInfo(WebBrowserPageAddresses.Instance.CyvaVio, CaptionTextRoot));
		}

	    protected override void OnInitialized()
	    {
	        base.OnInitialized();
	        // Hands the portlet's dashboard context menu to the browser after the base
	        // initialization.
	        _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
	    }

	    public override void RefreshData()
		{
			ThrobberVisible = true;
		    _internalWebBrowser.Visible = false;

            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;

            // Each call hides the browser again and reloads the headlines, even when they are
            // already shown.
            _internalWebBrowser.Navigate(WebBrowserPageAddresses.Instance.CyvaVioHeadlines.Address, AddressBarEntryState.Go);
        }

		public override void PerformTranslation()
		{
			base.PerformTranslation();
		    _internalWebBrowser.PerformTranslation();
            // Reloads after translating, so every translation pass fetches the headlines page
            // again and shows the throbber.
            RefreshData();
		}
		#endregion

		#region Event handlers
        
        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
        {
            // Detaching here makes the handler run once, so repeated page changes do not run it
            // again until the next RefreshData attaches it.
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on the managed path, while the base
			// cleanup runs in both cases.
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
            // TTAHeadlinesPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._internalWebBrowser);
            this.MinimumSize = new System.Drawing.Size(150, 0);
            this.Name = "TTAHeadlinesPortlet";
            this.Size = new System.Drawing.Size(327, 163);
            this.Controls.SetChildIndex(this._internalWebBrowser, 0);
            this.ResumeLayout(false);
		}
		#endregion
        }
}
