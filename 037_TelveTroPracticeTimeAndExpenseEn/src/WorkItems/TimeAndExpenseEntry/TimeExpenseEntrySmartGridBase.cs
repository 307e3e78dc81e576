/*
 * Hosts time and expense sheet entries in an Infragistics grid bound to a "Sheet_Entry" band, and
 * sends every edit, save, delete, spell-check and print action to a TimeAndExpenseBasePresenter.
 * OnInitializeLayout creates the hidden search-box and calculator editors once, then
 * InitializeColumns applies the fixed column configurations and the per-type custom field setup.
 * Activating a row pushes its DataRowView into the presenter and filters the engagement, project
 * and task lists by the row's keys. Leaving a changed row asks Presenter.UpdateRow to validate and
 * save it. _currentRow, _cellTextBeforeEnterEditMode and _rightClick carry state between these
 * grid events, and Presenter must be set before the layout is initialized because column setup
 * reads its custom field columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Keys = System.Windows.Forms.Keys;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using ControlStrings = TelveTro.Common.Controls.ControlStrings;
	using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
	using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;

	/// <summary>
	/// Subclasses can supply a staff list, a unit price calculator and billing rate editors by
	/// overriding the virtual properties, which return null here. When a property stays null, the
	/// matching column keeps its default editor.
	/// </summary>
	public class TimeExpenseEntrySmartGridBase : CommonAccessGrid, ITranslator
	{
		/// <summary>
		/// Keys of the unbound button columns that OnInitializeLayout adds to the band when the
		/// bound data lacks them. SetGridSettings turns off their sort indicators.
		/// </summary>
		public const string CustomFieldColumnKey = "custom_fields";
		public const string EducationCourseColumnKey = "education_course";
		public const string ProjectSolutionColumnKey = "project_solution";
		public const string TaskSolutionColumnKey = "task_solution";

		/// <summary>
		/// Band schema built in the constructor: a staff billing rate key, an effective date, a
		/// rate type description, a billable rate and an hourly cost.
		/// </summary>
		private readonly UltraDataSource _ultraDataSource;

		/// <summary>
		/// Hidden editor controls, created only once in OnInitializeLayout and null until then.
		/// Every method that uses them must run after the layout has been initialized.
		/// </summary>
		private ClientSearchTextBox _clientList;
		private ActivitySearchTextBox _activityList;
		private EngagementSearchTextBox _engagementList;
		private ProjectBandedSearchTextBox _projectList;
		private TaskSearchTextBox _taskList;
		private OverridableDropDownCalculator _amountCalculator;
		private DropDownCalculator _unitCalculator;

		/// <summary>
		/// The constructor adds all six items, but ContextMenu_Popup clears the menu and re-adds
		/// only the items that fit each right-click.
		/// </summary>
		private readonly MenuItem _separatorMenuItem;
		private readonly MenuItem _printGridMenuItem;
		private readonly MenuItem _spellCheckMenuItem;
		private readonly MenuItem _separateSpellDeleteMenuItem;
		private readonly MenuItem _editSelectedTimeExpenseEntriesMenuItem;
		private readonly MenuItem _deleteEntryMenuItem;
		private readonly ContextMenu _contextMenu;

		/// <summary>
		/// Filter values kept here so that they can be set before the activity and task lists
		/// exist. OnInitializeLayout applies them again once the lists are created.
		/// </summary>
		private ActivityMethod? _activityMethodFilter;
		private ClientClass? _clientActivityClassFilter;
		/// <summary>
		/// True between a right mouse-down and the matching mouse-up. While it is set,
		/// OnBeforeCellActivate refuses to activate cells in selected rows, so a right-click keeps
		/// the current multi-row selection for the context menu.
		/// </summary>
		private bool _rightClick;
		/// <summary>
		/// Baseline text of the cell being edited. OnBeforeCellDeactivate spell-checks only when
		/// the text differs from it, and the dialog paths update it so that text already edited in
		/// a dialog is not checked again.
		/// </summary>
		private string _cellTextBeforeEnterEditMode;
		/// <summary>
		/// Set only at the end of a successful OnAfterRowActivate, so it stays on the previous row
		/// when activation failed or landed on a group-by row.
		/// </summary>
		protected UltraGridRow _currentRow;
		private IContainer components;
		/// <summary>
		/// Both flags are true only inside a BoundTo using block and go back to false when that
		/// block ends. Other code reads them through IgnoreSortChanges and IsTabbingToPreviousCell.
		/// </summary>
		private readonly DynamicallyBindable<bool> _ignoreSortChanges = new DynamicallyBindable<bool>(false);
		private readonly DynamicallyBindable<bool> _isTabbingToPreviousCell = new DynamicallyBindable<bool>(false);

		public TimeExpenseEntrySmartGridBase()
		{
			InitializeComponent();

			_ultraDataSource = new UltraDataSource();
			_ultraDataSource.Band.Columns.Add(StaffBillingRateEntity.StaffBillingRateKey, typeof(object));
			_ultraDataSource.Band.Columns.Add(StaffRateTableEntity.EffectiveDate, typeof(DateTime));
			_ultraDataSource.Band.Columns.Add(BillingRateTypeEntity.Description, typeof(string));
			_ultraDataSource.Band.Columns.Add(StaffBillingRateEntity.BillableRate, typeof(decimal));
			_ultraDataSource.Band.Columns.Add(StaffRateTableEntity.HourlyCost, typeof(decimal));

			_contextMenu = new ContextMenu();
			_separatorMenuItem = new MenuItem();
			_printGridMenuItem = new MenuItem();
			_spellCheckMenuItem = new MenuItem();
			_separateSpellDeleteMenuItem = new MenuItem();
			_deleteEntryMenuItem = new MenuItem();
			_editSelectedTimeExpenseEntriesMenuItem = new MenuItem();

			(this as ISupportInitialize).BeginInit();
			// Each Index below matches the item's position in the AddRange array.
			_contextMenu.MenuItems.AddRange(new[]{_separatorMenuItem, _printGridMenuItem, _spellCheckMenuItem, _separateSpellDeleteMenuItem, _editSelectedTimeExpenseEntriesMenuItem, _deleteEntryMenuItem});
			_contextMenu.Popup += ContextMenu_Popup;
			_separatorMenuItem.Index = 0;
			_separatorMenuItem.Text = "-";
			_printGridMenuItem.Index = 1;
			_printGridMenuItem.Click += PrintGrid_Click;
			_spellCheckMenuItem.Index = 2;
			_spellCheckMenuItem.Click += SpellCheck_Click;
			_separateSpellDeleteMenuItem.Index = 3;
			_separateSpellDeleteMenuItem.Text = "-";
			_editSelectedTimeExpenseEntriesMenuItem.Index = 4;
			_editSelectedTimeExpenseEntriesMenuItem.Click += _editSelectedTimeExpenseEntriesMenuItem_Click;
			_deleteEntryMenuItem.Index = 5;
			_deleteEntryMenuItem.Click += DeleteEntry_Click;
			// The grid's own ContextMenu property is replaced, so a right-click shows this menu,
			// which ContextMenu_Popup rebuilds each time.
			ContextMenu = _contextMenu;
		}

		void _editSelectedTimeExpenseEntriesMenuItem_Click(object sender, EventArgs e)
		{
			// The sheet entry keys of the selected rows are passed to the presenter for bulk
			// editing.
			if (Selected != null)
				Presenter.EditSelectedTimeAndExpenseEntries(GetSelectedRows(Selected));
		}

		static IEnumerable<int> GetSelectedRows(Selected selected)
		{
			// The query is lazy, so the rows are read when the presenter enumerates the result.
			// Group-by rows and rows with no list object are skipped. Field<int> throws when a
			// row's sheet_entry_KEY is DBNull.
			return selected.Rows.Cast<UltraGridRow>().Where(gridRow => !gridRow.IsGroupByRow && gridRow.ListObject != null).Select(gridRow => ((DataRowView)gridRow.ListObject).Row.Field<int>("sheet_entry_KEY"));
		}

		public DataTable StaffRateDataSource { get; set; }

		public TimeAndExpenseBasePresenter Presenter { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivityMethod? ActivityMethodFilter
		{
			get
			{
				return _activityMethodFilter;
			}
			set
			{
				// Before OnInitializeLayout has run, _activityList is null and the apply call does
				// nothing. The stored value is applied once the lists exist.
				_activityMethodFilter = value;
				if (!DesignMode) {
					ApplyActivityMethodFilter();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ClientClass? ClientActivityClassFilter
		{
			get
			{
				return _clientActivityClassFilter;
			}
			set
			{
				// Stored first and then pushed to the activity list by the same guarded path as
				// ActivityMethodFilter.
				_clientActivityClassFilter = value;
				if (!DesignMode) {
					ApplyClientActivityClassFilter();
				}
			}
		}

		protected override void OnBeforeCellCancelUpdate(CancelableCellEventArgs e)
		{
			base.OnBeforeCellCancelUpdate(e);

			((DataRowView)e.Cell.Row.ListObject).Row.SetColumnError(e.Cell.Column.Index, null);
		}

		protected override void OnAfterRowCancelUpdate(RowEventArgs e)
		{
			// Nothing is reverted while the grid is not hosted on a form.
			if (FindForm() == null) { return; }

			base.OnAfterRowCancelUpdate(e);

			var rowView = default(DataRowView);
			if (e.Row.ListObject != null) {
				rowView = e.Row.ListObject as DataRowView;
			}

			if (rowView != null) {
				// Discards the row's pending changes through the presenter before the row is
				// redrawn.
				TimeAndExpenseBasePresenter.RejectAllChangesForSheetEntry(rowView.Row);
			}

			// FireInitializeRow makes OnInitializeRow run again for the reverted values.
			e.Row.Refresh(RefreshRow.FireInitializeRow);

			Presenter.TimeAndExpenseEntryView.RefreshLinksTab();
			Presenter.TimeAndExpenseEntryView.RefreshCustomFieldsTab(true);
			// The reverted row may have a different client or engagement, so the search lists are
			// filtered again from the active row.
			ResetEngagementList();
			ResetProjectList();
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			base.OnInitializeLayout(e);

			// The rest of this method assumes the Sheet_Entry band, so it does nothing for other
			// data sources.
			if (!DisplayLayout.Bands.Exists("Sheet_Entry")) { return; }

			// Each cell change is written to the underlying DataRow right away, rather than when
			// the cell or row is left.
			UpdateMode = UpdateMode.OnCellChange;

			DisplayLayout.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
			DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
			DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.False;
			DisplayLayout.BorderStyle = UIElementBorderStyle.Inset;
			DisplayLayout.Appearance.BorderColor = SystemColors.ControlDark;
			DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

			DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Default;
			DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Default;
			// Keeps the template add row fixed at the top. SetFocusToEntry activates it for new
			// entries.
			DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;

			DisplayLayout.Appearance.BackColor = SystemColors.Control;

			UseFlatMode = DefaultableBoolean.True;

			if (DesignMode) return;

			var columns = e.Layout.Bands["Sheet_Entry"].Columns;
			// These unbound button columns must exist before the column configurations and the
			// column lookups below index them by key.
			if (!columns.Exists(CustomFieldColumnKey)) {
				columns.Add(CustomFieldColumnKey);
			}
			if (!columns.Exists(EducationCourseColumnKey)) {
				columns.Add(EducationCourseColumnKey);
			}
			if (!columns.Exists(ProjectSolutionColumnKey)) {
				columns.Add(ProjectSolutionColumnKey);
			}
			if (!columns.Exists(TaskSolutionColumnKey)) {
				columns.Add(TaskSolutionColumnKey);
			}
			//---Searchers---
			if (_clientList == null) {
				_clientList = new ClientSearchTextBox {
					DescriptionMember = "client__description",
					IdMember = "client__client_id",
					KeyMember = "client_KEY",
					FilterActiveOnly = true,
					Visible = false
				};
				Controls.Add(_clientList);
			}

			if (_activityList == null) {
				_activityList = new ActivitySearchTextBox {
					DescriptionMember = "activity__description",
					IdMember = "activity__activity_id",
					KeyMember = "activity_KEY",
					FilterActiveOnly = true,
					Visible = false
				};
				Controls.Add(_activityList);
			}

			if (_amountCalculator == null) {
				_amountCalculator = new OverridableDropDownCalculator {
					CalculatorDropDownStyle = CalculatorDropDownStyle.None,
					CalculatorShowMemoryButtons = false,
					ImpliedDecimal = ImpliedDecimalType.Billing,
					DataFilterWithFormatting = new TimeImpliedDecimalDataFilter(Formatter.CurrentCulture.NumberFormat.CurrencyDecimalDigits, NumberStyle.Number, false, null),
					Visible = false
				};
				// Lets the user drop a manual amount override. The handler cancels the pending
				// amount edit and marks the row dirty.
				_amountCalculator.OverrideDeleted += _amountCalculator_OverrideDeleted;

				_amountCalculator.PerformTranslation();
				Controls.Add(_amountCalculator);
			}

			if (_unitCalculator == null) {
				_unitCalculator = new DropDownCalculator {
					CalculatorDropDownStyle = CalculatorDropDownStyle.None,
					CalculatorShowMemoryButtons = false,
					DataFilterWithFormatting = new TimeImpliedDecimalDataFilter(SheetEntryEntity.UnitsColumnDescriptor.Scale, NumberStyle.Number, true, cell => ActivityMethodFilter),
					Visible = false
				};
				Controls.Add(_unitCalculator);
			}

			if (_engagementList == null) {
				_engagementList = new EngagementSearchTextBox {
					DescriptionMember = "engagement__description",
					IdMember = "engagement__engagement_template__engagement_template_id",
					KeyMember = "engagement_KEY",
					FilterActiveOnly = true,
					Visible = false
				};
				Controls.Add(_engagementList);
			}

			if (_projectList == null) {
				_projectList = new ProjectBandedSearchTextBox {
					DescriptionMember = "project__description",
					IdMember = "project_template__project_template_id",
					KeyMember = "project_KEY",
					Visible = false
				};
				// In a disconnected database the project list may only be used to pick projects,
				// not to add, edit or delete them.
				if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase()) {
					_projectList.AllowAdd = false;
					_projectList.AllowDelete = false;
					_projectList.AllowEdit = false;
				}

				new ProjectTrackingDescriptionUpdater(_projectList);
				Controls.Add(_projectList);
				// When the user edits a project from the list, the handler reloads that project
				// row into the dataset so that the grid shows the new values.
				_projectList.EditedProject += _projectList_EditedProject;
			}


			if (_taskList == null) {
				_taskList = new TaskSearchTextBox {
					IdMember = "task__task_order_description",
					KeyMember = "task_KEY",
					Visible = false
				};
				if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase()) {
					_taskList.AllowAdd = false;
					_taskList.AllowDelete = false;
					_taskList.AllowEdit = false;
				}

				new TaskTrackingDescriptionUpdater(_taskList);
				Controls.Add(_taskList);
				_taskList.EditedTask += _taskList_EditedTask;
			}

			// This must run after both _activityList and _taskList exist, because
			// ApplyActivityFilters dereferences both of them.
			ApplyActivityMethodFilter();
			InitializeColumns(columns);

			// The indexers throw if a key is missing from the band, so the bound data must provide
			// every one of these columns.
			var col_project_template__project_template_id = columns["project_template__project_template_id"];
			var col_project__description = columns["project__description"];
			var col_project_solution = columns[ProjectSolutionColumnKey];
			var col_task__task_order_description = columns["task__task_order_description"];
			var col_task_solution = columns[TaskSolutionColumnKey];
			var col_project_link = columns["project_link"];
			var col_activity__activity_id = columns["activity__activity_id"];
			var col_activity__description = columns["activity__description"];
			var col_Education_Course = columns["education_course"];
			var col_client__client_id = columns["client__client_id"];
			var col_client__description = columns["client__description"];
			var col_engagement__engagement_template__engagement_template_id = columns["engagement__engagement_template__engagement_template_id"];
			var col_engagement__description = columns["engagement__description"];

			GridEffects.ApplyLinkToMoveColumnsTogether(this, col_client__client_id, col_client__description);
			GridEffects.ApplyLinkToMoveColumnsTogether(this, col_engagement__engagement_template__engagement_template_id, col_engagement__description);
			// Columns grouped in one call are kept next to each other when the user drags any of
			// them.
			GridEffects.ApplyLinkToMoveColumnsTogether(this, col_project_template__project_template_id, col_project_solution, col_project__description, col_project_link, col_task__task_order_description, col_task_solution);
			GridEffects.ApplyLinkToMoveColumnsTogether(this, col_activity__activity_id, col_activity__description, col_Education_Course);
		}

		void _projectList_EditedProject(object sender, EditExistingItemEventArgs e)
		{
			var activeRow = ActiveRow;
			var id = e.ItemValue as int?;
			// Runs only when the active row is a live data row and the edited item's value is an
			// int key.
			if (activeRow != null && (activeRow.IsStillValid && activeRow.IsDataRow && id.HasValue)) {
				var rowView = activeRow.ListObject as DataRowView;

				if (rowView != null) {
					var table = rowView.Row.Table.DataSet.Tables["Project"];
					// Queries only the edited project, limited to the columns the local Project
					// table already has, and merges the result so the row's project fields show
					// the edit.
					table.Merge(ServiceManager.CurrentDataService.QueryTable("Project", Entities.Project.Restrict(Fields.ProjectKey == id.Value).DropAllBut(FieldReference.FromDataTable(table))));
					activeRow.Refresh(RefreshRow.FireInitializeRow);
				}
			}
		}
		void _taskList_EditedTask(object sender, EditExistingItemEventArgs e)
		{
			var activeRow = ActiveRow;
			var id = e.ItemValue as int?;
			// Works like the project handler, but reloads the edited task into the dataset's Task
			// table.
			if (activeRow != null && (activeRow.IsStillValid && activeRow.IsDataRow && id.HasValue)) {
				var rowView = activeRow.ListObject as DataRowView;

				if (rowView != null) {
					var table = rowView.Row.Table.DataSet.Tables["Task"];
					table.Merge(ServiceManager.CurrentDataService.QueryTable("Task", Entities.Task.Restrict(Fields.TaskKey == id.Value).DropAllBut(FieldReference.FromDataTable(table))));
					activeRow.Refresh(RefreshRow.FireInitializeRow);
				}
			}
		}

		/// <summary>
		/// A new array is built on every access, so captions and preferences are read again each
		/// time. The second delegate of each entry sets header text, and the third sets the editor,
		/// sizing, activation and visibility.
		/// </summary>
		private IEnumerable<ColumnConfiguration> ColumnConfigurations =>
			new[] {
				new ColumnConfiguration(
					"staff__staff_id",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular,
					column => {
						column.MinWidth = 20;
						column.Width = 80;

						// Null in this base class, so the column keeps its default editor unless a
						// subclass supplies a staff list.
						var staffListTextbox = StaffList;
						if (staffListTextbox != null) {
							column.MaxLength = staffListTextbox.MaxLength;
							column.EditorComponent = staffListTextbox;
						}
						column.SortComparer = new NaturalOrderGridComparer();
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"staff__description",
					column => column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_StaffDescriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular),
					column => {
						column.MinWidth = 20;
						column.Width = 80;
						// Disabled description columns are display-only and skipped by Tab.
						// ForeColorDisabled keeps their text in the normal window color instead of
						// the greyed disabled color.
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
						column.TabStop = false;
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"sheet_date",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader,
					column => {
						column.MinWidth = 20;
						column.Width = 80;
						column.MinValue = SheetEntry.SheetDateColumnDescriptor.MinValue;
						column.MaxValue = SheetEntry.SheetDateColumnDescriptor.MaxValue;
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"client__client_id",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
					column => {
						column.EditorComponent = _clientList;
						column.MaxLength = _clientList.MaxLength;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"client__description",
					column => column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_GalsaVelscriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular),
					column => {
						// Visibility follows the user's entry preference. The editable id column
						// next to it is never hidden and is kept out of the column chooser.
						column.Hidden = UserPreferences.Instance.EntryGalsaVelscriptionHide;
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
						column.TabStop = false;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"engagement__engagement_template__engagement_template_id",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
					column => {
						column.EditorComponent = _engagementList;
						column.MaxLength = _engagementList.MaxLength;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"engagement__description",
					column => column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_EngagementDescriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular),
					column => {
						column.Hidden = UserPreferences.Instance.EntryEngagementDescriptionHide;
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
						column.TabStop = false;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"project_template__project_template_id",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Solution).Singular,
					column => {
						column.EditorComponent = _projectList;
						column.MaxLength = _projectList.MaxLength;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"project__description",
					column => column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ProjectDescriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Solution).Singular),
					column => {
						column.Hidden = UserPreferences.Instance.EntryProjectDescriptionHide;
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
						column.TabStop = false;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					ProjectSolutionColumnKey,
					column => column.Header.ToolTipText = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_SolutionColumnHeaderToolTip, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Solution).Singular),
					column => {
						// Button-only column: it has a fixed 20-pixel width, no caption and no
						// sorting, and it is hidden until something else shows it.
						column.Header.Caption = String.Empty;
						column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.Style = ColumnStyle.Button;
						column.Width = 20;
						column.CellAppearance.TextHAlign = HAlign.Center;
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"project_link",
					column => {

					},
					column => {
						column.Header.Appearance.Image = Loader.LoadImage("ActionsAddTask");
						column.Width = 20;
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.AllowGroupBy = DefaultableBoolean.False;
					}
				),
				new ColumnConfiguration(
					"task__task_order_description",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular,
					column => {
						column.EditorComponent = _taskList;
						column.MaxLength = _taskList.MaxLength;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					TaskSolutionColumnKey,
					column => column.Header.ToolTipText = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_SolutionColumnHeaderToolTip, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular),
					column => {
						column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
						column.Header.Caption = String.Empty;
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.Style = ColumnStyle.Button;
						column.Width = 20;
						column.CellAppearance.TextHAlign = HAlign.Center;
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"activity__activity_id",
					column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular,
					column => {
						column.EditorComponent = _activityList;
						column.MaxLength = _activityList.MaxLength;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"activity__description",
					column => column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ActivityDescriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular),
					column => {
						column.Hidden = UserPreferences.Instance.EntryActivityDescriptionHide;
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
						column.TabStop = false;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					EducationCourseColumnKey,
					column => {},
					column => {
						column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
						column.Header.Caption = String.Empty;
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.Style = ColumnStyle.Button;
						column.Width = 20;
						column.Header.Appearance.Image = Loader.LoadImage("EducationCourse");
						column.CellAppearance.TextHAlign = HAlign.Center;
					}
				),
				new ColumnConfiguration(
					"entry_date",
					column => column.Header.Caption = Formatter.CurrentUICulture.GetCaption("Sheet_Entry", "entry_date"),
					column => {
						column.MinValue = SheetEntry.SheetDateColumnDescriptor.MinValue;
						column.MaxValue = SheetEntry.SheetDateColumnDescriptor.MaxValue;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"billing_rate_type__description",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_TimeEntryRatesColumnHeader,
					column => {
						column.AllowGroupBy = DefaultableBoolean.False;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"units",
					column => Presenter.TimeAndExpenseEntryView.UpdateUnitCaption(),
					column => {
						column.EditorComponent = _unitCalculator;
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					}
				),
				new ColumnConfiguration(
					"start_button",
					column => {},
					column => {
						column.Header.Appearance.Image = Loader.LoadImage("Timers");
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.Width = 20;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.CellAppearance.TextHAlign = HAlign.Center;
					}
				),
				new ColumnConfiguration(
					"unit_price",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader,
					column => {
						var calc = UnitPriceCalculator;
						if (calc != null) {
							column.EditorComponent = calc;
						}
						column.MinWidth = 20;
						column.Width = 80;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.SortComparer = new VisibleDataOnlySortComparer();
						column.Hidden = true;
					}
				),
				new ColumnConfiguration(
					"amount",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_AmountColumnHeader,
					column => {
						// Users without the WIP amount edit privilege see the amount column as
						// read-only.
						if (ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_Edit)) {
							column.CellActivation = Activation.AllowEdit;
						}
						else {
							column.CellActivation = Activation.Disabled;
						}
						column.EditorComponent = _amountCalculator;
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.SortComparer = new VisibleDataOnlySortComparer();
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						column.MinWidth = 20;
						column.Width = 80;
					}
				),
				new ColumnConfiguration(
					"comment",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CommentColumnHeader,
					column => {
						column.Style = ColumnStyle.EditButton;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.Width = 100;
						// A cleared cell stores an empty string instead of DBNull.
						column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
						column.MinWidth = 20;
					}
				),
				new ColumnConfiguration(
					"biller_note",
					column => column.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_BillerNoteColumnHeader,
					column => {
						column.Style = ColumnStyle.EditButton;
						column.AllowGroupBy = DefaultableBoolean.False;
						column.Width = 100;
						column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
						column.MinWidth = 20;
					}
				),
				new ColumnConfiguration(
					CustomFieldColumnKey,
					column => {},
					column => {
						column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
						column.Header.Caption = String.Empty;
						column.MinWidth = 20;
						column.MaxWidth = 20;
						column.SortIndicator = SortIndicator.Disabled;
						column.Style = ColumnStyle.Button;
						column.Width = 20;
						column.Header.Appearance.Image = Loader.LoadImage("SetupTimeExpenseCustomFields");
						column.CellAppearance.TextHAlign = HAlign.Center;
					}
				),
			};

		[CanBeNull]
		protected virtual StaffSearchTextBox StaffList
		{
			get { return null; }
		}
		[CanBeNull]
		protected virtual DropDownCalculator UnitPriceCalculator
		{
			get { return null; }
		}
		[CanBeNull]
		protected virtual StaffBillingRatesSearchTextBox BillingRatesList
		{
			get { return null; }
		}

		[CanBeNull]
		protected virtual UltraTextEditor ReadOnlyBillingRatesEditor
		{
			get { return null; }
		}

		/// <summary>
		/// Columns in ColumnConfigurations get their listed setup. The callback hides, and removes
		/// from the column chooser, every column it receives that is not a visible custom field
		/// column, and fully configures the columns that are.
		/// </summary>
		protected virtual void InitializeColumns(ColumnsCollection columns)
		{
			var privileges = ServiceManager.CurrentDataService.Authorization.Privileges;

			GridEffects.InitializeLayout(columns.Band, ColumnConfigurations,
				column => {
					var cfc = Presenter.CustomFieldValueQueryReference.Columns[column.Key, false];
					if (cfc == null || cfc.Invisible) {
						column.Hidden = true;
						column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					}
					else {
						var customFieldDataRow = UserPreferences.Instance.GetCustomFieldDataRow(cfc.CustomFieldKey);
						SetupCustomFieldColumn(this, column, privileges, cfc);
						UpdateCustomFieldColumnHiddenAndTabStop(cfc, column, customFieldDataRow);
					}
				}
			);
		}

		/// <summary>
		/// Sets up a custom field column by type, reusing an editor already attached when it has
		/// the right type, so that repeated calls do not add more controls. column.Reset clears
		/// earlier settings before a new editor is attached. For staff and grouping fields, the key
		/// column gets a search box and the companion "_description" column is read-only. Every
		/// type ends with the display name as caption, and without the custom field edit privilege
		/// every custom field column becomes disabled.
		/// </summary>
		public static void SetupCustomFieldColumn(CommonPreferenceGrid grid, UltraGridColumn column, PrivilegesBase privileges, CustomFieldValueColumn cfc)
		{
			switch (cfc.CustomFieldType)
			{
				case CustomFieldType.Staff: {
					var columnName = CustomFieldValueQueryReference.BuildColumnName(cfc.CustomFieldKey);
					var descriptionName = columnName + "_description";
					var editor = column.EditorComponent as StaffSearchTextBox;
					// The "_description" companion never gets an editor of its own and is only
					// made read-only below.
					if (editor == null && cfc.ColumnName != descriptionName) {
						column.Reset();
						editor = new StaffSearchTextBox {
							DescriptionMember = descriptionName,
							IdMember = columnName + "_id",
							KeyMember = columnName,
							FilterActiveOnly = true,
							Visible = false
						};
						grid.Controls.Add(editor);
						column.EditorComponent = editor;
						column.MaxLength = editor.MaxLength;
					}
					if (cfc.ColumnName == descriptionName) {
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
					}
					break;
				}
				case CustomFieldType.Number: {
					var dropDown = column.EditorComponent as DropDownCalculator;
					if (dropDown == null) {
						column.Reset();
						dropDown = new DropDownCalculator {
							CalculatorDropDownStyle = CalculatorDropDownStyle.None,
							CalculatorShowMemoryButtons = false,
							Visible = false
						};
						grid.Controls.Add(dropDown);

						column.CellAppearance.TextHAlign = HAlign.Right;
						column.EditorComponent = dropDown;
					}
					// Length and scale bound the calculator. MaxValue and MinValue are symmetric
					// around zero, so negative values are allowed down to the negated maximum.
					var len = cfc.CustomFieldRow.Field<int>(CustomFieldEntity.Length);
					var scale = cfc.CustomFieldRow.Field<int>(CustomFieldEntity.Scale);
					dropDown.DecimalDigits = scale;
					var value = TelveTro.Common.MathTools.DetermineMaxSupportedValue(len, scale);
					column.MaxValue = value;
					column.MinValue = -value;
					break;
				}
				case CustomFieldType.Grouping: {
					var columnName = CustomFieldValueQueryReference.BuildColumnName(cfc.CustomFieldKey);
					var descriptionName = columnName + "_description";
					var editor = column.EditorComponent as CustomGroupingSearchTextBox;
					if (editor == null && cfc.ColumnName != descriptionName) {
						column.Reset();
						editor = new CustomGroupingSearchTextBox {
							DescriptionMember = descriptionName,
							IdMember = columnName + "_id",
							KeyMember = columnName,
							CustomFieldKey = cfc.CustomFieldKey,
							Visible = false
						};
						grid.Controls.Add(editor);
						column.EditorComponent = editor;
						column.MaxLength = editor.MaxLength;
					}
					if (cfc.ColumnName == descriptionName) {
						column.CellActivation = Activation.Disabled;
						column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
					}
					break;
				}
				case CustomFieldType.Text:
					column.Reset();
					// EditButton style lets the cell button or F4 open the comment dialog through
					// ShowStandardTextDialog. MaxLength comes from the custom field's length.
					column.Style = ColumnStyle.EditButton;
					column.MaxLength = cfc.CustomFieldRow.Field<int>(CustomFieldEntity.Length);
					column.EditorComponent = null;
					break;
				case CustomFieldType.Date: {
					// The drop-down calendar is fetched from the grid by column key only when the
					// column does not already have one.
					if (column.EditorComponent == null || !(column.EditorComponent is DropDownCalendar)) {
						column.Reset();
						column.EditorComponent = grid.GetDropDownCalendar(column.Key);
					}

					// An empty date shows as a blank space instead of the grid's default null
					// text.
					column.NullText = " ";
					break;
				}
				case CustomFieldType.CheckBox: {
					column.Reset();
					column.Style = ColumnStyle.CheckBox;
					// The data filter maps null to zero, so a checkbox with no stored value shows
					// as unchecked.
					column.Editor.DataFilter = new NullToZeroDataFilter();
					break;
				}
			}

			column.Header.Caption = cfc.DisplayName;
			if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_Edit)) {
				column.CellActivation = Activation.Disabled;
			}
		}

		/// <summary>
		/// Non-persisted "_description" columns follow HideDescriptionColumn and are never tab
		/// stops. Every other column follows HideColumn, and is a tab stop unless SkipColumn is
		/// set. When updateVisibility is false, only TabStop changes and the column's current
		/// Hidden state is kept.
		/// </summary>
		public static void UpdateCustomFieldColumnHiddenAndTabStop(CustomFieldValueColumn column, UltraGridColumn gridColumn, UserPreferenceCustomField userPreferenceCustomField, bool updateVisibility = true)
		{
			if (!column.IsPersisted && column.ColumnName.EndsWith("_description", StringComparison.Ordinal)) {
				if (updateVisibility) 
					gridColumn.Hidden = userPreferenceCustomField.HideDescriptionColumn;
				gridColumn.TabStop = false;
				return;
			}
			if (updateVisibility) 
				gridColumn.Hidden = userPreferenceCustomField.HideColumn;
			gridColumn.TabStop = !userPreferenceCustomField.SkipColumn;
		}

		/// <summary>
		/// Runs the column setup again while IgnoreSortChanges reads true. GridSettings is detached
		/// during the setup and put back afterwards.
		/// </summary>
		public void InitializeColumns()
		{
			if (DisplayLayout.Bands.Exists("Sheet_Entry")) {
				using (_ignoreSortChanges.BoundTo(true)) {
					var xlateSettigns = GridSettings;
					GridSettings = null;
					InitializeColumns(DisplayLayout.Bands["Sheet_Entry"].Columns);
					GridSettings = xlateSettigns;
				}
			}
		}

		void _amountCalculator_OverrideDeleted(object sender, EventArgs e)
		{
			// Drops the uncommitted amount edit and marks the row dirty, so that the presenter
			// works out the amount again without the override.
			var row = ActiveRow;
			if (row != null && row.Band.Columns.Exists("amount"))
			{
				row.Cells["amount"].CancelUpdate();
				Presenter.TimeAndExpenseEntryView.SetActiveRowDirty();
			}
		}

		protected override void OnBeforeCellActivate(CancelableCellEventArgs e)
		{
			base.OnBeforeCellActivate(e);

			// The billing rate cell can only be edited when an editor has been attached to it,
			// either the staff rates list from SetUpStaffBillingRates or the read-only editor.
			// Otherwise it can only be activated.
			if (e.Cell.Column.Key == "billing_rate_type__description") {
				if (_currentRow != null) {
					var rowView = (DataRowView)_currentRow.ListObject;
					Presenter.InitializeActiveDataRow(rowView);
				}
				e.Cell.Activation = e.Cell.EditorComponent == null ? Activation.ActivateOnly : Activation.AllowEdit;
			}
			// Part of the right-click handling: cells in already-selected rows are not activated,
			// so the selection stays as it is.
			if (e.Cell.Row.Selected && _rightClick) {
				e.Cancel = true;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			_rightClick = e.Button == MouseButtons.Right;
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Right) {
				_rightClick = false;
			}
		}

		protected override void OnCellChange(CellEventArgs e)
		{
			base.OnCellChange(e);

			var cfc = Presenter.CustomFieldValueQueryReference.Columns[e.Cell.Column.Key, false];

			// Comment, biller note and text-type custom field columns may open the comment dialog
			// automatically once their text gets long enough.
			if (e.Cell.Column.Key == "comment"
				|| e.Cell.Column.Key == "biller_note"
				|| cfc != null && cfc.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) == CustomFieldType.Text) {

				var oldText = e.Cell.Text;
				var opened = EditCommentForm.CheckLengthForAutoDialog(e.Cell, this);
				// If the dialog changed the text, the baseline moves to the new text, so auto
				// spell check on deactivation treats that text as already handled.
				if (opened && oldText != e.Cell.Text) {
					_cellTextBeforeEnterEditMode = e.Cell.Text;
				}
			}
		}

		protected override void OnBeforeCellUpdate(BeforeCellUpdateEventArgs e)
		{
			base.OnBeforeCellUpdate(e);

			if (e.Cell.IsDataCell && e.Cell.Row.IsStillValid) {
				var cfc = Presenter.CustomFieldValueQueryReference.Columns[e.Cell.Column.Key, false];

				var rowView = e.Cell.Row.ListObject as DataRowView;
				// Persisted custom field columns need the presenter to prepare the row's custom
				// value data before the new value is written.
				if (rowView != null && cfc != null && cfc.IsPersisted) {
					Presenter.PopulateCustomValueData(rowView);
				}
			}
		}

		protected override void OnAfterCellUpdate(CellEventArgs e)
		{
			base.OnAfterCellUpdate(e);

			switch (e.Cell.Column.Key) {
				// A new client can change other values in the row, so the presenter initializes
				// the active row again.
				case "client__client_id": {
					if (_currentRow != null) {
						Presenter.InitializeActiveDataRow((DataRowView)_currentRow.ListObject);
					}
					break;
				}
				case "activity_KEY": {
					Presenter.InitializeDataRow(((DataRowView)_currentRow.ListObject).Row);
					break;
				}
				case "sheet_date":
				case "entry_date": {
					var date = e.Cell.Value as DateTime?;
					// A date after the firm's period end only raises the optional prompt. The
					// value is kept.
					if (date != null && date.Value > FirmSettings.Instance.PeriodEndDate) {
						ConfigurablePromptDialog.ShowOptionalPrompt(PresentationStrings.PresentationUtility_DateAfterCurrentPeriodErrorPrompt, "T&EE_Past_Current_Period", BrandManager.GetProductName(Formatter.CurrentUICulture), ConfigurablePromptDialogButtons.OK, false);
					}
					break;
				}
			}
		}

		protected override void OnAfterExitEditMode()
		{
			base.OnAfterExitEditMode();

			var cell = ActiveCell;
			// Only a changed billing rate cell on a live data row is handled.
			if (cell != null && cell.IsDataCell && cell.Row.IsStillValid && cell.Column.Key == "billing_rate_type__description") {
				var rowView = cell.Row.ListObject as DataRowView;
				if (cell.DataChanged && rowView != null) {
					var keyValue = rowView.Row.Field<int?>("staff_billing_rate_KEY");

					// A rate key of 0 is stored as DBNull, so no rate key is saved for that
					// choice.
					if (keyValue == 0) {
						rowView.Row["staff_billing_rate_KEY"] = DBNull.Value;
					}
				}
			}
		}

		protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
		{
			// The grid's own delete is always cancelled, and deletion goes through the presenter
			// by sheet entry key. Whether the grid would have prompted is passed on.
			DeleteSelectedRows(e.DisplayPromptMsg);
			e.Cancel = true;
		}

		protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
		{
			// Prints landscape without clipping, and sizes columns to fit every row's content
			// instead of the screen width.
			e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
			e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
			e.PrintLayout.Override.RowSizing = RowSizing.Free;
			e.PrintLayout.BorderStyle = UIElementBorderStyle.Solid;
			e.PrintLayout.Appearance.BorderColor = Color.Black;
			e.PrintLayout.Override.BorderStyleHeader = UIElementBorderStyle.Solid;
			e.PrintLayout.Override.HeaderAppearance.BorderColor = Color.Black;
			e.PrintLayout.Appearance.BackColor = SystemColors.ControlLightLight;

			// Bands that are hidden when resolved are skipped. In visible bands, comment and
			// biller note columns wrap onto several lines, and every other visible column is
			// auto-sized to its visible rows.
			foreach (var ultraGridBand in e.PrintLayout.Bands) {
				if (!ultraGridBand.HiddenResolved) {
					foreach (var ultraGridColumn in ultraGridBand.Columns) {
						var key = ultraGridColumn.Key;
						if (key == "comment" || key == "biller_note")
						{
							if (!ultraGridColumn.Hidden) {
								ultraGridColumn.CellMultiLine = DefaultableBoolean.True;
							}
						}
						else {
							if (!ultraGridColumn.Hidden) {
								ultraGridColumn.PerformAutoResize(PerformAutoSizeType.VisibleRows);
							}
						}
					}
				}
			}

			// The base handler runs after the print layout has been changed.
			base.OnInitializePrintPreview(e);
		}

		protected override void OnBeforeEnterEditMode(System.ComponentModel.CancelEventArgs e)
		{
			base.OnBeforeEnterEditMode(e);
			// Saves the text at edit start as the baseline for auto spell check when the cell is
			// left.
			_cellTextBeforeEnterEditMode = ActiveCell.Text;
		}

		protected override void OnBeforeExitEditMode(BeforeExitEditModeEventArgs e)
		{
			base.OnBeforeExitEditMode(e);

			// Nothing is checked when the edit is being cancelled.
			if (!e.CancellingEditOperation) {
				switch (ActiveCell.Column.Key) {
					case "client__client_id": {
						// If the client search box did not resolve an int key, the typed text is
						// reverted instead of being committed as an unknown client.
						if (!(_clientList.Key is int)) {
							ActiveCell.CancelUpdate();
						}
						if (ActiveRow != null) {
							Presenter.InitializeDataRow(((DataRowView)ActiveRow.ListObject).Row);
						}
						break;
					}
					case "unit_price":
					case "units":
					case "amount": {
						// Amount, unit price and units are checked against their column ranges
						// before the edit can end.
						ValidateDecimalColumns(e);
						break;
					}
				}
			}
		}

		void ValidateDecimalColumns(BeforeExitEditModeEventArgs e)
		{
			DecimalColumnDescriptor desc;
			NumberStyle style;
			// Picks the range and scale for the column. Amount uses the amount descriptor, unit
			// price and billing rate use the unit price descriptor, and any other key uses the
			// units descriptor.
			if (ActiveCell.Column.Key == "amount") {
				desc = SheetEntry.AmountColumnDescriptor;
				style = NumberStyle.Number;
			}
			else if (ActiveCell.Column.Key == "unit_price" ||
					 ActiveCell.Column.Key == "billing_rate_type__description") {
				desc = SheetEntry.UnitPriceColumnDescriptor;
				style = NumberStyle.Number;
			}
			else {
				desc = SheetEntry.UnitsColumnDescriptor;
				style = NumberStyle.Number;
			}

			var hasError = false;
			decimal? val = null;

			// An untouched template add row is never parsed, so leaving it empty raises no error.
			if (!ActiveRow.IsUnmodifiedTemplateAddRow) {
				val = TimeImpliedDecimalDataFilter.ParseDecimalImpliedDecimal(ActiveCell.Text, style, desc.EntityColumnDescriptor.Scale);
				// An error is raised when the text does not parse, or when it parses outside
				// MinValue to MaxValue. For example, with a MaxValue of 999.99, an entry of 1000
				// gives the "less than or equal to" message with 999.99 formatted to the column's
				// scale.
				hasError = val == null || val.Value < desc.MinValue ||
						   val.Value > desc.MaxValue;
			}

			if (hasError) {
				var format = ControlStrings.SmartCalculatorDropDown_InvalidInputMessage;
				if (val != null && val.Value < desc.MinValue) {
					format = StringFormatter.Format(ControlStrings.SmartCalculatorDropDown_PleaseEnterAValueGreaterThanOrEqualToMessage, Formatter.Format(desc.MinValue, style, Formatter.CurrentCulture, desc.EntityColumnDescriptor.Scale, true));
				}
				else if (val != null && val.Value > desc.MaxValue) {
					format = StringFormatter.Format(ControlStrings.SmartCalculatorDropDown_PleaseEnterAValueLessThanOrEqualToMessage,
						Formatter.Format(desc.MaxValue, style, Formatter.CurrentCulture, desc.EntityColumnDescriptor.Scale, true));
				}

				MessageBox.Show(FindForm(), StringFormatter.Format(format, ActiveCell.Column.Header.Caption), BrandManager.GetProductName(Formatter.CurrentUICulture));
				// Keeps the cell in edit mode and puts an error on the row.
				// OnBeforeCellCancelUpdate clears that error if the edit is abandoned.
				e.Cancel = true;
				((DataRowView)ActiveRow.ListObject).Row.SetColumnError(ActiveCell.Column.Index, TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_InvalidValueRowError);
			}
		}

		/// <summary>
		/// Points the active row's billing rate cell at the subclass's staff rates list, filtered
		/// by staff, effective date and whether fixed rates are allowed. The list's data filter is
		/// created once and then reused. Does nothing when no list is supplied, and otherwise needs
		/// an active row.
		/// </summary>
		public void SetUpStaffBillingRates(int staffKey, DateTime effectiveDate, bool hasFixed)
		{
			var billingRatesList = BillingRatesList;
			if (billingRatesList != null) {
				billingRatesList.DataFilter = billingRatesList.DataFilter ?? new TimeEntryRateDataFilter(false);
				billingRatesList.FilterAllowFixed = hasFixed;
				billingRatesList.FilterByStaffKey = staffKey;
				billingRatesList.FilterByEffectiveDate = effectiveDate;
				ActiveRow.Cells["billing_rate_type__description"].EditorComponent = billingRatesList;
			}
		}

		protected override void OnBeforeCellDeactivate(CancelEventArgs e)
		{
			base.OnBeforeCellDeactivate(e);

			// Auto spell checking is a user preference, and nothing below runs without it.
			if (!UserPreferences.Instance.EntryAutoCheckSpelling) {
				return;
			}

			var cell = ActiveCell;
			var cfc = Presenter.CustomFieldValueQueryReference.Columns[cell.Column.Key, false];
			if (cell.Column.Key == "comment"
				|| cell.Column.Key == "biller_note"
				|| cfc != null && cfc.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) == CustomFieldType.Text) {

				var cellText = ActiveCell.Text;
				// Only text that changed since the edit began is checked. The baseline is then set
				// to the text as it was before correction.
				if (cellText != _cellTextBeforeEnterEditMode) {
					var newText = SpellCheckDialog.CheckSpelling(cellText);
					if (newText != cellText) {
						ActiveCell.Value = newText;
					}
					_cellTextBeforeEnterEditMode = cellText;
				}
			}
		}

		protected override void OnBeforeRowDeactivate(CancelEventArgs e)
		{
			base.OnBeforeRowDeactivate(e);

			// Nothing is validated for missing, group-by or no-longer-valid rows.
			if (_currentRow == null || _currentRow.ListObject == null) { return; }

			if (_currentRow.IsGroupByRow || !_currentRow.IsStillValid) {
				return;
			}

			// If the entry is in some way dirty, we process the rules, validate and save the row if valid.
			var rowView = (DataRowView)_currentRow.ListObject;
			if (!_currentRow.IsUnmodifiedTemplateAddRow) {
				if (rowView.Row.HasVersion(DataRowVersion.Proposed) ||
					rowView.Row.RowState == DataRowState.Modified ||
					rowView.Row.RowState == DataRowState.Added) {
					// A true result from UpdateRow cancels the deactivation, so a row that fails
					// validation stays active.
					e.Cancel = Presenter.UpdateRow(rowView, true);
				}
			}

			if (!e.Cancel) {
				var roBillingRateEditor = ReadOnlyBillingRatesEditor;
				// After a successful save, the row's billing rate cell switches back to the
				// read-only editor.
				if (roBillingRateEditor != null) {
					_currentRow.Cells["billing_rate_type__description"].EditorComponent = roBillingRateEditor;
				}
			}
			else {
				Presenter.InitializeActiveDataRow((DataRowView)_currentRow.ListObject);

				// set active cell for one that can be activated
				if (ActiveRow != null && ActiveRow.Cells != null) {
					// Picks the first visible tab-stop column, or else the first visible column,
					// so that the user lands on a cell that can be edited.
					ActiveCell = ActiveRow.Cells[GetFirstActivatableColumn() ?? ActiveRow.Band.GetFirstVisibleCol(ActiveColScrollRegion, false)];
				}
				// BeginInvoke delays entering edit mode until the current deactivation event has
				// finished.
				BeginInvoke(new Func<UltraGridAction, bool>(PerformAction), UltraGridAction.EnterEditMode);
			}
		}

		protected override void OnAfterRowActivate()
		{
			base.OnAfterRowActivate();

			var hasErrors = false;
			var isDirty = false;

			try {
				if (ActiveRow.IsGroupByRow) {
					return;
				}

				if (Presenter != null && ActiveRow.ListObject is DataRowView) {
					// The amount calculator and the presenter's model are pointed at the newly
					// active row before the billing rate table and row defaults are loaded for it.
					_amountCalculator.CurrentModel = Presenter.CurrentSheetEntryModel;

					var data = (DataRowView)ActiveRow.ListObject;
					Presenter.CurrentSheetEntryModel.DataSourceRow = data.Row;
					Presenter.SetBillingRateTableData(Presenter.CurrentSheetEntryModel);
					Presenter.InitializeDataRow(data.Row);
					// Any row state other than Unchanged counts as dirty.
					isDirty = data.Row.RowState != DataRowState.Unchanged;
					hasErrors = data.Row.HasErrors;
				}
			}
			catch (NullReferenceException ex) {
				ex.Data["ActiveRow is null"] = ActiveRow == null;
				Logger.Error(ex);
				return;
			}

			_currentRow = ActiveRow;

			// A row that already has errors and unsaved changes is marked dirty in the view, so
			// the view still treats it as needing a save.
			if (hasErrors && isDirty) {
				Presenter.TimeAndExpenseEntryView.SetActiveRowDirty();
			}
		}

		protected override void OnClickCellButton(CellEventArgs e)
		{
			base.OnClickCellButton(e);

			// Every cell button click goes through here. Only text columns react to it.
			ShowStandardTextDialog(e.Cell);
		}

		/// <summary>
		/// Opens the comment editor for comment, biller note and text custom field cells of the
		/// active row, and writes the result back only when the user clicks OK. Returns true for
		/// any such text cell, even when the dialog is cancelled, and false otherwise. The F4
		/// handler uses this result for Handled.
		/// </summary>
		private bool ShowStandardTextDialog(UltraGridCell cell)
		{
			if (ActiveRow == cell.Row) {
				//First check for sheet entry text columns, then for Custom field column keys.

				var cfc = Presenter.CustomFieldValueQueryReference.Columns[cell.Column.Key, false];
				if (cell.Column.Key == "comment"
					|| cell.Column.Key == "biller_note"
					|| cfc != null && cfc.CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey) == CustomFieldType.Text) {

					var oldText = cell.Text;

					using (var form = new EditCommentForm(cell, readOnly: false)) {
						form.AllowInsertVariableDate = true;
						form.AutoSpellCheck = UserPreferences.Instance.EntryAutoCheckSpelling;
						if (form.ShowDialog(this) == DialogResult.OK) {
							cell.Value = form.CommentText;
							if (oldText != form.CommentText) {
								_cellTextBeforeEnterEditMode = form.CommentText;
							}
						}
					}

					return true;
				}
			}


			return false;

		}

		protected override void OnBeforeRowActivate(RowEventArgs e)
		{
			// The row is saved before the base call, and the engagement and project filters are
			// set from it before it becomes active.
			var row = e.Row;
			base.OnBeforeRowActivate(e);

			if (row.IsGroupByRow || DataSource == null || !row.IsStillValid) { return; }

			ResetEngagementList(row);
			ResetProjectList(row);
		}

		public void ResetProjectList()
		{
			var gridRow = ActiveRow;
			if (gridRow != null) {
				ResetProjectList(gridRow);
			}
		}

		/// <summary>
		/// Reads the client, engagement, project and staff keys from the row where those columns
		/// exist. A DBNull or missing value becomes null, which clears that filter. The project
		/// list is filtered by client, engagement and staff. The task list is filtered by the same
		/// keys and also by project.
		/// </summary>
		public void ResetProjectList([NotNull] UltraGridRow gridRow)
		{
			if (gridRow == null) throw new ArgumentNullException("gridRow");

			int? clientId = null, engagementId = null, projectId = null, staffId = null;

			if (gridRow.Cells != null && gridRow.Band != null) {
				if (gridRow.Band.Columns.Exists("client_KEY"))
					clientId = gridRow.Cells["client_KEY"].Value as int?;
				if (gridRow.Band.Columns.Exists("engagement_KEY"))
					engagementId = gridRow.Cells["engagement_KEY"].Value as int?;
				if (gridRow.Band.Columns.Exists("project_KEY"))
					projectId = gridRow.Cells["project_KEY"].Value as int?;
				if (gridRow.Band.Columns.Exists("staff_KEY"))
					staffId = gridRow.Cells["staff_KEY"].Value as int?;
			}

			_projectList.FilterByClientKey = clientId;
			_taskList.FilterByClientKey = clientId;

			_projectList.FilterByEngagementKey = engagementId;
			_taskList.FilterByEngagementKey = engagementId;
			_taskList.FilterByProjectKey = projectId;

			_projectList.StaffKey = staffId;
			_taskList.StaffKey = staffId;
		}

		public void ResetEngagementList()
		{
			var gridRow = ActiveRow;
			if (gridRow != null) {
				ResetEngagementList(gridRow);
			}
		}
		
		/// <summary>
		/// Filters the engagement list by the row's client key. A row with no client clears the
		/// filter.
		/// </summary>
		public void ResetEngagementList([NotNull] UltraGridRow gridRow)
		{
			if (gridRow == null) throw new ArgumentNullException("gridRow");
			int? clientId = null;
			if (gridRow.Cells != null && gridRow.Band != null && gridRow.Band.Columns.Exists("client_KEY")) {
				clientId = gridRow.Cells["client_KEY"].Value as int?;
			}
			_engagementList.FilterByClientKey = clientId;
		}

		void ApplyActivityMethodFilter()
		{
			// Guarded because the property setters can run before OnInitializeLayout has created
			// the lists.
			if (_activityList != null && !DesignMode) {
				ApplyActivityFilters();
			}
		}

		void ApplyClientActivityClassFilter()
		{
			if (_activityList != null && !DesignMode) {
				ApplyActivityFilters();
			}
		}

		/// <summary>
		/// A null class leaves both administrative flags false. Administrative allows only
		/// administrative activities, and any other class allows only non-administrative ones. The
		/// activity method filter is applied to both the activity and task lists.
		/// </summary>
		void ApplyActivityFilters()
		{
			_activityList.FilterByActivityMethod = _activityMethodFilter;
			_taskList.FilterByActivityMethod = _activityMethodFilter;
			_activityList.FilterNonAdministrativeOnly = _clientActivityClassFilter != null && _clientActivityClassFilter.Value != ClientClass.Administrative;
			_activityList.FilterAdministrativeOnly = _clientActivityClassFilter != null && _clientActivityClassFilter.Value == ClientClass.Administrative;
		}

		public void SetFocusToEntry()
		{
			if (DataSource != null && DisplayLayout.Bands.Exists("Sheet_Entry")) {
				if (!Focused) {
					Focus();
				}
				// When adding rows is switched off, either on the band or by a band Default that
				// falls back to a layout No, the first existing row gets focus instead of the add
				// row.
				if (Rows.Band.Override.AllowAddNew == AllowAddNew.No ||
					Rows.Band.Override.AllowAddNew == AllowAddNew.Default && DisplayLayout.Override.AllowAddNew == AllowAddNew.No) {
					if (Rows.Count > 0) {
						Rows[0].Activate();
					}
				}
				else if (!HasColumnGroups()) {
					var column = GetFirstActivatableColumn();
					if (column == null) {
						Rows.TemplateAddRow.Activate();
					}
					else {
						Rows.TemplateAddRow.Cells[column].Activate();
					}

					SetFocusToActiveCellHandler();
				}
			}
		}

		/// <summary>
		/// Returns the visible tab-stop column with the smallest visible position, or null if there
		/// is none. For example, with tab-stop columns at positions 3 and 1, the column at 1 is
		/// returned. On a tie, the first column found is kept because the comparison is strict.
		/// </summary>
		UltraGridColumn GetFirstActivatableColumn()
		{
			int firstPos = Int32.MaxValue;
			UltraGridColumn desiredColumn = null;
			foreach (var gridColumn in DisplayLayout.Bands["Sheet_Entry"].Columns) {
				if (gridColumn.IsVisibleInLayout && gridColumn.TabStop && gridColumn.Header.VisiblePosition < firstPos) {
					firstPos = gridColumn.Header.VisiblePosition;
					desiredColumn = gridColumn;
				}
			}
			return desiredColumn;
		}

		public void SetFocusToActiveCellHandler()
		{
			if (ActiveRow != null && ActiveCell != null) {
				ActiveCell.Activate();
				// Cell selection is toggled before entering edit mode, and this only happens when
				// the cell can be edited.
				if (ActiveCell.CanEnterEditMode) {
					PerformAction(UltraGridAction.ToggleCellSel);
					PerformAction(UltraGridAction.EnterEditMode);
				}
			}
		}

		void ContextMenu_Popup(object sender, EventArgs e)
		{
			// Rebuilt on each popup. With no data source, the menu stays empty.
			_contextMenu.MenuItems.Clear();
			// cell can be null in one case - when mouse was right clicked on the grid and not over the cell or row
			// - we can't correctly indentify what the user wants to do with the grid in this case, so we display all items
			UltraGridCell cell = null;
			UltraGridRow row = null;
			if (DataSource != null) {
				_contextMenu.MenuItems.Add(0, _printGridMenuItem);
				_contextMenu.MenuItems.Add(1, _spellCheckMenuItem);

				// Hit-tests the cursor. If neither a cell nor a row is under it, the active cell
				// and then the active row are used instead.
				var uiElement = DisplayLayout.UIElement.ElementFromPoint(PointToClient(Cursor.Position));
				if (uiElement != null) {
					cell = uiElement.GetContext(typeof (UltraGridCell)) as UltraGridCell;
					if (cell == null) {
						row = uiElement.GetContext(typeof (UltraGridRow)) as UltraGridRow;
					}
				}
				if (row == null && cell == null) {
					cell = ActiveCell;
					if (cell == null) {
						row = ActiveRow;
					}
				}

				if (cell == null) {
					if (row != null) {
						row.Activate();
						if (row.Activation != Activation.Disabled) {
							_contextMenu.MenuItems.Add(2, _separateSpellDeleteMenuItem);
							_contextMenu.MenuItems.Add(3, _editSelectedTimeExpenseEntriesMenuItem);
							// Enabled only when more than one row is selected and at least one
							// selected row is not a group-by row.
							_editSelectedTimeExpenseEntriesMenuItem.Enabled = false;
							foreach (var gridRow in Selected.Rows.Cast<UltraGridRow>()) {
								if (!gridRow.IsGroupByRow) {
									_editSelectedTimeExpenseEntriesMenuItem.Enabled = Selected.Rows.Count > 1;
									break;
								}
							}
							_contextMenu.MenuItems.Add(4, _deleteEntryMenuItem);
						}
					}
				}
				else {
					cell.Activate();
					// Right-clicking a cell activates it and puts it in edit mode, so that the
					// cell editor's own menu items work on it.
					PerformAction(UltraGridAction.EnterEditMode);
					if (cell.Row.Activation != Activation.Disabled) {
						_contextMenu.MenuItems.Add(2, _separateSpellDeleteMenuItem);
						_contextMenu.MenuItems.Add(3, _editSelectedTimeExpenseEntriesMenuItem);
						_editSelectedTimeExpenseEntriesMenuItem.Enabled = Selected.Rows.Count > 1;
						_contextMenu.MenuItems.Add(4, _deleteEntryMenuItem);
						var contextMenu = cell.EditorComponentResolved as IContextMenu;
						if (contextMenu != null) {
							contextMenu.PrepareContextMenu(cell);
							var cm = contextMenu.ContextMenu;
							// Each insert at index i pushes later items down. The editor's items
							// therefore end up first, in their own order, followed by the
							// separator, print, spell check, separator, edit and delete. Copies
							// are added, so the editor's own menu keeps its items.
							if (cm.MenuItems.Count > 0) {
								_contextMenu.MenuItems.Add(0, _separatorMenuItem);
								for (int i = 0; i < cm.MenuItems.Count; i++) {
									_contextMenu.MenuItems.Add(i, cm.MenuItems[i].CloneMenu());
								}
							}
						}
					}
				}
			}
		}

		protected override void OnInitializeRow(InitializeRowEventArgs e)
		{
			base.OnInitializeRow(e);

			// Only first-time initialization of real Sheet_Entry data rows counts here.
			// Re-initialization, group-by rows and the untouched add row are skipped.
			if (e.Row.ListIndex >= 0 && !e.Row.IsGroupByRow && e.Row.Band.Key == "Sheet_Entry" && !e.ReInitialize && !e.Row.IsUnmodifiedTemplateAddRow) {
				var rowView = e.Row.ListObject as DataRowView;
				if (rowView != null && rowView.Row.RowState != DataRowState.Detached) {
					var roBillingRateEditor = ReadOnlyBillingRatesEditor;
					if (roBillingRateEditor != null) {
						// The read-only billing rate editor's data filter is created once and
						// reused for every row.
						roBillingRateEditor.DataFilter = roBillingRateEditor.DataFilter ?? new TimeEntryRateDataFilter(false);
						e.Row.Cells["billing_rate_type__description"].EditorComponent = roBillingRateEditor;
					}
				}
			}
		}

		void PrintGrid_Click(object sender, EventArgs e)
		{
			this.PrintPreviewSafely(RowPropertyCategories.Appearance);
		}

		void SpellCheck_Click(object sender, EventArgs e)
		{
			// Cell selection is toggled and background presenter tasks are allowed to finish
			// before the rows are walked.
			PerformAction(UltraGridAction.ToggleCellSel);
			Presenter.WaitForAllTasksToComplete();

			foreach (var gridRow in Rows) {
				// Changed rows are committed first, so the spell check sees their current values.
				if (gridRow.DataChanged && !gridRow.IsUnmodifiedTemplateAddRow) {
					gridRow.Update();
				}
				var rowView = gridRow.ListObject as DataRowView;
				if (gridRow.Activation == Activation.AllowEdit && rowView != null) {
					var currentRow = gridRow.IsActiveRow; 
					// Only editable data rows are checked. The flag passed tells the presenter
					// whether the row is not the active one, and the view keeps the current row in
					// place during the check.
					Presenter.TimeAndExpenseEntryView.PerformActionPreservingCurrentRow(() => Presenter.SpellCheckRow(rowView, !currentRow));
				}
			}
		}

		void DeleteEntry_Click(object sender, EventArgs e)
		{
			DeleteSelectedRows(true);
		}

		void DeleteSelectedRows(bool displayPrompt)
		{
			// With nothing selected, the active row is selected and deleted. With no usable active
			// row, nothing happens.
			if (Selected.Rows.Count == 0) {
				if (ActiveRow != null && ActiveRow.IsStillValid && ActiveRow.ListObject != null) {
					ActiveRow.Selected = true;
				}
				else {
					return;
				}
			}
			var keys = new List<int>(Selected.Rows.Count);
			foreach (UltraGridRow row in Selected.Rows) {
				if (row != null && row.IsStillValid) {
					var rowView = row.ListObject as DataRowView;
					if (rowView != null) {
						if (row.IsAddRow) {
							// Ending the edit commits a pending add row to the view before its key
							// is read.
							rowView.EndEdit();
						}
						keys.Add((int)rowView["sheet_entry_KEY"]);
					}
				}
			}
			if (Presenter != null && keys.Count > 0) {
				// Nothing reaches the presenter when no keys were collected.
				Presenter.DeleteRows(keys.ToArray(), displayPrompt, false);
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// IsTabbingToPreviousCell reads true only while the base class handles a Shift+Tab, so
			// code running during that call can tell which direction Tab is moving.
			using (_isTabbingToPreviousCell.BoundTo(keyData == (Keys.Shift | Keys.Tab))) {
				return base.ProcessDialogKey(keyData);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyData) {
				case Keys.Enter: {
					//Do NOT call ToggleTimer twice when hitting enter in the timer button & Enter as Tab is not set.
					if (ActiveCell != null && ActiveCell.Column.Key == "start_button" && e.KeyData == Keys.Enter && !UserPreferences.Instance.EnterAsTab) {
						((TimeEntryPresenter)Presenter).ToggleTimer((DataRowView)ActiveRow.ListObject);
					}
				}
					break;
				case Keys.OemQuotes | Keys.Control: // Ctrl + '
				{
					if (ActiveCell == null) {
						return;
					}
					// Ctrl+' copies the value from the row above, leaves edit mode and stops the
					// key from reaching the cell.
					CopyCellFromAbove(ActiveCell);
					PerformAction(UltraGridAction.ExitEditMode);
					e.SuppressKeyPress = true;
					e.Handled = true;
				}
					return;
				case Keys.Tab:
				default:
					base.OnKeyDown(e);
					break;
				case Keys.Tab | Keys.Shift:
					// Shift+Tab goes through ProcessDialogKey so that the previous-cell flag is
					// set while the grid moves.
					ProcessDialogKey(e.KeyData);
					break;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F4) {
				// F4 opens the comment dialog on edit-button cells, and the key counts as handled
				// only for text columns.
				if (ActiveCell != null && ActiveCell.StyleResolved == ColumnStyle.EditButton) {
					e.Handled = ShowStandardTextDialog(ActiveCell);
				}
			}
			base.OnKeyUp(e);
		}

		protected void SetGridSettings(UltraGridLayout layout, string settingsKey)
		{
			// A new settings object is created for the given key every time this is called.
			GridSettings = new CommonGridSettings(settingsKey);

			// need to set sort indicator on button columns because the grid is setup as to use them to set position
			foreach (var column in layout.Bands["Sheet_Entry"].Columns) {
				var key = column.Key;
				if (key == "start_button" || key == "project_link" || key == CustomFieldColumnKey || key == EducationCourseColumnKey)
					column.SortIndicator = SortIndicator.Disabled;
			}
		}

		/// <summary>
		/// Copies the value into the active cell from the same column of the previous sibling row,
		/// through the presenter, and then marks the row dirty. The cell's pending edit is
		/// cancelled first so it does not overwrite the copied value. Nothing happens when there is
		/// no previous sibling or either row has no DataRowView.
		/// </summary>
		void CopyCellFromAbove(UltraGridCell activeCell)
		{
			if (activeCell == null || !activeCell.IsDataCell) {
				return;
			}
			// note that the sibling row can be UnmodifiedTemplateAddRow if this row IS the first row
			var siblingRow = activeCell.Row.GetSibling(SiblingRow.Previous);
			if (siblingRow != null) {
				var siblingCell = siblingRow.Cells[activeCell.Column];
				var activeRowView = activeCell.Row.ListObject as DataRowView;
				var siblingRowView = siblingRow.ListObject as DataRowView;
				if (activeRowView != null && siblingRowView != null) {
					activeCell.CancelUpdate();

					Presenter.PopulateCellValueFromSource(siblingRowView.Row, activeRowView, siblingCell.Column.Key, true, false);
					Presenter.TimeAndExpenseEntryView.SetActiveRowDirty();
				}
			}
		}

		/// <summary>
		/// Updates the context menu texts, and updates the column captions when the Sheet_Entry
		/// band exists.
		/// </summary>
		public virtual void PerformTranslation()
		{
			_printGridMenuItem.Text = TimeAndExpenseEntryStrings.ReviewView_PrintGridMenuItemText;
			_spellCheckMenuItem.Text = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_SpellCheckMenuItemText;
			_editSelectedTimeExpenseEntriesMenuItem.Text = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_EditSelectedEntriesMenuItemText;
			_deleteEntryMenuItem.Text = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_DeleteEntryMenuItemText;
			if (DisplayLayout.Bands.Exists("Sheet_Entry")) {
				GridEffects.PerformTranslation(DisplayLayout.Bands["Sheet_Entry"], ColumnConfigurations);
			}
		}

		/// <summary>
		/// Updates only the tab stops of visible custom field columns from the user's preferences.
		/// Each column's current Hidden state is kept.
		/// </summary>
		public void UpdateCustomFieldTabStops()
		{
			foreach (var column in Presenter.CustomFieldValueQueryReference.Columns.VisibleColumns)
			{
				var gridColumn = DisplayLayout.Bands["Sheet_Entry"].Columns[column.ColumnName];
				if (!column.Invisible)
				{
					var userPreferenceCustomField = UserPreferences.Instance.GetCustomFieldDataRow(column.CustomFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey));
					UpdateCustomFieldColumnHiddenAndTabStop(column, gridColumn, userPreferenceCustomField, false);
				}
			}
		}

		public bool IgnoreSortChanges
		{
			get { return _ignoreSortChanges.Value; }
		}

		public bool IsTabbingToPreviousCell
		{
			get { return _isTabbingToPreviousCell.Value; }
		}

		public bool IsColumnHidden(string columnName)
		{
			// A missing band or column counts as hidden.
			if (!DisplayLayout.Bands.Exists("Sheet_Entry")) {
				return true;
			}
			
			var columns = DisplayLayout.Bands["Sheet_Entry"].Columns;
			return !columns.Exists(columnName) || columns[columnName].Hidden;
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
		/// <summary>
		/// Disposes the component container before the grid's own disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
