/*
 * Lets a user pick one of a few preset feeds or type an address, shows it in an embedded browser,
 * and builds a feed portlet model from the entered address. The host sets the mode with
 * LoadCustomPortlet or Clear, then calls HasChanges, Create or PerformUndo, which compare or
 * restore the combo editor text against the loaded _feedPortlet. The combo editor and the browser
 * keep each other's address text in step through their event handlers. The browser reports state
 * changes that switch the address button between its go and refresh images. Choosing a preset
 * swaps the preset's display name for its address and navigates to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.Portlets.Utilities;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using FilteredUltraDropDownButton = TelveTro.Common.Controls.FilteredUltraDropDownButton;
using Infragistics.Win.Misc;

namespace TelveTro.Common.Portlets.Configuration
{
    internal class ExternalFeedPortletConfiguration : UserControl, ICustomPortletConfiguration
    {
        #region  Readonly Fields

        /// <summary>
        /// Maps each preset's display name to its feed address. The keys also serve as the combo
        /// items' text, so the TextChanged handler can look an address up from the selected item. A
        /// duplicate key here would make Add throw during type initialization.
        /// </summary>
        private readonly static Dictionary<string, string> _defaultFeedChannels;

        #endregion
        #region  Fields

        private bool _readOnly;
        /// <summary>
        /// Model loaded by LoadCustomPortlet; it stays null until then, or when a non-feed portlet
        /// is loaded in summary mode. HasChanges for an existing portlet reads its Url, so a model
        /// must be loaded before that call.
        /// </summary>
        private FeedPortletModel _feedPortlet;
        /// <summary>
        /// Current go or refresh state; it is passed to the browser on navigation and chooses the
        /// address button's tooltip text.
        /// </summary>
        private AddressBarEntryState _addressEntryState;
        /// <summary>
        /// The form's accept button, held aside while the address editor has focus so that pressing
        /// Return navigates instead of triggering the form's default button.
        /// </summary>
        private IButtonControl _acceptButton;

        #endregion
        #region  Constructors

        /// <summary>
        /// Fills the preset table once per type, before any instance builds its combo items from
        /// it.
        /// </summary>
        static ExternalFeedPortletConfiguration()
        {
            _defaultFeedChannels = new Dictionary<string, string>();
            _defaultFeedChannels.Add("TelveTro News and Events", "http://news.example/news.xml");
            _defaultFeedChannels.Add("Reuters: U.S.", "http://feeds.reuters.com/Reuters/domesticNews?format=xml");
            _defaultFeedChannels.Add("Reuters: Top News", "http://feeds.reuters.com/reuters/topNews?format=xml");
            _defaultFeedChannels.Add("Reuters: Small Business News", "http://feeds.reuters.com/reuters/smallBusinessNews?format=xml");
            _defaultFeedChannels.Add("Reuters: Business News", "http://feeds.reuters.com/reuters/businessNews?format=xml");
        }

        /// <summary>
        /// Builds one combo item per preset, using the display name as both text and data and the
        /// site's favicon as its image.
        /// </summary>
        public ExternalFeedPortletConfiguration()
        {
            //
            //  This call is required by the Windows.Forms Designer.
            //
            InitializeComponent();
            //
            //  Add in the default feed channels
            //
            foreach (KeyValuePair<string, string> defaultFeedChannel in _defaultFeedChannels)
            {
                ValueListItem valueListItem = new ValueListItem();
                valueListItem.DisplayText = defaultFeedChannel.Key;
                valueListItem.DataValue = defaultFeedChannel.Key;
                // new Uri throws on a malformed preset address, so every preset value must be an
                // absolute address.
                valueListItem.Appearance.Image = FavIconSource.Instance.BitmapFromUrl(new Uri(defaultFeedChannel.Value));
                _addressEntryUltraComboEditor.Items.Add(valueListItem);
            }
            // No preset may start out selected, because the TextChanged handler treats any
            // selected index as a fresh preset pick.
            _addressEntryUltraComboEditor.SelectedIndex = -1;
            //
            //  Set the Auto-Discovery Feeds popup
            //
            _autodiscoveryFeedsUltraDropDownButton.PopupItem = _internalWebBrowser.AutodiscoveryFeedsPopupMenuTool;
            // The dropdown is created disabled, so this first call sets the unavailable tooltip
            // until the browser reports feeds.
            SetAutodiscoveryFeedsToolTip();
        }

        #endregion
        #region  Events

        /// <summary>
        ///   Occurs when the user configuration this control instance.
        /// </summary>
        public event EventHandler IsDirtyChanged;

        #endregion
        #region  Properties

        bool ICustomPortletConfiguration.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        bool ICustomPortletConfiguration.TabStop
        {
            get { return TabStop; }
            set { TabStop = value; }
        }

        /// <summary>
        /// Setting the same value again does nothing; otherwise it locks the editor and disables
        /// the address button and the browser together.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _addressEntryUltraComboEditor.ReadOnly = value;
                    _addressEntryButton.Enabled = !value;
                    _internalWebBrowser.Enabled = !value;
                    _readOnly = value;
                }
            }
        }

        #endregion
        #region  Methods

        /// <summary>
        /// Sets localized text, then widens the first column to the larger of the parent's width
        /// and the label's own need. For example, a parent width of 80 and a label of 60 plus a
        /// margin of 6 gives max(80, 66) = 80.
        /// </summary>
        public void PerformTranslation(int parentPreferredWidth)
        {
            _websiteLabel.Text = PortletStrings.RSSFeedConfiguration_Website_Label;
            _informationUltraLabel.Text = PortletStrings.FirmNewsFeedConfiguration_Information_Label;
            _internalWebBrowser.PerformTranslation();
            // 
            //  Need to determine label preferred width
            // 
            int maxLabelPreferredWidth = _websiteLabel.GetPreferredSize(new Size(0, 0)).Width +
                _websiteLabel.Margin.Horizontal;
            _tableLayoutPanel.ColumnStyles[_tableLayoutPanel.GetColumn(_websiteLabel)].Width =
                Math.Max(parentPreferredWidth, maxLabelPreferredWidth);
        }

        /// <summary>
        /// Builds a new model from the current editor text without touching _feedPortlet. The
        /// nested FeedChannel initializer sets Url on the channel object the model already holds
        /// rather than creating one.
        /// </summary>
        public CustomPortletModel Create(string description, bool isPublic)
        {
            return new FeedPortletModel
                   {
                       Description = description,
                       IsPublic = isPublic,
                       CustomPortletType = (Int32)CustomPortletType.ExternalNewsFeed,
                       FeedChannel = { Url = _addressEntryUltraComboEditor.Text },
                       Template = DataSourceManager.Instance.CustomPortletTemplates[(Int32)CustomPortletType.ExternalNewsFeed],
                   };
        }

        /// <summary>
        /// Summary mode shows the information panel and only fills the text. Detail mode navigates
        /// to the stored address, or resets to a blank page with a fresh model so that HasChanges
        /// and PerformUndo have one to read.
        /// </summary>
        public void LoadCustomPortlet(CustomPortletModel customPortlet, bool displayDetail)
        {
            UpdateAddressEntryState(AddressBarEntryState.Go);
            UpdateAddressEntryToolTip();
            _feedPortlet = customPortlet as FeedPortletModel;
            if (displayDetail == false)
            {
                _informationPanel.Visible = true;
                _internalWebBrowser.TabStop = false;
                if (_feedPortlet != null)
                {
                    _addressEntryUltraComboEditor.Text = _feedPortlet.FeedChannel.Url;
                }
            }
            else
            {
                _informationPanel.Visible = false;
                _internalWebBrowser.TabStop = true;
                if (_feedPortlet == null || string.IsNullOrEmpty(_feedPortlet.FeedChannel.Url))
                {
                    _addressEntryUltraComboEditor.Appearance.Image = null;
                    _feedPortlet = new FeedPortletModel();
                    _addressEntryUltraComboEditor.Text = string.Empty;
                    Navigate(string.Empty);
                }
                else
                {
                    Navigate(_feedPortlet.FeedChannel.Url);
                }
            }
        }

        /// <summary>
        /// A new portlet counts as changed as soon as any text is entered. An existing one is
        /// changed when the text differs from the stored Url; for example, a stored "a" against
        /// typed "a" gives false.
        /// </summary>
        public bool HasChanges(bool isNew)
        {
            if (isNew == true)
            {
                return (string.IsNullOrEmpty(_addressEntryUltraComboEditor.Text) == false);
            }
            return (_feedPortlet.FeedChannel.Url != _addressEntryUltraComboEditor.Text);
        }

        /// <summary>
        /// Summary mode only swaps panel visibility and tab order; detail mode also wipes browser
        /// history and shows an empty page.
        /// </summary>
        public void Clear(bool displayDetail)
        {
            _informationPanel.Visible = !displayDetail;
            _internalWebBrowser.TabStop = displayDetail;
            if (displayDetail == true)
            {
                _internalWebBrowser.ClearHistory();
                _addressEntryUltraComboEditor.Appearance.Image = null;
                Navigate(string.Empty);
            }
        }

        public void ChangeDescription([UsedImplicitly] string description)
        {
            //  This configuration control tracks all changes internally
        }

        public bool PerformAdd()
        {
            //  This configuration control tracks all changes internally
            return true;
        }

        public bool PerformSave()
        {
            //  This configuration control tracks all changes internally
            return true;
        }

        /// <summary>
        /// Restores the stored address into the editor. The resulting ValueChanged updates the
        /// browser's address bar but does not navigate.
        /// </summary>
        public bool PerformUndo()
        {
            if (_feedPortlet != null)
            {
                _addressEntryUltraComboEditor.Text = _feedPortlet.FeedChannel.Url;
            }
            return true;
        }

        public void DisplayWarning()
        { 
        }

        /// <summary>
        /// There is no extra dirty state here; changes are signalled through IsDirtyChanged from
        /// the Validating handler.
        /// </summary>
        public bool IsDirtyAdditionalCheck()
        {
            return false;
        }

        #endregion
        #region  Helper Methods

        /// <summary>
        /// Empty input clears the editor and blanks the browser. Otherwise the text is normalized
        /// to an absolute address with its favicon when possible. If it can't be normalized, the
        /// unavailable icon is shown and the raw text is still sent to the browser.
        /// </summary>
        private void Navigate(string address)
        {
            if (string.IsNullOrEmpty(address) == true)
            {
                _addressEntryUltraComboEditor.Text = string.Empty;
                _internalWebBrowser.Navigate(string.Empty, AddressBarEntryState.Go);
            }
            else
            {
                _addressEntryUltraComboEditor.Text = address;
                Uri absoluteAddressUri = WebUtility.CreateAbsoluteUrlAddress(address);
                if (absoluteAddressUri != null)
                {
                    _addressEntryUltraComboEditor.Text = absoluteAddressUri.ToString();
                    _addressEntryUltraComboEditor.Appearance.Image = FavIconSource.Instance.BitmapFromUrl(absoluteAddressUri);
                }
                else
                {
                    _addressEntryUltraComboEditor.Appearance.Image = Resources.FavIconUnavailable16x16;
                }
                // Passing the current state lets a refresh request reach the browser as a refresh
                // rather than a new navigation.
                _internalWebBrowser.Navigate(_addressEntryUltraComboEditor.Text, _addressEntryState);
            }
        }

        /// <summary>
        /// Refresh and non-empty Go states embed the current text in the tooltip. Any other state
        /// leaves the tooltip empty.
        /// </summary>
        private void UpdateAddressEntryToolTip()
        {
            string toolTipText = string.Empty;
            switch (_addressEntryState)
            {
                case AddressBarEntryState.Refresh:
                    toolTipText = StringFormatter.Format(PortletStrings.RefreshText,
                        new[] { _addressEntryUltraComboEditor.Text });
                    break;
                case AddressBarEntryState.Go:
                    if (_addressEntryUltraComboEditor.Text.Length == 0)
                    {
                        toolTipText = PortletStrings.GoText;
                    }
                    else
                    {
                        toolTipText = StringFormatter.Format(PortletStrings.GoToText,
                            new[] { _addressEntryUltraComboEditor.Text });
                    }
                    break;
            }
            _toolTip.SetToolTip(_addressEntryButton, toolTipText);
        }

        private void UpdateAddressEntryState(AddressBarEntryState addressEntryState)
        {
            _addressEntryState = addressEntryState;
            if (addressEntryState == AddressBarEntryState.Refresh)
            {
                _addressEntryButton.Image = Resources.BrowserRefresh16x16;
            }
            else
            {
                _addressEntryButton.Image = Resources.BrowserGo16x16;
            }
        }

        /// <summary>
        /// Called whenever the dropdown's Enabled flag may have changed, so the tooltip text
        /// follows it.
        /// </summary>
        private void SetAutodiscoveryFeedsToolTip()
        {
            if (_autodiscoveryFeedsUltraDropDownButton.Enabled == true)
            {
                _toolTip.SetToolTip(_autodiscoveryFeedsUltraDropDownButton, PortletStrings.FeedsAvailableToViewText);
            }
            else
            {
                _toolTip.SetToolTip(_autodiscoveryFeedsUltraDropDownButton, PortletStrings.FeedsUnavailableToViewText);
            }
        }

        #endregion
        #region  Events Subscribed To

        /// <summary>
        /// The guard avoids a redundant Text assignment, which would raise ValueChanged and push
        /// the same text back to the browser.
        /// </summary>
        private void _internalWebBrowser_AddressBarEntryChanged(object sender, AddressBarEntryEventArgs e)
        {
            if (_addressEntryUltraComboEditor.Text != e.AddressBarEntry)
            {
                _addressEntryUltraComboEditor.Text = e.AddressBarEntry;
            }
        }

        private void _internalWebBrowser_AddressBarEntryStateChanged(object sender, AddressBarEntryStateEventArgs e)
        {
            UpdateAddressEntryState(e.EntryState);
        }

        /// <summary>
        /// Return reaches this handler only because the Enter handler took away the form's accept
        /// button.
        /// </summary>
        private void _addressEntryUltraComboEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Return)
            {
                Navigate(_addressEntryUltraComboEditor.Text);
            }
        }

        /// <summary>
        /// Runs when focus leaves the editor. A key of 0 is treated as a new portlet, and
        /// validation is never cancelled.
        /// </summary>
        private void _addressEntryUltraComboEditor_Validating(object sender, CancelEventArgs e)
        {
            if ((_feedPortlet != null) && (HasChanges(_feedPortlet.CustomPortletKey == 0)))
            {
                EventHandler localIsDirtyChanged = IsDirtyChanged;
                if (localIsDirtyChanged != null)
                {
                    localIsDirtyChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Editing the address invalidates a refresh, so the state drops back to Go. The text is
        /// then mirrored into the browser's address bar without navigating.
        /// </summary>
        private void _addressEntryUltraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            if(_addressEntryState == AddressBarEntryState.Refresh)
            {
                UpdateAddressEntryState(AddressBarEntryState.Go);
            }
            UpdateAddressEntryToolTip();
            if (_internalWebBrowser.AddressBarEntry != _addressEntryUltraComboEditor.Text)
            {
                _internalWebBrowser.AddressBarEntry = _addressEntryUltraComboEditor.Text;
            }
        }

        /// <summary>
        /// A preset pick first shows the preset's name as text. The index is reset to -1 before
        /// Text is replaced with the address, so the re-entrant TextChanged call sees no selection
        /// and stops.
        /// </summary>
        private void _addressEntryUltraComboEditor_TextChanged(object sender, EventArgs e)
        {
            if (_addressEntryUltraComboEditor.SelectedIndex >= 0)
            {
                string defaultFeedChannelUrl = _defaultFeedChannels[_addressEntryUltraComboEditor.SelectedItem.ToString()];
                _addressEntryUltraComboEditor.SelectedIndex = -1;
                _addressEntryUltraComboEditor.Text = defaultFeedChannelUrl;
                _addressEntryUltraComboEditor.Appearance.Image = FavIconSource.Instance.BitmapFromUrl(new Uri(defaultFeedChannelUrl));
                _internalWebBrowser.Navigate(defaultFeedChannelUrl, AddressBarEntryState.Go);
            }
        }

        /// <summary>
        /// Saves the form's accept button and removes it while the editor has focus; the Leave
        /// handler puts it back.
        /// </summary>
        private void _addressEntryUltraComboEditor_Enter(object sender, EventArgs e)
        {
            Form parentForm = ParentForm;
            if (parentForm != null)
            {
                _acceptButton = parentForm.AcceptButton;
                parentForm.AcceptButton = null;
            }
        }

        private void _addressEntryUltraComboEditor_Leave(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _acceptButton;
            }
        }

        private void _addressEntryButton_Click(object sender, EventArgs e)
        {
            Navigate(_addressEntryUltraComboEditor.Text);
        }

        /// <summary>
        /// The dropdown is enabled only while the browser has found at least one feed on the
        /// current page.
        /// </summary>
        private void _internalWebBrowser_AutodiscoveryFeedsChanged(object sender, EventArgs e)
        {
            _autodiscoveryFeedsUltraDropDownButton.Enabled = (_internalWebBrowser.AutodiscoveryFeedsPopupMenuTool.Tools.Count != 0);
            SetAutodiscoveryFeedsToolTip();
        }

        #endregion
        #region  Windows Forms Designer Generated Code

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Forms Designer
        // It can be modified using the Windows Forms Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            _websiteLabel = new CaptionLabel();
            _addressEntryButton = new Button();
            _tableLayoutPanel = new TableLayoutPanel();
            _addressEntryUltraComboEditor = new UltraComboEditor();
            _autodiscoveryFeedsUltraDropDownButton = new FilteredUltraDropDownButton();
            _toolTip = new System.Windows.Forms.ToolTip(components);
            _informationPanel = new TableLayoutPanel();
            _informationUltraLabel = new UltraLabel();
            _setupScreenSequencer = new Controls.Setup.SetupScreenSequencer(components);
            _internalWebBrowser = new InternalWebBrowser();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_addressEntryUltraComboEditor).BeginInit();
            _informationPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _websiteLabel
            // 
            _websiteLabel.AutoSize = true;
            _websiteLabel.Dock = DockStyle.Fill;
            _websiteLabel.Location = new Point(3, 0);
            _websiteLabel.Name = "_websiteLabel";
            _websiteLabel.Size = new Size(75, 30);
            _websiteLabel.TabIndex = 0;
            // 
            // _addressEntryButton
            // 
            _addressEntryButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _addressEntryButton.Image = Resources.BrowserGo16x16;
            _addressEntryButton.Location = new Point(691, 3);
            _addressEntryButton.Margin = new Padding(0, 3, 3, 3);
            _addressEntryButton.Name = "_addressEntryButton";
            _addressEntryButton.Size = new Size(26, 24);
            _addressEntryButton.TabIndex = 2;
            _addressEntryButton.UseVisualStyleBackColor = true;
            _addressEntryButton.Click += _addressEntryButton_Click;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.ColumnCount = 4;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.Controls.Add(_websiteLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(_addressEntryUltraComboEditor, 1, 0);
            _tableLayoutPanel.Controls.Add(_addressEntryButton, 2, 0);
            _tableLayoutPanel.Controls.Add(_autodiscoveryFeedsUltraDropDownButton, 3, 0);
            _tableLayoutPanel.Dock = DockStyle.Top;
            _tableLayoutPanel.Location = new Point(0, 0);
            _tableLayoutPanel.MinimumSize = new Size(325, 34);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanel.RowCount = 1;
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.Size = new Size(760, 34);
            _tableLayoutPanel.TabIndex = 0;
            // 
            // _addressEntryUltraComboEditor
            // 
            _addressEntryUltraComboEditor.Dock = DockStyle.Fill;
            _addressEntryUltraComboEditor.Location = new Point(84, 5);
            _addressEntryUltraComboEditor.Margin = new Padding(3, 5, 3, 3);
            _addressEntryUltraComboEditor.Name = "_addressEntryUltraComboEditor";
            _addressEntryUltraComboEditor.Size = new Size(604, 21);
            _addressEntryUltraComboEditor.TabIndex = 1;
            _addressEntryUltraComboEditor.ValueChanged += _addressEntryUltraComboEditor_ValueChanged;
            _addressEntryUltraComboEditor.TextChanged += _addressEntryUltraComboEditor_TextChanged;
            _addressEntryUltraComboEditor.Enter += _addressEntryUltraComboEditor_Enter;
            _addressEntryUltraComboEditor.KeyDown += _addressEntryUltraComboEditor_KeyDown;
            _addressEntryUltraComboEditor.Leave += _addressEntryUltraComboEditor_Leave;
            _addressEntryUltraComboEditor.Validating += _addressEntryUltraComboEditor_Validating;
            // 
            // _autodiscoveryFeedsUltraDropDownButton
            // 
            _autodiscoveryFeedsUltraDropDownButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            appearance1.Image = Resources.FeedImage16x16;
            _autodiscoveryFeedsUltraDropDownButton.Appearance = appearance1;
            _autodiscoveryFeedsUltraDropDownButton.Enabled = false;
            _autodiscoveryFeedsUltraDropDownButton.Location = new Point(720, 3);
            _autodiscoveryFeedsUltraDropDownButton.Margin = new Padding(0, 3, 1, 3);
            _autodiscoveryFeedsUltraDropDownButton.Name = "_autodiscoveryFeedsUltraDropDownButton";
            _autodiscoveryFeedsUltraDropDownButton.ShowFocusRect = false;
            _autodiscoveryFeedsUltraDropDownButton.Size = new Size(39, 24);
            _autodiscoveryFeedsUltraDropDownButton.TabIndex = 4;
            // 
            // _informationPanel
            // 
            _informationPanel.BackColor = System.Drawing.Color.DimGray;
            _informationPanel.ColumnCount = 3;
            _informationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _informationPanel.ColumnStyles.Add(new ColumnStyle());
            _informationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _informationPanel.Controls.Add(_informationUltraLabel, 1, 0);
            _informationPanel.Dock = DockStyle.Fill;
            _informationPanel.Location = new Point(0, 34);
            _informationPanel.Name = "_informationPanel";
            _informationPanel.RowCount = 1;
            _informationPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _informationPanel.Size = new Size(760, 284);
            _informationPanel.TabIndex = 2;
            // 
            // _informationUltraLabel
            // 
            appearance2.ForeColor = System.Drawing.Color.White;
            appearance2.Image = Resources.Information16x16;
            appearance2.TextVAlignAsString = "Middle";
            _informationUltraLabel.Appearance = appearance2;
            _informationUltraLabel.AutoSize = true;
            _informationUltraLabel.Dock = DockStyle.Fill;
            _informationUltraLabel.Location = new Point(372, 3);
            _informationUltraLabel.Name = "_informationUltraLabel";
            _informationUltraLabel.Size = new Size(16, 278);
            _informationUltraLabel.TabIndex = 6;
            // 
            // _internalWebBrowser
            // 
            _internalWebBrowser.AddressBarEntry = "";
            _internalWebBrowser.AddressBarEntryReadOnly = true;
            _internalWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _internalWebBrowser.Dock = DockStyle.Fill;
            _internalWebBrowser.HistoryNavigationVisible = false;
            _internalWebBrowser.Location = new Point(0, 34);
            _internalWebBrowser.Name = "_internalWebBrowser";
            _internalWebBrowser.PopupWindowSize = null;
            _internalWebBrowser.Size = new Size(760, 284);
            _internalWebBrowser.TabIndex = 1;
            _internalWebBrowser.TabStop = false;
            _internalWebBrowser.AddressBarEntryChanged += _internalWebBrowser_AddressBarEntryChanged;
            _internalWebBrowser.AddressBarEntryStateChanged += _internalWebBrowser_AddressBarEntryStateChanged;
            _internalWebBrowser.AutodiscoveryFeedsChanged += _internalWebBrowser_AutodiscoveryFeedsChanged;
            // 
            // ExternalFeedPortletConfiguration
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_informationPanel);
            Controls.Add(_internalWebBrowser);
            Controls.Add(_tableLayoutPanel);
            Name = "ExternalFeedPortletConfiguration";
            Size = new Size(760, 318);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_addressEntryUltraComboEditor).EndInit();
            _informationPanel.ResumeLayout(false);
            _informationPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The container owns the tooltip and sequencer, which Dispose releases through it.
        /// </summary>
        private IContainer components;
        private InternalWebBrowser _internalWebBrowser;
        private Controls.Setup.SetupScreenSequencer _setupScreenSequencer;
        private TableLayoutPanel _tableLayoutPanel;
        private Button _addressEntryButton;
        private CaptionLabel _websiteLabel;
        private System.Windows.Forms.ToolTip _toolTip;
        private UltraComboEditor _addressEntryUltraComboEditor;
        private TableLayoutPanel _informationPanel;
        private UltraLabel _informationUltraLabel;
        private FilteredUltraDropDownButton _autodiscoveryFeedsUltraDropDownButton;
        #endregion
    }
}
