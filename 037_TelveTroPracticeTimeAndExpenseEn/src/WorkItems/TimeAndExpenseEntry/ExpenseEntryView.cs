/*
 * Shows and edits expense sheet entries in a grid, with info tabs below it in a horizontal split
 * whose bottom panel keeps its size when the view resizes. On load it casts its presenter to
 * ExpenseEntryPresenter, loads the data for the Expense activity method, binds the "Sheet_Entry"
 * table to the grid through the binding source, and gives the whole data set to the bottom tabs.
 * The grid's row events pass each row to the presenter so it can fill in and set up that row.
 * Refreshing and the info-panel text setters also hand off to the presenter or the info panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema.Enumerations;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.Common.Services;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	[SmartPart]
	public class ExpenseEntryView : TimeAndExpenseBaseView, TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ITimeAndExpenseEntryView
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the descriptions that the overridden property setters below write; it is shown as
		/// the info tab of the bottom tabs.
		/// </summary>
		private TimeExpenseStandardInfoPanel _infoPanel;
		private System.Windows.Forms.BindingSource bindingSource;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// The grid that edits entries; its band is replaced by the "Sheet_Entry" band once data is
		/// bound in OnLoad.
		/// </summary>
		private TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ExpenseEntryGrid expenseEntryGrid;
		private System.Windows.Forms.Panel tabPanel;
        private TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeEntrySplitContainer _splitContainer;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SheetEntryDateSet", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("project_link", 0);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.expenseEntryGrid = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ExpenseEntryGrid();
            this.tabPanel = new System.Windows.Forms.Panel();
            this._bottomInfoTabs = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeAndExpenseBottomInfoTabs();
            this._infoPanel = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeExpenseStandardInfoPanel();
            this._splitContainer = new TimeEntrySplitContainer();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.expenseEntryGrid)).BeginInit();
            this.tabPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._splitContainer);
            this.smartPanelControl.Size = new System.Drawing.Size(927, 335);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.expenseEntryGrid);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.panel1.Size = new System.Drawing.Size(927, 166);
            this.panel1.TabIndex = 0;
            // 
            // expenseEntryGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.expenseEntryGrid.DisplayLayout.Appearance = appearance1;
            ultraGridColumn1.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
            ultraGridColumn1.Header.Caption = "";
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.MinWidth = 20;
            ultraGridColumn1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            ultraGridColumn1.Width = 29;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1});
            this.expenseEntryGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.expenseEntryGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            this.expenseEntryGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.expenseEntryGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.expenseEntryGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.expenseEntryGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance5.BackColor2 = System.Drawing.SystemColors.Control;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.expenseEntryGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
            this.expenseEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.expenseEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            appearance7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.expenseEntryGrid.DisplayLayout.Override.ActiveCellAppearance = appearance7;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.expenseEntryGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.expenseEntryGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            this.expenseEntryGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.expenseEntryGrid.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance10.BorderColor = System.Drawing.Color.Silver;
            appearance10.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.expenseEntryGrid.DisplayLayout.Override.CellAppearance = appearance10;
            this.expenseEntryGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.expenseEntryGrid.DisplayLayout.Override.CellPadding = 0;
            this.expenseEntryGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            appearance26.BackColor = System.Drawing.SystemColors.Control;
            appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance26.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance26.BorderColor = System.Drawing.SystemColors.Window;
            this.expenseEntryGrid.DisplayLayout.Override.GroupByRowAppearance = appearance26;
            appearance12.TextHAlignAsString = "Left";
            this.expenseEntryGrid.DisplayLayout.Override.HeaderAppearance = appearance12;
            this.expenseEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance17.BackColor = System.Drawing.SystemColors.Control;
            this.expenseEntryGrid.DisplayLayout.Override.RowAlternateAppearance = appearance17;
            appearance18.BackColor = System.Drawing.SystemColors.Window;
            appearance18.BorderColor = System.Drawing.Color.Silver;
            this.expenseEntryGrid.DisplayLayout.Override.RowAppearance = appearance18;
            this.expenseEntryGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.expenseEntryGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance19.BackColor = System.Drawing.SystemColors.ControlLight;
            this.expenseEntryGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance19;
            this.expenseEntryGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.expenseEntryGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.expenseEntryGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.expenseEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expenseEntryGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expenseEntryGrid.Location = new System.Drawing.Point(0, 2);
            this.expenseEntryGrid.Margin = new System.Windows.Forms.Padding(3, 3, 5, 0);
            this.expenseEntryGrid.Name = "expenseEntryGrid";
            this.expenseEntryGrid.Presenter = null;
            this.expenseEntryGrid.Size = new System.Drawing.Size(925, 164);
            this.expenseEntryGrid.StaffRateDataSource = null;
            this.expenseEntryGrid.TabIndex = 0;
            this.expenseEntryGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.expenseEntryGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.timeEntryGrid_InitializeRow);
            this.expenseEntryGrid.AfterRowActivate += new System.EventHandler(this.expenseEntryGrid_AfterRowActivate);
            this.expenseEntryGrid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.expenseEntryGrid_AfterRowInsert);
            // 
            // tabPanel
            // 
            this.tabPanel.Controls.Add(this._bottomInfoTabs);
            this.tabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanel.Location = new System.Drawing.Point(0, 0);
            this.tabPanel.Name = "tabPanel";
            this.tabPanel.Size = new System.Drawing.Size(927, 165);
            this.tabPanel.TabIndex = 1;
            // 
            // _bottomInfoTabs
            // 
            this._bottomInfoTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomInfoTabs.InfoTab = this._infoPanel;
            this._bottomInfoTabs.Location = new System.Drawing.Point(0, 0);
            this._bottomInfoTabs.Margin = new System.Windows.Forms.Padding(0);
            this._bottomInfoTabs.Name = "_bottomInfoTabs";
            this._bottomInfoTabs.ParentKey = "ExpenseEntryView";
            this._bottomInfoTabs.Size = new System.Drawing.Size(927, 165);
            this._bottomInfoTabs.TabIndex = 0;
            // 
            // _infoPanel
            // 
            this._infoPanel.BackColor = System.Drawing.Color.Transparent;
            this._infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._infoPanel.Location = new System.Drawing.Point(0, 0);
            this._infoPanel.Name = "_infoPanel";
            this._infoPanel.Size = new System.Drawing.Size(923, 139);
            this._infoPanel.TabIndex = 0;
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.panel1);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.tabPanel);
            this._splitContainer.Panel2MinSize = 164;
            this._splitContainer.Size = new System.Drawing.Size(927, 335);
            this._splitContainer.SplitterDistance = 166;
            this._splitContainer.TabIndex = 1;
            this._splitContainer.TabStop = false;
            // 
            // ExpenseEntryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExpenseEntryView";
            this.Size = new System.Drawing.Size(927, 335);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.expenseEntryGrid)).EndInit();
            this.tabPanel.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

        /// <summary>
        /// InitializeComponent must run first, because it creates the controls that the next lines
        /// hand to the base class.
        /// </summary>
        public ExpenseEntryView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.BottomInfoTabs = this._bottomInfoTabs;

            // The cancel handler is wired here, apart from the events the designer wires.
            this.expenseEntryGrid.BeforeRowCancelUpdate += new CancelableRowEventHandler(expenseEntryGrid_BeforeRowCancelUpdate);
            this.SheetEntryGrid = this.expenseEntryGrid;
        }

        private void expenseEntryGrid_BeforeRowCancelUpdate(object sender, CancelableRowEventArgs e)
        {
            this.OnUpdateCanceling(e.Row);
        }

        /// <summary>
        /// The base load runs first, and the presenter is taken to be an ExpenseEntryPresenter.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ExpenseEntryPresenter presenter = (ExpenseEntryPresenter)this.Presenter;

            this.expenseEntryGrid.Presenter = presenter;

            // Passes in the stored custom field query reference, and the next line keeps the one
            // returned so the next load can reuse it.
            LoadResults res = presenter.LoadSheetEntryDataWork(presenter.SheetEntryData, ActivityMethod.Expense, false, presenter.CustomFieldValueQueryReference, null, null, true);
            presenter.CustomFieldValueQueryReference = res.CustomFieldValueQueryReference;
            // Only the Sheet_Entry table goes to the grid, while the bottom tabs get the full data
            // set.
            this.BindingSource.DataSource = res.DataSet.Tables["Sheet_Entry"];
            this.SheetEntryGrid.DataSource = this.BindingSource;
            this.BottomTabsDataSet = res.DataSet;

            // The presenter sets up the view only after the grid and tabs have their data.
            presenter.InitializeView();
        }

        /// <summary>
        /// Records every row as the current row, but hands a row to the presenter only when it is
        /// backed by a DataRowView from the Sheet_Entry table.
        /// </summary>
        private void timeEntryGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            this._currentGridRow = e.Row;
            System.Data.DataRowView view = e.Row.ListObject as System.Data.DataRowView;
            if (view != null)
            {
                if (view.Row.Table.TableName == "Sheet_Entry")
                {
                    ((ExpenseEntryPresenter)this.Presenter).InitializeDataRow(view.Row);
                }
            }
        }

        public BindingSource BindingSource
        {
            get { return this.bindingSource; }
        }

        /// <summary>
        /// Always null for this view.
        /// </summary>
        public int? GridResultLimit
        {
            get { return null; }
        }

        public void SetUpStaffBillingRates(int staffKey, DateTime effectiveDate, bool hasFixed)
        {
        }

        /// <summary>
        /// Refreshes only when the base presenter allows it for the UserIsLeavingScreen reason, and
        /// returns whether the data was reloaded.
        /// </summary>
        public bool SafeRefreshData()
        {
            if (TimeAndExpenseBasePresenter.AllowRefresh((ExpenseEntryPresenter)this.Presenter, RefreshReason.UserIsLeavingScreen))
            {
                UnsafeRefreshData();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads the sheet entry data with no permission check.
        /// </summary>
        public void UnsafeRefreshData()
        {
            ExpenseEntryPresenter presenter = (ExpenseEntryPresenter)this.Presenter;
            presenter.LoadSheetEntryData(presenter.SheetEntryData);
        }

        #region Properties

        public override string GalsaVelscription
        {
            set { this._infoPanel.GalsaVelscription = value; }
        }

        public override string EngagementDescription
        {
            set { this._infoPanel.EngagementDescription = value; }
        }

        public override string ProjectDescription
        {
            set { this._infoPanel.ProjectDescription = value; }
        }

        public override string ActivityDescription
        {
            set { this._infoPanel.ActivityDescription = value; }
        }

        public override bool HideRate
        {
            get { return base.HideRate; }
            set {base.HideRate = true; }
        }

        #endregion

        /// <summary>
        /// Runs the base update first; a true value also shows the projects box, while a false
        /// value does nothing more here.
        /// </summary>
        public override void UpdateProjectsVisible(bool value)
        {
            base.UpdateProjectsVisible(value);
            if (value)
            {
                ((TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.TimeExpenseStandardInfoPanel)this._infoPanel).ShowProjectsBox();
            }
        }

        public void UpdateUnitCaption()
        {
            // The Sheet_Entry band exists only after data binding, so called earlier this changes
            // nothing.
            if (this.expenseEntryGrid.DisplayLayout != null && this.expenseEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
            {
                this.expenseEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["units"].Header.Caption = TelveTro.Practice.TimeAndExpenseEntry.TimeAndExpenseEntryStrings.ExpenseEntryView_UnitsColumnHeader;
            }
        }

        /// <summary>
        /// Sets default values on the new row, rebuilds its engagement and project lists, then sets
        /// it up as the active data row, in that order.
        /// </summary>
        private void expenseEntryGrid_AfterRowInsert(object sender, Infragistics.Win.UltraWinGrid.RowEventArgs e)
        {
            UltraGridRow row = e.Row;
            ((ExpenseEntryPresenter)this.Presenter).SetDefaultValues((System.Data.DataRowView)row.ListObject);
            ((TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ExpenseEntryGrid)this.SheetEntryGrid).ResetEngagementList(row);
            ((TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ExpenseEntryGrid)this.SheetEntryGrid).ResetProjectList(row);

            ((ExpenseEntryPresenter)this.Presenter).InitializeActiveDataRow((System.Data.DataRowView)row.ListObject);
        }

        private void expenseEntryGrid_AfterRowActivate(object sender, System.EventArgs e)
        {
            // ActiveRow can be null, and non-data rows are skipped by the type check.
            this._currentGridRow = this.expenseEntryGrid.ActiveRow;
            if (this._currentGridRow != null && this._currentGridRow.ListObject is System.Data.DataRowView)
            {
                ((ExpenseEntryPresenter)this.Presenter).InitializeActiveDataRow((System.Data.DataRowView)this._currentGridRow.ListObject);
            }
        }

        /// <summary>
        /// Hands off to the split container to restore the splitter size.
        /// </summary>
        public void LoadSplitterSize()
        {
            this._splitContainer.LoadSplitSize();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					// Detaches the grid from its data source before the components are disposed,
					// skipping a grid that is already disposed.
					if (!this.expenseEntryGrid.IsDisposed && this.expenseEntryGrid.DataSource != null)
					{
						this.expenseEntryGrid.DataSource = null;
					}
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
