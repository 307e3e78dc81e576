using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Model;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.Configuration
{
    /// <summary>
    /// A settings panel with two tabs: a setup list for the feed's items and a browser preview of
    /// the channel. Hint banners cover both tabs whenever no detail is displayed.
    /// </summary>
    internal class InternalFeedPortletConfiguration : UserControl, ICustomPortletConfiguration
    {
        /// <summary>
        /// This stays null until LoadCustomPortlet runs with displayDetail set to true. Create,
        /// HasChanges and the tab handlers read it.
        /// </summary>
        private FeedPortletModel _feedPortlet;

        private bool _readOnly;

        private readonly InternalFeedChannelItemSetupDetail _itemSetupDetail;

        // Flag to indicate whether the display details or not.
        private bool _displayDetail;

        private IContainer components;
        private TabControl _tabControl;
        private TabPage tabPage1;
        private TableLayoutPanel _newsFeedItemsInformationPanel;
        private UltraLabel _newsFeedItemsInformationUltraLabel;
        private TelveTro.Common.Controls.Setup.SetupView _setupView;
        private TabPage tabPage2;
        private TableLayoutPanel _newsFeedPreviewInformationPanel;
        private UltraLabel _newsFeedPreviewInformationUltraTextEditor;
        private InternalWebBrowser _internalWebBrowser;

        /// <summary>
        /// Occurs when a value a changes on the setup view.
        /// </summary>
        public event EventHandler IsDirtyChanged;

        /// <summary>
        /// Instantiates the <see cref="InternalFeedPortletConfiguration"/> object.
        /// </summary>
        public InternalFeedPortletConfiguration()
        {
            // Initializes UI elements.
            InitializeComponent();

            // If the setup detail cannot be built, the user is told and the exception still
            // propagates, so construction fails.
            try
            {
                // Instantiates the feed channel item setup detail.
                _itemSetupDetail = new InternalFeedChannelItemSetupDetail();
                // Both the detail's edits and the sequencer buttons raise this control's single
                // IsDirtyChanged event.
                _itemSetupDetail.IsDirtyChanged += _itemSetupDetail_IsDirtyChanged;

                // Attach to the is dirty changed event to catch edit sequencer buttons changes.
                _setupView.EditSequencer.IsDirtyChanged += EditSequencer_IsDirtyChanged;

                // Attach to the sequencer detail.
                _setupView.SequencerDetail = _itemSetupDetail;

                // This must follow the SequencerDetail assignment, since the list is reached
                // through the view.
                _setupView.SequencerDetail.SequencerList.CurrentChanged += SequencerList_CurrentChanged;
            }
            catch (PortletsException portletExc)
            {
                // Display the Warning Message.
                MessageBox.Show(ParentForm, portletExc.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));
                // ParentForm is still null here because the control has not been parented yet, so
                // the message box has no owner.
                throw;
            }
        }

        #region Implementation on ICustomPortletConfiguration

        /// <summary>
        /// Gets and sets whether the user control is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // The guard skips the work when the value has not changed.
                if (_readOnly != value)
                {
                    _readOnly = value;
                    // Disabling the view stops all input. ReadOnly also lets the view apply its
                    // own read-only state.
                    _setupView.Enabled = !value;
                    _setupView.ReadOnly = _readOnly;
                }
            }
        }

        /// <summary>
        /// Performs the translation of labels... etc.
        /// </summary>
        /// <param name="parentPreferredWidth">The parent preferred width.</param>
        public void PerformTranslation(int parentPreferredWidth)
        {
            // Assign the setup text.
            _setupView.Text = PortletStrings.FirmNewsFeedConfiguration_NewsItems;
            _setupView.EditSequencer.ItemTypeName = PortletStrings.FirmNewsFeedConfiguration_NewsItem;
            
            // Perform translation on tabs.
            _setupView.PerformTranslation();
            _internalWebBrowser.PerformTranslation();

            // Set tab labels.
            tabPage1.Text = PortletStrings.FirmNewsFeedConfiguration_NewsFeedItems_Tab;
            tabPage2.Text = PortletStrings.FirmNewsFeedConfiguration_NewsFeedPreview_Tab;

            // Set information label.
            _newsFeedItemsInformationUltraLabel.Text = PortletStrings.FirmNewsFeedConfiguration_Information_Label;
            _newsFeedPreviewInformationUltraTextEditor.Text = PortletStrings.FirmNewsFeedConfiguration_Information_Label;
        }

        /// <summary>
        /// Creates a <see cref="FeedPortletModel"/>.
        /// </summary>
        /// <param name="description">The description of the custom portlet.</param>
        /// <param name="isPublic">A flag indicating whether the custom portlet is public.</param>
        /// <returns>An instance of <see cref="FeedPortletModel"/>.</returns>
        public CustomPortletModel Create(string description, bool isPublic)
        {
            // This expects LoadCustomPortlet to have run with displayDetail true. Otherwise
            // _feedPortlet is null and this line throws.
            _feedPortlet.Description = description;
            _feedPortlet.IsPublic = isPublic;
            // The channel title follows the description so the saved feed and the preview agree.
            _feedPortlet.FeedChannel.Title = description;
            // The template lookup is keyed by the portlet type, which LoadCustomPortlet sets to 3
            // for a new model.
            _feedPortlet.Template = DataSourceManager.Instance.CustomPortletTemplates[_feedPortlet.CustomPortletType];

            return _feedPortlet;
        }

        /// <summary>
        /// Loads a <paramref name="customPortlet"/> model for editing.
        /// </summary>
        /// <param name="customPortlet">A custom portlet model.</param>
        /// <param name="displayDetail">A flag indicating whether the detail needs to be displayed.</param>
        public void LoadCustomPortlet(CustomPortletModel customPortlet, bool displayDetail)
        {
            // Store display detail flag.
            _displayDetail = displayDetail;

            // Verify if don't want to refresh detail
            if (!displayDetail)
            {
                // Show top panels.
                _newsFeedItemsInformationPanel.Visible = true;
                // The early return leaves _feedPortlet and the loaded items exactly as they were.
                _newsFeedPreviewInformationPanel.Visible = true;
                // Nothing below runs when no detail is shown, so the banners cover the stale
                // content.
                return;
            }

            // Hide top panels.
            _newsFeedItemsInformationPanel.Visible = false;
            _newsFeedPreviewInformationPanel.Visible = false;

            _feedPortlet = customPortlet as FeedPortletModel;

            // This happens for a null portlet or one of another model type. The old items are
            // cleared first so the list doesn't keep showing the previous channel.
            if (_feedPortlet == null)
            {
                _itemSetupDetail.Clear();

                _feedPortlet = new FeedPortletModel();
                // A new model gets the fixed type used by Create for its template lookup.
                _feedPortlet.CustomPortletType = 3;
            }

            // Set default title if blank.
            if (string.IsNullOrEmpty(_feedPortlet.Description))
            {
                _feedPortlet.FeedChannel.Title = PortletStrings.InternalFeedChannelNameText;
            }
            else
            {
                _feedPortlet.FeedChannel.Title = _feedPortlet.Description;
            }

            // Load the Feed Channel.
            _itemSetupDetail.LoadFeedChannel(_feedPortlet.FeedChannel);

            // Load the Feed Channel in the Preview.
            _internalWebBrowser.Navigate(_feedPortlet.FeedChannel);
        }

        /// <summary>
        /// Determines if the user has made changes.
        /// </summary>
        /// <param name="isNew">A flag whether the user currently creating a new custom portlet model.</param>
        /// <returns>True if changes were done, false otherwise.</returns>
        public bool HasChanges(bool isNew)
        {
            // Verify Feed Channel Items.
            foreach (FeedChannelItemModel item in _feedPortlet.FeedChannel.FeedChannelItems)
            {
                // Only item flags count here. Edits to the portlet's own fields, or the isNew
                // argument, never make this true.
                if (item.IsAdded || item.IsUpdated || item.IsDeleted)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the setup detail.
        /// </summary>
        /// <param name="displayDetail">A flag indicating whether the detail needs to be displayed.</param>
        public void Clear(bool displayDetail)
        {
            // The banners show exactly when no detail is displayed. Items are cleared only when a
            // detail will be shown again.
            _newsFeedItemsInformationPanel.Visible = !displayDetail;
            _newsFeedPreviewInformationPanel.Visible = !displayDetail;
            
            if (displayDetail)
            {
                _itemSetupDetail.Clear();
            }
        }

        /// <summary>
        /// Called when the portlet description changed.
        /// </summary>
        /// <param name="description">The new description of the loaded portlet.</param>
        public void ChangeDescription(string description)
        {
            // Only the preview's title changes here. The model's title is set in Create.
            _internalWebBrowser.ChangeFeedChannelTitle(description);
        }

        /// <summary>
        /// Adds an item to the loaded custom portlet.
        /// </summary>
        /// <returns>True if add, false otherwise.</returns>
        public bool PerformAdd()
        {
            // A new item starts with an empty name.
            return _itemSetupDetail.EditSequencer.PerformAdd(string.Empty);
        }

        /// <summary>
        /// Persists the data to the underlying data source.
        /// </summary>
        /// <returns>True if save, false otherwise.</returns>
        public bool PerformSave()
        {
            // This is the same save call used when leaving the items tab.
            return _itemSetupDetail.EditSequencer.PerformSave(false);
        }

        /// <summary>
        /// Performs undo on the setup detail.
        /// </summary>
        /// <returns>True if undo, false otherwise.</returns>
        public bool PerformUndo()
        {
            return _itemSetupDetail.EditSequencer.PerformUndo();
        }

        /// <summary>
        /// Displays warning if not able to perform save.
        /// </summary>
        public void DisplayWarning()
        {
        }

        /// <summary>
        /// Checks for changes from the rest of the components.
        /// </summary>
        /// <returns>True if changes from the other component, false otherwise.</returns>
        public bool IsDirtyAdditionalCheck()
        {
            // The check is left to the setup detail, which holds the item edits.
            return _itemSetupDetail.IsDirtyAdditionalCheck();
        }

        /// <summary>
        /// Determines if attempted to switch to other portlet and need to persist the changes.
        /// </summary>
        /// <returns>False if clicked on Yes and unable to persist, true otherwise.</returns>
        public bool IsInternalModify()
        {
            // The result is inverted: it returns true when the save fails, so the caller stays on
            // the current portlet instead of switching.
            return !(_itemSetupDetail.EditSequencer.PerformSave(false));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// On is dirty changed - event handler.
        /// </summary>
        /// <param name="sender">The sender tarting the event.</param>
        /// <param name="e">The is dirty changes arguments.</param>
        private void _itemSetupDetail_IsDirtyChanged(object sender, EventArgs e)
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            var handler = IsDirtyChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the sequencer list current changed event.
        /// </summary>
        /// <param name="sender">The object instantiating the event.</param>
        /// <param name="e">The event information.</param>
        private void SequencerList_CurrentChanged(object sender, EventArgs e)
        {
            // Display the name of the current sequencer.
            DataRowView current = (DataRowView)_setupView.SequencerDetail.SequencerList.Current;
            if (current == null)
            {
                return;
            }

            _setupView.EditSequencer.ItemName = current[0].ToString();
        }

        /// <summary>
        /// On tab control selecting - event handler.
        /// </summary>
        /// <param name="sender">The sender which is raising the event.</param>
        /// <param name="e">The selecting arguments.</param>
        private void _tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Verify if trying to leave Setup View.
            if (e.TabPageIndex == 1 && _itemSetupDetail.EditSequencer != null)
            {
                // Perform save.
                e.Cancel = !_itemSetupDetail.EditSequencer.PerformSave(false);
            }
            else if (e.TabPageIndex == 0 && _displayDetail && _feedPortlet.FeedChannel.FeedChannelKey != 0)
            {
                // Refresh feed channel.
                DataSourceManager.Instance.LoadByKey(_feedPortlet.FeedChannel);
            }
        }

        /// <summary>
        /// On tab control selected - event handler.
        /// </summary>
        /// <param name="sender">The sender which is raising the event.</param>
        /// <param name="e">The selected arguments.</param>
        private void _tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // The preview is reloaded only after the tab has actually changed, and only when a
            // portlet is loaded. Its items may have been saved in Selecting just before, so
            // navigating here shows the saved channel.
            if (_displayDetail && _feedPortlet != null && e.TabPageIndex == 1)
            {
                // Reload the correct channel.
                _internalWebBrowser.Navigate(_feedPortlet.FeedChannel);
            }
        }

        /// <summary>
        /// On edit sequencer is dirty changed - event handler.
        /// </summary>
        /// <param name="sender">The sender tarting the event.</param>
        /// <param name="e">The is dirty changes arguments.</param>
        private void EditSequencer_IsDirtyChanged(object sender, EventArgs e)
        {
            // The delegate is copied for the same reason as in the detail handler.
            var handler = IsDirtyChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed here. Child controls are disposed by
            // the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance itemsInformationAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance previewInformationAppearance = new Infragistics.Win.Appearance();
            this._tabControl = new TabControl();
            this.tabPage1 = new TabPage();
            this._newsFeedItemsInformationPanel = new TableLayoutPanel();
            this._newsFeedItemsInformationUltraLabel = new UltraLabel();
            this._setupView = new TelveTro.Common.Controls.Setup.SetupView();
            this.tabPage2 = new TabPage();
            this._newsFeedPreviewInformationPanel = new TableLayoutPanel();
            this._newsFeedPreviewInformationUltraTextEditor = new UltraLabel();
            this._internalWebBrowser = new InternalWebBrowser();
            this._tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this._newsFeedItemsInformationPanel.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this._newsFeedPreviewInformationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this.tabPage1);
            this._tabControl.Controls.Add(this.tabPage2);
            this._tabControl.Dock = DockStyle.Fill;
            this._tabControl.Location = new Point(0, 4);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new Size(732, 490);
            this._tabControl.TabIndex = 7;
            this._tabControl.Selecting += new TabControlCancelEventHandler(this._tabControl_Selecting);
            this._tabControl.Selected += new TabControlEventHandler(this._tabControl_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = SystemColors.ControlLightLight;
            this.tabPage1.Controls.Add(this._newsFeedItemsInformationPanel);
            this.tabPage1.Controls.Add(this._setupView);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(724, 464);
            this.tabPage1.TabIndex = 0;
            // 
            // _newsFeedItemsInformationPanel
            // 
            this._newsFeedItemsInformationPanel.BackColor = Color.DimGray;
            this._newsFeedItemsInformationPanel.ColumnCount = 3;
            this._newsFeedItemsInformationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._newsFeedItemsInformationPanel.ColumnStyles.Add(new ColumnStyle());
            this._newsFeedItemsInformationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._newsFeedItemsInformationPanel.Controls.Add(this._newsFeedItemsInformationUltraLabel, 1, 0);
            this._newsFeedItemsInformationPanel.Dock = DockStyle.Fill;
            this._newsFeedItemsInformationPanel.Location = new Point(3, 3);
            this._newsFeedItemsInformationPanel.Name = "_newsFeedItemsInformationPanel";
            this._newsFeedItemsInformationPanel.RowCount = 1;
            this._newsFeedItemsInformationPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._newsFeedItemsInformationPanel.Size = new Size(718, 458);
            this._newsFeedItemsInformationPanel.TabIndex = 9;
            this._newsFeedItemsInformationPanel.TabStop = false;
            // 
            // _newsFeedItemsInformationUltraLabel
            // 
            itemsInformationAppearance.ForeColor = Color.White;
            itemsInformationAppearance.Image = Resources.Information16x16;
            itemsInformationAppearance.TextVAlignAsString = "Middle";
            this._newsFeedItemsInformationUltraLabel.Appearance = itemsInformationAppearance;
            this._newsFeedItemsInformationUltraLabel.AutoSize = true;
            this._newsFeedItemsInformationUltraLabel.Dock = DockStyle.Fill;
            this._newsFeedItemsInformationUltraLabel.Location = new Point(351, 3);
            this._newsFeedItemsInformationUltraLabel.Name = "_newsFeedItemsInformationUltraLabel";
            this._newsFeedItemsInformationUltraLabel.Size = new Size(16, 452);
            this._newsFeedItemsInformationUltraLabel.TabIndex = 6;
            // 
            // _setupView
            // 
            this._setupView.AutoScroll = true;
            this._setupView.Dock = DockStyle.Fill;
            this._setupView.DoneButtonVisible = false;
            this._setupView.Embedded = true;
            this._setupView.Location = new Point(3, 3);
            this._setupView.Name = "_setupView";
            this._setupView.Size = new Size(718, 458);
            this._setupView.TabIndex = 8;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = SystemColors.ControlLightLight;
            this.tabPage2.Controls.Add(this._newsFeedPreviewInformationPanel);
            this.tabPage2.Controls.Add(this._internalWebBrowser);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(724, 464);
            this.tabPage2.TabIndex = 1;
            // 
            // _newsFeedPreviewInformationPanel
            // 
            this._newsFeedPreviewInformationPanel.BackColor = Color.DimGray;
            this._newsFeedPreviewInformationPanel.ColumnCount = 3;
            this._newsFeedPreviewInformationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._newsFeedPreviewInformationPanel.ColumnStyles.Add(new ColumnStyle());
            this._newsFeedPreviewInformationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._newsFeedPreviewInformationPanel.Controls.Add(this._newsFeedPreviewInformationUltraTextEditor, 1, 0);
            this._newsFeedPreviewInformationPanel.Dock = DockStyle.Fill;
            this._newsFeedPreviewInformationPanel.Location = new Point(3, 3);
            this._newsFeedPreviewInformationPanel.Name = "_newsFeedPreviewInformationPanel";
            this._newsFeedPreviewInformationPanel.RowCount = 1;
            this._newsFeedPreviewInformationPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._newsFeedPreviewInformationPanel.Size = new Size(718, 458);
            this._newsFeedPreviewInformationPanel.TabIndex = 5;
            this._newsFeedPreviewInformationPanel.TabStop = false;
            // 
            // _newsFeedPreviewInformationUltraTextEditor
            // 
            previewInformationAppearance.ForeColor = Color.White;
            previewInformationAppearance.Image = Resources.Information16x16;
            previewInformationAppearance.TextVAlignAsString = "Middle";
            this._newsFeedPreviewInformationUltraTextEditor.Appearance = previewInformationAppearance;
            this._newsFeedPreviewInformationUltraTextEditor.AutoSize = true;
            this._newsFeedPreviewInformationUltraTextEditor.Dock = DockStyle.Fill;
            this._newsFeedPreviewInformationUltraTextEditor.Location = new Point(205, 3);
            this._newsFeedPreviewInformationUltraTextEditor.Name = "_newsFeedPreviewInformationUltraTextEditor";
            this._newsFeedPreviewInformationUltraTextEditor.Size = new Size(307, 452);
            this._newsFeedPreviewInformationUltraTextEditor.TabIndex = 6;
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.AddressBarVisible = true;
            this._internalWebBrowser.AllowAddressBarVisibility = false;
            this._internalWebBrowser.Dock = DockStyle.Fill;
            this._internalWebBrowser.HistoryNavigationVisible = false;
            this._internalWebBrowser.Location = new Point(3, 3);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.PopupWindowSize = null;
            this._internalWebBrowser.Size = new Size(718, 458);
            this._internalWebBrowser.TabIndex = 9;
            // 
            // InternalFeedPortletConfiguration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.Controls.Add(this._tabControl);
            this.Name = "InternalFeedPortletConfiguration";
            this.Padding = new Padding(0, 4, 0, 0);
            this.Size = new Size(732, 494);
            this._tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this._newsFeedItemsInformationPanel.ResumeLayout(false);
            this._newsFeedItemsInformationPanel.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this._newsFeedPreviewInformationPanel.ResumeLayout(false);
            this._newsFeedPreviewInformationPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
