#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Billing.QuickBill.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.WinForms;

#endregion

namespace TelveTro.Practice.Billing.QuickBill.Grids {
    partial class ProjectGrid {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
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
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ProjectRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Engagement");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectNumber");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Project");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DueDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("QuickBill");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Children");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ParentClientId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WIPAmount");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Billed");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Adjusted");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Carryover");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsBilled");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CanBill");
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Children", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Staff");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Activity");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HrsUnits");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Rate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WipAmt");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Billed");
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn35 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Adjusted");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn36 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Carryover");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn37 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comment");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn38 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillerNote");
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            this._projectParentRowBindingSource = new BindingSource(this.components);
            this._projectParentRowSmartGrid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._projectParentRowBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectParentRowSmartGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._projectParentRowSmartGrid);
            this.smartPanelControl.Size = new System.Drawing.Size(587, 373);
            // 
            // _projectParentRowBindingSource
            // 
            this._projectParentRowBindingSource.DataSource = typeof(TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow.ProjectRow);
            // 
            // _projectParentRowSmartGrid
            // 
            this._projectParentRowSmartGrid.DataSource = _projectParentRowBindingSource;
            ultraGridColumn1.Header.VisiblePosition = 3;
            ultraGridColumn1.Width = 100;
            ultraGridColumn2.Header.VisiblePosition = 4;
            ultraGridColumn3.Header.VisiblePosition = 6;
            ultraGridColumn3.Width = 66;
            ultraGridColumn4.Header.VisiblePosition = 8;
            ultraGridColumn4.Width = 100;
            ultraGridColumn5.Header.VisiblePosition = 9;
            ultraGridColumn6.Header.VisiblePosition = 10;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridColumn8.Hidden = true;
            ultraGridColumn13.Header.VisiblePosition = 16;
            ultraGridColumn13.Hidden = true;
            ultraGridColumn0.Header.VisiblePosition = 0;
            ultraGridColumn0.Width = 65;
            ultraGridColumn16.Header.VisiblePosition = 1;
            ultraGridColumn16.Width = 67;
            ultraGridColumn17.Header.VisiblePosition = 2;
            appearance13.TextHAlignAsString = "Right";
            ultraGridColumn20.CellAppearance = appearance13;
            ultraGridColumn20.Header.VisiblePosition = 11;
            appearance14.TextHAlignAsString = "Right";
            ultraGridColumn21.CellAppearance = appearance14;
            ultraGridColumn21.Header.VisiblePosition = 12;
            appearance15.TextHAlignAsString = "Right";
            ultraGridColumn22.CellAppearance = appearance15;
            ultraGridColumn22.Header.VisiblePosition = 13;
            appearance16.TextHAlignAsString = "Right";
            ultraGridColumn23.CellAppearance = appearance16;
            ultraGridColumn23.Header.VisiblePosition = 14;
            ultraGridColumn25.Header.VisiblePosition = 5;
            ultraGridColumn25.Hidden = true;
            ultraGridColumn26.Header.VisiblePosition = 15;
            ultraGridColumn26.Hidden = true;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn8,
            ultraGridColumn13,
            ultraGridColumn0,
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn25,
            ultraGridColumn26});
            ultraGridColumn27.Header.VisiblePosition = 0;
            ultraGridColumn27.Width = 46;
            ultraGridColumn28.Header.VisiblePosition = 1;
            ultraGridColumn28.Width = 67;
            ultraGridColumn29.Header.VisiblePosition = 2;
            ultraGridColumn30.Header.VisiblePosition = 3;
            ultraGridColumn30.Width = 100;
            ultraGridColumn31.Header.VisiblePosition = 4;
            ultraGridColumn31.Width = 153;
            ultraGridColumn32.Header.VisiblePosition = 5;
            ultraGridColumn32.Width = 66;
            ultraGridColumn33.Header.VisiblePosition = 8;
            appearance26.TextHAlignAsString = "Right";
            ultraGridColumn34.CellAppearance = appearance26;
            ultraGridColumn34.Header.VisiblePosition = 9;
            appearance27.TextHAlignAsString = "Right";
            ultraGridColumn35.CellAppearance = appearance27;
            ultraGridColumn35.Header.VisiblePosition = 10;
            appearance28.TextHAlignAsString = "Right";
            ultraGridColumn36.CellAppearance = appearance28;
            ultraGridColumn36.Header.VisiblePosition = 11;
            ultraGridColumn37.Header.VisiblePosition = 6;
            ultraGridColumn38.Header.VisiblePosition = 7;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn27,
            ultraGridColumn28,
            ultraGridColumn29,
            ultraGridColumn30,
            ultraGridColumn31,
            ultraGridColumn32,
            ultraGridColumn33,
            ultraGridColumn34,
            ultraGridColumn35,
            ultraGridColumn36,
            ultraGridColumn37,
            ultraGridColumn38});
            this._projectParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._projectParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this._projectParentRowSmartGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._projectParentRowSmartGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._projectParentRowSmartGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._projectParentRowSmartGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._projectParentRowSmartGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance19.BackColor = System.Drawing.SystemColors.Control;
            this._projectParentRowSmartGrid.DisplayLayout.Override.RowAlternateAppearance = appearance19;
            appearance20.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._projectParentRowSmartGrid.DisplayLayout.Override.RowAppearance = appearance20;
            this._projectParentRowSmartGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._projectParentRowSmartGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._projectParentRowSmartGrid.Dock = DockStyle.Fill;
            this._projectParentRowSmartGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._projectParentRowSmartGrid.Location = new Point(0, 0);
            this._projectParentRowSmartGrid.Name = "_projectParentRowSmartGrid";
            this._projectParentRowSmartGrid.ReadOnlyTemplateOnBottom = true;
            this._projectParentRowSmartGrid.Size = new Size(587, 373);
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowEngagement"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowProjectNumber"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowProject"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowDueDate"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowQuickBill"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowChildren"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowID"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowSort"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowWIPAmount"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowBilled"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowAdjusted"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowCarryover"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowIsBilled"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectRowCanBill"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenStaff"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenActivity"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenDate"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenHrsUnits"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenRate"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenWipAmt"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenBilled"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenAdjusted"));
            this._projectParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenCarryover"));
            this._projectParentRowSmartGrid.TabIndex = 0;
            // 
            // ProjectGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ProjectGrid";
            this.Size = new System.Drawing.Size(587, 373);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._projectParentRowBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectParentRowSmartGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private BindingSource _projectParentRowBindingSource;
        private TelveTro.Practice.Presentation.Setup.SmartGrid _projectParentRowSmartGrid;
    }
}
