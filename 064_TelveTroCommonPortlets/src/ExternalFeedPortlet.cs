/*
 * Displays an external feed chosen by the portlet's State string, which serves both as the pane
 * caption and as the key DataSourceManager uses to load a custom portlet model. Setting State
 * reloads at once. RefreshData shows a centred warning panel when the state is empty or no model
 * is found; otherwise it navigates the embedded browser to the feed channel URL. The browser stays
 * hidden behind the throbber until its first WebPageChanged event, and it is refreshed whenever
 * the pane's host control changes size.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.Security;
using Infragistics.Win.Misc;

namespace TelveTro.Common.Portlets
{
	/// <summary>
	/// Summary description for ExternalFeedPortlet.
	/// </summary>
	[Serializable, Portlet(PortletDefinitions.PortletNameExternalFeed, true)]
	[CLSCompliant(false)]
	public class ExternalFeedPortlet : PortletBase
	{
		#region Static properties

		/// <summary>
		/// Offered everywhere except in the Zenlelix virtual office environment.
		/// </summary>
		public static bool IsAvailable => !ZenlelixEnvironment.ZenlelixVirtualOffice;

		public static Hashtable ContextPrivileges
		{
			get
			{
				Privilege privilege = PrivilegesBase.GetPrivilege(CommonPrivilege.View_HomeDash_RSSNews);

				// Unlike the fixed-page portlets, these values are privilege names rather than
				// Privilege objects.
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
		private string _state;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
        private InternalWebBrowser _internalWebBrowser;
        private Panel _warningPanel;
        private UltraLabel _warningUltraLabel;

		#endregion

		#region Constructors

		public ExternalFeedPortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Instance properties

		public override string State
		{
			get => _state;
		    set 
            {
                _state = value; 
                // Any assignment triggers a full reload, even one that sets the same value again.
                RefreshData();
            }
		}

		#endregion

		#region PortletBase implementation

		public override void RefreshData()
		{
            // Without a pane there is no caption or host control to work with, so nothing happens.
            if (Pane == null) return;

		    if (Pane.Control != null)
		    {
                // Removing before adding keeps exactly one SizeChanged subscription, however many
                // times RefreshData runs.
                Pane.Control.SizeChanged -= Control_SizeChanged;
                Pane.Control.SizeChanged += Control_SizeChanged;
		    }

            Pane.Text = State;

		    ThrobberVisible = true;
		    _internalWebBrowser.Visible = false;
		    _warningPanel.Visible = false;

		    // An empty or null state means no feed has been chosen, so the warning is shown and no
		    // load is attempted.
		    if (string.IsNullOrEmpty(State))
		    {
		        ThrobberVisible = false;
		        _warningPanel.Visible = true;
		        return;
		    }

            _internalWebBrowser.WebPageChanged += _internalWebBrowser_WebPageChanged;

			_customPortlet = DataSourceManager.Instance.Load(State);

			if (_customPortlet == null)
			{
				ThrobberVisible = false;
				_warningPanel.Visible = true;
				return;
			}
			
			// Only feed models start a navigation; any other model type starts none.
			if (_customPortlet is FeedPortletModel feedPortletModel)
			{
				_internalWebBrowser.Navigate(feedPortletModel.FeedChannel.Url,AddressBarEntryState.Go);
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

		    _internalWebBrowser.PerformTranslation();

			// The designer sets no label text, so the warning is blank until translation runs.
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
        
        private void Control_SizeChanged(object sender, EventArgs e)
        {
            _internalWebBrowser.Refresh();
        }
        
		private void ExternalFeedPortlet_Resize(object sender, EventArgs e)
		{
		}

        private void _internalWebBrowser_WebPageChanged(object sender, EventArgs e)
        {
            _internalWebBrowser.WebPageChanged -= _internalWebBrowser_WebPageChanged;
            _internalWebBrowser.Visible = true;
            ThrobberVisible = false;
        }

        private void _warningPanel_Resize(object sender, EventArgs e)
        {
            // Centres the label using integer halves: a 354 x 324 panel and a 182 x 23 label give
            // (86, 150).
            _warningUltraLabel.Location = new Point((_warningPanel.Width - _warningUltraLabel.Width) / 2, (_warningPanel.Height - _warningUltraLabel.Height) / 2);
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
            // 
            // ExternalFeedPortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_warningPanel);
            Controls.Add(_internalWebBrowser);
            MinimumSize = new Size(150, 0);
            Name = "ExternalFeedPortlet";
            Size = new Size(354, 324);
            Resize += new EventHandler(ExternalFeedPortlet_Resize);
            Controls.SetChildIndex(_internalWebBrowser, 0);
            Controls.SetChildIndex(_warningPanel, 0);
            _warningPanel.ResumeLayout(false);
            ResumeLayout(false);
		}

		#endregion
	}
}
