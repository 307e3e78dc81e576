namespace TelveTro.Practice.Presentation.Main {
    internal partial class GridWithCopyButtonForm {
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
            this._copyButton = new System.Windows.Forms.Button();
            this._messageLabel = new System.Windows.Forms.TextBox();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._flowLayoutPanelCopyToClipboard = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._flowLayoutPanelCopyToClipboard.SuspendLayout();
            this.SuspendLayout();
            // 
            // _copyButton
            // 
            this._copyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._copyButton.AutoSize = true;
            this._copyButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._copyButton.Location = new System.Drawing.Point(428, 6);
            this._copyButton.Margin = new System.Windows.Forms.Padding(0);
            this._copyButton.MinimumSize = new System.Drawing.Size(116, 23);
            this._copyButton.Name = "_copyButton";
            this._copyButton.Size = new System.Drawing.Size(116, 23);
            this._copyButton.TabIndex = 0;
            this._copyButton.UseVisualStyleBackColor = true;
            this._copyButton.Click += new System.EventHandler(this._copyButton_Click);
            // 
            // _messageLabel
            // 
            this._messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._messageLabel.Location = new System.Drawing.Point(0, 0);
            this._messageLabel.Multiline = true;
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.ReadOnly = true;
            this._messageLabel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._messageLabel.Size = new System.Drawing.Size(551, 96);
            this._messageLabel.TabIndex = 0;
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._messageLabel);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._grid);
            this._splitContainer.Panel2.Controls.Add(this._flowLayoutPanelCopyToClipboard);
            this._splitContainer.Size = new System.Drawing.Size(551, 346);
            this._splitContainer.SplitterDistance = 96;
            this._splitContainer.TabIndex = 5;
            // 
            // _grid
            // 
            this._grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(551, 210);
            this._grid.TabIndex = 0;
            // 
            // _flowLayoutPanelCopyToClipboard
            // 
            this._flowLayoutPanelCopyToClipboard.AutoSize = true;
            this._flowLayoutPanelCopyToClipboard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelCopyToClipboard.Controls.Add(this._copyButton);
            this._flowLayoutPanelCopyToClipboard.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._flowLayoutPanelCopyToClipboard.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelCopyToClipboard.Location = new System.Drawing.Point(0, 210);
            this._flowLayoutPanelCopyToClipboard.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelCopyToClipboard.Name = "_flowLayoutPanelCopyToClipboard";
            this._flowLayoutPanelCopyToClipboard.Padding = new System.Windows.Forms.Padding(0, 6, 7, 7);
            this._flowLayoutPanelCopyToClipboard.Size = new System.Drawing.Size(551, 36);
            this._flowLayoutPanelCopyToClipboard.TabIndex = 1;
            // 
            // GridWithCopyButtonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 346);
            this.Controls.Add(this._splitContainer);
            this.MinimumSize = new System.Drawing.Size(567, 384);
            this.Name = "GridWithCopyButtonForm";
            this.Controls.SetChildIndex(this._splitContainer, 0);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._flowLayoutPanelCopyToClipboard.ResumeLayout(false);
            this._flowLayoutPanelCopyToClipboard.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button _copyButton;
        private System.Windows.Forms.TextBox _messageLabel;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelCopyToClipboard;
        private System.EventHandler _copyClicked;
    }
}
