/*
 * Dashboard portlet that compares staff targets with actual billable hours and amounts for a
 * chosen date range. A change of range calls RefreshData, which shows the throbber and starts
 * StaffTargetsAsyncOperation through a LimitedAsyncOperation. The completed, cancelled and failed
 * callbacks all hide the throbber, but only completion binds the result list to the grid. Setting
 * State only stores the string; OnInitialized later applies it to the date range control. Columns
 * get their captions, alignment and hash totals from ColumnConfigurations, both when the grid lays
 * out and when the UI is translated.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Log;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings;
using System.Linq;

namespace TelveTro.Practice.Infolets
{
	[Portlet]
	public class StaffTargetsPortlet : PortletBase
	{
		/// <summary>
		/// Owns the running query; its callbacks are marshalled through this control, and Output
		/// holds the list from the last completed run.
		/// </summary>
		private readonly LimitedAsyncOperation<Tuple<DateTime, DateTime>, System.Collections.Generic.IList<StaffTargetModel>> _limiter;
		/// <summary>
		/// Raw state text held until OnInitialized deserializes it; it may be null if State was
		/// never set.
		/// </summary>
		private string _state;
		private bool _disposed;
		private readonly MenuItem _showOptionsMenuItem;
		private readonly MenuItem _printGridMenuItem;
		private System.ComponentModel.IContainer components;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
        private DateRangeOptionsControl _dateRangeOptionsControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		public StaffTargetsPortlet()
		{
			// Set before InitializeComponent, ahead of any grid settings created later under this
			// key base.
			SettingsKeyBase = "StaffTargetsPortlet";
			InitializeComponent();

			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
			_printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);

			UseCustomPortletTitle = true;

            // Every date range change reloads the grid, so a new range is never shown against
            // stale rows for long.
            _dateRangeOptionsControl.DateRangeControl.ValueChanged += (sender, args) => RefreshData();

            GridEffects.ApplyStandardEffect(_grid);
            GridEffects.ApplyNoSelectionEffect(_grid);
            GridEffects.ApplyReadOnlyEffect(_grid);
            GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);
            GridEffects.ApplyHashTotalEffect(_grid);

            // Ends with the options hidden after passing through the shown state, so the date
            // range control's visibility comes from OnOptionsVisibleChanged.
            OptionsVisible = true;
            OptionsVisible = false;

            // Created last, once the grid and menu items exist, because its callbacks touch them.
            _limiter = new LimitedAsyncOperation<Tuple<DateTime, DateTime>, System.Collections.Generic.IList<StaffTargetModel>>(new StaffTargetsAsyncOperation(this), this, _limiter_Completed, _limiter_Cancelled, _limiter_Failed);
        }

		public static string PortletName
		{
			// Fills the resource format with the plural glossary term for targets, so the title
			// follows the firm's terminology.
			get { return StringFormatter.Format(Strings.StaffTargetsPortlet_PortletName, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.General_Label_Target).Plural }); }
		}

		private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
		{
			ThrobberVisible = false;
			// The grid keeps whatever data it showed before; the failure is only logged.
			Logger.Warning(e.Exception);
		}

		private void _limiter_Completed(object sender, EventArgs e)
		{
			ThrobberVisible = false;
			_grid.DataSource = _limiter.Output;
		}

		private void _limiter_Cancelled(object sender, EventArgs e)
		{
			ThrobberVisible = false;
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();

			ContextMenu = new ContextMenu(new[] { _showOptionsMenuItem, _printGridMenuItem, new MenuItem("-") });
			ContextMenu.MergeMenu(DashboardContextMenu);

			// Runs after the context menu is built; the state set earlier through State is applied
			// here, not when it is assigned.
			DeserializeState(_state);
		}

		public override void RefreshData()
		{
			base.RefreshData();

			ThrobberVisible = true;
			UpdatePaneText();

			// The tuple is begin date then end date, matching what StaffTargetsAsyncOperation
			// reads as Item1 and Item2.
			_limiter.Start(new Tuple<DateTime, DateTime>(_dateRangeOptionsControl.DateRangeControl.BeginDate, _dateRangeOptionsControl.DateRangeControl.EndDate));
		}

		public override bool OptionsAvailable
		{
			get { return true; }
		}

		protected override void OnOptionsVisibleChanged()
		{
			base.OnOptionsVisibleChanged();

			_dateRangeOptionsControl.Visible = OptionsVisible;
		}

		public override string State
		{
			get
			{
				// Only the date range is persisted, wrapped in the StaffTargetsPortletOptions
				// element that DeserializeState looks for.
				return "<StaffTargetsPortletOptions>" +
					_dateRangeOptionsControl.DateRangeControl.Value.SerializeToXml() +
					"</StaffTargetsPortletOptions>";
			}
			set
			{
				// Marks the state as initialized without parsing it; parsing waits for
				// OnInitialized.
				_state = value;
				StateInitialized = true;
			}
		}

		private void DeserializeState([CanBeNull] string state)
		{
			var xmlDocument = new XmlDocument();
			// Fallback is the firm's current period, with weeks ending on Friday.
			var defaultDateRange = new DateRangeControlData(FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate, NamedDateRange.CurrentPeriod, DayOfWeek.Friday);
			try
			{
				// A null state becomes an empty string, which LoadXml rejects with an
				// XmlException, so the catch below applies the default.
				xmlDocument.LoadXml(state ?? String.Empty);
				// If RestoreFrom returns null, the default range is used instead.
				_dateRangeOptionsControl.DateRangeControl.Value = DateRangeControlData.RestoreFrom(xmlDocument.GetElementsByTagName("StaffTargetsPortletOptions")[0].InnerXml) ?? defaultDateRange;
			}
			catch (XmlException)
			{
				_dateRangeOptionsControl.DateRangeControl.Value = defaultDateRange;
			}
		}

		public override void HeaderClickAction()
		{
			base.HeaderClickAction();

			// Users without the staff targets action privilege get only the base header behaviour.
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_Targets))
			{
				var rootScreen = ScreenContainerPanel.GetMyScreenContainer(this);
				var screenType = typeof(ManageStaffScreen);

				// Opens the Manage Staff screen on its Targets tab with the same named range, week
				// end and dates shown here.
				rootScreen.DoLink(screenType, new ManageStaffLinkInfo { SelectedTab = ManageStaffScreenTab.Targets, TargetsLinkInfo = new ManageStaffTargetsLinkInfo { NamedDateRange = _dateRangeOptionsControl.DateRangeControl.NamedDateRange, WeekEndsOn = _dateRangeOptionsControl.DateRangeControl.WeekEndsOn, BeginDate = _dateRangeOptionsControl.DateRangeControl.BeginDate, EndDate = _dateRangeOptionsControl.DateRangeControl.EndDate } });
			}
		}

		public static bool IsAvailable
		{
			get { return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled; }
		}

		public static Hashtable ContextPrivileges
		{
			get
			{
				// A new table is built on each read; it maps the "Firm" context to the view
				// privilege for this dashboard.
				var contextPrivileges = new Hashtable
					{
						{ "Firm", Privileges.CSP_View_FirmDash_StaffTarg }
					};
				return contextPrivileges;
			}
		}

		[NotNull]
		private System.Collections.Generic.IEnumerable<ColumnConfiguration> ColumnConfigurations
		{
			get
			{
				// The first band's Summaries collection is shared by every column configuration
				// below, which adds its hash totals to it.
				var uiLayoutParentBand = _grid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault();
				var hashTotals = uiLayoutParentBand.Summaries;
				// Each entry names a bound column, gives a caption setter that PerformTranslation
				// can re-run, and gives a setup action for alignment, calculator and totals.
				return new System.Collections.Generic.List<ColumnConfiguration>
				{
					new ColumnConfiguration(
						"StaffDescription", column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.General_Label_Target).Singular,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Left;
							GridEffects.AddColumnHashString(column, hashTotals, null);
						}
						),
					new ColumnConfiguration("TargetBillableHours",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Target_Billable_Hrs,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							GridEffects.SetColumnCalculatorHours(column, StaffTargetEntity.TargetBillableHours);
							GridEffects.AddColumnHashHours(column, StaffTargetEntity.TargetBillableHours, hashTotals, null);
						}
						),
					new ColumnConfiguration("ActualBillableUnits",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Actual_Billable_Hours,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							GridEffects.SetColumnCalculatorHours(column, StaffTargetEntity.ActualBillableHours);
							GridEffects.AddColumnHashHours(column, StaffTargetEntity.ActualBillableHours, hashTotals, null);
						}
						),
					new ColumnConfiguration("VarianceHours",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Hours_Variance,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							// Variance hours take their calculator and total format from
							// SheetEntryEntity.UnitsColumnDescriptor, unlike the two hour columns
							// above.
							GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
							GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, hashTotals, null);
						}
					),
					new ColumnConfiguration("TargetBillableAmount",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Target_Billable_Amount,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							GridEffects.SetColumnCalculatorCurrency(column);
							GridEffects.AddColumnHashCurrency(column, hashTotals, null);
						}
					),
					new ColumnConfiguration("ActualBillableAmount",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Actual_Billable_Amount,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							GridEffects.SetColumnCalculatorCurrency(column);
							GridEffects.AddColumnHashCurrency(column, hashTotals, null);
						}
					),
					new ColumnConfiguration("VarianceAmount",
						column => column.Header.Caption = PortletStrings.StaffTargetsPortlet_Amount_Variance,
						column =>
						{
							column.CellAppearance.TextHAlign = HAlign.Right;
							GridEffects.SetColumnCalculatorCurrency(column);
							GridEffects.AddColumnHashCurrency(column, hashTotals, null);
						}
					),

				};
			}
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The saved screen setting and the current GridSettings are dropped before the columns
			// are configured.
			AbandonScreenSetting("StaffTargetsGrid");
			_grid.GridSettings = null;
			GridEffects.InitializeLayout(_grid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurations);
			// Settings are recreated only after the columns are set up.
			_grid.GridSettings = CreateGridSettings("StaffTargetsGrid");
		}

		protected override void Dispose(bool disposing)
		{
			// Repeat calls return at once.
			if (_disposed)
				return;

			if (disposing)
			{
				if (components != null)
					components.Dispose();
				_limiter.Dispose();

				// Base disposal and the disposed flag run only on the disposing path.
				base.Dispose(true);
				_disposed = true;
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			_dateRangeOptionsControl.PerformTranslation();
			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);

			UpdatePaneText();

			// Rebuilding the configurations re-reads glossary and resource captions, so the
			// headers change language along with the menus and pane text.
			GridEffects.PerformTranslation(_grid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurations);
		}

		private void UpdatePaneText()
		{
            // The pane title combines the portlet name with the current date range value.
            Utilities.UpdatePaneText(Pane, PortletName, null, null, _dateRangeOptionsControl.DateRangeControl.Value);
		}

		/// <summary>
		/// The options control sits in an auto-sized top row, and the grid fills the remaining row
		/// below it.
		/// </summary>
		private void InitializeComponent()
		{
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._dateRangeOptionsControl = new TelveTro.Practice.Infolets.DateRangeOptionsControl();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(1, 37);
            this._grid.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(504, 276);
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._dateRangeOptionsControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._grid, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(508, 316);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // _dateRangeOptionsControl
            // 
            this._dateRangeOptionsControl.AutoSize = true;
            this._dateRangeOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateRangeOptionsControl.Location = new System.Drawing.Point(0, 3);
            this._dateRangeOptionsControl.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._dateRangeOptionsControl.Name = "_dateRangeOptionsControl";
            this._dateRangeOptionsControl.Size = new System.Drawing.Size(505, 28);
            this._dateRangeOptionsControl.TabIndex = 2;
            // 
            // StaffTargetsPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "StaffTargetsPortlet";
            this.Size = new System.Drawing.Size(508, 316);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
