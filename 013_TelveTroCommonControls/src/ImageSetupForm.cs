/*
 * Dialog for choosing, showing and clearing an image held as raw bytes. ImageData is the data
 * path: Insert reads the chosen file's bytes into it, the setter decodes them for display, and
 * Remove or any decode failure falls back to DBNull and DefaultImage. Set DefaultImage before
 * ImageData, because the fallback uses whatever DefaultImage holds at that moment. ImageAspect
 * sets the client height and the title, and ReadOnly enables or disables Insert and Remove. Done
 * closes the dialog with DialogResult OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;

namespace TelveTro.Common.Controls
{
    public class ImageSetupForm : JalsaLiaForm
    {
        private ImageBox _imagePictureBox;
        private OpenFileDialog _openFileDialog;
        private Button _insertButton;
        private Button _removeButton;
        private Button _doneButton;

        private TableLayoutPanel _insertImageTableLayoutPanel;
        private FlowLayoutPanel _insertImageButtonsPanel;

        private System.ComponentModel.Container components;
        private bool _readOnly = false;
        /// <summary>
        /// Holds either the bytes of the last image that decoded or DBNull.Value, never null.
        /// </summary>
        private object _imageData = DBNull.Value;
        private Image _defaultImage;

        /// <summary>
        /// Null until ImageAspect is set; the generic title is used until then.
        /// </summary>
        private AspectType? _aspect = null;

        public ImageSetupForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._insertButton = new System.Windows.Forms.Button();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._removeButton = new System.Windows.Forms.Button();
            this._doneButton = new System.Windows.Forms.Button();
            this._insertImageTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._imagePictureBox = new TelveTro.Common.Controls.ImageBox();
            this._insertImageButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._insertImageTableLayoutPanel.SuspendLayout();
            this._insertImageButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _insertButton
            // 
            this._insertButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._insertButton.AutoSize = true;
            this._insertButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._insertButton.Location = new System.Drawing.Point(3, 3);
            this._insertButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._insertButton.Name = "_insertButton";
            this._insertButton.Size = new System.Drawing.Size(80, 23);
            this._insertButton.TabIndex = 1;
            this._insertButton.Click += new System.EventHandler(this._insertImageButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._removeButton.AutoSize = true;
            this._removeButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._removeButton.Location = new System.Drawing.Point(89, 3);
            this._removeButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._removeButton.Name = "_removeButton";
            this._removeButton.TabIndex = 2;
            this._removeButton.Size = new System.Drawing.Size(80, 23);
            this._removeButton.Click += new System.EventHandler(this._removeImageButton_Click);
            // 
            // _doneButton
            // 
            this._doneButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._doneButton.AutoSize = true;
            this._doneButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._doneButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._doneButton.Location = new System.Drawing.Point(175, 3);
            this._doneButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._doneButton.Name = "_doneButton";
            this._doneButton.TabIndex = 3;
            this._doneButton.Size = new System.Drawing.Size(80, 23);
            this._doneButton.UseVisualStyleBackColor = true;
            this._doneButton.Click += new System.EventHandler(this._doneButton_Click);
            // 
            // _insertImageTableLayoutPanel
            // 
            this._insertImageTableLayoutPanel.ColumnCount = 1;
            this._insertImageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._insertImageTableLayoutPanel.Controls.Add(this._imagePictureBox, 0, 1);
            this._insertImageTableLayoutPanel.Controls.Add(this._insertImageButtonsPanel, 0, 3);
            this._insertImageTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._insertImageTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._insertImageTableLayoutPanel.Name = "_insertImageTableLayoutPanel";
            this._insertImageTableLayoutPanel.RowCount = 5;
            this._insertImageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this._insertImageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._insertImageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this._insertImageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._insertImageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._insertImageTableLayoutPanel.Size = new System.Drawing.Size(276, 215);
            this._insertImageTableLayoutPanel.TabIndex = 4;
            // 
            // _imagePictureBox
            // 
            this._imagePictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._imagePictureBox.Image = null;
            this._imagePictureBox.Location = new System.Drawing.Point(3, 9);
            this._imagePictureBox.Name = "_imagePictureBox";
            this._imagePictureBox.Size = new System.Drawing.Size(270, 164);
            this._imagePictureBox.TabIndex = 0;
            this._imagePictureBox.TabStop = false;
            // 
            // _insertImageButtonsPanel
            // 
            this._insertImageButtonsPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._insertImageButtonsPanel.AutoSize = true;
            this._insertImageButtonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._insertImageButtonsPanel.Controls.Add(this._insertButton);
            this._insertImageButtonsPanel.Controls.Add(this._removeButton);
            this._insertImageButtonsPanel.Controls.Add(this._doneButton);
            this._insertImageButtonsPanel.Location = new System.Drawing.Point(9, 182);
            this._insertImageButtonsPanel.Margin = new System.Windows.Forms.Padding(0);
            this._insertImageButtonsPanel.Name = "_insertImageButtonsPanel";
            this._insertImageButtonsPanel.Size = new System.Drawing.Size(258, 29);
            this._insertImageButtonsPanel.TabIndex = 1;
            this._insertImageButtonsPanel.WrapContents = false;
            // 
            // ImageSetupForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._doneButton;
            this.ClientSize = new System.Drawing.Size(276, 215);
            this.Controls.Add(this._insertImageTableLayoutPanel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(284, 132);
            this.Name = "ImageSetupForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._insertImageTableLayoutPanel, 0);
            this._insertImageTableLayoutPanel.ResumeLayout(false);
            this._insertImageTableLayoutPanel.PerformLayout();
            this._insertImageButtonsPanel.ResumeLayout(false);
            this._insertImageButtonsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // OnReadOnlyChanged runs only when the value actually changes.
                if (_readOnly != value)
                {
                    _readOnly = value;
                    this.OnReadOnlyChanged();
                }
            }
        }

        public object ImageData
        {
            get
            {
                return _imageData;
            }
            set
            {
                // Any value that is not a byte array, including null and DBNull, clears the data
                // and shows the default image.
                byte[] imageData = value as byte[];
                if (imageData == null)
                {
                    _imageData = DBNull.Value;
                    _imagePictureBox.Image = _defaultImage;
                }
                else
                {
                    _imageData = value;
                    System.IO.MemoryStream memoryStream = null;
                    try
                    {
                        memoryStream = new System.IO.MemoryStream(imageData);
                        _imagePictureBox.Image = Image.FromStream(memoryStream);
                        // The image keeps using the stream for its whole lifetime.
                        memoryStream = null;
                    }
                    catch
                    {
                        //error loading the image from the file, user probably selected something other than an image
                        _imageData = DBNull.Value;
                        // Bytes that fail to decode are dropped, so ImageData never keeps data
                        // that cannot be shown.
                        _imagePictureBox.Image = _defaultImage;
                    }
                    finally
                    {
                        if (memoryStream != null)
                        {
                            memoryStream.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// May be the default image rather than one decoded from ImageData.
        /// </summary>
        public Image PictureBoxImage { get { return _imagePictureBox.Image; } }
        /// <summary>
        /// The last file picked in the dialog, even if that file failed to load or the image was
        /// later removed.
        /// </summary>
        public string PictureBoxImageFileLocation { get { return _openFileDialog.FileName; } }

        public Image DefaultImage
        {
            get
            {
                return _defaultImage;
            }
            set
            {
                _defaultImage = value;
            }
        }

        public AspectType ImageAspect
        {
            get
            {
                // Reports Photograph, the zero value, while no aspect has been set.
                return _aspect.GetValueOrDefault();
            }
            set
            {
                // Only the client height changes; the width is kept. Photograph and Logo use 242
                // and Signature uses 132.
                this.SuspendLayout();

                _aspect = value;

                switch (_aspect)
                {
                    case AspectType.Photograph:
                        ClientSize = new Size(ClientSize.Width, 242);
                        break;
                    case AspectType.Logo:
                        ClientSize = new Size(ClientSize.Width, 242);
                        break;
                    case AspectType.Signature:
                        ClientSize = new Size(ClientSize.Width, 132);
                        break;
                }
                // Updates the title at once instead of waiting for the next PerformTranslation.
                PerformTranslationTitle();

                this.ResumeLayout(false);
            }
        }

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

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            PerformTranslationTitle();

            _insertButton.Text = ControlStrings.ImageSetupForm_InsertButton;
            _removeButton.Text = ControlStrings.ImageSetupForm_RemoveButton;
            _doneButton.Text = ControlStrings.ImageSetupForm_DoneButton;

            _openFileDialog.Title = ControlStrings.ImageSetupForm_OpenFileDialogTitle;
            _openFileDialog.Filter = ControlStrings.ImageSetupForm_OpenFileDialogFilter;

            // Adjust the minimum size ot the form based on the preferred size of the table layout
            MinimumSize = new Size(_insertImageTableLayoutPanel.PreferredSize.Width +
                                   _insertImageTableLayoutPanel.Margin.Left + _insertImageTableLayoutPanel.Margin.Right +
                                   (Size.Width - ClientSize.Width),
                                   MinimumSize.Height);
        }


        private void PerformTranslationTitle()
        {
            switch (_aspect)
            {
                case AspectType.Photograph:
                    Text = ControlStrings.ImageSetupForm_InsertImagePhotographTitlte;
                    break;
                case AspectType.Logo:
                    Text = ControlStrings.ImageSetupForm_InsertImageLogoTitle;
                    break;
                case AspectType.Signature:
                    Text = ControlStrings.ImageSetupForm_InsertImageSignatureTitle;
                    break;
                default:
                    Text = ControlStrings.ImageSetupForm_InsertImageTitle;
                    break;
            }
        }

        private void OnReadOnlyChanged()
        {
            _insertButton.Enabled = !ReadOnly;
            // Remove follows Insert, so both are enabled or disabled together.
            _removeButton.Enabled = _insertButton.Enabled;
        }

        /// <summary>
        /// Only file-reading errors reach the message box. Bytes that are not an image are handled
        /// quietly by the ImageData setter, which falls back to the default image.
        /// </summary>
        private void _insertImageButton_Click(object sender, System.EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    byte[] imageBuffer;

                    using (System.IO.FileStream fileStream =
                        new System.IO.FileStream(_openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                                          System.IO.FileShare.Read))
                    {
                        imageBuffer = new byte[fileStream.Length];
                        fileStream.Read(imageBuffer, 0, (int)fileStream.Length);
                        fileStream.Close();
                    }

                    // Goes through the setter so the bytes are decoded and shown, or rejected.
                    ImageData = imageBuffer;
                }
                catch
                {
                    MessageBox.Show(this.FindForm(),
                                    TelveTro.Common.StringFormatter.Format(ControlStrings.ImageSetupForm_ImageFileErrorPrompt,
                                                                                    _openFileDialog.FileName),
                                    TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        private void _removeImageButton_Click(object sender, System.EventArgs e)
        {
            // Same as any non-byte value: clears the data and shows DefaultImage.
            this.ImageData = DBNull.Value;
        }

        private void _doneButton_Click(object sender, System.EventArgs e)
        {
            // Sets OK even though the button's own DialogResult is Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Photograph must stay first, since ImageAspect reports the zero value when no aspect has
        /// been set.
        /// </summary>
        public enum AspectType
        {
            Photograph,
            Signature,
            Logo
        }
    }
}
