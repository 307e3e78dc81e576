namespace TelveTro.Practice.Billing.Selection {
  partial class SelectionView {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._deselectAllButton = new System.Windows.Forms.Button();
      this._positiveWipCheckBox = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
      this._selectionWithDockingView = new TelveTro.Practice.Billing.Selection.SelectionWithDockingView();
      this._negativeWipCheckBox = new TelveTro.Common.Controls.SmartControls.SmartCheckbox();
      this._selectionAllButton = new System.Windows.Forms.Button();
      this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
      this._billingButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
      this._zeroBillButton = new System.Windows.Forms.Button();
      this._standardBillButton = new System.Windows.Forms.Button();
      this._quickBillButton = new System.Windows.Forms.Button();
      this._detailBillButton = new System.Windows.Forms.Button();
      this.smartPanelControl.SuspendLayout();
      this._tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._positiveWipCheckBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._negativeWipCheckBox)).BeginInit();
      this._billingButtonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // smartPanelControl
      // 
      this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
      this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
      this.smartPanelControl.Controls.Add(this._billingButtonsPanel);
      this.smartPanelControl.Margin = new System.Windows.Forms.Padding(0);
      this.smartPanelControl.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
      this.smartPanelControl.Size = new System.Drawing.Size(1051, 675);
      // 
      // _tableLayoutPanel
      // 
      this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
      this._tableLayoutPanel.ColumnCount = 5;
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._tableLayoutPanel.Controls.Add(this._deselectAllButton, 1, 1);
      this._tableLayoutPanel.Controls.Add(this._positiveWipCheckBox, 3, 1);
      this._tableLayoutPanel.Controls.Add(this._selectionWithDockingView, 0, 2);
      this._tableLayoutPanel.Controls.Add(this._negativeWipCheckBox, 4, 1);
      this._tableLayoutPanel.Controls.Add(this._selectionAllButton, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 0);
      this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._tableLayoutPanel.MinimumSize = new System.Drawing.Size(640, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      this._tableLayoutPanel.RowCount = 4;
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanel.Size = new System.Drawing.Size(1049, 646);
      this._tableLayoutPanel.TabIndex = 0;
      // 
      // _deselectAllButton
      // 
      this._deselectAllButton.AutoSize = true;
      this._deselectAllButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._deselectAllButton.Location = new System.Drawing.Point(83, 25);
      this._deselectAllButton.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
      this._deselectAllButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._deselectAllButton.Name = "_deselectAllButton";
      this._deselectAllButton.Size = new System.Drawing.Size(75, 23);
      this._deselectAllButton.TabIndex = 2;
      this._deselectAllButton.UseVisualStyleBackColor = true;
      // 
      // _positiveWipCheckBox
      // 
      this._positiveWipCheckBox.AutoSize = true;
      this._positiveWipCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._positiveWipCheckBox.Location = new System.Drawing.Point(1000, 28);
      this._positiveWipCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 9, 3);
      this._positiveWipCheckBox.Name = "_positiveWipCheckBox";
      this._positiveWipCheckBox.Size = new System.Drawing.Size(14, 17);
      this._positiveWipCheckBox.TabIndex = 3;
      this._positiveWipCheckBox.CheckedChanged += new System.EventHandler(this.PositiveWipCheckBox_CheckedChanged);
      // 
      // _selectionWithDockingView
      // 
      this._selectionWithDockingView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._selectionWithDockingView.Location = new System.Drawing.Point(1, 48);
      this._selectionWithDockingView.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
      this._selectionWithDockingView.Name = "_selectionWithDockingView";
      this._selectionWithDockingView.Padding = new System.Windows.Forms.Padding(0, 3, 3, 0);
      this._tableLayoutPanel.SetColumnSpan(this._selectionWithDockingView, 5);
      this._selectionWithDockingView.Size = new System.Drawing.Size(1048, 598);
      this._selectionWithDockingView.TabIndex = 5;
      // 
      // _negativeWipCheckBox
      // 
      this._negativeWipCheckBox.AutoSize = true;
      this._negativeWipCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._negativeWipCheckBox.Location = new System.Drawing.Point(1029, 28);
      this._negativeWipCheckBox.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
      this._negativeWipCheckBox.Name = "_negativeWipCheckBox";
      this._negativeWipCheckBox.Size = new System.Drawing.Size(14, 17);
      this._negativeWipCheckBox.TabIndex = 4;
      this._negativeWipCheckBox.CheckedChanged += new System.EventHandler(this.NegativeWipCheckBox_CheckedChanged);
      // 
      // _selectionAllButton
      // 
      this._selectionAllButton.AutoSize = true;
      this._selectionAllButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._selectionAllButton.Location = new System.Drawing.Point(0, 25);
      this._selectionAllButton.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
      this._selectionAllButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._selectionAllButton.Name = "_selectionAllButton";
      this._selectionAllButton.Size = new System.Drawing.Size(75, 23);
      this._selectionAllButton.TabIndex = 1;
      this._selectionAllButton.UseVisualStyleBackColor = true;
      // 
      // _filterSingleLine
      // 
      this._filterSingleLine.BackColor = System.Drawing.Color.Transparent;
      this._tableLayoutPanel.SetColumnSpan(this._filterSingleLine, 5);
      this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterSingleLine.Location = new System.Drawing.Point(1, 3);
      this._filterSingleLine.Margin = new System.Windows.Forms.Padding(1, 3, 0, 0);
      this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 22);
      this._filterSingleLine.MonitorParentResizes = false;
      this._filterSingleLine.Name = "_filterSingleLine";
      this._filterSingleLine.Size = new System.Drawing.Size(1048, 22);
      this._filterSingleLine.TabIndex = 0;
      // 
      // _billingButtonsPanel
      // 
      this._billingButtonsPanel.AutoSize = true;
      this._billingButtonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._billingButtonsPanel.Controls.Add(this._zeroBillButton);
      this._billingButtonsPanel.Controls.Add(this._standardBillButton);
      this._billingButtonsPanel.Controls.Add(this._quickBillButton);
      this._billingButtonsPanel.Controls.Add(this._detailBillButton);
      this._billingButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._billingButtonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this._billingButtonsPanel.Location = new System.Drawing.Point(0, 646);
      this._billingButtonsPanel.Margin = new System.Windows.Forms.Padding(0);
      this._billingButtonsPanel.Name = "_billingButtonsPanel";
      this._billingButtonsPanel.Size = new System.Drawing.Size(1049, 29);
      this._billingButtonsPanel.TabIndex = 6;
      // 
      // _zeroBillButton
      // 
      this._zeroBillButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._zeroBillButton.AutoSize = true;
      this._zeroBillButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._zeroBillButton.Location = new System.Drawing.Point(917, 3);
      this._zeroBillButton.Margin = new System.Windows.Forms.Padding(0, 3, 8, 3);
      this._zeroBillButton.MinimumSize = new System.Drawing.Size(124, 23);
      this._zeroBillButton.Name = "_zeroBillButton";
      this._zeroBillButton.Size = new System.Drawing.Size(124, 23);
      this._zeroBillButton.TabIndex = 3;
      this._zeroBillButton.UseVisualStyleBackColor = true;
      this._zeroBillButton.Click += new System.EventHandler(this.ZeroBillButtom_Click);
      // 
      // _standardBillButton
      // 
      this._standardBillButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._standardBillButton.AutoSize = true;
      this._standardBillButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._standardBillButton.Location = new System.Drawing.Point(785, 3);
      this._standardBillButton.Margin = new System.Windows.Forms.Padding(0, 3, 8, 3);
      this._standardBillButton.MinimumSize = new System.Drawing.Size(124, 23);
      this._standardBillButton.Name = "_standardBillButton";
      this._standardBillButton.Size = new System.Drawing.Size(124, 23);
      this._standardBillButton.TabIndex = 2;
      this._standardBillButton.UseVisualStyleBackColor = true;
      this._standardBillButton.Click += new System.EventHandler(this.StandardBillButtom_Click);
      // 
      // _quickBillButton
      // 
      this._quickBillButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._quickBillButton.AutoSize = true;
      this._quickBillButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._quickBillButton.Location = new System.Drawing.Point(653, 3);
      this._quickBillButton.Margin = new System.Windows.Forms.Padding(0, 3, 8, 3);
      this._quickBillButton.MinimumSize = new System.Drawing.Size(124, 23);
      this._quickBillButton.Name = "_quickBillButton";
      this._quickBillButton.Size = new System.Drawing.Size(124, 23);
      this._quickBillButton.TabIndex = 1;
      this._quickBillButton.UseVisualStyleBackColor = true;
      this._quickBillButton.Click += new System.EventHandler(this.QuickBillButtom_Click);
      // 
      // _detailBillButton
      // 
      this._detailBillButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._detailBillButton.AutoSize = true;
      this._detailBillButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._detailBillButton.Location = new System.Drawing.Point(521, 3);
      this._detailBillButton.Margin = new System.Windows.Forms.Padding(0, 3, 8, 3);
      this._detailBillButton.MinimumSize = new System.Drawing.Size(124, 23);
      this._detailBillButton.Name = "_detailBillButton";
      this._detailBillButton.Size = new System.Drawing.Size(124, 23);
      this._detailBillButton.TabIndex = 0;
      this._detailBillButton.UseVisualStyleBackColor = true;
      this._detailBillButton.Click += new System.EventHandler(this.DetailBillButton_Click);
      // 
      // SelectionView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "SelectionView";
      this.Size = new System.Drawing.Size(1051, 675);
      this.smartPanelControl.ResumeLayout(false);
      this.smartPanelControl.PerformLayout();
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._positiveWipCheckBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._negativeWipCheckBox)).EndInit();
      this._billingButtonsPanel.ResumeLayout(false);
      this._billingButtonsPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.Button _zeroBillButton;
    private System.Windows.Forms.Button _standardBillButton;
    private System.Windows.Forms.Button _quickBillButton;
    private System.Windows.Forms.Button _detailBillButton;
    private Common.Controls.Filters.FilterSingleLine _filterSingleLine;
    private System.Windows.Forms.FlowLayoutPanel _billingButtonsPanel;
    private System.Windows.Forms.Button _deselectAllButton;
        private Common.Controls.SmartControls.SmartCheckbox _positiveWipCheckBox;
        private Common.Controls.SmartControls.SmartCheckbox _negativeWipCheckBox;
        private System.Windows.Forms.Button _selectionAllButton;
        private SelectionWithDockingView _selectionWithDockingView;
  }
}
