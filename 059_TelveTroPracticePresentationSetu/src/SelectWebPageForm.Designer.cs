using Microsoft.Web.WebView2.WinForms;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class SelectWebPageForm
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

        private System.Windows.Forms.TextBox _urlTextbox;
		private TelveTro.Common.Controls.CaptionLabel _label;
		private System.Windows.Forms.Button _goButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel _buttonFlowLayoutPanel;
        private WebView2 _webView;
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._goButton = new System.Windows.Forms.Button();
            this._urlTextbox = new System.Windows.Forms.TextBox();
            this._label = new TelveTro.Common.Controls.CaptionLabel();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._webView)).BeginInit();
            this._buttonFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _goButton
            // 
            this._goButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._goButton.Location = new System.Drawing.Point(535, 3);
            this._goButton.Name = "_goButton";
            this._goButton.Size = new System.Drawing.Size(22, 22);
            this._goButton.TabIndex = 2;
            this._goButton.UseVisualStyleBackColor = true;
            this._goButton.Click += new System.EventHandler(this._goButton_Click);
            // 
            // _urlTextbox
            // 
            this._urlTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._urlTextbox.Location = new System.Drawing.Point(44, 3);
            this._urlTextbox.Name = "_urlTextbox";
            this._urlTextbox.Size = new System.Drawing.Size(485, 20);
            this._urlTextbox.TabIndex = 1;
            this._urlTextbox.TextChanged += new System.EventHandler(this._urlTextbox_TextChanged);
            this._urlTextbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._urlTextbox_KeyPress);
            // 
            // _label
            // 
            this._label.AutoSize = true;
            this._label.Dock = System.Windows.Forms.DockStyle.Fill;
            this._label.Location = new System.Drawing.Point(3, 0);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(35, 28);
            this._label.TabIndex = 0;
            // 
            // _okButton
            // 
            this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._label, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._urlTextbox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._goButton, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._webView, 0, 1);
            this._tableLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 2;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(560, 303);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _webView
            // 
            this._webView.AllowExternalDrop = true;
            this._tableLayoutPanel.SetColumnSpan(this._webView, 3);
            this._webView.CreationProperties = null;
            this._webView.DefaultBackgroundColor = System.Drawing.Color.White;
            this._webView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webView.Location = new System.Drawing.Point(3, 31);
            this._webView.MinimumSize = new System.Drawing.Size(20, 20);
            this._webView.Name = "_webView";
            this._webView.Size = new System.Drawing.Size(554, 269);
            this._webView.TabIndex = 3;
            this._webView.ZoomFactor = 1D;
            this._webView.NavigationCompleted += Webview2_NavigationCompleted;
            // 
            // _buttonFlowLayoutPanel
            // 
            this._buttonFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonFlowLayoutPanel.AutoSize = true;
            this._buttonFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonFlowLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._okButton);
            this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(410, 321);
            this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(162, 29);
            this._buttonFlowLayoutPanel.TabIndex = 1;
            // 
            // SelectWebPageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this._buttonFlowLayoutPanel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "SelectWebPageForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonFlowLayoutPanel, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._webView)).EndInit();
            this._buttonFlowLayoutPanel.ResumeLayout(false);
            this._buttonFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
