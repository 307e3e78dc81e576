/*
 * A dialog for choosing a hyperlink from one of three sources: a file location (typed, or picked
 * with a file dialog), an email address, or an address in an embedded browser. Three radio buttons
 * share one handler, which makes only the chosen source editable. The Hyperlink property reads
 * from, or fills in, whichever source is selected. When OK is clicked, a file path on a local,
 * non-network drive asks for confirmation, and cancelling that prompt keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Portlets.Utilities;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.Presentation
{
    /// <summary>
    /// Presents the select hyperlink user interface.
    /// </summary>
    [ZenlelixHelp("Navigation")]
    public class SelectHyperlinkForm : JalsaLiaForm
    {
        /// <summary>
        /// Folder of the last file picked with the browse button. It is reused as the starting
        /// folder the next time this form instance opens the file dialog.
        /// </summary>
        private string _workingDirectory;

        #region constructor
        public SelectHyperlinkForm()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so it replaces the icon that
            // InitializeComponent loads from the form's resources.
            Icon = Icon.FromHandle(Resources.InsertHyperlink16x16.GetHicon());
        }
        #endregion constructor

        #region properties

        /// <summary>
        /// The getter checks the location option first, then email, and otherwise falls back to the
        /// browser, so only the selected source's text is returned.
        /// </summary>
        public string Hyperlink
        {
            get
            {
                if (_locationRadioButton.Checked)
                {
                    return _locationTextBox.Text;
                }

                if (_emailRadioButton.Checked)
                {
                    if (_emailTextBox.Text.StartsWith(Uri.UriSchemeMailto + ":", StringComparison.OrdinalIgnoreCase))
                    {
                        return _emailTextBox.Text;
                    }
                    // A bare address such as "x@y" becomes "mailto:x@y"; text that already has the
                    // scheme, in any letter case, is returned unchanged.
                    return Uri.UriSchemeMailto + ":" + _emailTextBox.Text;
                }

                string address = _internalWebBrowser.AddressBarEntry;

                if (!address.StartsWith(Uri.UriSchemeHttp + ":", StringComparison.OrdinalIgnoreCase) &&
                    !address.StartsWith(Uri.UriSchemeHttps + ":", StringComparison.OrdinalIgnoreCase) &&
                    !address.StartsWith(Uri.UriSchemeFile + ":", StringComparison.OrdinalIgnoreCase) &&
                    !address.StartsWith(Uri.UriSchemeMailto + ":", StringComparison.OrdinalIgnoreCase))
                {
                    address = Uri.UriSchemeHttp + "://" + address;
                }

                return address;
            }

            set
            {
                // A null or empty value leaves every control and the current selection as they
                // were.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if( value.StartsWith(Uri.UriSchemeMailto + ":", StringComparison.OrdinalIgnoreCase) )
                {
                    _emailTextBox.Text = value;
                    _emailRadioButton.Checked = true;
                }
                else
                {
                    // If the helper yields no address, nothing on the form changes. A file URI
                    // fills the location box, and any other URI goes to the browser's address bar.
                    Uri address = WebUtility.CreateAbsoluteUrlAddress(value);

                    if( address != null )
                    {
                        if( address.IsFile )
                        {
                            _locationTextBox.Text = value;
                            _locationRadioButton.Checked = true;
                        }
                        else
                        {
                            _internalWebBrowser.AddressBarEntry = value;
                            _browseRadioButton.Checked = true;
                        }
                    }
                }
            }
        }
        #endregion properties

        #region methods

        #region translation

        /// <summary>
        /// Sets the captions from string resources after the base class has translated its own,
        /// then passes the translation on to the embedded browser.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = PortletStrings.SelectHyperlink_Title;
            _locationRadioButton.Text = PortletStrings.SelectHyperlink_Location_RadioButton;
            _locationBrowseButton.Text = PortletStrings.SelectImageSource_LocationBrowse_Button;
            _browseRadioButton.Text = PortletStrings.SelectHyperlink_URL_RadioButton;
            _emailRadioButton.Text = PortletStrings.SelectHyperlink_Email_RadioButton;
            _okButton.Text = ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;

            _internalWebBrowser.PerformTranslation();
        }
        #endregion translation

        #region event handling

        /// <summary>
        /// The OK button's DialogResult is OK, so every early return below lets the dialog close
        /// with OK, including an empty hyperlink or an absolute non-file address such as http.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            string hyperlink = Hyperlink;

            if (hyperlink.Length == 0)
            {
                return;
            }

            Uri uri;

            if (Uri.TryCreate(hyperlink, UriKind.RelativeOrAbsolute, out uri))
            {
                if (uri.IsAbsoluteUri && !uri.IsFile)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // For "C:\docs\a.htm" the root is "C:\", which matches that drive's Name. A UNC root
            // or a relative path's empty root matches no drive, so no prompt appears.
            string pathRoot = Path.GetPathRoot(hyperlink);
            DriveInfo[] driveInfo = DriveInfo.GetDrives();

            foreach (DriveInfo info in driveInfo)
            {
                if ((info.Name == pathRoot) && (info.DriveType != DriveType.Network))
                {
                    if (MessageBox.Show(this, PortletStrings.FileOnLocalDriveText, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        // Setting DialogResult to None overrides the OK result, so the form stays
                        // open.
                        DialogResult = DialogResult.None;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// CheckFileExists ensures that only an existing file can be returned. RestoreDirectory
        /// puts the process's current directory back after the dialog closes.
        /// </summary>
        private void _browseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = Text;
                dialog.Filter = PortletStrings.SelectHyperlinkForm_OpenFileDialog_FileFilter;
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                dialog.CheckFileExists = true;
                if (!string.IsNullOrEmpty(_workingDirectory))
                {
                    dialog.InitialDirectory = _workingDirectory;
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string fullPath = Path.GetFullPath(dialog.FileName);
                    // The folder is remembered from the chosen file name so the next browse starts
                    // there.
                    _workingDirectory = Path.GetDirectoryName(dialog.FileName);
                    if (fullPath.Length != 0)
                    {
                        _locationTextBox.Text = fullPath;
                    }
                }
            }
        }

        /// <summary>
        /// Each radio toggle raises this for both the button being unchecked and the one being
        /// checked. The branches read the current checked state, so whichever call arrives last
        /// leaves the controls matching the selection.
        /// </summary>
        private void _radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_locationRadioButton.Checked)
            {
                _locationTextBox.ReadOnly = false;
                _locationBrowseButton.Enabled = true;
                _emailTextBox.ReadOnly = true;
                _internalWebBrowser.Enabled = false;
            }
            else if (_emailRadioButton.Checked)
            {
                _emailTextBox.ReadOnly = false;
                _locationTextBox.ReadOnly = true;
                _locationBrowseButton.Enabled = false;
                _internalWebBrowser.Enabled = false;
            }
            else if (_browseRadioButton.Checked)
            {
                _internalWebBrowser.Enabled = true;
                _locationTextBox.ReadOnly = true;
                _locationBrowseButton.Enabled = false;
                _emailTextBox.ReadOnly = true;
            }
        }

        /// <summary>
        /// While the browser has focus, the form has no accept button, so pressing Enter in its
        /// address bar reaches the browser instead of clicking OK.
        /// </summary>
        private void _internalWebBrowser_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        /// <summary>
        /// Restores OK as the accept button once focus leaves the browser.
        /// </summary>
        private void _internalWebBrowser_Leave(object sender, EventArgs e)
        {
            AcceptButton = _okButton;
        }
        #endregion event handling

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The initial state (location checked, email read-only, browser disabled)
        /// matches the first branch of _radioButton_CheckedChanged. The right-to-left flow panel
        /// places Cancel at the far right with OK beside it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (SelectHyperlinkForm));
            _locationRadioButton = new CaptionRadioButton();
            _locationTextBox = new TextBox();
            _locationBrowseButton = new Button();
            _cancelButton = new Button();
            _okButton = new Button();
            _browseRadioButton = new CaptionRadioButton();
            _emailRadioButton = new CaptionRadioButton();
            _emailTextBox = new TextBox();
            _flowLayoutPanel = new FlowLayoutPanel();
            _internalWebBrowser = new InternalWebBrowser();
            _flowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _locationRadioButton
            // 
            _locationRadioButton.AddColon = true;
            _locationRadioButton.AutoSize = true;
            _locationRadioButton.Checked = true;
            _locationRadioButton.FlatAppearance.BorderSize = 0;
            _locationRadioButton.Location = new Point(8, 12);
            _locationRadioButton.Name = "_locationRadioButton";
            _locationRadioButton.Size = new Size(127, 17);
            _locationRadioButton.TabIndex = 0;
            _locationRadioButton.TabStop = true;
            _locationRadioButton.UseVisualStyleBackColor = true;
            _locationRadioButton.CheckedChanged += _radioButton_CheckedChanged;
            // 
            // _locationTextBox
            // 
            _locationTextBox.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            _locationTextBox.Location = new Point(8, 34);
            _locationTextBox.Name = "_locationTextBox";
            _locationTextBox.Size = new Size(395, 20);
            _locationTextBox.TabIndex = 1;
            // 
            // _locationBrowseButton
            // 
            _locationBrowseButton.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            _locationBrowseButton.Location = new Point(404, 33);
            _locationBrowseButton.Name = "_locationBrowseButton";
            _locationBrowseButton.Size = new Size(25, 22);
            _locationBrowseButton.TabIndex = 2;
            _locationBrowseButton.UseVisualStyleBackColor = true;
            _locationBrowseButton.Click += _browseButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(346, 3);
            _cancelButton.MinimumSize = new Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 8;
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            _okButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new Point(265, 3);
            _okButton.MinimumSize = new Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new Size(75, 23);
            _okButton.TabIndex = 7;
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            // 
            // _browseRadioButton
            // 
            _browseRadioButton.AddColon = true;
            _browseRadioButton.AutoSize = true;
            _browseRadioButton.FlatAppearance.BorderSize = 0;
            _browseRadioButton.Location = new Point(8, 109);
            _browseRadioButton.Name = "_browseRadioButton";
            _browseRadioButton.Size = new Size(124, 17);
            _browseRadioButton.TabIndex = 5;
            _browseRadioButton.UseVisualStyleBackColor = true;
            _browseRadioButton.CheckedChanged += _radioButton_CheckedChanged;
            // 
            // _emailRadioButton
            // 
            _emailRadioButton.AddColon = true;
            _emailRadioButton.AutoSize = true;
            _emailRadioButton.FlatAppearance.BorderSize = 0;
            _emailRadioButton.Location = new Point(8, 60);
            _emailRadioButton.Name = "_emailRadioButton";
            _emailRadioButton.Size = new Size(114, 17);
            _emailRadioButton.TabIndex = 3;
            _emailRadioButton.UseVisualStyleBackColor = true;
            _emailRadioButton.CheckedChanged += _radioButton_CheckedChanged;
            // 
            // _emailTextBox
            // 
            _emailTextBox.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            _emailTextBox.Location = new Point(8, 83);
            _emailTextBox.Name = "_emailTextBox";
            _emailTextBox.ReadOnly = true;
            _emailTextBox.Size = new Size(420, 20);
            _emailTextBox.TabIndex = 4;
            // 
            // _flowLayoutPanel
            // 
            _flowLayoutPanel.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            _flowLayoutPanel.Controls.Add(_cancelButton);
            _flowLayoutPanel.Controls.Add(_okButton);
            _flowLayoutPanel.Location = new Point(8, 386);
            _flowLayoutPanel.Name = "_flowLayoutPanel";
            _flowLayoutPanel.RightToLeft = RightToLeft.Yes;
            _flowLayoutPanel.Size = new Size(424, 27);
            _flowLayoutPanel.TabIndex = 9;
            _flowLayoutPanel.WrapContents = false;
            // 
            // _internalWebBrowser
            // 
            _internalWebBrowser.AddressBarEntry = "";
            _internalWebBrowser.AddressBarVisible = true;
            _internalWebBrowser.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            _internalWebBrowser.BorderStyle = BorderStyle.Fixed3D;
            _internalWebBrowser.Enabled = false;
            _internalWebBrowser.Location = new Point(8, 132);
            _internalWebBrowser.Name = "_internalWebBrowser";
            _internalWebBrowser.PopupWindowSize = null;
            _internalWebBrowser.Size = new Size(420, 252);
            _internalWebBrowser.TabIndex = 6;
            _internalWebBrowser.Enter += _internalWebBrowser_Enter;
            _internalWebBrowser.Leave += _internalWebBrowser_Leave;
            // 
            // SelectHyperlinkForm
            // 
            AcceptButton = _okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            ClientSize = new Size(436, 419);
            Controls.Add(_flowLayoutPanel);
            Controls.Add(_emailRadioButton);
            Controls.Add(_emailTextBox);
            Controls.Add(_browseRadioButton);
            Controls.Add(_internalWebBrowser);
            Controls.Add(_locationRadioButton);
            Controls.Add(_locationTextBox);
            Controls.Add(_locationBrowseButton);
            Icon = ((Icon) (resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectHyperlinkForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(_locationBrowseButton, 0);
            Controls.SetChildIndex(_locationTextBox, 0);
            Controls.SetChildIndex(_locationRadioButton, 0);
            Controls.SetChildIndex(_internalWebBrowser, 0);
            Controls.SetChildIndex(_browseRadioButton, 0);
            Controls.SetChildIndex(_emailTextBox, 0);
            Controls.SetChildIndex(_emailRadioButton, 0);
            Controls.SetChildIndex(_flowLayoutPanel, 0);
            _flowLayoutPanel.ResumeLayout(false);
            _flowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion methods

        private IContainer components;
        private CaptionRadioButton _locationRadioButton;
        private TextBox _locationTextBox;
        private Button _locationBrowseButton;
        private Button _cancelButton;
        private Button _okButton;
        /// <summary>
        /// Its AddressBarEntry is what Hyperlink reads and writes when the browse option is
        /// selected.
        /// </summary>
        private InternalWebBrowser _internalWebBrowser;
        private CaptionRadioButton _browseRadioButton;
        private CaptionRadioButton _emailRadioButton;
        private TextBox _emailTextBox;
        private FlowLayoutPanel _flowLayoutPanel;
    }
}
