namespace TelveTro.Common.Portlets.Configuration
{
    partial class WebPagePortletConfiguration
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this._setupScreenSequencer = new TelveTro.Common.Controls.Setup.SetupScreenSequencer(this.components);
            this._htmlPageConfigurationPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new TelveTro.Common.Controls.CaptionLabel();
            this._addressEntryButton = new System.Windows.Forms.Button();
            this._addressEntryUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._informationPanel = new System.Windows.Forms.TableLayoutPanel();
            this._informationUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this._warningUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this._internalWebBrowser = new TelveTro.Common.Portlets.Presentation.InternalWebBrowser();
            this._htmlPageConfigurationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._addressEntryUltraTextEditor)).BeginInit();
            this._informationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _htmlPageConfigurationPanel
            // 
            this._htmlPageConfigurationPanel.ColumnCount = 3;
            this._htmlPageConfigurationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._htmlPageConfigurationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._htmlPageConfigurationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._htmlPageConfigurationPanel.Controls.Add(this.label1, 0, 0);
            this._htmlPageConfigurationPanel.Controls.Add(this._addressEntryButton, 2, 0);
            this._htmlPageConfigurationPanel.Controls.Add(this._addressEntryUltraTextEditor, 1, 0);
            this._htmlPageConfigurationPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._htmlPageConfigurationPanel.Location = new System.Drawing.Point(0, 0);
            this._htmlPageConfigurationPanel.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._htmlPageConfigurationPanel.MinimumSize = new System.Drawing.Size(325, 34);
            this._htmlPageConfigurationPanel.Name = "_htmlPageConfigurationPanel";
            this._htmlPageConfigurationPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this._htmlPageConfigurationPanel.RowCount = 1;
            this._htmlPageConfigurationPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._htmlPageConfigurationPanel.Size = new System.Drawing.Size(760, 34);
            this._htmlPageConfigurationPanel.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 30);
            this.label1.TabIndex = 0;
            // 
            // _addressEntryButton
            // 
            this._addressEntryButton.Image = global::TelveTro.Common.Portlets.Properties.Resources.BrowserGo16x16;
            this._addressEntryButton.Location = new System.Drawing.Point(734, 3);
            this._addressEntryButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._addressEntryButton.Name = "_addressEntryButton";
            this._addressEntryButton.Size = new System.Drawing.Size(26, 24);
            this._addressEntryButton.TabIndex = 2;
            this._addressEntryButton.UseVisualStyleBackColor = true;
            this._addressEntryButton.Click += new System.EventHandler(this._addressEntryButton_Click);
            // 
            // _addressEntryUltraTextEditor
            // 
            this._addressEntryUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addressEntryUltraTextEditor.Location = new System.Drawing.Point(44, 5);
            this._addressEntryUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this._addressEntryUltraTextEditor.Name = "_addressEntryUltraTextEditor";
            this._addressEntryUltraTextEditor.Size = new System.Drawing.Size(687, 21);
            this._addressEntryUltraTextEditor.TabIndex = 1;
            this._addressEntryUltraTextEditor.ValueChanged += new System.EventHandler(this._addressEntryUltraTextEditor_ValueChanged);
            this._addressEntryUltraTextEditor.Enter += new System.EventHandler(this._addressEntryUltraTextEditor_Enter);
            this._addressEntryUltraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this._addressEntryUltraTextEditor_KeyDown);
            this._addressEntryUltraTextEditor.Leave += new System.EventHandler(this._addressEntryUltraTextEditor_Leave);
            this._addressEntryUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._addressEntryUltraTextEditor_Validating);
            // 
            // _informationPanel
            // 
            this._informationPanel.BackColor = System.Drawing.Color.DimGray;
            this._informationPanel.ColumnCount = 3;
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.Controls.Add(this._informationUltraLabel, 1, 0);
            this._informationPanel.Controls.Add(this._warningUltraLabel, 1, 1);
            this._informationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._informationPanel.Location = new System.Drawing.Point(0, 34);
            this._informationPanel.Margin = new System.Windows.Forms.Padding(3, 11, 2, 3);
            this._informationPanel.Name = "_informationPanel";
            this._informationPanel.RowCount = 2;
            this._informationPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.Size = new System.Drawing.Size(760, 284);
            this._informationPanel.TabIndex = 4;
            // 
            // _informationUltraLabel
            // 
            appearance5.ForeColor = System.Drawing.Color.White;
            appearance5.Image = global::TelveTro.Common.Portlets.Properties.Resources.Information16x16;
            appearance5.TextVAlignAsString = "Middle";
            this._informationUltraLabel.Appearance = appearance5;
            this._informationUltraLabel.AutoSize = true;
            this._informationUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._informationUltraLabel.Location = new System.Drawing.Point(372, 3);
            this._informationUltraLabel.Name = "_informationUltraLabel";
            this._informationUltraLabel.Size = new System.Drawing.Size(16, 136);
            this._informationUltraLabel.TabIndex = 8;
            // 
            // _warningUltraLabel
            // 
            appearance3.ForeColor = System.Drawing.Color.White;
            appearance3.TextVAlignAsString = "Middle";
            this._warningUltraLabel.Appearance = appearance3;
            this._warningUltraLabel.AutoSize = true;
            this._warningUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._warningUltraLabel.Location = new System.Drawing.Point(372, 145);
            this._warningUltraLabel.Name = "_warningUltraLabel";
            this._warningUltraLabel.Size = new System.Drawing.Size(16, 136);
            this._warningUltraLabel.TabIndex = 0;
            this._warningUltraLabel.Visible = false;
            // 
            // _internalWebBrowser
            // 
            this._internalWebBrowser.AddressBarEntry = "";
            this._internalWebBrowser.AddressBarEntryReadOnly = true;
            this._internalWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._internalWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._internalWebBrowser.Location = new System.Drawing.Point(0, 34);
            this._internalWebBrowser.Name = "_internalWebBrowser";
            this._internalWebBrowser.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._internalWebBrowser.PopupWindowSize = null;
            this._internalWebBrowser.Size = new System.Drawing.Size(760, 284);
            this._internalWebBrowser.TabIndex = 1;
            this._internalWebBrowser.AddressBarEntryChanged += new System.EventHandler<TelveTro.Common.Portlets.Presentation.AddressBarEntryEventArgs>(this._internalWebBrowser_AddressBarEntryChanged);
            this._internalWebBrowser.AddressBarEntryStateChanged += new System.EventHandler<TelveTro.Common.Portlets.Presentation.AddressBarEntryStateEventArgs>(this._internalWebBrowser_AddressBarEntryStateChanged);
            // 
            // WebPagePortletConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._informationPanel);
            this.Controls.Add(this._internalWebBrowser);
            this.Controls.Add(this._htmlPageConfigurationPanel);
            this.Name = "WebPagePortletConfiguration";
            this.Size = new System.Drawing.Size(760, 318);
            this._htmlPageConfigurationPanel.ResumeLayout(false);
            this._htmlPageConfigurationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._addressEntryUltraTextEditor)).EndInit();
            this._informationPanel.ResumeLayout(false);
            this._informationPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TelveTro.Common.Portlets.Presentation.InternalWebBrowser _internalWebBrowser;
        private TelveTro.Common.Controls.Setup.SetupScreenSequencer _setupScreenSequencer;
        private TelveTro.Common.Controls.CaptionLabel label1;
        private System.Windows.Forms.Button _addressEntryButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _addressEntryUltraTextEditor;
        private System.Windows.Forms.TableLayoutPanel _informationPanel;
        private Infragistics.Win.Misc.UltraLabel _informationUltraLabel;
        private Infragistics.Win.Misc.UltraLabel _warningUltraLabel;
        private System.Windows.Forms.TableLayoutPanel _htmlPageConfigurationPanel;

    }
}
