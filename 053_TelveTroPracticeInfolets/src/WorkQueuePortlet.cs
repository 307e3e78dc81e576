/*
 * Shows the signed-in staff member's work queue of schedule items in a read-only, multi-select
 * grid and lets them assign the selected items to themselves. Filter applies, the ready-only
 * option and RefreshData all start the async operation with a tuple of staff key, last filter
 * arguments and ready-only flag. On completion, the resulting DataTable is bound to the grid and
 * the assign controls are updated. Grid columns are configured on InitializeLayout from a list of
 * column configurations, plus an unbound icon column filled per row. The first load is posted with
 * BeginInvoke at the end of OnInitialized, after the filter control is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Reports.DrillDown;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{

	[Portlet]
	public class WorkQueuePortlet : PortletBase
	{

		/// <summary>
		/// Context-menu twin of _assignButton; UpdateAssignUI enables and disables both together
		/// and PerformTranslation relabels both.
		/// </summary>
		readonly MenuItem _assignMenuItem;
		/// <summary>
		/// Last arguments received from the filter control's apply event; null until the first
		/// apply fires, and RefreshData sends whatever it holds.
		/// </summary>
		ApplyFilterEventArgs _filterArgs;
		/// <summary>
		/// Runs WorkQueueAsyncOperation on (staff key, filter args, ready-only flag) and yields a
		/// DataTable; results arrive through _limiter_Completed, _limiter_Cancelled or
		/// _limiter_Failed.
		/// </summary>
		readonly LimitedAsyncOperation<Tuple<int, ApplyFilterEventArgs, bool>, DataTable> _limiter;
		/// <summary>
		/// Key of the unbound column that holds the type icon; the visible header caption comes
		/// from PortletStrings, not from this key.
		/// </summary>
		private const string _iconColumnName = "_iconColumnName";
		/// <summary>
		/// Set only in the disposing branch of Dispose, so components and _limiter are disposed at
		/// most once.
		/// </summary>
		bool _disposed;
		private readonly MenuItem _showOptionsMenuItem;
		private readonly MenuItem _printGridMenuItem;
		private IContainer components;
		private CommonAccessGrid _grid;
		private Button _assignButton;
		private FilterSingleLine _filterOptionsControl;
		private WorkQueuePortletOptionsControl _workQueueOptionsControl;
		private TableLayoutPanel tableLayoutPanel1;

		public WorkQueuePortlet()
		{
			InitializeComponent();

			// Runs the same AssignSelected as the button click.
			_assignMenuItem = new MenuItem(PortletStrings.WorkQueuePortlet_Assign_Selected_to_Me_Menu_Item, (x, y) => { AssignSelected(); });
			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
			// Needs _grid, so it must come after InitializeComponent has created the grid.
			_printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);

			UseCustomPortletTitle = true;
			// The value ends as false; OnOptionsVisibleChanged mirrors the flag onto both option
			// controls.
			OptionsVisible = true;
			OptionsVisible = false;

			GridEffects.ApplyStandardEffect(_grid);
			GridEffects.ApplyReadOnlyEffect(_grid);
			GridEffects.ApplyMultipleRowSelectEffect(_grid);
			GridEffects.ApplyGroupByEffect(_grid.DisplayLayout);
			GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);
			GridEffects.ApplyHashTotalEffect(_grid);
			_grid.InitializeLayout += _grid_InitializeLayout;
			_grid.DoubleClickRow += _grid_DoubleClickRow;
			_grid.InitializeRow += _grid_InitializeRow;

			// The portlet is passed both to the operation and as the owner; the three callbacks
			// are the only places the throbber is hidden again.
			_limiter = new LimitedAsyncOperation<Tuple<int, ApplyFilterEventArgs, bool>, DataTable>(new WorkQueueAsyncOperation(this), this, _limiter_Completed, _limiter_Cancelled, _limiter_Failed);
			// Toggling the ready-only check reloads the grid; the State setter detaches this
			// handler while restoring.
			_workQueueOptionsControl.ReadyOnlyCheckChanged += _gridOptionsControl_ReadyOnlyCheckChanged;
		}

		public static string PortletName => Resources.Strings.WorkQueuePortlet_PortletName;

		void _gridOptionsControl_ReadyOnlyCheckChanged(object sender, EventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Acts only on rows of the "WorkQueueData" band that are bound to a DataRowView. It picks
		/// the icon from ScheduleItemTypeKey cast to ScheduleItemType, and sets a translated
		/// tooltip only when the type description is a non-empty string.
		/// </summary>
		static void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			UltraGridRow row = e.Row;
			if (row?.Band != null && row.Band.Key == "WorkQueueData" && row.ListObject is DataRowView dataRowView)
			{
				UltraGridCell iconCell = row.Cells[_iconColumnName];
				ScheduleItemType scheduleItemType = (ScheduleItemType)dataRowView["ScheduleItemTypeKey"];
				iconCell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(scheduleItemType);
				if (dataRowView["ScheduleItemType"] is string scheduleItemDescription && !string.IsNullOrEmpty(scheduleItemDescription))
				{
					iconCell.ToolTipText = GlossaryTerms.Instance.Translate(scheduleItemDescription);
				}
			}
		}

		/// <summary>
		/// Loads the "Schedule_Item" filter list with persisted settings. It then builds the
		/// context menu and posts the first filter apply.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();
			var loadFilterArgs = new LoadFilterArgs
			{
				FilterListName = "Schedule_Item",
				ApplyFilterEventHandler = (sender, applyFilterArgs) =>
				{
					// Stored before RefreshData, so the request tuple carries the newly applied
					// filter.
					_filterArgs = applyFilterArgs;
					RefreshData();
				},
				FilterSettings = CreateFilterSettings("WorkQueuePortletFilter")
			};

			_filterOptionsControl.LoadFilter(loadFilterArgs);
			// "-" adds a separator, so the merged dashboard items appear below the portlet's own
			// entries.
			ContextMenu = new ContextMenu(new[] { _assignMenuItem, _showOptionsMenuItem, _printGridMenuItem, new MenuItem("-") });
			ContextMenu.MergeMenu(DashboardContextMenu);

			// Posted rather than called directly, so the first apply runs after initialization
			// returns. It reaches the ApplyFilterEventHandler above, which stores the args and
			// loads data.
			BeginInvoke(new Action<bool>(_filterOptionsControl.FireRaiseApplyFilterEvent), false);
		}

		/// <summary>
		/// Persisted state is whatever the options control serialises.
		/// </summary>
		public override string State
		{
			get { return _workQueueOptionsControl.State; }
			set
			{
				// Detached so restoring state does not start a reload. The finally block
				// reattaches it even if the setter throws; StateInitialized is set only when no
				// exception escapes.
				_workQueueOptionsControl.ReadyOnlyCheckChanged -= _gridOptionsControl_ReadyOnlyCheckChanged;
				try
				{
					_workQueueOptionsControl.State = value;
				}
				finally
				{
					_workQueueOptionsControl.ReadyOnlyCheckChanged += _gridOptionsControl_ReadyOnlyCheckChanged;
				}

				StateInitialized = true;
			}
		}

		/// <summary>
		/// Hides the throbber and logs; the grid keeps the rows from the previous successful load.
		/// </summary>
		void _limiter_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			ThrobberVisible = false;
			Logger.Warning(e.Exception);
		}

		/// <summary>
		/// Binding Output triggers InitializeLayout and InitializeRow; UpdateAssignUI then reflects
		/// the new row count.
		/// </summary>
		void _limiter_Completed(object sender, EventArgs e)
		{
			ThrobberVisible = false;
			_grid.DataSource = _limiter.Output;
			UpdateAssignUI();
		}

		/// <summary>
		/// With at least one row, the first row is selected so assign has a target and both assign
		/// controls are enabled. With zero rows both are disabled.
		/// </summary>
		void UpdateAssignUI()
		{
			if (_assignMenuItem == null)
				return;

			if (_grid.Rows.Count > 0)
			{
				_grid.Rows[0].Selected = true;
				_assignButton.Enabled = true;
				_assignMenuItem.Enabled = true;
			}
			else
			{
				_assignButton.Enabled = false;
				_assignMenuItem.Enabled = false;
			}
		}



		/// <summary>
		/// A cancelled load only hides the throbber; the grid is left as it was.
		/// </summary>
		void _limiter_Cancelled(object sender, EventArgs e)
		{
			ThrobberVisible = false;
		}

		/// <summary>
		/// Ignores non-data rows such as group-by rows. Opens the item from its type and key cells,
		/// and refreshes the dashboard's schedule-item portlets only when the open call returns
		/// non-null.
		/// </summary>
		void _grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			if (e.Row == null || !e.Row.IsDataRow)
				return;
			OpenScheduleItemArgs openArgs = new OpenScheduleItemArgs
			{
				ScheduleItemType = (ScheduleItemType)e.Row.Cells["ScheduleItemTypeKey"].Value,
				ScheduleItemKey = (int)e.Row.Cells["ScheduleItemKey"].Value
			};

			if (SchedulingItemForm.OpenScheduleItem(this, openArgs) != null)
			{
				Utilities.RefreshScheduleItemPortlets(Dashboard);
			}
		}

		/// <summary>
		/// Pane text is updated first so the title reflects the current filter. The staff key is
		/// read from the current authorization at call time, not cached.
		/// </summary>
		public override void RefreshData()
		{
			base.RefreshData();
			UpdatePaneText();
			ThrobberVisible = true;
			_limiter.Start(Tuple.Create(ServiceManager.CurrentAuthorization.StaffKey, _filterArgs, _workQueueOptionsControl.ReadyOnlyChecked));
		}

		public override bool OptionsAvailable => true;

		protected override void OnOptionsVisibleChanged()
		{
			base.OnOptionsVisibleChanged();
			_workQueueOptionsControl.Visible = OptionsVisible;
			_filterOptionsControl.Visible = OptionsVisible;
		}

		/// <summary>
		/// Rebuilt on every get, and used by both InitializeLayout and PerformTranslation. It is
		/// empty when the grid has no bands yet. Hash totals are registered in the first band's
		/// Summaries collection.
		/// </summary>
		[NotNull]
		IEnumerable<ColumnConfiguration> ColumnConfigurations
		{
			get
			{
				UltraGridBand[] bands = _grid.DisplayLayout.Bands.Cast<UltraGridBand>().ToArray();
				UltraGridBand band = bands.FirstOrDefault();
				if (band == null)
				{
					return Enumerable.Empty<ColumnConfiguration>();
				}

				SummarySettingsCollection settings = band.Summaries;
				var result = new List<ColumnConfiguration>
				{
					new ColumnConfiguration(_iconColumnName, column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Type; }, column =>
					{
						column.Width = 35;
						GridEffects.AddColumnHashStringBlank(column, settings);
						column.CellActivation = Activation.ActivateOnly;
						column.CellAppearance.ImageHAlign = HAlign.Center;
						column.CellAppearance.ImageVAlign = VAlign.Middle;
						column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
						// The icon column holds no value, so sorting compares the
						// ScheduleItemTypeKey column instead.
						column.SortComparer = new ScheduleItemSortComparer("ScheduleItemTypeKey");
					}),

					new ColumnConfiguration("Description", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Description; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 105;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration(WorkQueueDataConstants.GalsaVelscription, column =>
					{
						column.Header.Caption = StringFormatter.Format(PortletStrings.WorkQueuePortlet_GalsaVelscription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
					}, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 105;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration("Priority", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Priority; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 50;
						// Sorting uses the numeric PrioritySort column rather than the displayed
						// priority text.
						column.SortComparer = new DifferentColumnSortComparer<int>("PrioritySort");
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration("Hours", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Hours; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.Width = 50;
						// Hours columns use the BudgetedHours and RemainingHours entity fields for
						// the calculator and totals.
						GridEffects.SetColumnCalculatorHours(column, ScheduleItemEntity.BudgetedHours);
						GridEffects.AddColumnHashHours(column, ScheduleItemEntity.BudgetedHours, settings);
					}),

					new ColumnConfiguration("Remaining Hours", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Remaining_Hours; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.Width = 50;
						GridEffects.SetColumnCalculatorHours(column, ScheduleItemEntity.RemainingHours);
						GridEffects.AddColumnHashHours(column, ScheduleItemEntity.RemainingHours, settings);
					}),

					new ColumnConfiguration("StartDateLocal", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Target_Start; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration("CompleteDateLocal", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Target_Complete; }, column =>
					{
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration("ScheduleItemType", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Type_Description; }, column =>
					{
						// This and the columns below start hidden; the column chooser effect
						// applied in the constructor lets the user show them.
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 105;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration(WorkQueueDataConstants.ClientId, column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 105;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration(WorkQueueDataConstants.StaffQualificationsFilterDescription, column =>
					{
						column.Header.Caption = StringFormatter.Format(PortletStrings.WorkQueuePortlet_Staff_Qualifications, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffQualifications).Singular);
					}, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration(WorkQueueDataConstants.ScheduleItemNote, column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Notes; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration("EngagementDescription", column => { column.Header.Caption = StringFormatter.Format(PortletStrings.WorkQueuePortlet_Engagement_Description, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular); }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration("EngagementId", column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration("ActivityDescription", column => { column.Header.Caption = StringFormatter.Format(PortletStrings.WorkQueuePortlet_Activity_Description, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular); }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration("ActivityId", column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration("TrackingDescription", column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Tracking_Description; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 70;
						GridEffects.AddColumnHashString(column, settings);
					}),

					new ColumnConfiguration(ClientEntity.Complexity, column => { column.Header.Caption = PortletStrings.WorkQueuePortlet_Complexity; }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.Width = 70;
						GridEffects.AddColumnHashNumeric(column, ClientEntity.Complexity, settings);
					}),

					new ColumnConfiguration("ProjectOrTaskDescription", column => { column.Header.Caption = GlossaryTerms.Instance.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_ProjectOrTask_ProjectDescription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)); }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 140;
						GridEffects.AddColumnHashStringBlank(column, settings);
					}),

					new ColumnConfiguration("ProjectOrTaskProjectNumber", column => { column.Header.Caption = GlossaryTerms.Instance.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_ProjectOrTask_ProjectNumber, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)); }, column =>
					{
						column.Hidden = true;
						column.CellAppearance.TextHAlign = HAlign.Left;
						column.Width = 35;
						GridEffects.AddColumnHashStringBlank(column, settings);
					})
				};

				return result;
			}
		}

		/// <summary>
		/// Detaches and abandons saved grid settings while columns are rebuilt, then attaches fresh
		/// settings afterwards. Saved settings are therefore applied to the configured columns,
		/// including the icon column.
		/// </summary>
		void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			AbandonScreenSetting("WorkQueuePortletGrid");
			_grid.GridSettings = null;

			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;

			UltraGridBand band = e.Layout.Bands[0];
			// InitializeLayout can run again on a later rebind, so the icon column is added only
			// when it is missing.
			if (!band.Columns.Exists(_iconColumnName))
			{
				band.Columns.Add(_iconColumnName);
			}

			GridEffects.InitializeLayout(band, ColumnConfigurations);

			_grid.GridSettings = CreateGridSettings("WorkQueuePortletGrid");

			// The options control receives the two date columns and the grid after layout, so it
			// works on the rebuilt columns.
			_workQueueOptionsControl.DateColumns = new[] { band.Columns["StartDateLocal"], band.Columns["CompleteDateLocal"] };
			_workQueueOptionsControl.Grid = _grid;
		}

		/// <summary>
		/// Re-applies glossary-dependent captions, options and filter text, button and menu labels,
		/// and finally the pane title.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			// FirstOrDefault yields null before any data has been bound.
			GridEffects.PerformTranslation(GridEffects.AsEnumerable(_grid.DisplayLayout.Bands).FirstOrDefault(), ColumnConfigurations);
			_workQueueOptionsControl.PerformTranslation();
			_filterOptionsControl.PerformTranslation();
			_assignMenuItem.Text = PortletStrings.WorkQueuePortlet_Assign_Selected_to_Me_Menu_Item;
			_assignButton.Text = PortletStrings.WorkQueuePortlet_Assign_Selected_to_Me_Menu_Item;
			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
			UpdatePaneText();
		}

		/// <summary>
		/// Combines the portlet name, the filter description and the last filter args into the pane
		/// title.
		/// </summary>
		void UpdatePaneText()
		{
			Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs);
		}

		/// <summary>
		/// Opens Manage Staff on its Assignments tab, but only for users holding the manage-staff
		/// schedule-item privilege.
		/// </summary>
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();

			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_SchedItem))
			{
				ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(ManageStaffScreen), new ManageStaffLinkInfo
				{
					SelectedTab = ManageStaffScreenTab.Assignments
				});
			}
		}

		/// <summary>
		/// Offered only when the license enables staff management.
		/// </summary>
		public static bool IsAvailable => ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;

		/// <summary>
		/// A new table on each get, mapping the "Staff" context to the work-queue view privilege.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				Hashtable list = new Hashtable();
				list["Staff"] = Privileges.CSP_View_StaffDash_WorkQueue;
				return list;
			}
		}

		void _assignButton_Click(object sender, EventArgs e)
		{
			AssignSelected();
		}

		/// <summary>
		/// Collects ScheduleItemKey from every selected data row and skips group-by rows, so the
		/// list may be empty. A false result from Assign shows a warning. The dashboard's
		/// schedule-item portlets are refreshed either way.
		/// </summary>
		void AssignSelected()
		{
			var selected = _grid.Selected;
			if (selected == null)
				return;
	
			var selectedRows = selected.Rows;
			if (selectedRows == null)
				return;

			List<int> scheduleItemKeys = new List<int>(selectedRows.Count);
			foreach (UltraGridRow row in selectedRows)
			{
				if (row.IsDataRow)
					scheduleItemKeys.Add((int)((DataRowView)row.ListObject)["ScheduleItemKey"]);
			}

			if (!WorkQueueData.Assign(ServiceManager.CurrentDataService, ServiceManager.CurrentAuthorization.StaffKey, scheduleItemKeys))
			{
				MessageBox.Show(this, StringFormatter.Format(PortletStrings.WorkQueuePortlet_Assign_Error, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			Utilities.RefreshScheduleItemPortlets(Dashboard);
		}

		/// <summary>
		/// Disposes owned components and the async operation once, then always defers to the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
				return;
			if (disposing)
			{
				components?.Dispose();
				_limiter.Dispose();
				_disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a one-column table of four rows: options, filter, the grid in the only 100%
		/// row, and the assign button.
		/// </summary>
		private void InitializeComponent()
		{
			_grid = new CommonAccessGrid();
			_assignButton = new Button();
			_filterOptionsControl = new FilterSingleLine();
			tableLayoutPanel1 = new TableLayoutPanel();
			_workQueueOptionsControl = new WorkQueuePortletOptionsControl();
			((ISupportInitialize)_grid).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _grid
			// 
			_grid.Dock = DockStyle.Fill;
			_grid.Location = new Point(0, 131);
			_grid.Margin = new System.Windows.Forms.Padding(0);
			_grid.Name = "_grid";
			_grid.Size = new Size(684, 249);
			_grid.TabIndex = 1;
			// 
			// _assignButton
			// 
			_assignButton.AutoSize = true;
			_assignButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_assignButton.Location = new Point(0, 383);
			_assignButton.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			_assignButton.MinimumSize = new Size(128, 23);
			_assignButton.Name = "_assignButton";
			_assignButton.Size = new Size(128, 23);
			_assignButton.TabIndex = 0;
			_assignButton.UseVisualStyleBackColor = true;
			_assignButton.Click += _assignButton_Click;
			// 
			// _filterOptionsControl
			// 
			_filterOptionsControl.Dock = DockStyle.Fill;
			_filterOptionsControl.Location = new Point(0, 76);
			_filterOptionsControl.Margin = new System.Windows.Forms.Padding(0);
			_filterOptionsControl.Name = "_filterOptionsControl";
			_filterOptionsControl.Size = new Size(684, 55);
			_filterOptionsControl.TabIndex = 5;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(_assignButton, 0, 3);
			tableLayoutPanel1.Controls.Add(_filterOptionsControl, 0, 1);
			tableLayoutPanel1.Controls.Add(_grid, 0, 2);
			tableLayoutPanel1.Controls.Add(_workQueueOptionsControl, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 4;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.Size = new Size(684, 409);
			tableLayoutPanel1.TabIndex = 7;
			// 
			// _workQueueOptionsControl
			// 
			_workQueueOptionsControl.AutoSize = true;
			_workQueueOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_workQueueOptionsControl.Dock = DockStyle.Fill;
			_workQueueOptionsControl.Location = new Point(0, 0);
			_workQueueOptionsControl.Margin = new System.Windows.Forms.Padding(0);
			_workQueueOptionsControl.Name = "_workQueueOptionsControl";
			_workQueueOptionsControl.Size = new Size(684, 76);
			_workQueueOptionsControl.TabIndex = 4;
			// 
			// WorkQueuePortlet
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			Name = "WorkQueuePortlet";
			Size = new Size(684, 409);
			Controls.SetChildIndex(tableLayoutPanel1, 0);
			((ISupportInitialize)_grid).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
