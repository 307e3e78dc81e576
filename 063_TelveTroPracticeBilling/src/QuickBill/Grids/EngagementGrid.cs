/*
 * Shows quick-bill engagements in a two-band grid, with engagement rows on top and their
 * "Children" rows nested below. InitializeComponent builds both bands, the column order and the
 * calculator drop-downs, and binds the grid through a binding source that the constructor then
 * points at the live engagement rows. HandleUserPreferences hides or shows four child-band text
 * columns from the user's saved settings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Practice.Billing.QuickBill.Models;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing.QuickBill.Grids
{
  public class EngagementGrid : GridBase, TelveTro.Common.Settings.IUserPreferencesHandler
  {
    ///<summary>
    /// Required designer variable.
    ///</summary>
    private IContainer components;
    private SmartGrid _engagementParentRowSmartGrid;
    private BindingSource _engagementParentRowBindingSource;

    public EngagementGrid(QuickBillData quickBillData)
    {
      // This must run first, because it creates the binding source and grid that the next lines
      // use.
      InitializeComponent();
      GridSettingsKey = "Billing.QuickBill.By.Engagements";

      // Replaces the design-time EngagementRow type with the real row list.
      _engagementParentRowBindingSource.DataSource = quickBillData.EngagementRowManager.Rows;
      Grid = _engagementParentRowSmartGrid;
    }

    public override void HandleUserPreferences()
    {
      var userPreferences = UserPreferences.Instance;
      // Index 1 is the "Children" band, the second band added to the layout.
      var childBand = _engagementParentRowSmartGrid.DisplayLayout.Bands[1];

      childBand.Columns["ProjectDescription"].Hidden = userPreferences.BillingProjectDescriptionHide;
      childBand.Columns["ActivityDescription"].Hidden = userPreferences.BillingActivityDescriptionHide;
      childBand.Columns["Comment"].Hidden = userPreferences.BillingCommentHide;
      childBand.Columns["BillerNote"].Hidden = userPreferences.BillingBillerNoteHide;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        // The container owns the binding source, so disposing it here disposes that source too.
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
      components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("EngagementRow", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Engagement");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("QuickBill");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Children");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ParentClientId");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WIPAmount");
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Billed");
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Adjusted");
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Carryover");
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsBilled");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CanBill");
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Children", 0);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Project");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectDescription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Staff");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Activity");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityDescription");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HrsUnits");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Rate");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WipAmt");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Billed");
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Adjusted");
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Carryover");
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comment");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillerNote");
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      _engagementParentRowBindingSource = new BindingSource(components);
      _engagementParentRowSmartGrid = new SmartGrid();
      ((System.ComponentModel.ISupportInitialize)(smartPanelControl)).BeginInit();
      smartPanelControl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(_engagementParentRowBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(_engagementParentRowSmartGrid)).BeginInit();
      SuspendLayout();
      // 
      // smartPanelControl
      // 
      smartPanelControl.BackColor = System.Drawing.Color.Transparent;
      smartPanelControl.Controls.Add(_engagementParentRowSmartGrid);
      smartPanelControl.Size = new System.Drawing.Size(641, 424);
      // 
      // _engagementParentRowBindingSource
      // 
      _engagementParentRowBindingSource.DataSource = typeof(TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow.EngagementRow);
      // 
      // _engagementParentRowSmartGrid
      // 
      _engagementParentRowSmartGrid.DataSource = _engagementParentRowBindingSource;
      ultraGridColumn1.Header.VisiblePosition = 2;
      ultraGridColumn2.Header.VisiblePosition = 4;
      ultraGridColumn3.Header.VisiblePosition = 3;
      ultraGridColumn3.Hidden = true;
      ultraGridColumn4.Header.VisiblePosition = 12;
      ultraGridColumn4.Hidden = true;
      ultraGridColumn5.Header.VisiblePosition = 0;
      ultraGridColumn6.Header.VisiblePosition = 1;
      ultraGridColumn7.Header.VisiblePosition = 6;
      appearance1.TextHAlignAsString = "Right";
      ultraGridColumn8.CellAppearance = appearance1;
      ultraGridColumn8.Header.VisiblePosition = 7;
      appearance2.TextHAlignAsString = "Right";
      ultraGridColumn9.CellAppearance = appearance2;
      ultraGridColumn9.Header.VisiblePosition = 8;
      appearance3.TextHAlignAsString = "Right";
      ultraGridColumn10.CellAppearance = appearance3;
      ultraGridColumn10.Header.VisiblePosition = 9;
      appearance4.TextHAlignAsString = "Right";
      ultraGridColumn11.CellAppearance = appearance4;
      ultraGridColumn11.Header.VisiblePosition = 10;
      ultraGridColumn12.Header.VisiblePosition = 11;
      ultraGridColumn12.Hidden = true;
      ultraGridColumn13.Header.VisiblePosition = 5;
      ultraGridColumn13.Hidden = true;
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
            ultraGridColumn13});
      ultraGridColumn14.Header.VisiblePosition = 1;
      ultraGridColumn14.Width = 67;
      ultraGridColumn15.Header.VisiblePosition = 2;
      ultraGridColumn16.Header.VisiblePosition = 0;
      ultraGridColumn16.Width = 50;
      ultraGridColumn17.Header.VisiblePosition = 3;
      ultraGridColumn17.Width = 61;
      ultraGridColumn18.Header.VisiblePosition = 4;
      ultraGridColumn19.Header.VisiblePosition = 5;
      ultraGridColumn19.Width = 54;
      ultraGridColumn20.Header.VisiblePosition = 6;
      ultraGridColumn21.Header.VisiblePosition = 7;
      ultraGridColumn21.Width = 53;
      ultraGridColumn22.Header.VisiblePosition = 10;
      appearance5.TextHAlignAsString = "Right";
      ultraGridColumn23.CellAppearance = appearance5;
      ultraGridColumn23.Header.VisiblePosition = 11;
      appearance6.TextHAlignAsString = "Right";
      ultraGridColumn24.CellAppearance = appearance6;
      ultraGridColumn24.Header.VisiblePosition = 12;
      appearance7.TextHAlignAsString = "Right";
      ultraGridColumn25.CellAppearance = appearance7;
      ultraGridColumn25.Header.VisiblePosition = 13;
      ultraGridColumn26.Header.VisiblePosition = 8;
      ultraGridColumn27.Header.VisiblePosition = 9;
      ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25,
            ultraGridColumn26,
            ultraGridColumn27});
      _engagementParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      _engagementParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
      _engagementParentRowSmartGrid.DisplayLayout.MaxColScrollRegions = 1;
      _engagementParentRowSmartGrid.DisplayLayout.MaxRowScrollRegions = 1;
      _engagementParentRowSmartGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
      _engagementParentRowSmartGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      _engagementParentRowSmartGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
      appearance8.BackColor = System.Drawing.SystemColors.Control;
      _engagementParentRowSmartGrid.DisplayLayout.Override.RowAlternateAppearance = appearance8;
      appearance9.BorderColor = System.Drawing.SystemColors.ControlDark;
      _engagementParentRowSmartGrid.DisplayLayout.Override.RowAppearance = appearance9;
      _engagementParentRowSmartGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      _engagementParentRowSmartGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
      _engagementParentRowSmartGrid.Dock = DockStyle.Fill;
      _engagementParentRowSmartGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      _engagementParentRowSmartGrid.Location = new System.Drawing.Point(0, 0);
      _engagementParentRowSmartGrid.Name = "_engagementParentRowSmartGrid";
      _engagementParentRowSmartGrid.ReadOnlyTemplateOnBottom = true;
      _engagementParentRowSmartGrid.Size = new System.Drawing.Size(641, 424);
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowEngagement"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowDescription"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowQuickBill"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowChildren"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowID"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowSort"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "EngagementRowWIPAmount"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "EngagementRowBilled"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "EngagementRowAdjusted"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "EngagementRowCarryover"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowIsBilled"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "EngagementRowCanBill"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenProject"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenStaff"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenActivity"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenDate"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenHrsUnits"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ChildrenRate"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "ChildrenWipAmt"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "ChildrenBilled"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "ChildrenAdjusted"));
      _engagementParentRowSmartGrid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.CALCULATORDROPDOWN, "ChildrenCarryover"));
      _engagementParentRowSmartGrid.TabIndex = 0;
      // 
      // EngagementGrid
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Name = "EngagementGrid";
      Size = new System.Drawing.Size(641, 424);
      ((System.ComponentModel.ISupportInitialize)(smartPanelControl)).EndInit();
      smartPanelControl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(_engagementParentRowBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(_engagementParentRowSmartGrid)).EndInit();
      ResumeLayout(false);
    }
    #endregion
  }
}
