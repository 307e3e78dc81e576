using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;


namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	/// <summary>
	/// This class represents a screen where the receipt and adjustment entry functionality lives.
	/// </summary>
	[Screen(typeof(ReceiptEntryLinkInfo), false, true, true)]
	public class ReceiptEntryScreen : ApplicationScreenBase
	{
		private Panel _topPanel;

		/// <summary>
		/// This page is added or removed at run time, so it is kept in a field to survive while
		/// detached from the tab control.
		/// </summary>
		private TabPage _integratedRecieptsTabPage = null;
        /// <summary>
        /// -1 means no tab has been made active yet.
        /// </summary>
        private int _currentActiveTab = -1;
        /// <summary>
        /// Cleared after the first OnScreenVisible so later showings refresh the selected tab.
        /// </summary>
        private bool _firstTimeIn = true;

		#region Constructor / Destructor

		public ReceiptEntryScreen()
		{
			InitializeComponent();
		}

		#endregion

		#region IUI

		/// <summary>
		/// This method updates the passed in link info parameter with data from this screen.</summary>
		/// <param name="receiptEntryLinkInfo">The ReceiptAdjustmentEntryLinkInfo to update.</param>
		public void GetLinkInfo(ReceiptEntryLinkInfo receiptEntryLinkInfo)
		{
			// This is -1 when no page is selected, and SetLinkInfo then picks the startup tab
			// again.
			receiptEntryLinkInfo.SelectedTabIndex = this._receiptEntryIntegratedReciepts.SelectedIndex;
			
			// Update the receipt adjustment link info.
			_receiptAdjustmentEntryControl.GetLinkInfo(receiptEntryLinkInfo.ReceiptAdjustmentEntryLinkInfo);
            // Result limits are saved with the link info so the overview and review lists keep
            // their limits when the screen is shown again.
            receiptEntryLinkInfo.OverviewResultLimit = _overviewControl.ResultLimit;
            receiptEntryLinkInfo.ReviewResultLimit = _reviewReceiptsAdjustmentsControl.ResultLimit;
		}

		/// <summary>
		/// This method sets this screen with the data in the passed in link info.</summary>
		/// <param name="receiptEntryLinkInfo">The ReceiptAdjustmentEntryLinkInfo to update.</param>
		public void SetLinkInfo(ReceiptEntryLinkInfo receiptEntryLinkInfo)
		{
	        // A null limit means none was saved, so the control goes back to its default limit
	        // rather than keeping its last one.
	        if (receiptEntryLinkInfo.OverviewResultLimit != null)
	        {
	            this._overviewControl.RestoreResultLimit((int) receiptEntryLinkInfo.OverviewResultLimit);
	        }
	        else
	        {
	            this._overviewControl.ResetResultLimit();
	        }

	        if (receiptEntryLinkInfo.ReviewResultLimit != null)
	        {
	            this._reviewReceiptsAdjustmentsControl.RestoreResultLimit((int) receiptEntryLinkInfo.ReviewResultLimit);
	        }
	        else
	        {
	            this._reviewReceiptsAdjustmentsControl.ResetResultLimit();
	        }

			// -1 means no tab was saved, so the startup tab comes from the user preference. Any
			// value other than "Overview" or "Review" opens the entry tab.
			if (receiptEntryLinkInfo.SelectedTabIndex == -1)
			{
				// Get the default first tab.
				UserPreferences userPreferences = UserPreferences.Instance;
				string firstTab = userPreferences.ReceiptEntryStartupTab;
				TabPage tabPage;
				switch (firstTab)
				{
					case "Overview":
						tabPage = this._overviewTabPage;
						break;
					case "Review":
						tabPage = this._reviewTabPage;
						break;
					default:
						tabPage = this._enterReceiptsAdjustmentsTabPage;
						break;
				}
				// IndexOf returns -1 when the chosen page has been removed, and the range check
				// below turns that into tab 0.
				receiptEntryLinkInfo.SelectedTabIndex = this._receiptEntryIntegratedReciepts.TabPages.IndexOf(tabPage);
			}

			// A saved index can be out of range after tabs are removed. For example, index 3 with
			// only 2 tabs shown selects tab 0.
			if (receiptEntryLinkInfo.SelectedTabIndex >= 0 && receiptEntryLinkInfo.SelectedTabIndex < this._receiptEntryIntegratedReciepts.TabCount)
			{
				this._receiptEntryIntegratedReciepts.SelectedIndex = receiptEntryLinkInfo.SelectedTabIndex;
			}
			else
			{
				this._receiptEntryIntegratedReciepts.SelectedIndex = 0;
			}

			// Set the receipt adjustment entry.
			_receiptAdjustmentEntryControl.SetLinkInfo(receiptEntryLinkInfo.ReceiptAdjustmentEntryLinkInfo);
		}

		/// <summary>
		/// Called if user preferences are updated.</summary>
		public override void HandleUserPreferences()
		{
			// The review and online payment controls are not given user preference updates here.
			_receiptAdjustmentEntryControl.HandleUserPreferences();
			_overviewControl.HandleUserPreferences();
		}

		/// <summary>
		/// This method translates the UI strings of a screen.</summary>
		public override void PerformTranslation()
		{
			Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentEntryTitle;
			_outlookNavPaneHeaderLabel.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentEntryTitle;
			this._enterReceiptsAdjustmentsTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_EntryTabPageText;
			this._overviewTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_OverviewTabPageText;
			this._reviewTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTabPageText;
			// The online payment page is always created in InitializeComponent, so its text is set
			// even while the page is not in the tab control.
			this._integratedRecieptsTabPage.Text = ReceiptEntryStrings.ReceiptEntryScreen_IntegratedReceiptsTabPageText;

			base.PerformTranslation();
		}

		/// <summary>
		/// Warns that credit card processing is disabled on a trial license and sets up the tabs.
		/// </summary>
		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			var firmSettings = FirmSettings.Instance;
			// The warning appears each time the screen loads while card processing is on under a
			// trial license. It only warns and changes no setting.
			if (firmSettings.EnableCreditCardProcessing && TelveTro.PracticeSchema.ServiceManager.CurrentDataService.License.IsPracticeTrial) // SRS880 Prevent credit card processing in trial version.
			{
				MessageBox.Show(this,ReceiptEntryStrings.ReceiptScreen_CreditCardProcessing_DisabledOnTrialLicenseMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);	// SRS880 if trial version, show message that credt card processsing is disabled
			}

            // Tabs are set up at load, and again each time the screen becomes visible, because
            // privileges and firm settings may change in between.
            UpdateTabs();
		}

		/// <summary>
		/// Called when the screen becomes visible.
		/// </summary>
		protected override void OnScreenVisible()
		{
			// Tabs are rebuilt before link info is applied, so the saved index is checked against
			// the current set of pages.
			this.UpdateTabs();

			// Update this screen with the link info data.
			ReceiptEntryLinkInfo receiptEntryLinkInfo = base.LinkInfo as ReceiptEntryLinkInfo;
            if (receiptEntryLinkInfo != null)
            {
                this.SetLinkInfo(receiptEntryLinkInfo);
            }

            // Refresh the selected tab after the first time in, or when the review tab is the only tab.
            if (!this._firstTimeIn || (this._receiptEntryIntegratedReciepts.TabPages.Count == 1 && this._receiptEntryIntegratedReciepts.SelectedTab == this._reviewTabPage))
			{
                this.ChangeToSelectedTab(true);
			}
	
            this._firstTimeIn = false;

            base.OnScreenVisible();
            // Record the active tab after the base call, since the tab may have changed while the
            // screen was made visible.
            _currentActiveTab = this._receiptEntryIntegratedReciepts.SelectedIndex;
        }

        /// <summary>
        /// Called when the screen is about to change.  Allows preventing a user from leaving this 
        /// screen if something needs validation such as data entry errors are present.</summary>
        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            // Only the entry and overview tabs can block leaving the screen. The review and online
            // payment tabs are never checked.
            if (this._receiptEntryIntegratedReciepts.SelectedTab == this._enterReceiptsAdjustmentsTabPage)
            {
                if (!_receiptAdjustmentEntryControl.CanLeaveControl())
                {
                    e.Cancel = true;
                    _receiptAdjustmentEntryControl.HandleIncompleteEntry();
                }
            }
            else if (this._receiptEntryIntegratedReciepts.SelectedTab == this._overviewTabPage)
            {
                if (!_overviewControl.CanLeaveControl())
                {
                    e.Cancel = true;
                    _overviewControl.HandleIncompleteEntry();
                }
            }

            // Update the link info.
            if (!e.Cancel)
            {
                ReceiptEntryLinkInfo receiptEntryLinkInfo = base.LinkInfo as ReceiptEntryLinkInfo;
                if (receiptEntryLinkInfo != null)
                {
                    this.GetLinkInfo(receiptEntryLinkInfo);
                }
            }

            base.OnScreenChanging(e);
        }

        /// <summary>
        /// Called when the visible property has changed. NOTE: In order for this event to be called, the LO must be part 
        /// of the container screen's (either LO or IUI) _screenCollection.  If not, this event will be hidden.
        /// This override is very useful if you have any timers and want to turn them off when the
        /// screen is not visible.</summary>
        /// <param name="e">Not used.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Link info is applied again each time the control becomes visible, not only when it
            // is first shown.
            if (this.Visible)
            {
                ReceiptEntryLinkInfo receiptEntryLinkInfo = base.LinkInfo as ReceiptEntryLinkInfo;
                if (receiptEntryLinkInfo != null)
                {
                    this.SetLinkInfo(receiptEntryLinkInfo);
                }
            }
        }

		/// <summary>
		/// Refreshes the data on the current tab control.</summary>
		public override void RefreshData()
		{
            // Call the tab-change handler directly so that only the visible tab's control reloads.
            ReceiptEntryTabControl_SelectedIndexChanged(this, EventArgs.Empty);

            base.RefreshData();
		}

		/// <summary>
		/// This method enables the relevant tabs based on firm preferences and user privileges.</summary>
		private void UpdateTabs()
		{
			if (!DesignMode)
			{
				// Unhook the handler first, so removing, inserting or re-selecting pages below
				// does not run ChangeToSelectedTab and refresh controls while the tab set is half
				// rebuilt.
				this._receiptEntryIntegratedReciepts.SelectedIndexChanged -= this.ReceiptEntryTabControl_SelectedIndexChanged;
				int currentTab = this._receiptEntryIntegratedReciepts.SelectedIndex;

				// A user without the enter privilege loses the entry, overview and online payment
				// tabs. Only the review tab can remain, and only if the rule below adds it.
				if (!PracticeSchema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_Enter))
				{
					// Remove the enter receipts and adjustments tab if the user does not have
					// the correct privileges.
					this._receiptEntryIntegratedReciepts.TabPages.Remove(this._enterReceiptsAdjustmentsTabPage);
					this._receiptEntryIntegratedReciepts.TabPages.Remove(this._overviewTabPage);
					this._receiptEntryIntegratedReciepts.TabPages.Remove(this._integratedRecieptsTabPage);
				}
				//SRS926 --Currently only CS brand can have Integrated receipts
				else if(PracticeSchema.ServiceManager.CurrentDataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled && TelveTro.Common.BrandManager.BrandId == "CS") // SRS1052
				{
					// SRS 665	begin
					if (!this._receiptEntryIntegratedReciepts.TabPages.Contains(this._integratedRecieptsTabPage))
					{
						// Add the integrated receipts tab if IOP is enabled
						if (this._receiptEntryIntegratedReciepts.TabPages.Contains(_reviewTabPage))
						{
							// Insert the online payment tab in front of the review tab so the
							// review tab stays last.
							_receiptEntryIntegratedReciepts.TabPages.Insert(_receiptEntryIntegratedReciepts.TabPages.IndexOf(this._reviewTabPage), this._integratedRecieptsTabPage);
						}
						else
						{
							this._receiptEntryIntegratedReciepts.TabPages.Add(this._integratedRecieptsTabPage);
						}
					}
					// SRS 665 end
				}
				else
				{
                    // Hide Tab if Online Billing is not enabled
					this._receiptEntryIntegratedReciepts.TabPages.Remove(this._integratedRecieptsTabPage);
				}

				// The review tab needs both the firm approval setting and the approve privilege.
				// Failing either removes it, even if it was added earlier.
				if (PracticeSchema.Settings.FirmSettings.Instance.RequireReceiptApproval && PracticeSchema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost))
				{
					if (!this._receiptEntryIntegratedReciepts.TabPages.Contains(this._reviewTabPage))
					{
						// Add the review tab.
						this._receiptEntryIntegratedReciepts.TabPages.Add(this._reviewTabPage);
					}
				}
				else
				{
					this._receiptEntryIntegratedReciepts.TabPages.Remove(this._reviewTabPage);
				}

				// Reset the current tab to what it was prior to removing or adding tabs.
				this._receiptEntryIntegratedReciepts.SelectedIndex = currentTab;
				// Hook the handler back up only after the index is restored, so the restore itself
				// fires no refresh.
				this._receiptEntryIntegratedReciepts.SelectedIndexChanged += this.ReceiptEntryTabControl_SelectedIndexChanged;
			}
		}

		/// <summary>
		/// This method selectes the proper sub-control.
		/// </summary>
		/// <param name="refreshData">Should the data be refreshed?</param>
		private void ChangeToSelectedTab(bool refreshData)
		{
			// SelectedIndex is -1 when the control has no pages, and there is then nothing to
			// refresh.
			if (this._receiptEntryIntegratedReciepts.SelectedIndex == -1)
			{
				return;
			}

            // A first call records the tab being shown, and the last line of this method keeps it
            // current.
            if (this._currentActiveTab == -1)
                this._currentActiveTab = this._receiptEntryIntegratedReciepts.SelectedIndex;

			if (this._receiptEntryIntegratedReciepts.SelectedTab == this._enterReceiptsAdjustmentsTabPage)
			{
                if (refreshData)
                {
                    this._receiptAdjustmentEntryControl.RefreshData();
                }
                this._receiptAdjustmentEntryControl.SetInitialFocus();
			}
			else if (this._receiptEntryIntegratedReciepts.SelectedTab == this._overviewTabPage)
			{
                if (refreshData)
                {
                    this._overviewControl.RefreshData();
                }
			    this._overviewControl.SetInitialFocus();
			}
			else if (this._receiptEntryIntegratedReciepts.SelectedTab == this._reviewTabPage)
			{
                if(refreshData)
                {
                    this._reviewReceiptsAdjustmentsControl.RefreshData();
                }
			    this._reviewReceiptsAdjustmentsControl.SetInitialFocus();
			}
            else if (this._receiptEntryIntegratedReciepts.SelectedTab == this._integratedRecieptsTabPage)
            {
                if (refreshData)
                {
                    this._integratedReceiptsTabControl.RefreshData();
                }
            }       
            
            _currentActiveTab = this._receiptEntryIntegratedReciepts.SelectedIndex;
		}

		/// <summary>
		/// Called when the current tab in the tab control is changed.  This method selects the proper 
		/// sub-control.
		/// </summary>
		/// <param name="sender">Not used.</param>
		/// <param name="e">Not used.</param>
		private void ReceiptEntryTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.ChangeToSelectedTab(true);
		}

		/// <summary>
		/// Called when there is an attempt to change a tab.  Allows validating whether the screen/control can be
		/// left.
		/// </summary>
		/// <param name="sender">Not used.</param>
		/// <param name="e">The TabControlCancelEventArgs object.  Cancel property is set to true if the tab cannot be changed.</param>
		private void _receiptEntryIntegratedReciepts_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			// The checks match OnScreenChanging, so switching tabs and leaving the screen follow
			// the same rule for unfinished entries.
			if (this._receiptEntryIntegratedReciepts.SelectedTab == this._enterReceiptsAdjustmentsTabPage)
			{
			    e.Cancel = !_receiptAdjustmentEntryControl.CanLeaveControl();
			}
			else if (this._receiptEntryIntegratedReciepts.SelectedTab == this._overviewTabPage)
			{
				e.Cancel = !_overviewControl.CanLeaveControl();
			}
		}

		#endregion

        #region Windows functions and variables

        private System.Windows.Forms.TabControl _receiptEntryIntegratedReciepts;
        private System.Windows.Forms.TabPage _enterReceiptsAdjustmentsTabPage;
        private System.Windows.Forms.TabPage _overviewTabPage;
        private System.Windows.Forms.TabPage _reviewTabPage;
        private OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel;
        private ReceiptAdjustmentEntryControl _receiptAdjustmentEntryControl;
        private OverviewControl _overviewControl;
        private ReviewReceiptsAdjustmentsControl _reviewReceiptsAdjustmentsControl;
        private TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments.IntegratedReceiptsControl _integratedReceiptsTabControl;

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._topPanel = new System.Windows.Forms.Panel();
            this._outlookNavPaneHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this._receiptEntryIntegratedReciepts = new System.Windows.Forms.TabControl();
            this._enterReceiptsAdjustmentsTabPage = new System.Windows.Forms.TabPage();
            this._receiptAdjustmentEntryControl = new TelveTro.Practice.Presentation.ReceiptEntry.ReceiptAdjustmentEntryControl();
            this._overviewTabPage = new System.Windows.Forms.TabPage();
            this._overviewControl = new TelveTro.Practice.Presentation.ReceiptEntry.OverviewControl();
            this._integratedRecieptsTabPage = new System.Windows.Forms.TabPage();
            this._integratedReceiptsTabControl = new TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments.IntegratedReceiptsControl();
            this._reviewTabPage = new System.Windows.Forms.TabPage();
            this._reviewReceiptsAdjustmentsControl = new TelveTro.Practice.Presentation.ReceiptEntry.ReviewReceiptsAdjustmentsControl();
            this._topPanel.SuspendLayout();
            this._receiptEntryIntegratedReciepts.SuspendLayout();
            this._enterReceiptsAdjustmentsTabPage.SuspendLayout();
            this._overviewTabPage.SuspendLayout();
            this._integratedRecieptsTabPage.SuspendLayout();
            this._reviewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(this._outlookNavPaneHeaderLabel);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(792, 24);
            this._topPanel.TabIndex = 0;
            // 
            // _outlookNavPaneHeaderLabel
            // 
            this._outlookNavPaneHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._outlookNavPaneHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._outlookNavPaneHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._outlookNavPaneHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this._outlookNavPaneHeaderLabel.Name = "_outlookNavPaneHeaderLabel";
            this._outlookNavPaneHeaderLabel.Size = new System.Drawing.Size(792, 26);
            this._outlookNavPaneHeaderLabel.TabIndex = 3;
            this._outlookNavPaneHeaderLabel.TabStop = false;
            // 
            // _receiptEntryIntegratedReciepts
            // 
            this._receiptEntryIntegratedReciepts.CausesValidation = false;
            this._receiptEntryIntegratedReciepts.Controls.Add(this._enterReceiptsAdjustmentsTabPage);
            this._receiptEntryIntegratedReciepts.Controls.Add(this._overviewTabPage);
            this._receiptEntryIntegratedReciepts.Controls.Add(this._integratedRecieptsTabPage);
            this._receiptEntryIntegratedReciepts.Controls.Add(this._reviewTabPage);
            this._receiptEntryIntegratedReciepts.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptEntryIntegratedReciepts.Location = new System.Drawing.Point(0, 24);
            this._receiptEntryIntegratedReciepts.Name = "_receiptEntryIntegratedReciepts";
            this._receiptEntryIntegratedReciepts.SelectedIndex = 0;
            this._receiptEntryIntegratedReciepts.Size = new System.Drawing.Size(792, 483);
            this._receiptEntryIntegratedReciepts.TabIndex = 1;
            this._receiptEntryIntegratedReciepts.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this._receiptEntryIntegratedReciepts_Deselecting);
            this._receiptEntryIntegratedReciepts.SelectedIndexChanged += new System.EventHandler(this.ReceiptEntryTabControl_SelectedIndexChanged);
            // 
            // _enterReceiptsAdjustmentsTabPage
            // 
            this._enterReceiptsAdjustmentsTabPage.Controls.Add(this._receiptAdjustmentEntryControl);
            this._enterReceiptsAdjustmentsTabPage.Location = new System.Drawing.Point(4, 22);
            this._enterReceiptsAdjustmentsTabPage.Name = "_enterReceiptsAdjustmentsTabPage";
            this._enterReceiptsAdjustmentsTabPage.Size = new System.Drawing.Size(784, 457);
            this._enterReceiptsAdjustmentsTabPage.TabIndex = 0;
            this._enterReceiptsAdjustmentsTabPage.UseVisualStyleBackColor = true;
            // 
            // _receiptAdjustmentEntryControl
            // 
            this._receiptAdjustmentEntryControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptAdjustmentEntryControl.Location = new System.Drawing.Point(0, 0);
            this._receiptAdjustmentEntryControl.Name = "_receiptAdjustmentEntryControl";
            this._receiptAdjustmentEntryControl.Size = new System.Drawing.Size(784, 457);
            this._receiptAdjustmentEntryControl.TabIndex = 0;
            // 
            // _overviewTabPage
            // 
            this._overviewTabPage.Controls.Add(this._overviewControl);
            this._overviewTabPage.Location = new System.Drawing.Point(4, 22);
            this._overviewTabPage.Name = "_overviewTabPage";
            this._overviewTabPage.Size = new System.Drawing.Size(784, 457);
            this._overviewTabPage.TabIndex = 1;
            this._overviewTabPage.UseVisualStyleBackColor = true;
            // 
            // _overviewControl
            // 
            this._overviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._overviewControl.Location = new System.Drawing.Point(0, 0);
            this._overviewControl.Name = "_overviewControl";
            this._overviewControl.Size = new System.Drawing.Size(784, 457);
            this._overviewControl.TabIndex = 0;
            // 
            // _integratedRecieptsTabPage
            // 
            this._integratedRecieptsTabPage.Controls.Add(this._integratedReceiptsTabControl);
            this._integratedRecieptsTabPage.Location = new System.Drawing.Point(4, 22);
            this._integratedRecieptsTabPage.Name = "_integratedRecieptsTabPage";
            this._integratedRecieptsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._integratedRecieptsTabPage.Size = new System.Drawing.Size(784, 457);
            this._integratedRecieptsTabPage.TabIndex = 3;
            this._integratedRecieptsTabPage.UseVisualStyleBackColor = true;
            // 
            // _integratedReceiptsTabControl
            // 
            this._integratedReceiptsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._integratedReceiptsTabControl.Location = new System.Drawing.Point(3, 3);
            this._integratedReceiptsTabControl.Name = "_integratedReceiptsTabControl";
            this._integratedReceiptsTabControl.Size = new System.Drawing.Size(778, 451);
            this._integratedReceiptsTabControl.TabIndex = 0;
            // 
            // _reviewTabPage
            // 
            this._reviewTabPage.Controls.Add(this._reviewReceiptsAdjustmentsControl);
            this._reviewTabPage.Location = new System.Drawing.Point(4, 22);
            this._reviewTabPage.Name = "_reviewTabPage";
            this._reviewTabPage.Size = new System.Drawing.Size(784, 457);
            this._reviewTabPage.TabIndex = 2;
            this._reviewTabPage.UseVisualStyleBackColor = true;
            // 
            // _reviewReceiptsAdjustmentsControl
            // 
            this._reviewReceiptsAdjustmentsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reviewReceiptsAdjustmentsControl.Location = new System.Drawing.Point(0, 0);
            this._reviewReceiptsAdjustmentsControl.Name = "_reviewReceiptsAdjustmentsControl";
            this._reviewReceiptsAdjustmentsControl.Size = new System.Drawing.Size(784, 457);
            this._reviewReceiptsAdjustmentsControl.TabIndex = 0;
            // 
            // ReceiptEntryScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._receiptEntryIntegratedReciepts);
            this.Controls.Add(this._topPanel);
            this.Name = "ReceiptEntryScreen";
            this.Size = new System.Drawing.Size(792, 507);
            this._topPanel.ResumeLayout(false);
            this._receiptEntryIntegratedReciepts.ResumeLayout(false);
            this._enterReceiptsAdjustmentsTabPage.ResumeLayout(false);
            this._overviewTabPage.ResumeLayout(false);
            this._integratedRecieptsTabPage.ResumeLayout(false);
            this._reviewTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {            
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion
    }
}
