using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class TaxAreaControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                var table = PracticeSchema.ListFacade.Instance.Tables["Taxing_Authority"];
                if (table != null)
                {
                    table.RowChanged -= taxingAuthorityTable_RowChanged;
                }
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
            this._descriptionLabel = new Common.Controls.CaptionLabel();
            this._taxAreaDescriptionTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._taxingAuthorityGrid = new Common.Controls.Grid.CommonAccessGrid();
            this._taxingAuthorityContextMenu = new System.Windows.Forms.ContextMenu();
            this._separatorMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            this._typeDropDownList = new Common.Controls.Grid.CommonDropDownList();
            this._taxingAuthoritydropDownList = new Common.Controls.Grid.CommonDropDownList();
            this._taxAreaErrorProvider = new Practice.Controls.PracticeErrorProvider();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._idHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            this._infoHeaderLabel = new Common.Controls.CaptionHeaderLabel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaDescriptionTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxingAuthorityGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxingAuthoritydropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaErrorProvider)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Size = new System.Drawing.Size(564, 406);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._tableLayoutPanel);
            this._detailCenterPanel.Size = new System.Drawing.Size(558, 341);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(558, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 375);
            this._detailBottomPanel.Size = new System.Drawing.Size(560, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(560, 375);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(212, 406);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(210, 344);
            this._listUltraGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.EntireRow;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(210, 344);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(212, 375);
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(19, 36);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(90, 28);
            this._descriptionLabel.TabIndex = 0;
            // 
            // _taxAreaDescriptionTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._taxAreaDescriptionTextEditor, 3);
            this._taxAreaDescriptionTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taxAreaDescriptionTextEditor.Location = new System.Drawing.Point(115, 39);
            this._taxAreaDescriptionTextEditor.Name = "_taxAreaDescriptionTextEditor";
            this._taxAreaDescriptionTextEditor.Size = new System.Drawing.Size(417, 21);
            this._taxAreaDescriptionTextEditor.TabIndex = 1;
            // 
            // _taxingAuthorityGrid
            // 
            this._tableLayoutPanel.SetColumnSpan(this._taxingAuthorityGrid, 4);
            this._taxingAuthorityGrid.ContextMenu = this._taxingAuthorityContextMenu;
            this._taxingAuthorityGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._taxingAuthorityGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._taxingAuthorityGrid.DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
            this._taxingAuthorityGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taxingAuthorityGrid.Location = new System.Drawing.Point(19, 123);
            this._taxingAuthorityGrid.Name = "_taxingAuthorityGrid";
            this._taxingAuthorityGrid.Size = new System.Drawing.Size(513, 193);
            this._taxingAuthorityGrid.TabIndex = 2;
            this._taxingAuthorityGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChange;
            this._taxingAuthorityGrid.InitializeLayout += new InitializeLayoutEventHandler(this._taxingAuthorityGrid_InitializeLayout);
            this._taxingAuthorityGrid.InitializeRow += new InitializeRowEventHandler(this._taxingAuthorityGrid_InitializeRow);
            this._taxingAuthorityGrid.AfterRowActivate += new System.EventHandler(this._taxingAuthorityGrid_AfterRowActivate);
            this._taxingAuthorityGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this._taxingAuthorityGrid_BeforeExitEditMode);
            this._taxingAuthorityGrid.Error += new ErrorEventHandler(this._taxingAuthorityGridOnError);
            // 
            // _taxingAuthorityContextMenu
            // 
            this._taxingAuthorityContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._separatorMenuItem,
            this._deleteMenuItem});
            this._taxingAuthorityContextMenu.Popup += new System.EventHandler(this.TaxingAuthorityContextMenu_Popup);
            // 
            // _separatorMenuItem
            // 
            this._separatorMenuItem.Index = 0;
            this._separatorMenuItem.Text = "-";
            // 
            // _deleteMenuItem
            // 
            this._deleteMenuItem.Index = 1;
            this._deleteMenuItem.Text = "";
            this._deleteMenuItem.Click += new System.EventHandler(this._deleteMenuItem_Click);
            // 
            // _typeDropDownList
            // 
            this._typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._typeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            this._typeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._typeDropDownList.Location = new System.Drawing.Point(411, 67);
            this._typeDropDownList.Name = "_typeDropDownList";
            this._typeDropDownList.Size = new System.Drawing.Size(121, 22);
            this._typeDropDownList.TabIndex = 3;
            this._typeDropDownList.Visible = false;
            // 
            // _taxingAuthoritydropDownList
            // 
            this._taxingAuthoritydropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._taxingAuthoritydropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            this._taxingAuthoritydropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taxingAuthoritydropDownList.Location = new System.Drawing.Point(284, 67);
            this._taxingAuthoritydropDownList.Name = "_taxingAuthoritydropDownList";
            this._taxingAuthoritydropDownList.Size = new System.Drawing.Size(121, 22);
            this._taxingAuthoritydropDownList.TabIndex = 4;
            this._taxingAuthoritydropDownList.Visible = false;
            this._taxingAuthoritydropDownList.RowSelected += new Infragistics.Win.UltraWinGrid.RowSelectedEventHandler(this._taxingAuthoritydropDownList_RowSelected);
            // 
            // _taxAreaErrorProvider
            // 
            this._taxAreaErrorProvider.ContainerControl = this;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Location = new System.Drawing.Point(24, 0);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(56, 21);
            this._keyComboBox.TabIndex = 4;
            this._keyComboBox.TabStop = false;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 6;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._idHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._infoHeaderLabel, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._taxAreaDescriptionTextEditor, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._typeDropDownList, 4, 2);
            this._tableLayoutPanel.Controls.Add(this._taxingAuthoritydropDownList, 3, 2);
            this._tableLayoutPanel.Controls.Add(this._taxingAuthorityGrid, 1, 4);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(5, 5);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._tableLayoutPanel.RowCount = 6;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(548, 331);
            this._tableLayoutPanel.TabIndex = 11;
            // 
            // _idHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._idHeaderLabel, 6);
            this._idHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._idHeaderLabel.Name = "_idHeaderLabel";
            this._idHeaderLabel.Size = new System.Drawing.Size(534, 28);
            this._idHeaderLabel.TabIndex = 9;
            // 
            // _infoHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._infoHeaderLabel, 6);
            this._infoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._infoHeaderLabel.Location = new System.Drawing.Point(11, 92);
            this._infoHeaderLabel.Name = "_infoHeaderLabel";
            this._infoHeaderLabel.Size = new System.Drawing.Size(534, 28);
            this._infoHeaderLabel.TabIndex = 10;
            // 
            // TaxAreaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TaxAreaControl";
            this.Size = new System.Drawing.Size(776, 432);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailCenterPanel.PerformLayout();
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaDescriptionTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxingAuthorityGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxingAuthoritydropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaErrorProvider)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private Common.Controls.CaptionLabel _descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _taxAreaDescriptionTextEditor;
        private Common.Controls.Grid.CommonAccessGrid _taxingAuthorityGrid;
        private Common.Controls.Grid.CommonDropDownList _typeDropDownList;
        private Common.Controls.Grid.CommonDropDownList _taxingAuthoritydropDownList;
        private Practice.Controls.PracticeErrorProvider _taxAreaErrorProvider;
        private System.Windows.Forms.ComboBox _keyComboBox;
        private System.Windows.Forms.BindingManagerBase _listBindingManager;
        private Common.Controls.CaptionHeaderLabel _idHeaderLabel;
        private Common.Controls.CaptionHeaderLabel _infoHeaderLabel;
        private System.Windows.Forms.ContextMenu _taxingAuthorityContextMenu;
        private System.Windows.Forms.MenuItem _separatorMenuItem;
        private System.Windows.Forms.MenuItem _deleteMenuItem;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.BindingManagerBase _itemBindingManager;
    }
}
