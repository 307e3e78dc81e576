using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Security;
using Infragistics.Practices.CompositeUI;

namespace TelveTro.Common.Portlets {
	/// <summary>
	/// Internet Browser portlet declaration.
	/// </summary>
	/// <remarks>
	/// Primary class for the Intenet browser portlet
	/// </remarks>
	[Serializable]
#if !DESIGNER4
	[CLSCompliant(false)]
#endif
	public class WebBrowserPortlet : PortletBase {
		private TelveTro.Common.Portlets.Presentation.InternalWebBrowser _internalWebBrowser;
		private IContainer components = null;
		/// <summary>
		/// Initializes a new instance of the <see cref="WebBrowserPortlet"/> class.
		/// </summary>
		public WebBrowserPortlet() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Gets the name of the portlet.
		/// </summary>
		/// <value>The name of the portlet.</value>
		public static new string PortletName {
			get {
				return
					TelveTro.Common.Portlets.PortletStrings.WebBrowserPortlet_PortletName;
			}
		}
		/// <summary>
		/// Returns true if the portlet is available for the context.
		/// </summary>
		public static new bool IsAvailable {
			get { return !ZenlelixEnvironment.ZenlelixVirtualOffice; }
		}
		/// <summary>
		/// Gets the context privileges.
		/// </summary>
		/// <value>The context privileges.</value>
		public static new Hashtable ContextPrivileges {
			get {
				Privilege priv = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_WebBrowser);
				return
					new Hashtable { { "Home", priv }, { "Firm", priv }, { "Staff", priv }, { "Client", priv } };
			}
		}
		/// <summary>
		/// Refreshes the portlet
		/// </summary>
		public override void RefreshData() {
			ThrobberVisible = true;
			_internalWebBrowser.Visible = false;
			_internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
			if(_internalWebBrowser.Url != null) {
				_internalWebBrowser.Navigate(
					_internalWebBrowser.Url.ToString(),
					Enumerations.AddressBarEntryState.Go);
			}
			else {
				_internalWebBrowser.GoHome();
			}
		}

		/// <summary>
		/// Overridden by implementing class, which will perform all individual control translation.
		/// </summary>
		public override void PerformTranslation() {
			base.PerformTranslation();
			_internalWebBrowser.PerformTranslation();
		}

		/// <summary>
		/// Binds to the <see cref="DashboardContextMenu" />
		/// </summary>
		protected override void OnInitialized() {
			base.OnInitialized();
			_internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
			ThrobberVisible = true;
			_internalWebBrowser.Visible = false;
			_internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
			_internalWebBrowser.GoHome();
		}

		/// <summary>
		/// Adds the current web page as a custom portlet.
		/// </summary>
		/// <param name="webBrowserPage">The web browser page currently navigated.</param>
		private void AddCustomPortlet(WebBrowserPage webBrowserPage) {
			CustomPortletModel model = null;

			// Create the description from the sites HTML title.
			string description = _internalWebBrowser.DocumentTitle;
			if(description != null && description.Length > 30) {
				description = description.Substring(0, 30);
			}

			switch(webBrowserPage.Type) {
				case WebBrowserPageType.WebPage:
					// Check for privilege
					if(!CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Add)) {
						MessageBox.Show(ParentForm, PortletStrings.NoPermissionToViewWebPageText, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}

					// Build the WebPagePortletModel
					WebPagePortletModel webPagePortletModel = new WebPagePortletModel();
					webPagePortletModel.Template = DataSourceManager.Instance.CustomPortletTemplates[1];
					if(_internalWebBrowser.Url != null) {
						webPagePortletModel.Url = _internalWebBrowser.Url.ToString();
					}
					webPagePortletModel.Description = description;
					webPagePortletModel.CustomPortletType = 1;

					model = webPagePortletModel;
					break;
				case WebBrowserPageType.FeedChannel:
					// Check for privilege
					if(!CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Add)) {
						MessageBox.Show(ParentForm, PortletStrings.NoPermissionToViewExternalFeedText, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}

					FeedPortletModel feedPortletModel = new FeedPortletModel();
					feedPortletModel.Template = DataSourceManager.Instance.CustomPortletTemplates[2];
					feedPortletModel.FeedChannel = new FeedChannelModel();
					if(_internalWebBrowser.Url != null) {
						feedPortletModel.FeedChannel.Url = _internalWebBrowser.Url.ToString();
					}
					feedPortletModel.Description = description;
					feedPortletModel.CustomPortletType = 2;

					model = feedPortletModel;
					break;
			}

			if(model != null) {
				using(CustomPortletSetupForm form = new CustomPortletSetupForm(model, EditSequencerAction.Add)) {
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Adds the current page as a custom portlet when the add custom portlet button is clicked.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Web.WebBrowserPageEventArgs"/> instance containing the event data.</param>
		private void _internalWebBrowser_AddCustomPortletButtonClicked(object sender, WebBrowserPageEventArgs e) {
			AddCustomPortlet(e.WebBrowserPage);
		}

		/// <summary>
		/// Displays the web browser after the contained browser has completed navigating.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> of the event.</param>
		private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e) {
			_internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
			_internalWebBrowser.Visible = true;
			ThrobberVisible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._internalWebBrowser = new TelveTro.Common.Portlets.Presentation.InternalWebBrowser();
			this.SuspendLayout();
			// 
			// _internalWebBrowser
			// 
			this._internalWebBrowser.AddCustomPortletButtonVisible = true;
			this._internalWebBrowser.AddressBarEntry = "";
			this._internalWebBrowser.AddressBarVisible = true;
			this._internalWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._internalWebBrowser.Location = new System.Drawing.Point(0, 0);
			this._internalWebBrowser.Name = "_internalWebBrowser";
			this._internalWebBrowser.Size = new System.Drawing.Size(362, 277);
			this._internalWebBrowser.TabIndex = 0;
			this._internalWebBrowser.Visible = false;
			this._internalWebBrowser.AddCustomPortletButtonClicked += new System.EventHandler<TelveTro.Common.Controls.Web.WebBrowserPageEventArgs>(this._internalWebBrowser_AddCustomPortletButtonClicked);
			// 
			// WebBrowserPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._internalWebBrowser);
			this.Name = "WebBrowserPortlet";
			this.Size = new System.Drawing.Size(362, 277);
			this.Controls.SetChildIndex(this._internalWebBrowser, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
