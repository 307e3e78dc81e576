/*
 * Lets the user choose an image location, either from a path typed or picked in a file dialog or
 * by hovering over and clicking images in an embedded web browser. The chosen image loads into the
 * large picture box, whose ImageLocation is the result exposed as ImageSource. When the lock
 * checkbox is checked, the large box stays fixed and new candidates load only into the small
 * preview box; unchecking it moves the preview into the large box. Every load shows the throbber,
 * and the picture boxes' LoadCompleted handlers hide it again. Clicking an image in the browser
 * stores its src and enclosing link, blocks navigation and opens a menu to lock the image or
 * follow the link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Portlets.Properties;
using TelveTro.Common.ProgressDialog;
using JetBrains.Annotations;
using mshtml;

namespace TelveTro.Common.Portlets.Presentation
{
    [ZenlelixHelp("Navigation")]
    public partial class SelectImageSourceForm : JalsaLiaForm
    {
        /// <summary>
        /// Folder of the last file picked in the open dialog, reused as its InitialDirectory; null
        /// until the first successful pick.
        /// </summary>
        private string _workingDirectory;
        /// <summary>
        /// Its animated picture box is never placed on the form; each frame is copied into the
        /// editor's appearance image by throbberPictureBox_Invalidated.
        /// </summary>
        private Throbber _throbber;

        public SelectImageSourceForm()
        {
            InitializeComponent();

            //Set default form icon.
            Icon = Icon.FromHandle(Resources.InsertImageSource16x16.GetHicon());

            _throbber = new Throbber();

            // Looked up by control name; if no such child exists, no frames are mirrored and the
            // editor shows no animation.
            var pictureBox = _throbber.Controls["_pictureBox"] as PictureBox;
            if (pictureBox != null)
            {
                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBox.Invalidated += throbberPictureBox_Invalidated;
                // Caps the animation at the editor's size so frames fit the small slot beside the
                // image.
                pictureBox.MaximumSize = _throbberUltraTextEditor.Size;
            }

            // Drops on the large box replace it even while the lock is on; drops on the preview
            // box go only to the preview.
            _imagePictureBox.AllowDrop = true;
            _imagePictureBox.DragEnter += _imagePictureBox_DragEnter;
            _imagePictureBox.DragDrop += _imagePictureBox_DragDrop;

            _previewImagePictureBox.AllowDrop = true;
            _previewImagePictureBox.DragEnter += _previewImagePictureBox_DragEnter;
            _previewImagePictureBox.DragDrop += _previewImagePictureBox_DragDrop;

            _locationTextBox.Select();
        }

        /// <summary>
        /// Only the large picture box counts, so an image sitting only in the preview is never
        /// returned; null or empty when nothing was loaded.
        /// </summary>
        public string ImageSource
        {
            get
            {
                return _imagePictureBox.ImageLocation;
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = PortletStrings.SelectImageSource_SelectImage;
            _locationRadioButton.Text = PortletStrings.SelectImageSource_NetworkLocation_RadioButton;
            _browseRadioButton.Text = PortletStrings.SelectImageSource_Browse_RadioButton;
            _locationBrowseButton.Text = PortletStrings.SelectImageSource_LocationBrowse_Button;
            _lockImageSelectionCheckBox.Text = PortletStrings.SelectImageSource_LockImageSelection_CheckBox;
            _lockImageToolStripMenuItem.Text = PortletStrings.SelectImageSource_LockImage_MenuItem;
            _followLinkToolStripMenuItem.Text = PortletStrings.SelectImageSource_FollowLink_MenuItem;

            _internalWebBrowser.PerformTranslation();

            _okButton.Text = ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;
        }

        /// <summary>
        /// Does nothing when the location is unchanged, so repeated mouse-overs on the same image
        /// do not restart the load or the throbber. A null or empty location clears the box without
        /// showing the throbber.
        /// </summary>
        private void LoadImagePictureBox([CanBeNull] string imageLocation)
        {
            if (_imagePictureBox.ImageLocation != imageLocation)
            {
                if (!String.IsNullOrEmpty(imageLocation))
                {
                    _throbberUltraTextEditor.Visible = true;
                    _throbber.Visible = true;
                }
                _imagePictureBox.ImageLocation = imageLocation;
            }
        }

        /// <summary>
        /// Same rules as LoadImagePictureBox, applied to the preview box used while the selection
        /// is locked.
        /// </summary>
        private void LoadPreviewImagePictureBox([CanBeNull] string imageLocation)
        {
            if (_previewImagePictureBox.ImageLocation != imageLocation)
            {
                if (!String.IsNullOrEmpty(imageLocation))
                {
                    _throbberUltraTextEditor.Visible = true;
                    _throbber.Visible = true;
                }
                _previewImagePictureBox.ImageLocation = imageLocation;
            }
        }

        #region Private Event Handlers

        private void _locationBrowseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = PortletStrings.SelectImageText;
                dialog.Filter = PortletStrings.SelectImageSourceForm_OpenFileDialog_FileFilter;
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                dialog.CheckFileExists = true;
                if (!String.IsNullOrEmpty(_workingDirectory))
                {
                    dialog.InitialDirectory = _workingDirectory;
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {

                    // The full path goes into the text box, and the lock state decides whether it
                    // replaces the large image or only the preview.
                    string filename = Path.GetFullPath(dialog.FileName);
                    _workingDirectory = Path.GetDirectoryName(dialog.FileName);
                    if (filename.Length != 0)
                    {
                        _locationTextBox.Text = filename;
                        if (!_lockImageSelectionCheckBox.Checked)
                        {
                            LoadImagePictureBox(filename);
                        }
                        else
                        {
                            LoadPreviewImagePictureBox(filename);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the location button has a handler; because the two radio buttons share a container,
        /// checking the browse button unchecks this one and lands in the else branch. Text in the
        /// location box is loaded here, when this button becomes checked again.
        /// </summary>
        private void _locationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_locationRadioButton.Checked)
            {
                _locationTextBox.Enabled = true;
                _locationBrowseButton.Enabled = true;
                _internalWebBrowser.Enabled = false;
                if (!_lockImageSelectionCheckBox.Checked)
                {
                    LoadImagePictureBox(_locationTextBox.Text);
                }
                else
                {
                    LoadPreviewImagePictureBox(_locationTextBox.Text);
                }
            }
            else
            {
                _locationTextBox.Enabled = false;
                _locationBrowseButton.Enabled = false;
                _internalWebBrowser.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Invalidated event for the pictureBox control of the Throbber object.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.InvalidateEventArgs"/> instance containing the event data.</param>
        private void throbberPictureBox_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Each repaint of the hidden throbber box pushes its current frame into the visible
            // editor.
            var pictureBox = sender as PictureBox;
            if (pictureBox != null)
            {
                _throbberUltraTextEditor.Appearance.Image = pictureBox.Image;
            }
        }

        private void _lockImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _lockImageSelectionCheckBox.Checked = true;
            Uri imageUri;
            if (Uri.TryCreate(_lastImageSource, UriKind.RelativeOrAbsolute, out imageUri) &&
                !imageUri.IsAbsoluteUri)
            {
                var fullImagePath = new StringBuilder();
                fullImagePath.Append(Uri.UriSchemeHttp);
                fullImagePath.Append(Uri.SchemeDelimiter);
                fullImagePath.Append(_internalWebBrowser.Url.Host);
                fullImagePath.Append(_lastImageSource);
                _lastImageSource = fullImagePath.ToString();
            }
            LoadImagePictureBox(_lastImageSource);
        }

        /// <summary>
        /// Navigation is turned back on before the stored link is clicked so the browser can leave
        /// the page. The menu item is visible only when ImageClicked found an enclosing link.
        /// </summary>
        private void _followLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _internalWebBrowser.AllowNavigation = true;
            _lastImageAnchor.click();
        }

        /// <summary>
        /// Set by _webBrowserControl_ImageClicked and read by the two context menu handlers.
        /// </summary>
        private string _lastImageSource;
        private HTMLAnchorElement _lastImageAnchor;

        /// <summary>
        /// Runs however the menu closes, so navigation blocked for the click is restored even when
        /// no item is chosen.
        /// </summary>
        private void _contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _internalWebBrowser.AllowNavigation = true;
        }

        /// <summary>
        /// The OK button's DialogResult is OK, so each early return lets the dialog close. That
        /// happens when there is no image and when it is an absolute non-file URI such as an http
        /// address.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            string imageSourceText = ImageSource;
            if (String.IsNullOrEmpty(imageSourceText))
            {
                return;
            }

            Uri imageSourceUri;
            if (Uri.TryCreate(imageSourceText, UriKind.RelativeOrAbsolute, out imageSourceUri) &&
                imageSourceUri.IsAbsoluteUri &&
                !imageSourceUri.IsFile)
            {
                return;
            }

            // For "C:\pics\a.png" the root is "C:\", which equals that drive's Name. Only the
            // first matching drive is checked, and network drives are skipped.
            string imageSourceLocalPath = Path.GetPathRoot(imageSourceText);
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                if (driveInfo.Name == imageSourceLocalPath &&
                    driveInfo.DriveType != DriveType.Network)
                {
                    if (MessageBox.Show(
                        this,
                        PortletStrings.FileOnLocalDriveText,
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OKCancel)
                        == DialogResult.Cancel)
                    {
                        // Setting None cancels the OK result, so Cancel in the message box keeps
                        // the form open.
                        DialogResult = DialogResult.None;
                        return;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Removing the accept button while the browser has focus lets Enter reach the browser (for
        /// example its address bar) instead of closing the dialog.
        /// </summary>
        private void _webBrowserControl_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        private void _webBrowserControl_Leave(object sender, EventArgs e)
        {
            AcceptButton = _okButton;
        }

        /// <summary>
        /// The sender is the clicked image element; images without a src are ignored.
        /// </summary>
        private void _webBrowserControl_ImageClicked(object sender, HtmlElementEventArgs e)
        {
            var imageElement = sender as HtmlElement;
            if (imageElement == null)
            {
                return;
            }

            string location = imageElement.GetAttribute("src");
            if (String.IsNullOrEmpty(location))
            {
                return;
            }
            _lastImageSource = location;

            // Walks up the ancestors to the nearest anchor, comparing tag names
            // case-insensitively; the loop ends either at an anchor or at null.
            HtmlElement parentElement = imageElement.Parent;
            while (parentElement != null &&
                   !String.Equals(parentElement.TagName, "a", StringComparison.OrdinalIgnoreCase))
            {
                parentElement = parentElement.Parent;
            }

            if (parentElement != null &&
                String.Equals(parentElement.TagName, "a", StringComparison.OrdinalIgnoreCase))
            {
                _lastImageAnchor = (HTMLAnchorElement)parentElement.DomElement;
                _followLinkToolStripMenuItem.Visible = true;
            }
            else
            {
                _lastImageAnchor = null;
                _followLinkToolStripMenuItem.Visible = false;
            }

            // Navigation is blocked and ReturnValue set to false so the click does not follow the
            // link; the menu then decides whether to lock the image or follow the link.
            _internalWebBrowser.AllowNavigation = false;
            _contextMenuStrip.Show(_internalWebBrowser, e.MousePosition);
            e.ReturnValue = false;
        }

        /// <summary>
        /// Hovering loads the image straight away, using the same relative-to-host rule as the lock
        /// menu item.
        /// </summary>
        private void _webBrowserControl_ImageMouseOver(object sender, EventArgs e)
        {
            var imageElement = sender as HtmlElement;
            if (imageElement == null)
            {
                return;
            }

            string location = imageElement.GetAttribute("src");
            if (String.IsNullOrEmpty(location))
            {
                return;
            }

            Uri imageUri;
            if (Uri.TryCreate(location, UriKind.RelativeOrAbsolute, out imageUri) &&
                !imageUri.IsAbsoluteUri)
            {
                var fullImagePath = new StringBuilder();
                fullImagePath.Append(Uri.UriSchemeHttp);
                fullImagePath.Append(Uri.SchemeDelimiter);
                fullImagePath.Append(_internalWebBrowser.Url.Host);
                fullImagePath.Append(location);
                location = fullImagePath.ToString();
            }

            if (!_lockImageSelectionCheckBox.Checked)
            {
                LoadImagePictureBox(location);
            }
            else
            {
                LoadPreviewImagePictureBox(location);
            }
        }

        /// <summary>
        /// Locking adds 4 pixels of padding around the image and shows the preview seeded with the
        /// large image. Unlocking moves any preview image into the large box, then hides and clears
        /// the preview.
        /// </summary>
        private void _lockImageSelectionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_lockImageSelectionCheckBox.Checked)
            {
                _imagePanel.Padding = new Padding(4);
                _previewImagePictureBox.ImageLocation = _imagePictureBox.ImageLocation;
                _previewImagePictureBox.Visible = true;
            }
            else
            {
                _imagePanel.Padding = new Padding(0);
                if (!String.IsNullOrEmpty(_previewImagePictureBox.ImageLocation))
                {
                    LoadImagePictureBox(_previewImagePictureBox.ImageLocation);
                }
                _previewImagePictureBox.Visible = false;
                _previewImagePictureBox.ImageLocation = string.Empty;
            }
        }

        /// <summary>
        /// Runs after success, failure or cancellation alike; the event data is ignored, so the
        /// throbber never stays up after a finished load.
        /// </summary>
        private void _imagePictureBox_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _throbber.Visible = false;
            _throbberUltraTextEditor.Visible = false;
        }

        private void _previewImagePictureBox_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _throbber.Visible = false;
            _throbberUltraTextEditor.Visible = false;
        }

        /// <summary>
        /// Copy is offered only when the data holds an address and the source allows copying;
        /// otherwise the effect is left unchanged and the drop is refused.
        /// </summary>
        private static void _imagePictureBox_DragEnter(object sender, DragEventArgs e)
        {
            if (DragAndDropAddressHandler.ContainsAddress(e.Data) && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// A drop that yields no address is ignored and leaves the current image in place.
        /// </summary>
        private void _imagePictureBox_DragDrop(object sender, DragEventArgs e)
        {
            var address = DragAndDropAddressHandler.GetAddress(e.Data);
            if (address != null)
            {
                LoadImagePictureBox(address);
            }
        }

        private static void _previewImagePictureBox_DragEnter(object sender, DragEventArgs e)
        {
            if (DragAndDropAddressHandler.ContainsAddress(e.Data) && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void _previewImagePictureBox_DragDrop(object sender, DragEventArgs e)
        {
            var address = DragAndDropAddressHandler.GetAddress(e.Data);
            if (address != null)
            {
                LoadPreviewImagePictureBox(address);
            }
        }

        #endregion
    }
}
