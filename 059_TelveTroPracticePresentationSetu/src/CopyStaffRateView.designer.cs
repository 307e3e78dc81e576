namespace TelveTro.Practice.Presentation.Setup
{
    partial class CopyStaffRateView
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            this.effectiveDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.effectiveDateDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this.staffSelectionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.staffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.staffBillingRateUltraGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.effectiveDateDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffBillingRateUltraGrid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // effectiveDateLabel
            // 
            appearance1.TextVAlignAsString = "Middle";
            this.effectiveDateLabel.AutoSize = true;
            this.effectiveDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.effectiveDateLabel.Location = new System.Drawing.Point(23, 73);
            this.effectiveDateLabel.Name = "effectiveDateLabel";
            this.effectiveDateLabel.AddColon = true;
            this.effectiveDateLabel.Size = new System.Drawing.Size(78, 24);
            this.effectiveDateLabel.TabIndex = 15;
            // 
            // effectiveDateDropDownList
            // 
            this.effectiveDateDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this.effectiveDateDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance2;
            this.effectiveDateDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.effectiveDateDropDownList.Location = new System.Drawing.Point(107, 73);
            this.effectiveDateDropDownList.Name = "effectiveDateDropDownList";
            this.effectiveDateDropDownList.RequireValidTextForDisplay = false;
            this.effectiveDateDropDownList.Size = new System.Drawing.Size(105, 22);
            this.effectiveDateDropDownList.TabIndex = 14;
            this.effectiveDateDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.effectiveDateDropDownList_InitializeLayout);
            this.effectiveDateDropDownList.ValueChanged += new System.EventHandler(this.effectiveDateDropDownList_ValueChanged);
            this.effectiveDateDropDownList.Validated += new System.EventHandler(this.effectiveDateDropDownList_Validated);
            // 
            // staffSelectionLabel
            // 
            appearance3.TextVAlignAsString = "Middle";
            this.staffSelectionLabel.AutoSize = true;
            this.staffSelectionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffSelectionLabel.Location = new System.Drawing.Point(23, 43);
            this.staffSelectionLabel.Name = "staffSelectionLabel";
            this.staffSelectionLabel.AddColon = true;
            this.staffSelectionLabel.Size = new System.Drawing.Size(78, 24);
            this.staffSelectionLabel.TabIndex = 13;
            // 
            // staffSearchTextBox
            // 
            this.staffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffSearchTextBox.Location = new System.Drawing.Point(107, 43);
            this.staffSearchTextBox.Name = "staffSearchTextBox";
            this.staffSearchTextBox.Size = new System.Drawing.Size(105, 21);
            this.staffSearchTextBox.TabIndex = 12;
            this.staffSearchTextBox.ValueChanged += new System.EventHandler(this._supervisorSearchTextBox_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 4);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(548, 26);
            this.label1.TabIndex = 11;
            // 
            // staffBillingRateUltraGrid
            // 
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            appearance4.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.staffBillingRateUltraGrid.DisplayLayout.Appearance = appearance4;
            this.staffBillingRateUltraGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.staffBillingRateUltraGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance5.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance5.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.BorderColor = System.Drawing.SystemColors.Window;
            this.staffBillingRateUltraGrid.DisplayLayout.GroupByBox.Appearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.GrayText;
            this.staffBillingRateUltraGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance6;
            this.staffBillingRateUltraGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance7.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance7.BackColor2 = System.Drawing.SystemColors.Control;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance7.ForeColor = System.Drawing.SystemColors.GrayText;
            this.staffBillingRateUltraGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance7;
            this.staffBillingRateUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.staffBillingRateUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            appearance8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.ActiveCellAppearance = appearance8;
            appearance9.BackColor = System.Drawing.SystemColors.Highlight;
            appearance9.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.ActiveRowAppearance = appearance9;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance10.BackColor = System.Drawing.SystemColors.Window;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.CardAreaAppearance = appearance10;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            appearance11.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.CellAppearance = appearance11;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.CellPadding = 0;
            appearance12.BackColor = System.Drawing.SystemColors.Control;
            appearance12.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance12.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance12.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance12.BorderColor = System.Drawing.SystemColors.Window;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.GroupByRowAppearance = appearance12;
            appearance13.TextHAlignAsString = "Left";
            this.staffBillingRateUltraGrid.DisplayLayout.Override.HeaderAppearance = appearance13;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance14.BackColor = System.Drawing.SystemColors.Window;
            appearance14.BorderColor = System.Drawing.Color.Silver;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.RowAppearance = appearance14;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance15.BackColor = System.Drawing.SystemColors.ControlLight;
            this.staffBillingRateUltraGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance15;
            this.staffBillingRateUltraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.staffBillingRateUltraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.staffBillingRateUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffBillingRateUltraGrid.Location = new System.Drawing.Point(0, 120);
            this.staffBillingRateUltraGrid.Name = "staffBillingRateUltraGrid";
            this.staffBillingRateUltraGrid.Size = new System.Drawing.Size(548, 286);
            this.staffBillingRateUltraGrid.TabIndex = 16;
            this.staffBillingRateUltraGrid.Text = "ultraGrid1";
            this.staffBillingRateUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.staffBillingRateUltraGrid_InitializeLayout);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.staffSelectionLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.effectiveDateDropDownList, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.effectiveDateLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.staffSearchTextBox, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(548, 120);
            this.tableLayoutPanel1.TabIndex = 17;
            // 
            // CopyStaffRateView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.staffBillingRateUltraGrid);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CopyStaffRateView";
            this.Size = new System.Drawing.Size(548, 406);
            ((System.ComponentModel.ISupportInitialize)(this.effectiveDateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffBillingRateUltraGrid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Common.Controls.CaptionLabel effectiveDateLabel;
        private Common.Controls.Grid.CommonDropDownList effectiveDateDropDownList;
        private Common.Controls.CaptionLabel staffSelectionLabel;
        private Controls.Grid.StaffSearchTextBox staffSearchTextBox;
        private System.Windows.Forms.Label label1;
        private Common.Controls.Grid.CommonAccessGrid staffBillingRateUltraGrid;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
