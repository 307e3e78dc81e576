namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
  partial class SchedulingItemForm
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
      this.tabControl = new System.Windows.Forms.TabControl();
      this.mainTabPage = new System.Windows.Forms.TabPage();
      this._linkTabPage = new System.Windows.Forms.TabPage();
      this._customFieldsTabPage = new System.Windows.Forms.TabPage();
      this._bottomPanel = new System.Windows.Forms.Panel();
      this._scheduleAndCallButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
      this._scheduleButton = new System.Windows.Forms.Button();
      this._callNowButton = new System.Windows.Forms.Button();
      this._okCancelButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this._linksControl = new LinksControl();
      this._customValueGrid = new CustomValueGrid();
      this.tabControl.SuspendLayout();
      this._linkTabPage.SuspendLayout();
      this._customFieldsTabPage.SuspendLayout();
      this._bottomPanel.SuspendLayout();
      this._scheduleAndCallButtonPanel.SuspendLayout();
      this._okCancelButtonPanel.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.mainTabPage);
      this.tabControl.Controls.Add(this._linkTabPage);
      this.tabControl.Controls.Add(this._customFieldsTabPage);
      this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl.Location = new System.Drawing.Point(3, 3);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(778, 472);
      this.tabControl.TabIndex = 1;
      // 
      // mainTabPage
      // 
      this.mainTabPage.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.mainTabPage.Location = new System.Drawing.Point(4, 22);
      this.mainTabPage.Name = "mainTabPage";
      this.mainTabPage.Size = new System.Drawing.Size(770, 446);
      this.mainTabPage.TabIndex = 0;
      this.mainTabPage.UseVisualStyleBackColor = true;
      // 
      // _linkTabPage
      // 
      this._linkTabPage.Controls.Add(this._linksControl);
      this._linkTabPage.Location = new System.Drawing.Point(4, 22);
      this._linkTabPage.Margin = new System.Windows.Forms.Padding(2);
      this._linkTabPage.Name = "_linkTabPage";
      this._linkTabPage.Size = new System.Drawing.Size(770, 446);
      this._linkTabPage.TabIndex = 3;
      this._linkTabPage.UseVisualStyleBackColor = true;
      // 
      // _customFieldsTabPage
      // 
      this._customFieldsTabPage.Controls.Add(this._customValueGrid);
      this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
      this._customFieldsTabPage.Name = "_customFieldsTabPage";
      this._customFieldsTabPage.Padding = new System.Windows.Forms.Padding(3);
      this._customFieldsTabPage.Size = new System.Drawing.Size(770, 446);
      this._customFieldsTabPage.TabIndex = 2;
      this._customFieldsTabPage.UseVisualStyleBackColor = true;
      // 
      // _bottomPanel
      // 
      this._bottomPanel.BackColor = System.Drawing.Color.Transparent;
      this._bottomPanel.Controls.Add(this._scheduleAndCallButtonPanel);
      this._bottomPanel.Controls.Add(this._okCancelButtonPanel);
      this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._bottomPanel.Location = new System.Drawing.Point(3, 481);
      this._bottomPanel.Name = "_bottomPanel";
      this._bottomPanel.Size = new System.Drawing.Size(778, 43);
      this._bottomPanel.TabIndex = 2;
      // 
      // _scheduleAndCallButtonPanel
      // 
      this._scheduleAndCallButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
      this._scheduleAndCallButtonPanel.AutoSize = true;
      this._scheduleAndCallButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._scheduleAndCallButtonPanel.Controls.Add(this._scheduleButton);
      this._scheduleAndCallButtonPanel.Controls.Add(this._callNowButton);
      this._scheduleAndCallButtonPanel.Location = new System.Drawing.Point(6, 7);
      this._scheduleAndCallButtonPanel.Name = "_scheduleAndCallButtonPanel";
      this._scheduleAndCallButtonPanel.Size = new System.Drawing.Size(162, 29);
      this._scheduleAndCallButtonPanel.TabIndex = 4;
      // 
      // _scheduleButton
      // 
      this._scheduleButton.AutoSize = true;
      this._scheduleButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._scheduleButton.Location = new System.Drawing.Point(3, 3);
      this._scheduleButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._scheduleButton.Name = "_scheduleButton";
      this._scheduleButton.Size = new System.Drawing.Size(75, 23);
      this._scheduleButton.TabIndex = 3;
      this._scheduleButton.UseVisualStyleBackColor = true;
      this._scheduleButton.Click += new System.EventHandler(this._scheduleButton_Click);
      // 
      // _callNowButton
      // 
      this._callNowButton.AutoSize = true;
      this._callNowButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._callNowButton.Location = new System.Drawing.Point(84, 3);
      this._callNowButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._callNowButton.Name = "_callNowButton";
      this._callNowButton.Size = new System.Drawing.Size(75, 23);
      this._callNowButton.TabIndex = 2;
      this._callNowButton.UseVisualStyleBackColor = true;
      this._callNowButton.Visible = false;
      this._callNowButton.Click += new System.EventHandler(this.CallNowButton_Click);
      // 
      // _okCancelButtonPanel
      // 
      this._okCancelButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._okCancelButtonPanel.AutoSize = true;
      this._okCancelButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._okCancelButtonPanel.Controls.Add(this._cancelButton);
      this._okCancelButtonPanel.Controls.Add(this._okButton);
      this._okCancelButtonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this._okCancelButtonPanel.Location = new System.Drawing.Point(611, 7);
      this._okCancelButtonPanel.Name = "_okCancelButtonPanel";
      this._okCancelButtonPanel.Size = new System.Drawing.Size(162, 29);
      this._okCancelButtonPanel.TabIndex = 5;
      // 
      // _cancelButton
      // 
      this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._cancelButton.AutoSize = true;
      this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Location = new System.Drawing.Point(84, 3);
      this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 23);
      this._cancelButton.TabIndex = 1;
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _okButton
      // 
      this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._okButton.AutoSize = true;
      this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._okButton.Location = new System.Drawing.Point(3, 3);
      this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
      this._okButton.Name = "_okButton";
      this._okButton.Size = new System.Drawing.Size(75, 23);
      this._okButton.TabIndex = 0;
      this._okButton.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.Controls.Add(this.tabControl, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this._bottomPanel, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 90.89184F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.108159F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(784, 527);
      this.tableLayoutPanel1.TabIndex = 5;
      // 
      // _linksControl
      // 
      this._linksControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._linksControl.AutoScroll = true;
      this._linksControl.Location = new System.Drawing.Point(3, 3);
      this._linksControl.Name = "_linksControl";
      this._linksControl.Size = new System.Drawing.Size(1262, 751);
      this._linksControl.TabIndex = 0;
      // 
      // _customValueGrid
      // 
      this._customValueGrid.AutoScroll = true;
      this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._customValueGrid.Location = new System.Drawing.Point(3, 3);
      this._customValueGrid.Margin = new System.Windows.Forms.Padding(4);
      this._customValueGrid.Name = "_customValueGrid";
      this._customValueGrid.Padding = new System.Windows.Forms.Padding(4);
      this._customValueGrid.Size = new System.Drawing.Size(764, 440);
      this._customValueGrid.TabIndex = 14;
      // 
      // SchedulingItemForm
      // 
      this.AcceptButton = this._okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(784, 527);
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimizeBox = false;
      this.Name = "SchedulingItemForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
      this.tabControl.ResumeLayout(false);
      this._linkTabPage.ResumeLayout(false);
      this._customFieldsTabPage.ResumeLayout(false);
      this._bottomPanel.ResumeLayout(false);
      this._bottomPanel.PerformLayout();
      this._scheduleAndCallButtonPanel.ResumeLayout(false);
      this._scheduleAndCallButtonPanel.PerformLayout();
      this._okCancelButtonPanel.ResumeLayout(false);
      this._okCancelButtonPanel.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage mainTabPage;
    private System.Windows.Forms.Panel _bottomPanel;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _callNowButton;
    private System.Windows.Forms.TabPage _customFieldsTabPage;
    private CustomValueGrid _customValueGrid;
    private System.Windows.Forms.TabPage _linkTabPage;
    private LinksControl _linksControl;
    private System.Windows.Forms.FlowLayoutPanel _scheduleAndCallButtonPanel;
    private System.Windows.Forms.Button _scheduleButton;
    private System.Windows.Forms.FlowLayoutPanel _okCancelButtonPanel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
  }
}
