using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Settings;
using TelveTro.Practice.Billing.QuickBill.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelveTro.Practice.Billing.QuickBill.Grids
{
    public class ClientGrid : GridBase, IUserPreferencesHandler
    {
        private IContainer components;

        private Presentation.Setup.SmartGrid _clientParentRowSmartGrid;
        private System.Windows.Forms.BindingSource _clientParentRowBindingSource;

        public ClientGrid(QuickBillData quickBillData)
        {
            InitializeComponent();

            GridSettingsKey = "Billing.QuickBill.By.Clients";

            _clientParentRowBindingSource.DataSource = quickBillData.ClientRowManager.Rows;
            Grid = _clientParentRowSmartGrid;
        }

        public override void HandleUserPreferences()
        {
            UserPreferences preferences = UserPreferences.Instance;
            UltraGridBand parentBand = _clientParentRowSmartGrid.DisplayLayout.Bands[1];

            parentBand.Columns["EngagementDescription"].Hidden = preferences.BillingEngagementDescriptionHide;
            parentBand.Columns["ProjectDescription"].Hidden = preferences.BillingProjectDescriptionHide;
            parentBand.Columns["ActivityDescription"].Hidden = preferences.BillingActivityDescriptionHide;
            parentBand.Columns["Comment"].Hidden = preferences.BillingCommentHide;
            parentBand.Columns["BillerNote"].Hidden = preferences.BillingBillerNoteHide;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();

            UltraGridBand clientRowBand = new UltraGridBand("ClientRow", -1);
            UltraGridColumn clientRowChildren = new UltraGridColumn("QuickBill");
            UltraGridColumn clientRowChildren1 = new UltraGridColumn("Children");
            UltraGridColumn clientRowId = new UltraGridColumn("ID");
            UltraGridColumn clientRowSort = new UltraGridColumn("Sort");
            UltraGridColumn clientRowParentClientId = new UltraGridColumn("ParentClientId");

            UltraGridColumn clientRowWipAmount = new UltraGridColumn("WIPAmount");
            Appearance clientRowWipAmountCellAppearance = new Appearance();
            UltraGridColumn clientRowBilled = new UltraGridColumn("Billed");
            Appearance clientRowBilledCellAppearance = new Appearance();
            UltraGridColumn clientRowAdjusted = new UltraGridColumn("Adjusted");
            Appearance clientRowAdjustedCellAppearance = new Appearance();
            UltraGridColumn clientRowCarryover = new UltraGridColumn("Carryover");
            Appearance clientRowCarryoverCellAppearance = new Appearance();

            UltraGridColumn clientRowIsBilled = new UltraGridColumn("IsBilled");
            UltraGridColumn clientRowCanBill = new UltraGridColumn("CanBill");

            UltraGridBand clientChildrenBand = new UltraGridBand("Children", 0);
            UltraGridColumn childrenEngagement = new UltraGridColumn("Engagement");
            UltraGridColumn childrenEngagementDesc = new UltraGridColumn("EngagementDescription");
            UltraGridColumn childrenProject = new UltraGridColumn("Project");
            UltraGridColumn childrenProjectDesc = new UltraGridColumn("ProjectDescription");
            UltraGridColumn childrenStaff = new UltraGridColumn("Staff");
            UltraGridColumn childrenActivity = new UltraGridColumn("Activity");
            UltraGridColumn childrenActivityDesc = new UltraGridColumn("ActivityDescription");
            UltraGridColumn childrenDate = new UltraGridColumn("Date");
            UltraGridColumn childrenHrsUnits = new UltraGridColumn("HrsUnits");
            UltraGridColumn childrenRate = new UltraGridColumn("Rate");
            UltraGridColumn childrenWipAmt = new UltraGridColumn("WipAmt");
            UltraGridColumn childrenBilled = new UltraGridColumn("Billed");
            Appearance childrenBilledCellAppearance = new Appearance();
            UltraGridColumn childrenAdjusted = new UltraGridColumn("Adjusted");
            Appearance childrenAdjustedCellAppearance = new Appearance();
            UltraGridColumn childrenCarryover = new UltraGridColumn("Carryover");
            Appearance childrenCarryoverCellAppearance = new Appearance();
            UltraGridColumn childrenComment = new UltraGridColumn("Comment");
            UltraGridColumn childrenBillerNote = new UltraGridColumn("BillerNote");

            _clientParentRowBindingSource = new System.Windows.Forms.BindingSource(components);
            _clientParentRowSmartGrid = new Presentation.Setup.SmartGrid();

            smartPanelControl.SuspendLayout();
            ((ISupportInitialize)(_clientParentRowBindingSource)).BeginInit();
            ((ISupportInitialize)(_clientParentRowSmartGrid)).BeginInit();
            SuspendLayout();
            //
            // smartPanelControl
            //
            smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            smartPanelControl.Controls.Add(_clientParentRowSmartGrid);
            smartPanelControl.Size = new System.Drawing.Size(597, 393);
            //
            // _clientParentRowBindingSource
            //
            _clientParentRowBindingSource.DataSource = typeof(ClientRow);
            //
            // _clientParentRowSmartGrid
            //
            _clientParentRowSmartGrid.DataSource = _clientParentRowBindingSource;

            clientRowChildren.Header.VisiblePosition = 4;
            clientRowChildren.Hidden = true;
            clientRowChildren1.Header.VisiblePosition = 10;
            clientRowChildren1.Hidden = true;
            clientRowId.Header.VisiblePosition = 1;
            clientRowId.Width = 72;
            clientRowSort.Header.VisiblePosition = 3;
            clientRowSort.Width = 78;
            clientRowParentClientId.Header.VisiblePosition = 5;

            clientRowWipAmountCellAppearance.TextHAlignAsString = "Right";
            clientRowWipAmount.CellAppearance = clientRowWipAmountCellAppearance;
            clientRowWipAmount.Header.VisiblePosition = 6;
            clientRowWipAmount.Width = 100;

            clientRowBilledCellAppearance.TextHAlignAsString = "Right";
            clientRowBilled.CellAppearance = clientRowBilledCellAppearance;
            clientRowBilled.Header.VisiblePosition = 7;
            clientRowBilled.Width = 125;

            clientRowAdjustedCellAppearance.TextHAlignAsString = "Right";
            clientRowAdjusted.CellAppearance = clientRowAdjustedCellAppearance;
            clientRowAdjusted.Header.VisiblePosition = 8;
            clientRowAdjusted.Width = 91;

            clientRowCarryoverCellAppearance.TextHAlignAsString = "Right";
            clientRowCarryover.CellAppearance = clientRowCarryoverCellAppearance;
            clientRowCarryover.Header.VisiblePosition = 9;
            clientRowCarryover.Width = 125;

            clientRowIsBilled.Header.VisiblePosition = 2;
            clientRowIsBilled.Hidden = true;
            clientRowCanBill.Header.VisiblePosition = 0;
            clientRowCanBill.Hidden = true;

            clientRowBand.Columns.AddRange(new object[]
            {
                clientRowChildren,
                clientRowChildren1,
                clientRowId,
                clientRowSort,
                clientRowParentClientId,
                clientRowWipAmount,
                clientRowBilled,
                clientRowAdjusted,
                clientRowCarryover,
                clientRowIsBilled,
                clientRowCanBill
            });

            childrenEngagement.Header.VisiblePosition = 1;
            childrenEngagement.Width = 78;
            childrenEngagementDesc.Header.VisiblePosition = 2;
            childrenProject.Header.VisiblePosition = 3;
            childrenProject.Width = 100;
            childrenProjectDesc.Header.VisiblePosition = 4;
            childrenStaff.Header.VisiblePosition = 0;
            childrenStaff.Width = 53;
            childrenActivity.Header.VisiblePosition = 5;
            childrenActivity.Width = 91;
            childrenActivityDesc.Header.VisiblePosition = 6;
            childrenDate.Header.VisiblePosition = 7;
            childrenDate.Width = 78;
            childrenHrsUnits.Header.VisiblePosition = 8;
            childrenHrsUnits.Width = 91;
            childrenRate.Header.VisiblePosition = 9;
            childrenRate.Width = 91;
            childrenWipAmt.Header.VisiblePosition = 12;

            childrenBilledCellAppearance.TextHAlignAsString = "Right";
            childrenBilled.CellAppearance = childrenBilledCellAppearance;
            childrenBilled.Header.VisiblePosition = 13;

            childrenAdjustedCellAppearance.TextHAlignAsString = "Right";
            childrenAdjusted.CellAppearance = childrenAdjustedCellAppearance;
            childrenAdjusted.Header.VisiblePosition = 14;

            childrenCarryoverCellAppearance.TextHAlignAsString = "Right";
            childrenCarryover.CellAppearance = childrenCarryoverCellAppearance;
            childrenCarryover.Header.VisiblePosition = 15;

            childrenComment.Header.VisiblePosition = 10;
            childrenBillerNote.Header.VisiblePosition = 11;

            clientChildrenBand.Columns.AddRange(new object[]
            {
                childrenEngagement,
                childrenEngagementDesc,
                childrenProject,
                childrenProjectDesc,
                childrenStaff,
                childrenActivity,
                childrenActivityDesc,
                childrenDate,
                childrenHrsUnits,
                childrenRate,
                childrenWipAmt,
                childrenBilled,
                childrenAdjusted,
                childrenCarryover,
                childrenComment,
                childrenBillerNote
            });

            _clientParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(clientRowBand);
            _clientParentRowSmartGrid.DisplayLayout.BandsSerializer.Add(clientChildrenBand);
            _clientParentRowSmartGrid.DisplayLayout.MaxColScrollRegions = 1;
            _clientParentRowSmartGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _clientParentRowSmartGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            _clientParentRowSmartGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            _clientParentRowSmartGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            Appearance appearance18 = new Appearance();
            appearance18.BackColor = System.Drawing.SystemColors.Control;
            _clientParentRowSmartGrid.DisplayLayout.Override.RowAlternateAppearance = appearance18;
            Appearance appearance30 = new Appearance();
            appearance30.BorderColor = System.Drawing.SystemColors.ControlDark;
            _clientParentRowSmartGrid.DisplayLayout.Override.RowAppearance = appearance30;
            _clientParentRowSmartGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _clientParentRowSmartGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            _clientParentRowSmartGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            _clientParentRowSmartGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _clientParentRowSmartGrid.Location = new System.Drawing.Point(0, 0);
            _clientParentRowSmartGrid.Name = "_clientParentRowSmartGrid";
            _clientParentRowSmartGrid.ReadOnlyTemplateOnBottom = true;
            _clientParentRowSmartGrid.Size = new System.Drawing.Size(597, 393);
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowQuickBill"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowChildren"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowID"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowSort"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ClientRowWIPAmount"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ClientRowBilled"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ClientRowAdjusted"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ClientRowCarryover"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowIsBilled"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ClientRowCanBill"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenEngagement"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenProject"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenStaff"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenActivity"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenDate"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenHrsUnits"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.None, "ChildrenRate"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ChildrenWipAmt"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ChildrenBilled"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ChildrenAdjusted"));
            _clientParentRowSmartGrid.SmartColumns.Add(new SmartColumnInfo(Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ChildrenCarryover"));
            _clientParentRowSmartGrid.TabIndex = 0;
            //
            // ClientGrid
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "ClientGrid";
            Size = new System.Drawing.Size(597, 393);
            smartPanelControl.ResumeLayout(false);
            ((ISupportInitialize)(_clientParentRowBindingSource)).EndInit();
            ((ISupportInitialize)(_clientParentRowSmartGrid)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
