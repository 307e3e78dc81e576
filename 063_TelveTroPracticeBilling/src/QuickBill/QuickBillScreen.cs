namespace TelveTro.Practice.Billing.QuickBill
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;

	using Microsoft.Practices.CompositeUI;
	using Microsoft.Practices.CompositeUI.EventBroker;
	using Microsoft.Practices.CompositeUI.Utility;
	using Microsoft.Practices.CompositeUI.WinForms;
	using Microsoft.Practices.ObjectBuilder;
	
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.IUI;
	using TelveTro.Practice.Presentation;
	using TelveTro.Practice.Presentation.Setup;

	/// <summary>
	/// Screen registration: the title and the link info type this screen expects. The remaining
	/// arguments are used as they stand.
	/// </summary>
	[TelveTro.Common.Controls.IUI.Screen("Quick Bill", typeof(BillingLinkInfo), "tbd", false, true, true)]
	public class QuickBillScreen : TelveTro.Common.Controls.ApplicationScreenBase
	{
		#region private class EventWorkItem

		/// <summary>
		/// A child WorkItem whose only job is to host EventBroker subscriptions for this screen. It
		/// is added in OnLoad, after the main work item has run.
		/// </summary>
		private class EventWorkItem : WorkItem
		{
			internal QuickBillScreen _quickBillScreen;

			#region EventBrokers

			/// <summary>
			/// Handles the event that provides an alternative approach 
			/// to show the Billing Screen.
			/// </summary>
			[EventSubscription("ShowBillingSelectionScreen")]
			public void Handle_ShowBillingSelectionScreen(
				object sender,
				DataEventArgs<BillingSelectionPresenter.OriginalBillingParameters> e)
			{
				// Opens the other billing screen from the quick-bill context and ignores the
				// event's parameter data.
				BillingScreen.ShowOriginalBillingScreen(_quickBillScreen, true);
			}

			#endregion
		}

		#endregion

		#region private fields

		private readonly QuickBillWorkItem _quickBillWorkItem;

		#endregion

		#region private controls

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel _panel;
		private TelveTro.Common.Controls.OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel;
		private DeckWorkspace _deckWorkspaceQB;
		private Panel _padPanel;

		#endregion

		#region constructors
		public QuickBillScreen()
		{
			InitializeComponent();

			// The work item is registered under a fixed ID in the shared setup WorkItem, so only
			// one instance of this screen can register it at a time.
			_quickBillWorkItem = SetupControl.WorkItem.WorkItems.AddNew<QuickBillWorkItem>("QuickBillScreen");

			// The name registered here must match ViewsWorkSpaceName, because the work item uses
			// that name to find where to show its views.
			_quickBillWorkItem.Workspaces.Add(_deckWorkspaceQB, "_deckWorkspaceQB");
			_quickBillWorkItem.ViewsWorkSpaceName = "_deckWorkspaceQB";
		}
		#endregion

        #region public functions

        public override void RefreshData()
        {
            base.RefreshData();

            // Force the work item to reset its invoice info property so
            // that the next screen activation will load the right data.
            //
            ForceWorkItemToLoadSelectionObjects(false);
        }
        #endregion

		#region Overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Run the work item prior to doing anything else.  It may be 
			// loading up-front data that later screens below (control pad or 
			// shell) need to make it all work.
			//
			_quickBillWorkItem.Run();

			// Add the secondary work item to handle events,i.e. EventBroker handlers.
			//
			_quickBillWorkItem.WorkItems.AddNew<EventWorkItem>()._quickBillScreen = this;

		}

		/// <summary>
		/// Release work item resources.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			_quickBillWorkItem.CleanUp();
			base.OnClosing(e);
		}

		/// <summary>
		/// Setup to activate view workspace.
		/// </summary>
		protected override void OnShowScreen()
		{
			ForceWorkItemToLoadSelectionObjects(true);
			_quickBillWorkItem.Activate();
			
			base.OnShowScreen();
		}

		protected override void OnScreenChanging(ScreenChangingEventArgs e)
		{
			base.OnScreenChanging(e);

			// The work item gets viewed as the biggest artifact that should not be running
			// while another screen is being accessed.  Hibernate it.
			//
			if (!e.Cancel) {
				// Cleanup runs only if no handler cancelled the screen change. Otherwise the work
				// item would be stopped while its screen stays in view.
				_quickBillWorkItem.CleanUp();
			}
		}
		#endregion

        #region Workitem support helper functions
		/// <summary>
		/// This routine forces the properties in the workitem to be updated,
		/// even if the new linkinfo is the same as the original value.
		/// </summary>
		/// <param name="prepareForScreenShowing"></param>
		private void ForceWorkItemToLoadSelectionObjects(bool prepareForScreenShowing)
		{
			if (prepareForScreenShowing) {
				// Preparation happens before InvoiceInfos is assigned, so the new data is applied
				// after the reset.
				_quickBillWorkItem.PrepareForScreenShowing();
			}

			// Assigns even when the value has not changed, so the work item reloads. When LinkInfo
			// is of another type, the previous InvoiceInfos stays.
			if (this.LinkInfo is BillingLinkInfo) {
				_quickBillWorkItem.InvoiceInfos = 
					((BillingLinkInfo)this.LinkInfo).InvoiceInfos;
			}
		}
		#endregion

        #region Translations

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _outlookNavPaneHeaderLabel.Text = 
                BillingStrings.QuickBillScreen_FormTitleText;

            this.Text = BillingStrings.QuickBillScreen_FormTitleText;
        }
        #endregion

		#region Windows Designer Generated Code

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this._panel = new System.Windows.Forms.Panel();
			this._outlookNavPaneHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
			this._deckWorkspaceQB = new Microsoft.Practices.CompositeUI.WinForms.DeckWorkspace();
			_padPanel = new System.Windows.Forms.Panel();
			this._panel.SuspendLayout();
			_padPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panel
			// 
			this._panel.Controls.Add(this._outlookNavPaneHeaderLabel);
			this._panel.Dock = System.Windows.Forms.DockStyle.Top;
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(385, 27);
			this._panel.TabIndex = 0;
			// 
			// _outlookNavPaneHeaderLabel
			// 
			this._outlookNavPaneHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._outlookNavPaneHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, 
				System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._outlookNavPaneHeaderLabel.ForeColor = System.Drawing.Color.White;
			this._outlookNavPaneHeaderLabel.Location = new System.Drawing.Point(0, 0);
			this._outlookNavPaneHeaderLabel.Name = "_outlookNavPaneHeaderLabel";
			this._outlookNavPaneHeaderLabel.Size = new System.Drawing.Size(385, 27);
			this._outlookNavPaneHeaderLabel.TabIndex = 1;
			// 
			// _deckWorkspaceQB
			// 
			this._deckWorkspaceQB.Dock = System.Windows.Forms.DockStyle.Fill;
			this._deckWorkspaceQB.Location = new System.Drawing.Point(3, 3);
			this._deckWorkspaceQB.Name = "_deckWorkspaceQB";
			this._deckWorkspaceQB.Size = new System.Drawing.Size(379, 321);
			this._deckWorkspaceQB.TabIndex = 2;
			this._deckWorkspaceQB.Text = "deckWorkspace1";
			// 
			// _padPanel
			// 
			_padPanel.Controls.Add(this._deckWorkspaceQB);
			_padPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_padPanel.Location = new System.Drawing.Point(0, 27);
			_padPanel.Margin = new System.Windows.Forms.Padding(0);
			_padPanel.Name = "_padPanel";
			_padPanel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			_padPanel.Size = new System.Drawing.Size(385, 327);
			_padPanel.TabIndex = 3;
			// 
			// QuickBillScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_padPanel);
			this.Controls.Add(this._panel);
			this.Name = "QuickBillScreen";
			this.Size = new System.Drawing.Size(385, 354);
			this._panel.ResumeLayout(false);
			_padPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}
}
