/*
 * A user control for entering a web page address: it shows the page in an embedded browser and
 * builds or compares a web-page portlet model from the entered text. LoadCustomPortlet prepares it
 * either in summary mode, which fills the text box and shows the information panel, or in detail
 * mode, which navigates the browser. The text box and browser keep each other's address in step
 * through change events, each guarded by an inequality check so one update does not echo back. The
 * browser's reported state sets _addressEntryState, which chooses the button's image, tooltip and
 * navigate mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;

using TelveTro.Common.Controls;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using TelveTro.Common.Portlets.Utilities;

namespace TelveTro.Common.Portlets.Configuration
{
    internal partial class WebPagePortletConfiguration : UserControl, ICustomPortletConfiguration
    {
        private bool _readOnly;
        /// <summary>
        /// Model set by LoadCustomPortlet; HasChanges, PerformUndo and Validating compare against
        /// or restore its Url.
        /// </summary>
        private WebPagePortletModel _webPagePortlet;
        /// <summary>
        /// Go or Refresh; passed to the browser on navigation and picks the button image and
        /// tooltip.
        /// </summary>
        private AddressBarEntryState _addressEntryState;
        /// <summary>
        /// Form's accept button, held while the address box has focus so Return reaches KeyDown and
        /// navigates instead of pressing the form's default button.
        /// </summary>
        private IButtonControl _acceptButton;

        public WebPagePortletConfiguration()
        {
            InitializeComponent();
        }

        public event EventHandler IsDirtyChanged;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Work is done only on an actual change; read-only locks the text and disables the
                // button and browser.
                if (_readOnly != value)
                {
                    _addressEntryUltraTextEditor.ReadOnly = value;
                    _addressEntryButton.Enabled = !value;

                    _internalWebBrowser.Enabled = !value;
                    _readOnly = value;
                }
            }
        }

        public void PerformTranslation(int parentPreferredWidth)
        {
            label1.Text = PortletStrings.RSSFeedConfiguration_Website_Label;
            _warningUltraLabel.Text = PortletStrings.RSSFeedConfiguration_CustomPortlet_NoLongerExists_Label;
            _informationUltraLabel.Text = PortletStrings.FirmNewsFeedConfiguration_Information_Label;

            _internalWebBrowser.PerformTranslation();

            // Label column width is the larger of the caller's width and the label's own width
            // plus margins, e.g. caller 80 and label 35+6 gives 80.
            int labelWidth = label1.GetPreferredSize(new Size(0, 0)).Width + label1.Margin.Horizontal;
            _htmlPageConfigurationPanel.ColumnStyles[_htmlPageConfigurationPanel.GetColumn(label1)].Width = Math.Max(parentPreferredWidth, labelWidth);
        }

        public CustomPortletModel Create(string description, bool isPublic)
        {
            // The new model takes the current text as its Url and the template registered under
            // the WebPage key; no portlet key is assigned here.
            return new WebPagePortletModel
            {
                CustomPortletType = (int)CustomPortletType.WebPage,
                Description = description,
                IsPublic = isPublic,
                Url = _addressEntryUltraTextEditor.Text,
                Template = DataSourceManager.Instance.CustomPortletTemplates[(int)CustomPortletType.WebPage]
            };
        }

        public void LoadCustomPortlet(CustomPortletModel customPortlet, Boolean displayDetail)
        {
            // Reset to Go first so the tooltip built next matches the button image.
            UpdateAddressEntryState(AddressBarEntryState.Go);
            UpdateAddressEntryToolTip();

            // The as cast yields null for a model of another type, which the branches below
            // handle.
            _webPagePortlet = customPortlet as WebPagePortletModel;

            // Show the information row at full height and collapse the warning row; DisplayWarning
            // does the reverse.
            _informationPanel.RowStyles[_informationPanel.GetRow(_informationUltraLabel)].Height = 100F;
            _informationUltraLabel.Visible = true;

            _informationPanel.RowStyles[_informationPanel.GetRow(_warningUltraLabel)].Height = 0F;
            _warningUltraLabel.Visible = false;

            // Summary mode only fills the text box and does not navigate.
            if (!displayDetail)
            {
                _informationPanel.Visible = true;

                if (_webPagePortlet != null)
                {
                    _addressEntryUltraTextEditor.Text = _webPagePortlet.Url;
                }
            }
            else
            {
                _informationPanel.Visible = false;

                // With no model or an empty Url, a blank model is substituted so later comparisons
                // have a model to read, and the browser is cleared.
                if( (_webPagePortlet == null) || (string.IsNullOrEmpty(_webPagePortlet.Url)) )
                {
                    _addressEntryUltraTextEditor.Appearance.Image = null;
                    _webPagePortlet = new WebPagePortletModel();
                    Navigate(string.Empty);
                }
                else
                {
                    Navigate(_webPagePortlet.Url);
                }
            }
        }

        public bool HasChanges(Boolean isNew)
        {
            // A new portlet counts as changed as soon as any text is typed; an existing one only
            // when the text differs from its stored Url.
            if (isNew)
            {
                return _addressEntryUltraTextEditor.Text.Length > 0;
            }

            return _webPagePortlet.Url != _addressEntryUltraTextEditor.Text;
        }

        public void Clear(Boolean displayDetail)
        {
            // The information panel shows only in summary mode; detail mode also wipes history,
            // the icon and the page.
            _informationPanel.Visible = !displayDetail;

            if (displayDetail)
            {
                _internalWebBrowser.ClearHistory();
                _addressEntryUltraTextEditor.Appearance.Image = null;

                Navigate(string.Empty);
            }
        }

        /// <summary>
        /// The description plays no part in this control, so nothing changes.
        /// </summary>
        public void ChangeDescription(string description)
        {
        }

        /// <summary>
        /// Adding and saving need no extra step here and always report success.
        /// </summary>
        public Boolean PerformAdd()
        {
            return true;
        }

        public Boolean PerformSave()
        {
            return true;
        }

        public Boolean PerformUndo()
        {
            // Restoring the text raises ValueChanged, which also resets the browser's address.
            if( _webPagePortlet != null )
            {
                _addressEntryUltraTextEditor.Text = _webPagePortlet.Url;
            }

            return true;
        }

        public void DisplayWarning()
        {
            _informationPanel.RowStyles[_informationPanel.GetRow(_informationUltraLabel)].Height = 0F;
            _informationUltraLabel.Visible = false;

            _informationPanel.RowStyles[_informationPanel.GetRow(_warningUltraLabel)].Height = 100F;
            _warningUltraLabel.Visible = true;
        }

        /// <summary>
        /// No dirty condition exists beyond HasChanges.
        /// </summary>
        public bool IsDirtyAdditionalCheck()
        {
            return false;
        }

        private void Navigate(string address)
        {
            // Empty input clears the box and sends an empty address with Go.
            if (string.IsNullOrEmpty(address) )
            {
                _addressEntryUltraTextEditor.Text = string.Empty;
                _internalWebBrowser.Navigate(string.Empty, AddressBarEntryState.Go);
            }
            else
            {
                // Setting the text raises ValueChanged, which flips Refresh to Go only if the text
                // actually changed; clicking the button on an unchanged address therefore
                // navigates with Refresh.
                _addressEntryUltraTextEditor.Text = address;
                Uri uri = WebUtility.CreateAbsoluteUrlAddress(address);

                // When the address converts to an absolute Uri, the box shows that form with its
                // favicon; otherwise a fallback icon is shown and the raw text is still navigated.
                if( uri != null )
                {
                    _addressEntryUltraTextEditor.Text = uri.ToString();
                    _addressEntryUltraTextEditor.Appearance.Image = FavIconSource.Instance.BitmapFromUrl(uri);
                }
                else
                {
                    _addressEntryUltraTextEditor.Appearance.Image = Properties.Resources.FavIconUnavailable16x16;
                }

                _internalWebBrowser.Navigate(_addressEntryUltraTextEditor.Text, _addressEntryState);
            }
        }

        private void UpdateAddressEntryToolTip()
        {
            string text = string.Empty;

            // Refresh gives the refresh text with the address; Go gives a plain prompt when empty
            // or a go-to text with the address; None leaves the tooltip empty.
            switch (_addressEntryState)
            {
                case AddressBarEntryState.Refresh:

                    text = StringFormatter.Format(PortletStrings.RefreshText, new string[] { _addressEntryUltraTextEditor.Text });
                    break;

                case AddressBarEntryState.Go:
                    text = ((_addressEntryUltraTextEditor.Text.Length == 0)
                        ? PortletStrings.GoText
                        : StringFormatter.Format(PortletStrings.GoToText, new string[] { _addressEntryUltraTextEditor.Text }));
                    break;
            }

            _toolTip.SetToolTip(_addressEntryButton, text);
        }

        private void UpdateAddressEntryState(AddressBarEntryState addressEntryState)
        {
            _addressEntryState = addressEntryState;

            // Every state other than Refresh shows the Go image.
            switch (addressEntryState)
            {
                case AddressBarEntryState.Refresh:
                    _addressEntryButton.Image = Properties.Resources.BrowserRefresh16x16;
                    break;

                default:
                    _addressEntryButton.Image = Properties.Resources.BrowserGo16x16;
                    break;
            }
        }

        private void _internalWebBrowser_AddressBarEntryChanged(object sender,
            AddressBarEntryEventArgs e)
        {
            // Skipping equal text avoids a ValueChanged that would push the same address back to
            // the browser.
            if (_addressEntryUltraTextEditor.Text != e.AddressBarEntry)
            {
                _addressEntryUltraTextEditor.Text = e.AddressBarEntry;
            }
        }

        private void _internalWebBrowser_AddressBarEntryStateChanged(object sender,
            AddressBarEntryStateEventArgs e)
        {
            // Only the image changes here; the tooltip catches up on the next text change.
            UpdateAddressEntryState(e.EntryState);
        }

        private void _addressEntryUltraTextEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab or Return navigates to the typed address.
            if( (e.KeyCode == Keys.Tab) ||
                (e.KeyCode == Keys.Return) )
            {
                Navigate(_addressEntryUltraTextEditor.Text);
            }
        }

        private void _addressEntryUltraTextEditor_Validating(object sender, CancelEventArgs e)
        {
            // A key of zero is treated as a new portlet; the event only notifies and never cancels
            // validation.
            if ((_webPagePortlet != null) && HasChanges(_webPagePortlet.CustomPortletKey == 0))
            {
                var handler = IsDirtyChanged;

                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void _addressEntryUltraTextEditor_ValueChanged(object sender, EventArgs e)
        {
            // Any edit after a page loads turns the button back to Go.
            if (_addressEntryState == AddressBarEntryState.Refresh)
            {
                UpdateAddressEntryState(AddressBarEntryState.Go);
            }

            UpdateAddressEntryToolTip();

            if (_internalWebBrowser.AddressBarEntry != _addressEntryUltraTextEditor.Text)
            {
                _internalWebBrowser.AddressBarEntry = _addressEntryUltraTextEditor.Text;
            }
        }

        private void _addressEntryUltraTextEditor_Enter(object sender, EventArgs e)
        {
            var form = ParentForm;

            if (form != null)
            {
                _acceptButton = form.AcceptButton;
                form.AcceptButton = null;
            }
        }

        private void _addressEntryUltraTextEditor_Leave(object sender, EventArgs e)
        {
            var form = ParentForm;

            if (form != null)
            {
                form.AcceptButton = _acceptButton;
            }
        }

        private void _addressEntryButton_Click(object sender, EventArgs e)
        {
            Navigate(_addressEntryUltraTextEditor.Text);
        }

        /// <summary>
        /// Explicit interface members forward to the control's own Enabled and TabStop.
        /// </summary>
        bool ICustomPortletConfiguration.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        bool ICustomPortletConfiguration.TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }
    }
}
