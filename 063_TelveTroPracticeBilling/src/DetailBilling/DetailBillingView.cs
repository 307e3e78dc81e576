/*
 * Detail billing context view that hosts the invoice context list, a tabbed detail workspace, the
 * commit buttons and a client dashboard link. The link opens a dashboard form owned by this view
 * and reuses it until it closes, so only one stays open. Save and print raises PrintOnSave on the
 * work item around a programmatic click of the enter button, so the normal save path runs with
 * printing on. The dockable context pane starts unpinned and flies back in when the mouse leaves
 * it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Common;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon.ContextView;
using TelveTro.Practice.Presentation.View;

namespace TelveTro.Practice.Billing.DetailBilling
{
    [SuppressMessage("Microsoft.Usage", "CA1806", Justification = "References were created with Infragistics code and not system built calls")]
    public class DetailBillingView : ContextView, ITranslator
    {
        public DetailBillingView()
        {
            InitializeComponent();
            // Pane animation is turned off in terminal server sessions.
            _dockWorkspace.AnimationEnabled = !SystemInformation.TerminalServerSession;
            if (_dockWorkspace.ControlPanes.Count > 0)
            {
                // The first pane starts unpinned, so it auto-hides until the user opens it.
                _dockWorkspace.ControlPanes[0].Pinned = false;
            }
            LayoutActionButtons();
        }

        public DialogResult PromptSaveChanges()
        {
            return (MessageBox.Show(this, BillingStrings.DetailBillingScreen_SaveInvoiceChangesPrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
        }

        public string GalsaVelscription
        {
            get { return _galsaVelscription; }
            set 
            { 
                _galsaVelscription = value;
                // The link label is rebuilt from the new description on every assignment.
                UpdateLinkText();
            }
        }

        private string _galsaVelscription = string.Empty;

        public int ClientKey
        {
            get { return _clientKey; }
            set
            {
                _clientKey = value;
                // The open dashboard's link info is updated only while it exists; otherwise the
                // key is read when the dashboard is next created.
                if (_clientDashboard !=null && _clientDashboardLinkInfo != null)
                {
                    _clientDashboardLinkInfo.ClientKey = value;
                }
            }
        }

        public ContextList ContextList
        {
            get { return _contextList; }
        }

        private ExternalDashboardForm _clientDashboard;
        private ClientDashboardScreenLinkInfo _clientDashboardLinkInfo;
        private int _clientKey;

        [State]
        public WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        public void EnableSaving(bool enable)
        {
            _enter.Enabled = enable;
            _saveAndPrintButton.Enabled = enable;
        }

        protected override IWorkspace DetailWorkspace
        {
            get { return detailWorkspace; }
        }

        #region Layout

        /// <summary>
        /// Removing and re-adding the buttons fixes their order in the panel as cancel, enter, save
        /// and print, and tab order starts at save and print.
        /// </summary>
        private void LayoutActionButtons()
        {
            _commitmentPanel.SuspendLayout( );
            try
            {
                _commitmentPanel.Controls.Remove(_saveAndPrintButton);
                _commitmentPanel.Controls.Remove(_enter);
                _commitmentPanel.Controls.Remove(_cancel);
                _commitmentPanel.Controls.Add(_cancel);
                _commitmentPanel.Controls.Add(_enter);
                _commitmentPanel.Controls.Add(_saveAndPrintButton);

                _saveAndPrintButton.TabIndex = 0;
                _enter.TabIndex = 1;
                _cancel.TabIndex = 2;
            }
            finally
            {
                _commitmentPanel.ResumeLayout( true );
            }
        }

        #endregion

        #region Event Handlers

        private void SaveAndPrintButton_Click(object sender, EventArgs e)
        {
            // The cast gives null for other work item types, in which case the click just saves
            // without printing.
            var workItem = _workItem as DetailBillingWorkItem;

            try
            {
                if (workItem != null)
                {
                    workItem.PrintOnSave = true;
                }

                // PerformClick runs the save synchronously, and the finally block resets the flag
                // even if it throws.
                _enter.PerformClick();
            }
            finally
            {
                if (workItem != null)
                {
                    workItem.PrintOnSave = false;
                }
            }
        }

        private void ClientDashboardLinkLabel_Click(object sender, EventArgs e)
        {
            // A new dashboard is created only when none is open; Closed clears both fields so the
            // next click starts fresh.
            if (_clientDashboard == null || _clientDashboardLinkInfo == null)
            {
                _clientDashboard = new ExternalDashboardForm();
                _clientDashboard.Owner = FindForm();
                _clientDashboard.Closed += ClientDashboard_Closed;
                _clientDashboardLinkInfo = new ClientDashboardScreenLinkInfo(ClientKey);

                _clientDashboard.Show();
                // Open the screen after the form shows
                BeginInvoke(new Action<Type, object>(_clientDashboard.ScreenContainer.DoLink), typeof(ClientDashboardScreen), _clientDashboardLinkInfo);
            }
            else
            {
                // An open dashboard is reused: its key is updated and the form brought to the
                // front.
                _clientDashboardLinkInfo.ClientKey = ClientKey;
                _clientDashboard.Show();
                _clientDashboard.BringToFront();
            }
        }

        private void ClientDashboard_Closed(object sender, EventArgs e)
        {
            // Disposing and nulling both fields makes the next link click build a new dashboard.
            _clientDashboard.Dispose();
            _clientDashboard = null;
            _clientDashboardLinkInfo = null;
        }

        // hide the dock manager whenever the mouse leaves 
        private void DockWorkspace_MouseLeaveElement( object sender,
            UIElementEventArgs e )
        {
            var activePane = _dockWorkspace.ActivePane;
            // The pane flies in only when the element left is the active pane and it is not
            // pinned.
            if (activePane != null && activePane.Element.Equals(e.Element) && !activePane.Pinned)
            {
                _dockWorkspace.FlyIn();
            }
        }

        public void UpdateLinkText()
        {
            // The label text comes from a format string with GalsaVelscription as its argument, so
            // an empty description still gives a valid label.
            string linkText = string.Format(Formatter.CurrentCulture, BillingStrings.DetailBillingView_DashboardLinkTextLabel, GalsaVelscription);
            _clientDashboardLinkLabel.Text = linkText;
        }

        /// <summary>
        /// Sets the button and edit captions from resources, then rebuilds the link text for the
        /// current culture.
        /// </summary>
        public void PerformTranslation()
        {
            _saveAndPrintButton.Text = BillingStrings.DetailBillingView_SaveandPrintButtonText;
            _contextList._edit.Text = BillingStrings.DetailBillingView_ContextListEditText;
            _enter.Text = BillingStrings.DetailBillingView_ContextViewEnterButtonText;
            _cancel.Text = BillingStrings.DetailBillingView_ContextViewCancelButtonText;
            UpdateLinkText();
        }

        #endregion

        #region Code from Form designer

        #region Form designer generated code

        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on explicit disposal, then lets the base class
            // clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _clientDashboardLinkLabel = new System.Windows.Forms.LinkLabel();
            _saveAndPrintButton = new System.Windows.Forms.Button();
            detailWorkspace = new TelveTro.Common.Controls.KernelStackSpaceProtection.KernelStackSpaceProtectionTabWorkspace();
            ((System.ComponentModel.ISupportInitialize)(_dockWorkspace)).BeginInit();
            _ContextControlAutoHideControl.SuspendLayout();
            dockableWindow1.SuspendLayout();
            _bottomDetailPanel.SuspendLayout();
            _detailPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _dockWorkspace
            // 
            _dockWorkspace.DefaultGroupSettings.ForceSerialization = true;
            _dockWorkspace.DefaultPaneSettings.ForceSerialization = true;
            _dockWorkspace.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(DockWorkspace_MouseLeaveElement);
            _dockWorkspace.AutoHideDelay = 0;
            _dockWorkspace.DefaultPaneSettings.GrabHandleStyle = Infragistics.Win.UltraWinDock.CaptionGrabHandleStyle.VS2003;
            // 
            // _ContextControlAutoHideControl
            // 
            _ContextControlAutoHideControl.Controls.Add(dockableWindow1);
            _ContextControlAutoHideControl.Location = new System.Drawing.Point(21, 0);
            _ContextControlAutoHideControl.Size = new System.Drawing.Size(17, 464);
            // 
            // _ContextControlUnpinnedTabAreaTop
            // 
            _ContextControlUnpinnedTabAreaTop.Location = new System.Drawing.Point(21, 0);
            _ContextControlUnpinnedTabAreaTop.Size = new System.Drawing.Size(571, 0);
            // 
            // _ContextControlUnpinnedTabAreaBottom
            // 
            _ContextControlUnpinnedTabAreaBottom.Location = new System.Drawing.Point(21, 464);
            _ContextControlUnpinnedTabAreaBottom.Size = new System.Drawing.Size(571, 0);
            // 
            // _ContextControlUnpinnedTabAreaLeft
            // 
            _ContextControlUnpinnedTabAreaLeft.Size = new System.Drawing.Size(21, 464);
            // 
            // windowDockingArea1
            // 
            windowDockingArea1.Location = new System.Drawing.Point(21, 0);
            // 
            // _detailPanel
            // 
            _detailPanel.Controls.Add(detailWorkspace);
            _detailPanel.Location = new System.Drawing.Point(21, 0);
            _detailPanel.Size = new System.Drawing.Size(571, 464);
            _detailPanel.Controls.SetChildIndex(_bottomDetailPanel, 0);
            _detailPanel.Controls.SetChildIndex(detailWorkspace, 0);
            // 
            // _saveAndPrintButton
            // 
            _saveAndPrintButton.AutoSize = true;
            _saveAndPrintButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _saveAndPrintButton.Enabled = true;
            _saveAndPrintButton.Location = new System.Drawing.Point(1, 1);
            _saveAndPrintButton.MinimumSize = new System.Drawing.Size(100, 23);
            _saveAndPrintButton.Name = "_saveAndPrintButton";
            _saveAndPrintButton.Size = new System.Drawing.Size(100, 23);
            _saveAndPrintButton.UseVisualStyleBackColor = true;
            _saveAndPrintButton.Click += new System.EventHandler(SaveAndPrintButton_Click);
            // 
            // _commitmentPanel
            // 
			_commitmentPanel.Controls.Add(_saveAndPrintButton);
            _commitmentPanel.AutoSize = true;
            _commitmentPanel.WrapContents = false;
            // 
            // _bottomDetailPanel
            // 
            _bottomDetailPanel.Size = new System.Drawing.Size(571, 30);
            _bottomDetailPanel.Controls.Add(_clientDashboardLinkLabel);
            // 
            // _contextList
            // 
            _contextList._add.TabStop = false;
            _contextList._add.Visible = false;
            _contextList._delete.TabStop = false;
            _contextList._delete.Visible = false;
            _contextList._edit.Location = new System.Drawing.Point(23, 4);
            _contextList._edit.Size = new System.Drawing.Size(144, 24);
            // 
            // _clientDashboardLinkLabel
            // 
            _clientDashboardLinkLabel.AutoSize = true;
            _clientDashboardLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top;
            _clientDashboardLinkLabel.Location = new System.Drawing.Point(2, 6);
            _clientDashboardLinkLabel.Name = "_clientDashboardLinkLabel";
            _clientDashboardLinkLabel.Size = new System.Drawing.Size(408, 23);
            _clientDashboardLinkLabel.TabIndex = 0;
            _clientDashboardLinkLabel.TabStop = true;
            _clientDashboardLinkLabel.Click += new System.EventHandler(ClientDashboardLinkLabel_Click);
            // 
            // detailWorkspace
            // 
            ((System.Windows.Forms.Control)(detailWorkspace)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(detailWorkspace)).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)(detailWorkspace)).Name = "detailWorkspace";
            ((System.Windows.Forms.TabControl)(detailWorkspace)).SelectedIndex = 0;
            ((System.Windows.Forms.Control)(detailWorkspace)).Size = new System.Drawing.Size(571, 464);
            ((System.Windows.Forms.Control)(detailWorkspace)).TabIndex = 0;
            ((System.Windows.Forms.Control)(detailWorkspace)).TabStop = false;
            // 
            // DetailBillingContextView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "DetailBillingContextView";
            ((System.ComponentModel.ISupportInitialize)(_dockWorkspace)).EndInit();
            _ContextControlAutoHideControl.ResumeLayout(false);
            dockableWindow1.ResumeLayout(false);
            _bottomDetailPanel.ResumeLayout(false);
            _detailPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private KernelStackSpaceProtectionTabWorkspace detailWorkspace;
        private Button _saveAndPrintButton;


        // Ths work item on which this view is based.
        private WorkItem _workItem;
        private System.Windows.Forms.LinkLabel _clientDashboardLinkLabel;

        #endregion
    }
}
