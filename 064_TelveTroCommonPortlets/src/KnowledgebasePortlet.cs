using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Security;
using Infragistics.Practices.CompositeUI;

namespace TelveTro.Common.Portlets {
	/// <summary>
	/// Summary description for KnowledgebasePortlet.
	/// </summary>
	[Serializable]
#if !DESIGNER4
	[CLSCompliant(false)]
#endif
	public class KnowledgebasePortlet : PortletBase {
		private System.ComponentModel.IContainer components = null;
		private TelveTro.Common.Portlets.Presentation.InternalWebBrowser _internalWebBrowser;

		/// <summary>
		/// Initializes a new instance of the <see cref="KnowledgebasePortlet"/> class.
		/// </summary>
		public KnowledgebasePortlet() {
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
					TelveTro.Common.Portlets.PortletStrings
						.KnowledgebasePortlet_PortletName;
			}
		}

		/// <summary>
		/// Returns true if the portlet is available for the context.
		/// </summary>
		public static new bool IsAvailable {
			get {
				return true;
			}
		}
		/// <summary>
		/// Gets the context privileges.
		/// </summary>
		/// <value>The context privileges.</value>
		public static new Hashtable ContextPrivileges {
			get {
				Privilege priv = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_KnowBase);
				return
					new Hashtable {
						{"Home", priv}, {"Firm", priv}, {"Staff", priv}, {"Client", priv}
					};
			}
		}

		/// <summary>
		/// Builds the knowledgebase URL string
		/// </summary>
		private static string KnowledgebaseUrl() {
			return ZenlelixHelp.Default.GetHelpUri().AbsoluteUri;
		}

		/// <summary>Write any code that should run when the title bar of
		/// the portlet that contains this PortletControl is clicked in this
		/// method.</summary>
		/// <remarks><para>The PortletControl puts itself in the title bar of the portlet that
		/// contains the PortletControl. This in normal. It will also call this
		/// method when the title bar of the parent portlet is clicked. However,
		/// what if you wanted the mouse to enter the field in the PortletControl
		/// when the parent portlet's title bar was clicked? You would put this code
		/// into this method.</para></remarks>
		public override void HeaderClickAction() {
			ZenlelixHelp.Default.RequestHelp(KnowledgebaseUrl());
		}

		/// <summary>Implement this method's body with the steps required to refresh
		/// the data that this portlet is displaying.</summary>
		/// <remarks><para>This is called when the parent portlet believes that it is
		/// necessary to refresh the portlet</para></remarks>
		public override void RefreshData() {
			ThrobberVisible = true;
			_internalWebBrowser.Visible = false;
			_internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;
			_internalWebBrowser.Navigate(KnowledgebaseUrl(), Enumerations.AddressBarEntryState.Go);
		}

		/// <summary>
		/// Overridden by implementing class, which will perform all individual control translation.
		/// </summary>
		public override void PerformTranslation() {
			base.PerformTranslation();
			_internalWebBrowser.PerformTranslation();
		}

		/// <summary>
		/// Binds to the dashboard context menu
		/// </summary>
		protected override void OnInitialized() {
			base.OnInitialized();
			_internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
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

		#region Designer required method
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._internalWebBrowser = new TelveTro.Common.Portlets.Presentation.InternalWebBrowser();
			base.SuspendLayout();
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
			// KnowledgebasePortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._internalWebBrowser);
			this.MinimumSize = new System.Drawing.Size(150, 0);
			this.Name = "KnowledgebasePortlet";
			this.Size = new System.Drawing.Size(327, 163);
			this.Controls.SetChildIndex(this._internalWebBrowser, 0);
			base.ResumeLayout(false);

		}
		#endregion
	}
}
