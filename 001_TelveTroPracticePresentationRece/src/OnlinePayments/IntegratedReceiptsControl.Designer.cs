using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments {
  partial class IntegratedReceiptsControl {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null))
      {
        TelveTro.Common.Glossary.GlossaryTerms.Instance.GlossaryTermsChanged -= GlossaryTerms_GlossaryTermsChanged;
        TelveTro.PracticeSchema.Settings.UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("IntegratedReceiptRow", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comment");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RefNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ControlDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OnlinePaymentGuid", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientKey");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientGuid");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("GalsaVelscription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PaymentDate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PaymentAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoicePayments");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TypeDescription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TypeId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TransactionResults");
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("InvoicePayments", 0);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceNumber");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OnlineInvoiceGuid");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceAmount");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PaymentAmount");
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      this._controlDatelbl = new TelveTro.Common.Controls.CaptionLabel();
      this._BankAccountlbl = new TelveTro.Common.Controls.CaptionLabel();
      this._controlDate = new TelveTro.Common.Controls.DropDownCalendar();
      this._bankList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
      this._integratedReceiptsGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this._menutItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
      this._menutItemDeselectAll = new System.Windows.Forms.ToolStripMenuItem();
      this._onlinePaymentRowBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._btnAccept = new System.Windows.Forms.Button();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this._controlDate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._bankList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._integratedReceiptsGrid)).BeginInit();
      this.contextMenuStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._onlinePaymentRowBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _controlDatelbl
      // 
      this._controlDatelbl.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._controlDatelbl, 2);
      this._controlDatelbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._controlDatelbl.Location = new System.Drawing.Point(0, 0);
      this._controlDatelbl.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this._controlDatelbl.Name = "_controlDatelbl";
      this._controlDatelbl.Size = new System.Drawing.Size(155, 28);
      this._controlDatelbl.TabIndex = 3;
      // 
      // _BankAccountlbl
      // 
      this._BankAccountlbl.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._BankAccountlbl, 2);
      this._BankAccountlbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._BankAccountlbl.Location = new System.Drawing.Point(0, 28);
      this._BankAccountlbl.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this._BankAccountlbl.Name = "_BankAccountlbl";
      this._BankAccountlbl.Size = new System.Drawing.Size(155, 28);
      this._BankAccountlbl.TabIndex = 2;
      // 
      // _controlDate
      // 
      this._controlDate.Dock = System.Windows.Forms.DockStyle.Fill;
      this._controlDate.Location = new System.Drawing.Point(161, 3);
      this._controlDate.Name = "_controlDate";
      this._controlDate.NonAutoSizeHeight = 23;
      this._controlDate.Size = new System.Drawing.Size(157, 22);
      this._controlDate.TabIndex = 0;
      this._controlDate.TipStyle = Infragistics.Win.UltraWinSchedule.TipStyleDay.Hide;
      this._controlDate.Value = "";
      // 
      // _bankList
      // 
      this._bankList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
      this._bankList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._bankList.Location = new System.Drawing.Point(161, 31);
      this._bankList.Name = "_bankList";
      this._bankList.Size = new System.Drawing.Size(157, 22);
      this._bankList.TabIndex = 1;
      this._bankList.ValueChanged += new System.EventHandler(BankList_ValueChanged);
      // 
      // _integratedReceiptsGrid
      // 
      this.tableLayoutPanel1.SetColumnSpan(this._integratedReceiptsGrid, 5);
      this._integratedReceiptsGrid.ContextMenuStrip = this.contextMenuStrip1;
      this._integratedReceiptsGrid.DataSource = this._onlinePaymentRowBindingSource;
      appearance1.BackColor = System.Drawing.SystemColors.Control;
      appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._integratedReceiptsGrid.DisplayLayout.Appearance = appearance1;
      ultraGridColumn1.Header.VisiblePosition = 0;
      ultraGridColumn2.Header.VisiblePosition = 1;
      ultraGridColumn3.Header.VisiblePosition = 2;
      ultraGridColumn4.Header.VisiblePosition = 3;
      ultraGridColumn5.Header.VisiblePosition = 4;
      ultraGridColumn6.Header.VisiblePosition = 5;
      ultraGridColumn7.Header.VisiblePosition = 6;
      ultraGridColumn8.Header.VisiblePosition = 7;
      ultraGridColumn9.Header.VisiblePosition = 8;
      ultraGridColumn10.Header.VisiblePosition = 9;
      ultraGridColumn11.Header.VisiblePosition = 10;
      ultraGridColumn12.Header.VisiblePosition = 15;
      ultraGridColumn13.Header.VisiblePosition = 11;
      ultraGridColumn14.Header.VisiblePosition = 12;
      ultraGridColumn15.Header.VisiblePosition = 13;
      ultraGridColumn16.Header.VisiblePosition = 14;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16});
      ultraGridBand1.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
      ultraGridColumn17.Header.VisiblePosition = 0;
      ultraGridColumn18.Header.VisiblePosition = 1;
      ultraGridColumn19.Header.VisiblePosition = 2;
      ultraGridColumn20.Header.VisiblePosition = 3;
      ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20});
      this._integratedReceiptsGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      this._integratedReceiptsGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
      this._integratedReceiptsGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      this._integratedReceiptsGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
      appearance2.BackColor = System.Drawing.SystemColors.ControlLightLight;
      appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance2.BorderColor = System.Drawing.SystemColors.Window;
      this._integratedReceiptsGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
      appearance3.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
      this._integratedReceiptsGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
      this._integratedReceiptsGrid.DisplayLayout.MaxColScrollRegions = 1;
      this._integratedReceiptsGrid.DisplayLayout.MaxRowScrollRegions = 1;
      appearance4.BackColor = System.Drawing.SystemColors.Window;
      appearance4.ForeColor = System.Drawing.SystemColors.ControlText;
      this._integratedReceiptsGrid.DisplayLayout.Override.ActiveCellAppearance = appearance4;
      appearance5.BackColor = System.Drawing.SystemColors.Highlight;
      appearance5.ForeColor = System.Drawing.SystemColors.HighlightText;
      this._integratedReceiptsGrid.DisplayLayout.Override.ActiveRowAppearance = appearance5;
      this._integratedReceiptsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
      this._integratedReceiptsGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
      this._integratedReceiptsGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
      this._integratedReceiptsGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
      appearance6.BackColor = System.Drawing.SystemColors.Window;
      this._integratedReceiptsGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
      appearance7.BorderColor = System.Drawing.Color.Silver;
      appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
      this._integratedReceiptsGrid.DisplayLayout.Override.CellAppearance = appearance7;
      this._integratedReceiptsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
      this._integratedReceiptsGrid.DisplayLayout.Override.CellPadding = 0;
      this._integratedReceiptsGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
      appearance8.BackColor = System.Drawing.SystemColors.Control;
      appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance8.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
      appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance8.BorderColor = System.Drawing.SystemColors.Window;
      this._integratedReceiptsGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
      appearance9.TextHAlignAsString = "Left";
      this._integratedReceiptsGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
      this._integratedReceiptsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      this._integratedReceiptsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      appearance10.BackColor = System.Drawing.SystemColors.ControlLight;
      this._integratedReceiptsGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance10;
      this._integratedReceiptsGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
      this._integratedReceiptsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._integratedReceiptsGrid.Location = new System.Drawing.Point(0, 56);
      this._integratedReceiptsGrid.Margin = new System.Windows.Forms.Padding(0);
      this._integratedReceiptsGrid.Name = "_integratedReceiptsGrid";
      this.tableLayoutPanel1.SetRowSpan(this._integratedReceiptsGrid, 2);
      this._integratedReceiptsGrid.Size = new System.Drawing.Size(711, 368);
      this._integratedReceiptsGrid.TabIndex = 2;
      this._integratedReceiptsGrid.Text = "ultraGrid1";
      this._integratedReceiptsGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
      this._integratedReceiptsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(IntegratedReceiptsGrid_InitializeLayout);
      this._integratedReceiptsGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(_integratedReceiptsGrid_CellChange);
      this._integratedReceiptsGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(_integratedReceiptsGrid_ClickCellButton);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menutItemSelectAll,
            this._menutItemDeselectAll});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.contextMenuStrip1.ShowImageMargin = false;
      this.contextMenuStrip1.Size = new System.Drawing.Size(111, 48);
      // 
      // _menutItemSelectAll
      // 
      this._menutItemSelectAll.Name = "_menutItemSelectAll";
      this._menutItemSelectAll.ShortcutKeyDisplayString = "";
      this._menutItemSelectAll.Size = new System.Drawing.Size(110, 22);
      this._menutItemSelectAll.Click += new System.EventHandler(MenutItemSelectAll_Click);
      // 
      // _menutItemDeselectAll
      // 
      this._menutItemDeselectAll.Name = "_menutItemDeselectAll";
      this._menutItemDeselectAll.Size = new System.Drawing.Size(110, 22);
      this._menutItemDeselectAll.Click += new System.EventHandler(MenutItemDeselectAll_Click);
      // 
      // _onlinePaymentRowBindingSource
      // 
      this._onlinePaymentRowBindingSource.DataSource = typeof(IntegratedReceiptRow);
      // 
      // _btnAccept
      // 
      this._btnAccept.AutoSize = true;
      this._btnAccept.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._btnAccept.Location = new System.Drawing.Point(452, 3);
      this._btnAccept.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this._btnAccept.MinimumSize = new System.Drawing.Size(98, 23);
      this._btnAccept.Name = "_btnAccept";
      this._btnAccept.Size = new System.Drawing.Size(98, 23);
      this._btnAccept.TabIndex = 3;
      this._btnAccept.UseVisualStyleBackColor = true;
      this._btnAccept.Click += new System.EventHandler(this.BtnAccept_Click);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 5;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
      this.tableLayoutPanel1.Controls.Add(this._integratedReceiptsGrid, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 2, 4);
      this.tableLayoutPanel1.Controls.Add(this._controlDatelbl, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this._bankList, 2, 1);
      this.tableLayoutPanel1.Controls.Add(this._BankAccountlbl, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this._controlDate, 2, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 5;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(711, 458);
      this.tableLayoutPanel1.TabIndex = 4;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 3);
      this.flowLayoutPanel1.Controls.Add(this._btnAccept);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(161, 428);
      this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 0, 2);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(550, 28);
      this.flowLayoutPanel1.TabIndex = 15;
      // 
      // IntegratedReceiptsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "IntegratedReceiptsControl";
      this.Size = new System.Drawing.Size(711, 458);
      ((System.ComponentModel.ISupportInitialize)(this._controlDate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._bankList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._integratedReceiptsGrid)).EndInit();
      this.contextMenuStrip1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._onlinePaymentRowBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private CommonDropDownList _bankList;
    private System.Windows.Forms.Button _btnAccept;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private CommonAccessGrid _integratedReceiptsGrid;
    private System.Windows.Forms.BindingSource _onlinePaymentRowBindingSource;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem _menutItemSelectAll;
    private System.Windows.Forms.ToolStripMenuItem _menutItemDeselectAll;
    private DropDownCalendar _controlDate;
    private CaptionLabel _controlDatelbl;
    private CaptionLabel _BankAccountlbl;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
  }
}
