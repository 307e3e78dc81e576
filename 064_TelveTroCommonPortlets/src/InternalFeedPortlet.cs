/*
 * Shows an internal feed selected by the portlet's State string, which becomes the pane caption
 * and the key for loading a custom portlet model from DataSourceManager. RefreshData shows a
 * warning panel when the state is empty or the model is missing. Otherwise it passes a feed
 * model's channel to the embedded browser, which a one-shot WebPageChanged handler reveals. The
 * browser's add-news-item menu entry opens the loaded model for editing in a modal setup form.
 * Unlike the external feed, setting State does not reload anything by itself.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.Security;
using Infragistics.Win.Misc;
using Microsoft.Practices.CompositeUI.UIElements;

namespace TelveTro.Common.Portlets
{
	/// <summary>
	///		Summary description for InternalFeedPortlet.
	/// </summary>
	[Serializable, Portlet(PortletDefinitions.PortletNameInternalFeed, true)]
	[CLSCompliant(false)]
	public class InternalFeedPortlet : PortletBase
	{
		#region Static properties

		/// <summary>
		/// Requires both that custom portlets are not disabled in the application config and that
		/// the current user holds the firm news role.
		/// </summary>
		public static bool IsAvailable => !AppConfigFile.CustomPortletsDisable && CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(CommonPrivilege.View_HomeDash_FirmNews);

	    public static Hashtable ContextPrivileges
		{
			get
			{
			    var privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_FirmNews);

				return new Hashtable
				{
					{ScreenNames.Home, privilege.Name},
					{ScreenNames.Firm,privilege.Name},
					{ScreenNames.Staff,privilege.Name},
					{ScreenNames.Client, privilege.Name}
				};
			}
		}
		#endregion

		#region Instance variables

		private CustomPortletModel _customPortlet;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
        private InternalWebBrowser _internalWebBrowser;
        private Panel _warningPanel;
        private UltraLabel _warningUltraLabel;

        #endregion
		
		#region Constructors

		public InternalFeedPortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Instance properties

	    /// <summary>
	    /// A plain property, so callers must call RefreshData after setting it to see the change.
	    /// </summary>
	    public override string State { get; set; }
	    #endregion

		#region PortletBase implementation

        public override void RefreshData()
		{
            if (Pane == null) return;

		    Pane.Text = State;

		    ThrobberVisible = true;
		    _internalWebBrowser.Visible = false;
            
		    // The warning panel is hidden only after this check, once a load is about to be
		    // attempted.
		    if (string.IsNullOrEmpty(State))
		    {
		        ThrobberVisible = false;
		        _warningPanel.Visible = true;
		        return;
		    }

		    _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;


			_warningPanel.Visible = false;
			_customPortlet = DataSourceManager.Instance.Load(State);
			
			if (_customPortlet == null)
			{
				ThrobberVisible = false;
				_warningPanel.Visible = true;
				return;
			}
			
			if (_customPortlet is FeedPortletModel feedPortletModel)
			{
				// Passes the whole channel object, where the external feed passes only its Url
				// string.
				_internalWebBrowser.Navigate(feedPortletModel.FeedChannel);
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

		    _internalWebBrowser.PerformTranslation();

			_warningUltraLabel.Text = PortletStrings.MissingCustomPortlet;
		}

		#endregion
		
		#region Method overrides

		protected override void OnInitialized()
		{
			base.OnInitialized();

		    _internalWebBrowser.DashboardContextMenu = DashboardContextMenu;
		}

		#endregion

		#region Event handlers

		private void InternalFeedPortlet_Resize(object sender, EventArgs e)
		{
            // The browser refresh follows resizes of this portlet itself, not of the pane's host
            // control.
            _internalWebBrowser.Refresh();
		}

        private void _internalWebBrowser_AddNewsItemMenuItemClicked(object sender, EventArgs e)
        {
            // Edits the model kept by the last successful load, and the using block disposes the
            // form once the modal dialog closes.
            using(var customPortletSetupForm = new CustomPortletSetupForm(_customPortlet, EditSequencerAction.Edit)) 
            {
                customPortletSetupForm.ShowDialog();
            }
        }

        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
        {
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }
        
        private void _warningPanel_Resize(object sender, EventArgs e)
        {
            // Centring example: a 354 x 324 panel with a 182 x 23 label puts the label at (86,
            // 150), with halves rounded down.
            _warningUltraLabel.Location = new Point((_warningPanel.Width - _warningUltraLabel.Width) /2, (_warningPanel.Height - _warningUltraLabel.Height)/2);
        }
		#endregion
		
		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The add-news-item entry is made visible and its click is wired to the setup form. The
		/// warning panel is moved to the front last, so it covers the browser whenever both are
		/// visible.
		/// </summary>
		private void InitializeComponent()
		{
            var appearanceWarningUltraLabel = new Infragistics.Win.Appearance();
            _warningPanel = new System.Windows.Forms.Panel();
            _warningUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            _internalWebBrowser = new TelveTro.Common.Portlets.Presentation.InternalWebBrowser();
            _warningPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _warningPanel
            // 
            _warningPanel.Controls.Add(_warningUltraLabel);
            _warningPanel.Dock = DockStyle.Fill;
            _warningPanel.Location = new Point(0, 0);
            _warningPanel.Name = "_warningPanel";
            _warningPanel.Size = new Size(354, 324);
            _warningPanel.TabIndex = 2;
            _warningPanel.Visible = false;
            _warningPanel.Resize += new EventHandler(_warningPanel_Resize);
            // 
            // _warningUltraLabel
            // 
            appearanceWarningUltraLabel.Image = Resources.Warning16x16;
            appearanceWarningUltraLabel.TextVAlign = Infragistics.Win.VAlign.Bottom;
            _warningUltraLabel.Appearance = appearanceWarningUltraLabel;
            _warningUltraLabel.Location = new Point(89, 147);
            _warningUltraLabel.Name = "_warningUltraLabel";
            _warningUltraLabel.Size = new Size(182, 23);
            _warningUltraLabel.TabIndex = 4;
            // 
            // _internalWebBrowser
            // 
            _internalWebBrowser.AddNewsItemMenuItemVisible = true;
            _internalWebBrowser.AddressBarEntry = "";
            _internalWebBrowser.AddressBarVisible = true;
            _internalWebBrowser.AllowAddressBarVisibility = false;
            _internalWebBrowser.Dock = DockStyle.Fill;
            _internalWebBrowser.HistoryNavigationVisible = false;
            _internalWebBrowser.Location = new Point(0, 0);
            _internalWebBrowser.Name = "_internalWebBrowser";
            _internalWebBrowser.Size = new Size(354, 324);
            _internalWebBrowser.TabIndex = 1;
            _internalWebBrowser.Visible = false;
            _internalWebBrowser.AddNewsItemMenuItemClicked += new EventHandler(_internalWebBrowser_AddNewsItemMenuItemClicked);
            // 
            // InternalFeedPortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_warningPanel);
            Controls.Add(_internalWebBrowser);
            MinimumSize = new Size(150, 0);
            Name = "InternalFeedPortlet";
            Size = new Size(354, 324);
            Resize += new EventHandler(InternalFeedPortlet_Resize);
            Controls.SetChildIndex(_internalWebBrowser, 0);
            Controls.SetChildIndex(_warningPanel, 0);
            _warningPanel.ResumeLayout(false);
            ResumeLayout(false);
		}
		#endregion
	}
}
