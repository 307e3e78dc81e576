using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.Staff
{
	/// <summary>
	/// Summary description for Benefits.
	/// </summary>
	[Portlet]
	public class BenefitsPortlet : PortletBase
	{
		#region private data members
		private bool _disposed;

		private DataPager _staffBenefitDataPager;
		private GridControllerCachedWithDataPagerAndModels _staffBenefitGridController;

		private readonly MenuItem _printGridMenuItem;
		private readonly MenuItem _showOptionsMenuItem;

		private IContainer components;
		private CommonAccessGrid _grid;
		private BindingSource _bindingSource;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BenefitsPortlet"/> class.
		/// </summary>
		public BenefitsPortlet()
		{
			InitializeComponent();

			_printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);

			// Hide focus rects
			_grid.DrawFilter = new NoFocusRect();

			// Apply grid effects
			GridEffects.ApplyStandardEffect(_grid);
			GridEffects.ApplyNoSelectionEffect(_grid);
			GridEffects.ApplyReadOnlyEffect(_grid);
			// The first delegate opens the row. The second makes the link depend on the view
			// privilege, the same privilege OnRowDoubleClicked checks.
			GridEffects.ApplyLinkGridEffect(_grid, cell => OnRowDoubleClicked(cell.Row), cell => ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_View));
		}

		/// <summary>
		/// Gets the name of the portlet.
		/// </summary>
		/// <value>The name of the portlet.</value>
		public static string PortletName {
			get {
				// The title follows the glossary term, so renaming that term renames the portlet.
				return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffBenefit).Plural;
			}
		}

		/// <summary>
		/// A derived class must implements this method so that data will be loaded.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();

			// The portlet's own items and a separator come first. The dashboard menu is merged in
			// after them.
			ContextMenu = new ContextMenu(new[] {
				_showOptionsMenuItem,
				_printGridMenuItem,
				new MenuItem("-")
			});
			ContextMenu.MergeMenu(DashboardContextMenu);

			// Initialize the data pager
			_staffBenefitGridController = new GridControllerCachedWithDataPagerAndModels(_grid, true);

			// Only the signed-in staff member's benefits are loaded. Rows are keyed by
			// StaffBenefitKey.
			_staffBenefitDataPager = new DataPager(new DataPager.ConstructorParameters {
				DataService = ServiceManager.CurrentDataService,
				DataExpression = StaffBenefitModel.GetDefaultExpression().Restrict(Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey),
				TableKeyColumnDescriptors = new[] { StaffBenefitEntity.StaffBenefitKey },
				ColumnsToRetrieve = new[] {
					Fields.StaffKey,
					Fields.StaffId,
					new FieldReference("staff__description"),
					Fields.StaffBenefitKey,
					Fields.BenefitKey,
					Fields.Active,
					Fields.Allowance,
					Fields.BeginningBalance,
					Fields.EarnedYtd,
					Fields.UsedYtd,
					Fields.BalanceYtd,
					Fields.Remaining,
					Fields.ActivityKey,
					Fields.BenefitTypeKey,
					Fields.RecurrenceRule,
					Fields.UseMaximumCarryover,
					Fields.MaximumCarryover,
					new FieldReference("benefit_type__description"),
					new FieldReference("activity__description")
				}
			});
			// Subscribe before calling Initialize so the event is not missed if the pager raises
			// it during the call.
			_staffBenefitDataPager.Initialized += _staffBenefitDataPager_Initialized;
			_staffBenefitDataPager.Initialize();
		}

		/// <summary>
		/// Refreshes the content of the portlet.
		/// </summary>
		public override void RefreshData()
		{
			// Until the pager has raised Initialized, a refresh does nothing at all, not even the
			// base refresh.
			if (!_staffBenefitDataPager.IsInitialized)
				return;

			base.RefreshData();
			_staffBenefitDataPager.Refresh();
		}

		private void _staffBenefitDataPager_Initialized(object sender, EventArgs e)
		{
			// The pager can finish initializing after the portlet has been disposed. Touching the
			// grid then would act on released controls.
			if (IsDisposed)
				return;

			// The first page is fetched before the controller binds to the pager, so the grid
			// starts with data.
			_staffBenefitDataPager.GetPagedData(0);

			_staffBenefitGridController.Initialize(_staffBenefitDataPager, "Staff_Benefit", typeof(StaffBenefitModel));
		}

		private void staffBenefitUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			// This can occur when the grid.Focus() is called, in a mouse single mouse click situation.
			if (_grid.Selected.Rows.Count != 1)
				return;

			OnRowSelected(_grid.Selected.Rows[0]);
		}

		/// <summary>
		/// Called once for each selector added and whenever there is a new selection.
		/// This causes headers to be refreshed or data to be loaded for the first time.
		/// </summary>
		/// <param name="selectedRow">The selected staffbenefit row.</param>
		protected virtual void OnRowSelected(UltraGridRow selectedRow)
		{
			// The pager is addressed one past the grid row index, so grid row 0 reads record 1.
			// Keep this offset in step with the one in OnRowDoubleClicked.
			DataRow dataRow = _staffBenefitDataPager.GetRecord(selectedRow.Index + 1) as DataRow;
			var staffBenefitModel = new StaffBenefitModel { DataSourceRow = dataRow };
			if (staffBenefitModel == null)
			{
				throw new ArgumentException("The row passed in must be a StaffBenefit row.");
			}
		}

		/// <summary>
		/// Called once for each selector's double click.
		/// </summary>
		/// <param name="selectedRow">The selected staff row.</param>
		protected virtual void OnRowDoubleClicked(UltraGridRow selectedRow)
		{
			// Without the view privilege a double-click is ignored with no message.
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_View))
			{
				// The same one-based mapping as in OnRowSelected. A null result means the record
				// is not a DataRow, and then the double-click does nothing.
				var dataRow = _staffBenefitDataPager.GetRecord(selectedRow.Index + 1) as DataRow;

				if (dataRow == null)
					return;

				var currentModel = new StaffBenefitModel { DataSourceRow = dataRow };
				OpenBenefitDetailForm(currentModel);
			}
		}

		private void staffBenefitUltraGrid_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			UltraGridRow row = GetRow(_grid, e.Location);
			if (row != null)
				OnRowDoubleClicked(row);
		}

		private static UltraGridRow GetRow(UltraGridBase grid, Point mouseLocation)
		{
			// The row is found from the element the mouse last entered, not by hit-testing the
			// click point. The point is only used below to reject adjustable elements.
			UIElement element = grid.DisplayLayout.UIElement.LastElementEntered;
			if (element == null)
				return null;

			var rowElement = element as RowUIElement ?? element.GetAncestor(typeof(RowUIElement)) as RowUIElement;
			if (rowElement == null)
				return null;

			var row = rowElement.GetContext(typeof(UltraGridRow)) as UltraGridRow;
			if (row == null)
				return null;

			// A double-click on an adjustable element, such as a column or row sizing edge,
			// returns no row. Without this check, resizing by double-click would open the benefit
			// dialog.
			Point elementPoint = grid.PointToClient(mouseLocation);
			if (element.AdjustableElementFromPoint(elementPoint) != null)
				return null;

			return row;
		}

		[NotNull]
		private IEnumerable<ColumnConfiguration> ColumnConfigurations {
			get {
				// Before the layout has a band there is nothing to configure. An empty sequence
				// keeps the NotNull contract for callers that enumerate it.
				var band = _grid.DisplayLayout.Bands.FirstOrDefault();
				if (band == null)
					return Enumerable.Empty<ColumnConfiguration>();

				return new List<ColumnConfiguration> {
					new ColumnConfiguration("ActivityDescription",
						column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffBenefit).Singular,
						column => column.AddColumnHashStringBlank(band.Summaries)),
					new ColumnConfiguration("BeginningBalance",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Beg_Bal,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntryEntity.Hours);
							column.AddColumnHashHours(StaffBenefitEntryEntity.Hours, band.Summaries);
						}),
					new ColumnConfiguration("EarnedYTD",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Earned_YTD,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntryEntity.Hours);
							column.AddColumnHashHours(StaffBenefitEntryEntity.Hours, band.Summaries);
						}),
					new ColumnConfiguration("UsedYTD",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Used_YTD,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntryEntity.Hours);
							column.AddColumnHashHours(StaffBenefitEntryEntity.Hours, band.Summaries);
						}),
					new ColumnConfiguration("BalanceYTD",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Balance,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntryEntity.Hours);
							column.AddColumnHashHours(StaffBenefitEntryEntity.Hours, band.Summaries);
						}),
					new ColumnConfiguration("RemainingAccrual",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Remaining_Accruals,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntity.Remaining);
							column.AddColumnHashHours(StaffBenefitEntity.Remaining, band.Summaries);
						}),
					new ColumnConfiguration("ToUse",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_To_Use,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
							column.SetColumnCalculatorHours(StaffBenefitEntity.Remaining);
							column.AddColumnHashHours(StaffBenefitEntity.Remaining, band.Summaries);
						}),
					new ColumnConfiguration("MaximumCarryoverText",
						column => column.Header.Caption = PortletStrings.BenefitsPortlet_Carryover_Max,
						column => {
							column.CellAppearance.TextHAlign = HAlign.Right;
						})
				};
			}
		}

		private void staffBenefitUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// This overrides the designer's FixedAddRowOnTop setting, so the grid never shows an
			// add row.
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
			e.Layout.Override.MaxSelectedRows = 0;
			e.Layout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;

			// Captions, alignment and summaries come from ColumnConfigurations. A column not
			// listed there keeps its designer defaults.
			GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurations);
		}

		/// <summary>
		/// Performs the translation on controls if run in a different locale other than English.
		/// </summary>
		/// <example>The following snippet is a typical and recommended implementaion of the method.
		/// <code>
		/// public override void PerformTranslation()
		/// {
		///		base.PerformTranslation();
		///
		///		Utilities.PerformTranslationOnMenuItems( _printGridMenuItem );
		/// }
		/// </code>
		/// </example>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			// FirstOrDefault passes null when no band exists yet. GridEffects.PerformTranslation
			// receives that null as it is.
			GridEffects.PerformTranslation(_grid.DisplayLayout.Bands.FirstOrDefault(), ColumnConfigurations);

			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
		}

		/// <summary>
		/// Performs an action when the portlet header is clicked.
		/// </summary>
		/// <example>The following snippet will prompt the user with a message dialog box when the header is clicked.
		/// <code>
		/// public override void HeaderClickAction()
		/// {
		///		MessageBox.Show( "The header was clicked.", TempStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information );
		/// }
		/// </code>
		/// </example>
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();

			// Without this privilege, a header click does only what the base class does.
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_Benefits))
			{
				ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(ManageStaffScreen), new ManageStaffLinkInfo {
					SelectedTab = ManageStaffScreenTab.Benefits
				});
			}
		}

		private void OpenBenefitDetailForm([NotNull] StaffBenefitModel model)
		{
			// The facade is loaded for the staff key on the clicked row, and the presenter edits
			// through it.
			var facade = new StaffSetupFacade();
			facade.Initialize();
			facade.Load(model.StaffKey, false);

			using (var form = new BenefitEntryForm()) {
				var presenter = new StaffBenefitEntryPresenter();

				presenter.StaffBenefitEntryForm = form;
				presenter.StaffBenefitKey = model.StaffBenefitKey; // The staff benefit key should not be blank.
				presenter.Description = model.ActivityDescription;
				presenter.IsAccruableBenefit = model.BenefitType == Enumerations.BenefitType.Accruable;
				presenter.BeginningBalance = model.BeginningBalance;

				// Without the adjust privilege the dialog opens read-only and cannot add entries,
				// so only viewing is possible.
				presenter.ReadOnly = !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust);

				presenter.StaffBenefitEntryData = facade;

				// This uses the same privilege as ReadOnly above, so adding entries and editing
				// are granted together.
				form.AllowAddNew = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust);
				DialogResult dialogResult = form.ShowDialog(this);

				// Cancelling the dialog saves nothing and leaves the grid as it was.
				if (dialogResult == DialogResult.OK)
				{
					// Balances are recalculated for this benefit before saving, so the stored
					// totals match the entries the user edited.
					facade.UpdateBenefitBalances(model.StaffBenefitKey);

					// A failed save is reported, but the grid is still refreshed below. The grid
					// then shows what is stored, not what the user edited.
					if (!facade.Save())
					{
						MessageBox.Show(PortletStrings.BenefitsPortlet_Save_Changes_Error, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}

					// Refresh the grid with any table updating
					RefreshData();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the portlet is available to be used in the current context.
		/// </summary>
		/// <example>Checking whether the current selected module is "Staff" and providing privilege is "CSP_View_StaffManagementModule".</example>
		///	<example><code> public static bool IsAvailable{ get { return ( ModuleState.Instance.CurrentModule == "Staff" &amp;&amp; ModuleState.Instance.Privileges[ Privileges.CSP_View_StaffManagementModule ] ); } }</code></example>
		/// <remarks>If the portlet does not place any constraints, simply use "return true" as depicted.</remarks>
		public static bool IsAvailable {
			get {
				// Availability depends only on the license, not on privileges. Privileges are
				// checked through ContextPrivileges.
				return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
			}
		}

		/// <summary>
		/// Returns what privilege to check for visibility in the function context. Context key/privilege pairs are delimited with an equal sign. Multiple context/privilege entries must be delimited with a semicolon.
		/// </summary>
		/// <example>To check the 'Staff' module for the privilege "CSP_View_Module_Staff" one would return "Staff = CSP_View_Module_Staff".</example>
		///	<example>To check the 'Staff' module for the privilege "CSP_View_Module_Staff" and the "Client" module for the privilege "CSP_View_Module_Client" one would return "Staff = CSP_View_Module_Staff; Client = CSP_View_Module_Client".</example>
		/// <remarks>The value returned should be retreived from the ContextPrivilegeKeys class in the Practice.Schema.Reports.Variables project.</remarks>
		public static Hashtable ContextPrivileges {
			get {
				Hashtable hash = new Hashtable();

				// A single entry: in the Staff context, visibility needs the benefits dashboard
				// view privilege.
				hash["Staff"] = Privileges.CSP_View_StaffDash_Benefits;

				return hash;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose call returns here, so the pager and grid controller are not
			// disposed twice.
			if (_disposed)
				return;

			if (disposing)
			{
				if (components != null) {
					components.Dispose();
				}

				// These are created in OnInitialized, so they stay null if the portlet is disposed
				// before it initializes.
				if (_staffBenefitDataPager != null)
					_staffBenefitDataPager.Dispose();

				if (_staffBenefitGridController != null)
					_staffBenefitGridController.Dispose();
			}

			base.Dispose(disposing);

			// This flag is set only after base.Dispose completes. An exception thrown there leaves
			// the portlet able to retry disposal.
			this._disposed = true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand9 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffBenefitModel", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn47 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn48 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn50 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn51 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffBenefitKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn52 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn53 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Active");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn54 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Allowance");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn55 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BeginningBalance");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn56 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EarnedYTD");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn61 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UsedYTD");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn62 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BalanceYTD");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn65 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn66 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn67 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitTypeKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn68 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitType");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn69 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurrenceRuleText");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn70 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UseMaximumCarryover");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn71 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MaximumCarryover");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RemainingAccrual");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitTypeDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ToUse");
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.DataSource = this._bindingSource;
			ultraGridColumn47.Header.VisiblePosition = 0;
			ultraGridColumn48.Header.VisiblePosition = 1;
			ultraGridColumn50.Header.VisiblePosition = 2;
			ultraGridColumn51.Header.VisiblePosition = 3;
			ultraGridColumn52.Header.VisiblePosition = 4;
			ultraGridColumn53.Header.VisiblePosition = 5;
			ultraGridColumn54.Header.VisiblePosition = 6;
			ultraGridColumn55.Header.VisiblePosition = 7;
			ultraGridColumn56.Header.VisiblePosition = 8;
			ultraGridColumn61.Header.VisiblePosition = 9;
			ultraGridColumn62.Header.VisiblePosition = 10;
			ultraGridColumn65.Header.VisiblePosition = 11;
			ultraGridColumn66.Header.VisiblePosition = 12;
			ultraGridColumn67.Header.VisiblePosition = 13;
			ultraGridColumn68.Header.VisiblePosition = 14;
			ultraGridColumn69.Header.VisiblePosition = 15;
			ultraGridColumn70.Header.VisiblePosition = 16;
			ultraGridColumn71.Header.VisiblePosition = 17;
			ultraGridColumn33.Header.VisiblePosition = 18;
			ultraGridColumn14.Header.VisiblePosition = 19;
			ultraGridColumn34.Header.VisiblePosition = 20;
			ultraGridBand9.Columns.AddRange(new object[] {
            ultraGridColumn47,
            ultraGridColumn48,
            ultraGridColumn50,
            ultraGridColumn51,
            ultraGridColumn52,
            ultraGridColumn53,
            ultraGridColumn54,
            ultraGridColumn55,
            ultraGridColumn56,
            ultraGridColumn61,
            ultraGridColumn62,
            ultraGridColumn65,
            ultraGridColumn66,
            ultraGridColumn67,
            ultraGridColumn68,
            ultraGridColumn69,
            ultraGridColumn70,
            ultraGridColumn71,
            ultraGridColumn33,
            ultraGridColumn14,
            ultraGridColumn34});
			this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand9);
			this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
			this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size(656, 442);
			this._grid.TabIndex = 2;
			this._grid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.staffBenefitUltraGrid_MouseDoubleClick);
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.staffBenefitUltraGrid_InitializeLayout);
			this._grid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.staffBenefitUltraGrid_AfterSelectChange);
			// 
			// _bindingSource
			// 
			this._bindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.Models.StaffBenefitModel);
			// 
			// BenefitsPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Name = "BenefitsPortlet";
			this.Size = new System.Drawing.Size(656, 442);
			this.Controls.SetChildIndex(this._grid, 0);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
