/*
 * A WinForms control that shows recurring-billing rows in a two-band grid, with parent rows from
 * the Rows list and child rows from each row's ChildRows, and lets the user tick rows. The list is
 * bound through a BindingSource and raises no change notices, so code that edits Rows or row
 * values must call UpdateGrid to refresh the display. Ticking the Selected cell, or choosing
 * Select All or Deselect All, raises RowSelectedChanged. SortedRows reads parent rows back in the
 * grid's current display order. PerformTranslation sets the menu texts and the column captions of
 * both bands, which InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Presentation.Setup;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing.Recurring
{
	public class GridView : UserControl, IGridView, ITranslator
	{
		public event EventHandler RowSelectedChanged;
		/// <summary>
		/// Must match the key of the checkbox column in the parent band, because Grid_CellChange
		/// compares against it ordinally and a mismatch means selection events never fire.
		/// </summary>
		private const string SelectedColumnKey = "Selected";
		private IContainer components;
		private BindingSource _gridBindingSource;
		private SmartGrid _grid;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _deselectAllMenuItem;
		private ToolStripSeparator _toolStripSeparator;
		private ToolStripMenuItem _printGridMenuItem;
		private ToolStripMenuItem _selectAllMenuItem;
		/// <summary>
		/// Backing store for the binding source and shared with callers through Rows; the same
		/// instance is bound, so replace its contents rather than the list itself.
		/// </summary>
		private readonly List<RowModel> _rows = new List<RowModel>();
		public List<RowModel> Rows
		{
			get { return _rows; }
		}

		/// <summary>
		/// Unlike Rows, this follows whatever sort the user applied through the headers, and it is
		/// re-read from the grid each time it is enumerated.
		/// </summary>
		public IEnumerable<RowModel> SortedRows
		{
			get
			{
				return GetSortedRows();
			}
		}

		public GridView()
		{
			this.InitializeComponent();
			// At design time the binding source stays typed to RowModel only, and no grid settings
			// are attached.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_gridBindingSource.DataSource = Rows;
				_grid.GridSettings =
					new CommonGridSettings("Billing.Recurring");
			}
		}

		public void UpdateGrid()
		{
			// Passing false keeps the column schema, so the configured bands and columns survive;
			// only the row values are re-read.
			_gridBindingSource.ResetBindings(false);
		}

		protected virtual void OnRowSelectedChanged(EventArgs e)
		{
			if (RowSelectedChanged != null)
			{
				RowSelectedChanged(this, e);
			}
		}

		private IEnumerable<RowModel> GetSortedRows()
		{
			// Only top-level grid rows are read, and OfType drops any row whose bound object is
			// not a RowModel.
			return _grid.Rows.Select(gridRow => gridRow.ListObject).OfType<RowModel>();
		}

		private void AssignSelectedForAllRows(bool selected)
		{
			// Every model row is set, including rows the grid is not showing. The event fires
			// before UpdateGrid, so handlers see the new model values before the grid repaints.
			_rows.ForEach(r =>
			              { r.Selected = selected; });
			OnRowSelectedChanged(EventArgs.Empty);
			UpdateGrid();
		}

		private void Grid_CellChange(object sender, CellEventArgs e)
		{
			if (e.Cell.Column.Key.Equals(SelectedColumnKey, StringComparison.Ordinal))
			{
				// Commits the checkbox edit to the bound RowModel at once, so a handler that reads
				// Selected during the event already sees the new value.
				e.Cell.Row.Update();
				OnRowSelectedChanged(EventArgs.Empty);
			}
		}

		private void Grid_OnInitializeLayout(object sender, InitializeLayoutEventArgs initializeLayoutEventArgs)
		{
			// Band 1 is the ChildRows band. Its HoursUnits column gets an hours calculator that
			// uses the scale of the sheet-entry units column.
			_grid.DisplayLayout.Bands[1].Columns["HoursUnits"].SetColumnCalculator(
				ImpliedDecimalType.Hours, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
		}

		private void SelectAllMenuItem_Click(object sender, EventArgs e)
		{
			AssignSelectedForAllRows(true);
		}

		private void DeselectAllMenuItem_Click(object sender, EventArgs e)
		{
			AssignSelectedForAllRows(false);
		}

		private void PrintGridMenuItem_Click(object sender, EventArgs e)
		{
			_grid.PrintPreviewSafely();
		}

		#region Translation

		private void PerformTranslationGrid()
		{
			// The glossary terms are looked up once before the loops. Columns whose keys are not
			// listed keep their current captions.
			CultureInfo culture = Formatter.CurrentUICulture;
			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			string engagementTerm =
				glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementLabel)
				             .Singular;
			string officeTerm =
				glossaryTerms.GetGlossaryTerm(CustomTerm.OfficeLabel).Singular;
			string partnerTerm =
				glossaryTerms.GetGlossaryTerm(CustomTerm.PartnerLabel)
				             .Singular;
			string activityTerm =
				glossaryTerms.GetGlossaryTerm(
					CustomTerm.ActivityLabel).Singular;
			foreach (UltraGridColumn column in _grid.DisplayLayout.Bands[0].Columns)
			{
				switch (column.Key)
				{
					case "Selected":
						column.Header.Caption = SetupStrings.ContactExportScreen_Selected;
						break;
					case "ID":
						column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "client_id");
						break;
					case "Sort":
						column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "description");
						break;
					case "PrincipalClientId":
						column.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_ParentClientColumnHeader,
							glossaryTerms.GetGlossaryTerm(CustomTerm.ClientLabel).Singular);
						break;
					case "Engagement":
						column.Header.Caption = engagementTerm;
						break;
					case "Office":
						column.Header.Caption = officeTerm;
						break;
					case "Partner":
						column.Header.Caption = partnerTerm;
						break;
					case "RecurringBillDescription":
						column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Recurring_Bill");
						break;
					case "RecurringBillLastGenerateDate":
						column.Header.Caption = BillingStrings.RecurringBilling_LastGeneratedColumnCaption;
						break;
					case "WIPAmount":
						column.Header.Caption = BillingStrings.DetailBilling_WIPAmountLabel;
						break;
					case "BillAmount":
						column.Header.Caption = BillingStrings.Billing_BillColumnCaption;
						break;
				}
			}
			// The child band has its own captions for ID and WIPAmount, separate from the parent
			// band's.
			foreach (UltraGridColumn column in _grid.DisplayLayout.Bands[1].Columns)
			{
				switch (column.Key)
				{
					case "ID":
						column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "client_id");
						break;
					case "Staff":
						column.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.StaffLabel).Singular;
						break;
					case "Activity":
						column.Header.Caption = activityTerm;
						break;
					case "Date":
						column.Header.Caption = TimeAndExpenseEntry.TimeAndExpenseEntryStrings.TimeEntryInfoPanel_DateColumnHeader;
						break;
					case "Rate":
						column.Header.Caption = TimeAndExpenseEntry.TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_TimeEntryRatesColumnHeader;
						break;
					case "HoursUnits":
						column.Header.Caption = BillingStrings.DetailBilling_HoursUnitsColumnCaption;
						break;
					case "UnitPrice":
						column.Header.Caption = TimeAndExpenseEntry.TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader;
						break;
					case "WIPAmount":
						column.Header.Caption = BillingStrings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
						break;
					case "BilledAmount":
						column.Header.Caption = BillingStrings.SmartBillForm_BilledLabelText;
						break;
					case "AdjustedAmount":
						column.Header.Caption = BillingStrings.SmartBillForm_AdjustedLabelText;
						break;
				}
			}
		}

		#endregion

		#region ITranslator

		public void PerformTranslation()
		{
			// The designer gives these menu items no text, so they are blank until this runs.
			_selectAllMenuItem.Text = Strings.SelectAll;
			_deselectAllMenuItem.Text = Strings.DeselectAll;
			_printGridMenuItem.Text = Strings.PrintGrid;
			PerformTranslationGrid();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("RowModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ChildRows");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrincipalClientKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrincipalClientId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Engagement");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Office");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Partner");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringBillDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WIPAmount");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillAmount");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringBillMethod");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringStaffKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringActivityKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringBillLastGenerateDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurringBillAmount");
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ChildRows", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Parent");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Staff");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Activity");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HoursUnits");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Rate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UnitPrice");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WIPAmount");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BilledAmount");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AdjustedAmount");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.ContextMenuStrip = this._contextMenuStrip;
            this._grid.DataSource = this._gridBindingSource;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn1.Header.VisiblePosition = 18;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn2.Header.VisiblePosition = 0;
            ultraGridColumn2.Width = 20;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn3.Header.VisiblePosition = 1;
            ultraGridColumn4.Header.VisiblePosition = 9;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn5.Header.VisiblePosition = 2;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn7.Header.VisiblePosition = 4;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn8.Header.VisiblePosition = 6;
            ultraGridColumn9.Header.VisiblePosition = 16;
            ultraGridColumn9.Hidden = true;
            ultraGridColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn10.Header.VisiblePosition = 7;
            ultraGridColumn11.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn11.Header.VisiblePosition = 10;
            ultraGridColumn12.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn12.Header.VisiblePosition = 11;
            ultraGridColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance1.TextHAlignAsString = "Right";
            ultraGridColumn13.CellAppearance = appearance1;
            ultraGridColumn13.Header.VisiblePosition = 13;
            ultraGridColumn14.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance2.TextHAlignAsString = "Right";
            ultraGridColumn14.CellAppearance = appearance2;
            ultraGridColumn14.Header.VisiblePosition = 15;
            ultraGridColumn15.Header.VisiblePosition = 8;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn16.Header.VisiblePosition = 3;
            ultraGridColumn16.Hidden = true;
            ultraGridColumn17.Header.VisiblePosition = 14;
            ultraGridColumn17.Hidden = true;
            ultraGridColumn18.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn18.Header.VisiblePosition = 12;
            ultraGridColumn19.Header.VisiblePosition = 17;
            ultraGridColumn19.Hidden = true;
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
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19});
            ultraGridBand1.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            ultraGridColumn20.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn20.Header.VisiblePosition = 10;
            ultraGridColumn20.Hidden = true;
            ultraGridColumn21.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn21.Header.VisiblePosition = 0;
            ultraGridColumn21.RowLayoutColumnInfo.OriginX = 0;
            ultraGridColumn21.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn21.RowLayoutColumnInfo.PreferredCellSize = new System.Drawing.Size(96, 0);
            ultraGridColumn21.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn21.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn21.Width = 10;
            ultraGridColumn22.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn22.Header.VisiblePosition = 1;
            ultraGridColumn22.RowLayoutColumnInfo.OriginX = 2;
            ultraGridColumn22.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn22.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn22.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn23.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn23.Header.VisiblePosition = 2;
            ultraGridColumn23.RowLayoutColumnInfo.OriginX = 4;
            ultraGridColumn23.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn23.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn23.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn24.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn24.Header.VisiblePosition = 3;
            ultraGridColumn24.RowLayoutColumnInfo.OriginX = 6;
            ultraGridColumn24.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn24.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn24.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn25.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance3.TextHAlignAsString = "Right";
            ultraGridColumn25.CellAppearance = appearance3;
            ultraGridColumn25.Header.VisiblePosition = 4;
            ultraGridColumn25.RowLayoutColumnInfo.OriginX = 10;
            ultraGridColumn25.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn25.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn25.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn26.Header.VisiblePosition = 6;
            ultraGridColumn26.RowLayoutColumnInfo.OriginX = 8;
            ultraGridColumn26.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn26.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn26.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn27.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance4.TextHAlignAsString = "Right";
            ultraGridColumn27.CellAppearance = appearance4;
            ultraGridColumn27.Header.VisiblePosition = 5;
            ultraGridColumn27.RowLayoutColumnInfo.OriginX = 12;
            ultraGridColumn27.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn27.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn27.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn28.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance5.TextHAlignAsString = "Right";
            ultraGridColumn28.CellAppearance = appearance5;
            ultraGridColumn28.Header.VisiblePosition = 7;
            ultraGridColumn28.RowLayoutColumnInfo.OriginX = 14;
            ultraGridColumn28.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn28.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn28.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn29.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance6.TextHAlignAsString = "Right";
            ultraGridColumn29.CellAppearance = appearance6;
            ultraGridColumn29.Header.VisiblePosition = 8;
            ultraGridColumn29.RowLayoutColumnInfo.OriginX = 16;
            ultraGridColumn29.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn29.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn29.RowLayoutColumnInfo.SpanY = 2;
            ultraGridColumn30.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance7.TextHAlignAsString = "Right";
            ultraGridColumn30.CellAppearance = appearance7;
            ultraGridColumn30.Header.VisiblePosition = 9;
            ultraGridColumn30.RowLayoutColumnInfo.OriginX = 18;
            ultraGridColumn30.RowLayoutColumnInfo.OriginY = 0;
            ultraGridColumn30.RowLayoutColumnInfo.SpanX = 2;
            ultraGridColumn30.RowLayoutColumnInfo.SpanY = 2;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25,
            ultraGridColumn26,
            ultraGridColumn27,
            ultraGridColumn28,
            ultraGridColumn29,
            ultraGridColumn30});
            ultraGridBand2.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            ultraGridBand2.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.GroupLayout;
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance8.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance8;
            appearance9.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance9;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnlyTemplateOnBottom = true;
            this._grid.Size = new System.Drawing.Size(856, 610);
            this._grid.TabIndex = 0;
            this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChange);
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Grid_OnInitializeLayout);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this._toolStripSeparator,
            this._printGridMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(43, 76);
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Name = "_selectAllMenuItem";
            this._selectAllMenuItem.Size = new System.Drawing.Size(42, 22);
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Name = "_deselectAllMenuItem";
            this._deselectAllMenuItem.Size = new System.Drawing.Size(42, 22);
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAllMenuItem_Click);
            // 
            // _toolStripSeparator
            // 
            this._toolStripSeparator.Name = "_toolStripSeparator";
            this._toolStripSeparator.Size = new System.Drawing.Size(39, 6);
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Name = "_printGridMenuItem";
            this._printGridMenuItem.Size = new System.Drawing.Size(42, 22);
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(RowModel);
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(856, 610);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
		#endregion
	}
}
