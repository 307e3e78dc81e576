namespace TelveTro.Common.Portlets.Presentation
{
    partial class SelectImageSourceForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectImageSourceForm));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._internalWebBrowser = new InternalWebBrowser();
            this._locationRadioButton = new TelveTro.Common.Controls.CaptionRadioButton();
            this._browseRadioButton = new TelveTro.Common.Controls.CaptionRadioButton();
            this._locationTextBox = new System.Windows.Forms.TextBox();
            this._locationBrowseButton = new System.Windows.Forms.Button();
            this._lockImageSelectionCheckBox = new System.Windows.Forms.CheckBox();
            this._imagePanel = new System.Windows.Forms.Panel();
            this._previewImagePictureBox = new System.Windows.Forms.PictureBox();
            this._imagePictureBox = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._throbberUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._lockImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._followLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._imagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._previewImagePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._throbberUltraTextEditor)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(580, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(499, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 1;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(8, 8);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._internalWebBrowser);
            this.splitContainer1.Panel1.Controls.Add(this._locationRadioButton);
            this.splitContainer1.Panel1.Controls.Add(this._browseRadioButton);
            this.splitContainer1.Panel1.Controls.Add(this._locationTextBox);
            this.splitContainer1.Panel1.Controls.Add(this._locationBrowseButton);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._lockImageSelectionCheckBox);
            this.splitContainer1.Panel2.Controls.Add(this._imagePanel);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(655, 373);
            this.splitContainer1.SplitterDistance = 421;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.AddressBarVisible = true;
            this._internalWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._internalWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._internalWebBrowser.Enabled = false;
            this._internalWebBrowser.FramesSupported = false;
            this._internalWebBrowser.Location = new System.Drawing.Point(0, 74);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.PopupWindowSize = null;
            this._internalWebBrowser.Size = new System.Drawing.Size(419, 296);
            this._internalWebBrowser.TabIndex = 3;
            this._internalWebBrowser.ImageMouseOver += new System.EventHandler(this._webBrowserControl_ImageMouseOver);
            this._internalWebBrowser.ImageClicked += new System.EventHandler<System.Windows.Forms.HtmlElementEventArgs>(this._webBrowserControl_ImageClicked);
            this._internalWebBrowser.Enter += new System.EventHandler(this._webBrowserControl_Enter);
            this._internalWebBrowser.Leave += new System.EventHandler(this._webBrowserControl_Leave);
            // 
            // _locationRadioButton
            // 
            this._locationRadioButton.AddColon = true;
            this._locationRadioButton.AutoSize = true;
            this._locationRadioButton.Checked = true;
            this._locationRadioButton.FlatAppearance.BorderSize = 0;
            this._locationRadioButton.Location = new System.Drawing.Point(1, 2);
            this._locationRadioButton.Name = "_locationRadioButton";
            this._locationRadioButton.Size = new System.Drawing.Size(127, 17);
            this._locationRadioButton.TabIndex = 0;
            this._locationRadioButton.TabStop = true;
            this._locationRadioButton.UseVisualStyleBackColor = true;
            this._locationRadioButton.CheckedChanged += new System.EventHandler(this._locationRadioButton_CheckedChanged);
            // 
            // _browseRadioButton
            // 
            this._browseRadioButton.AddColon = true;
            this._browseRadioButton.AutoSize = true;
            this._browseRadioButton.FlatAppearance.BorderSize = 0;
            this._browseRadioButton.Location = new System.Drawing.Point(1, 51);
            this._browseRadioButton.Name = "_browseRadioButton";
            this._browseRadioButton.Size = new System.Drawing.Size(124, 17);
            this._browseRadioButton.TabIndex = 2;
            this._browseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _locationTextBox
            // 
            this._locationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._locationTextBox.Location = new System.Drawing.Point(1, 25);
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.Size = new System.Drawing.Size(394, 20);
            this._locationTextBox.TabIndex = 0;
            // 
            // _locationBrowseButton
            // 
            this._locationBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._locationBrowseButton.Location = new System.Drawing.Point(395, 24);
            this._locationBrowseButton.Name = "_locationBrowseButton";
            this._locationBrowseButton.Size = new System.Drawing.Size(24, 22);
            this._locationBrowseButton.TabIndex = 1;
            this._locationBrowseButton.UseVisualStyleBackColor = true;
            this._locationBrowseButton.Click += new System.EventHandler(this._locationBrowseButton_Click);
            // 
            // _lockImageSelectionCheckBox
            // 
            this._lockImageSelectionCheckBox.AutoSize = true;
            this._lockImageSelectionCheckBox.Location = new System.Drawing.Point(0, 6);
            this._lockImageSelectionCheckBox.Name = "_lockImageSelectionCheckBox";
            this._lockImageSelectionCheckBox.Size = new System.Drawing.Size(15, 14);
            this._lockImageSelectionCheckBox.TabIndex = 0;
            this._lockImageSelectionCheckBox.UseVisualStyleBackColor = true;
            this._lockImageSelectionCheckBox.CheckedChanged += new System.EventHandler(this._lockImageSelectionCheckBox_CheckedChanged);
            // 
            // _imagePanel
            // 
            this._imagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._imagePanel.BackColor = System.Drawing.Color.Black;
            this._imagePanel.Controls.Add(this._previewImagePictureBox);
            this._imagePanel.Controls.Add(this._imagePictureBox);
            this._imagePanel.Location = new System.Drawing.Point(0, 25);
            this._imagePanel.Name = "_imagePanel";
            this._imagePanel.Size = new System.Drawing.Size(230, 345);
            this._imagePanel.TabIndex = 1;
            // 
            // _previewImagePictureBox
            // 
            this._previewImagePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._previewImagePictureBox.InitialImage = global::TelveTro.Common.Portlets.Properties.Resources.InsertImageSource16x16;
            this._previewImagePictureBox.Location = new System.Drawing.Point(157, 3);
            this._previewImagePictureBox.Name = "_previewImagePictureBox";
            this._previewImagePictureBox.Size = new System.Drawing.Size(70, 60);
            this._previewImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._previewImagePictureBox.TabIndex = 3;
            this._previewImagePictureBox.TabStop = false;
            this._previewImagePictureBox.Visible = false;
            this._previewImagePictureBox.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this._previewImagePictureBox_LoadCompleted);
            // 
            // _imagePictureBox
            // 
            this._imagePictureBox.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this._imagePictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._imagePictureBox.InitialImage = global::TelveTro.Common.Portlets.Properties.Resources.InsertImageSource16x16;
            this._imagePictureBox.Location = new System.Drawing.Point(0, 0);
            this._imagePictureBox.Name = "_imagePictureBox";
            this._imagePictureBox.Size = new System.Drawing.Size(230, 345);
            this._imagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._imagePictureBox.TabIndex = 2;
            this._imagePictureBox.TabStop = false;
            this._imagePictureBox.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this._imagePictureBox_LoadCompleted);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._throbberUltraTextEditor);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(230, 373);
            this.panel1.TabIndex = 0;
            // 
            // _throbberUltraTextEditor
            // 
            this._throbberUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._throbberUltraTextEditor.Appearance = appearance1;
            this._throbberUltraTextEditor.BackColor = System.Drawing.SystemColors.Control;
            this._throbberUltraTextEditor.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this._throbberUltraTextEditor.Location = new System.Drawing.Point(204, 3);
            this._throbberUltraTextEditor.MaximumSize = new System.Drawing.Size(21, 21);
            this._throbberUltraTextEditor.Name = "_throbberUltraTextEditor";
            this._throbberUltraTextEditor.Size = new System.Drawing.Size(21, 17);
            this._throbberUltraTextEditor.TabIndex = 2;
            this._throbberUltraTextEditor.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._lockImageToolStripMenuItem,
            this._followLinkToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(43, 48);
            this._contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this._contextMenuStrip_Closed);
            // 
            // _lockImageToolStripMenuItem
            // 
            this._lockImageToolStripMenuItem.Name = "_lockImageToolStripMenuItem";
            this._lockImageToolStripMenuItem.Size = new System.Drawing.Size(42, 22);
            this._lockImageToolStripMenuItem.Click += new System.EventHandler(this._lockImageToolStripMenuItem_Click);
            // 
            // _followLinkToolStripMenuItem
            // 
            this._followLinkToolStripMenuItem.Name = "_followLinkToolStripMenuItem";
            this._followLinkToolStripMenuItem.Size = new System.Drawing.Size(42, 22);
            this._followLinkToolStripMenuItem.Click += new System.EventHandler(this._followLinkToolStripMenuItem_Click);
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.Controls.Add(this._cancelButton);
            this._flowLayoutPanel.Controls.Add(this._okButton);
            this._flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel.Location = new System.Drawing.Point(8, 381);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new System.Drawing.Size(655, 29);
            this._flowLayoutPanel.TabIndex = 6;
            // 
            // SelectImageSourceForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(671, 418);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._flowLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectImageSourceForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._flowLayoutPanel, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._imagePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._previewImagePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._throbberUltraTextEditor)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            this._flowLayoutPanel.ResumeLayout(false);
            this._flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private InternalWebBrowser _internalWebBrowser;
        private TelveTro.Common.Controls.CaptionRadioButton _locationRadioButton;
        private TelveTro.Common.Controls.CaptionRadioButton _browseRadioButton;
        private System.Windows.Forms.TextBox _locationTextBox;
        private System.Windows.Forms.Button _locationBrowseButton;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _lockImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _followLinkToolStripMenuItem;
        private System.Windows.Forms.CheckBox _lockImageSelectionCheckBox;
        private System.Windows.Forms.Panel _imagePanel;
        private System.Windows.Forms.PictureBox _imagePictureBox;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _throbberUltraTextEditor;
        private System.Windows.Forms.PictureBox _previewImagePictureBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
    }
}
