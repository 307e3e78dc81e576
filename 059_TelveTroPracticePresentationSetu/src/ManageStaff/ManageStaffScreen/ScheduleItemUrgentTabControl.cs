/*
 * Hosts three tabbed grids of schedule items: a general list, an urgent list and a potential list.
 * Each grid shows three levels: schedule item, then assigned staff, then that staff member's
 * upcoming schedule entries. Each refresh builds a SchedulesViewRestriction from the filters, the
 * selected staff, and the grid's visible columns and sort order. It runs the query through
 * ReadQueue and rebinds the grid when the models return, reselecting the previously active item.
 * Refreshes are gated by DetermineVisibleGrid, so only the grid on the selected tab is queried
 * unless a refresh is forced. Date range, check boxes, selected tab, filters, grid layouts and
 * tooltip delay persist under a key built from ParentSettingsKey. One context menu, rebuilt from
 * the row under the cursor and the user's privileges, opens add, edit, delete, generate and assign
 * actions, which then raise RefreshRow for the host.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolTip;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Implements ITranslator through PerformTranslation, which re-captions the grids, tabs and
	/// menu items from the current glossary terms. The host must assign DataService, ReadQueue and
	/// ParentSettingsKey before the control loads, because OnLoad and every refresh use them.
	/// </summary>
	public class ScheduleItemUrgentTabControl : UserControl, ITranslator
	{
		/// <summary>
		/// Raised with BoundTo(true) only inside SetUrgentTabVisibility. While it is set,
		/// tabControl_SelectedTabChanged still saves the selected tab name but returns before
		/// refreshing any grid.
		/// </summary>
		private readonly DynamicallyBindable<bool> _urgentTabVisibilitySetting = new DynamicallyBindable<bool>();
		/// <summary>
		/// Raised while RestoreSelectedTab and RestoreToolTipDelay run.
		/// tabControl_SelectedTabChanged returns at its first line while this is set, so selecting
		/// the saved tab neither saves the setting again nor starts a refresh.
		/// </summary>
		private readonly DynamicallyBindable<bool> _restoringSettings = new DynamicallyBindable<bool>();
		/// <summary>
		/// Raised around every assignment of a grid DataSource and around activating a newly added
		/// row. OnRowActivated checks it, so rebinding a grid neither raises RowActivated nor
		/// clears SelectedScheduleItemKey.
		/// </summary>
		private readonly DynamicallyBindable<bool> _settingGridDataSource = new DynamicallyBindable<bool>();
		/// <summary>
		/// Raised while SetToolTipDelayMenuItemsCheckState sets the Checked marks on the
		/// tooltip-delay menu items.
		/// </summary>
		private readonly DynamicallyBindable<bool> _restoringMenuItems = new DynamicallyBindable<bool>();

		/// <summary>
		/// Backing field for the lazily created Settings property.
		/// </summary>
		private CommonStringKeyValueSettings _settings;

		/// <summary>
		/// Loaded once in the constructor and shown on the urgent tab only while _urgentCount is
		/// above zero.
		/// </summary>
		private readonly Image _warningImage;
		/// <summary>
		/// Last urgent row count. It is kept so the parameterless UpdateUrgentText can redraw the
		/// tab title, for example after translation, without querying again.
		/// </summary>
		private int _urgentCount;
		/// <summary>
		/// Starts true and is set only by SetUrgentTabVisibility. While false, RefreshUrgent
		/// returns at once, even when forceRefresh is true.
		/// </summary>
		private bool _urgentTabVisible = true;

		/// <summary>
		/// Added to the context menu in the constructor, after the designer items. The Opening
		/// handler shows it only when the row under the cursor is a schedule entry row.
		/// </summary>
		private readonly ToolStripMenuItem _unscheduleToolStripMenuItem = new ToolStripMenuItem(Strings.ManageStaff_UrgentTabUnsheduleCalendarEntryMenuItem);
		private readonly ToolStripSeparator _unscheduleToolStripSeperator = new ToolStripSeparator();

		/// <summary>
		/// Extra searchable fields handed to both filter controls in OnLoad. The client and
		/// engagement captions are built from glossary terms and entity captions when the field
		/// initializer runs.
		/// </summary>
		private readonly List<GridColumnDescriptor> _gridSearchColumns = new List<GridColumnDescriptor>
		                                                                 {
		                                                                 	GridColumnDescriptor.ForString( Fields.ClientId.Name, StringFormatter.Format(SetupStrings.ScheduleItemUrgentTabControl_CientId, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Client ).Singular) ),
		                                                                 	GridColumnDescriptor.ForString( Fields.GalsaVelscription.Name, DesktopEntityExtensions.GetCaption( Formatter.CurrentUICulture, "Engagement", (string)EngagementEntity.GalsaVelscription ) ),
		                                                                 	GridColumnDescriptor.ForString( Fields.Description.Name, SetupStrings.ScheduleItemUrgentTabControl_Description ),
		                                                                 	new GridColumnDescriptor(ScheduleItemEntity.TargetStartDateUtc) {Label = SetupStrings.ScheduleItemUrgentTabControl_TargetStart},
		                                                                 	new GridColumnDescriptor(ScheduleItemEntity.TargetCompleteDateUtc) {Label = SetupStrings.ScheduleItemUrgentTabControl_TargetComplete},
		                                                                 };

		/// <summary>
		/// Raised after add, edit, delete, assign, generate, schedule and unschedule actions. The
		/// model is null where the caller first stores SelectedScheduleItemKey (recurring types,
		/// projects, schedule and edit-tasks). Otherwise it carries the affected item's model, so
		/// the host's handler decides how much to reload.
		/// </summary>
		internal event EventHandler<ManageStaff.Models.ModelEventArgs<ScheduleItemModelWithHours>> RefreshRow;
		/// <summary>
		/// Raised before an add form opens. A handler may put data in the event args; it becomes
		/// AddOnTheFlyData for every type except tasks.
		/// </summary>
		internal event EventHandler<ScheduleItemAddingEventArgs> ScheduleItemAdding;
		/// <summary>
		/// Raised only after an add form returns a new schedule item key.
		/// </summary>
		internal event EventHandler ScheduleItemAdded;
		/// <summary>
		/// Raised by OnRowActivated, which stays silent while a grid data source is being assigned.
		/// </summary>
		internal event RowEventHandler RowActivated;

		public ScheduleItemUrgentTabControl()
		{
			this.InitializeComponent();

			// Under the Visual Studio designer everything below is skipped, so no images, grids or
			// menus are set up at design time.
			if ( ZenlelixEnvironment.InVisualStudio ) return;

			// Acts as both a whitelist and an order for band-0 columns. InitializeGridLayout hides
			// every band-0 column whose key is missing from this list and then applies this order.
			this.ColumnVisibleOrder = new[]
			                          {
			                          	"ScheduleItemTypeKey",
			                          	"ClientId",
			                          	"ClientSort",
			                          	"Description",
			                          	"RemainingHours",
			                          	"ScheduledHours",
			                          	"UnscheduledHours",
			                          	"TargetStartDateLocal",
			                          	"TargetCompleteDateLocal",
			                          };

			// Alias to the selection control's date range. The schedule-item and potential
			// restrictions and the StartDateLocal and EndDateLocalExclusive properties read from
			// it.
			this.DateRangeSelectionControl = this._scheduleItemSelectionControl.DateRangeSelectionControl;

			this._warningImage = Images.Loader.LoadImage( "Warning" );

			// Each grid gets its own refresh method as the column-chooser close callback. The
			// restrictions request only the database fields of visible band-0 columns, so a newly
			// shown column needs a new query to get its data.
			InitializeGrid( this._scheduleItemsGrid, this.RefreshScheduleItems );
			InitializeGrid( this._urgentGrid, this.RefreshUrgent );
			InitializeGrid( this._potentialGrid, this.RefreshPotential );

			// Appended after the designer items, so the unschedule entry and its separator sit at
			// the end of the menu.
			this._scheduleItemContextMenu.Items.Add( this._unscheduleToolStripSeperator );
			this._scheduleItemContextMenu.Items.Add( this._unscheduleToolStripMenuItem );

			this._unscheduleToolStripMenuItem.Click += unscheduleMenuItem_Click;

			//Reset the merge action for the tools, this is to restore the tools to acting as they did if the menu is merged with another (QS-96689)
			foreach ( var tool in this._scheduleItemContextMenu.Items )
			{
				// Only the Add item uses Append when the menu is merged; every other item,
				// including the two unschedule items added just above, is set to MatchOnly.
				if ( tool == this._addToolStripMenuItem )
					((ToolStripItem)tool).MergeAction = MergeAction.Append;
				else
					((ToolStripItem)tool).MergeAction = MergeAction.MatchOnly;
			}
		}

		/// <summary>
		/// Applies the shared grid setup. SelectTypeRow is overridden to ExtendedAutoDrag after the
		/// single-row-select effect. AllowDelete is turned on so a delete request reaches
		/// BeforeRowsDeleted, where GridDeleteRows decides whether the row really goes.
		/// </summary>
		private static void InitializeGrid( CommonAccessGrid grid, Action refreshMethod )
		{
			grid.ApplyStandardEffect();
			grid.ApplySingleRowSelectEffect();
			grid.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
			grid.ApplyReadOnlyEffect();
			grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
			grid.ApplyColumnChooserOnCloseEffect( refreshMethod );
			GridEffects.ApplyGroupByEffect( grid.DisplayLayout );
			grid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		internal ScheduleItemSelectionControl ScheduleItemSelectionControl
		{
			get { return this._scheduleItemSelectionControl; }
		}


		/// <summary>
		/// Every refresh enqueues its query here. It is dereferenced without a check, so it must be
		/// set before the first refresh.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public BackgroundTaskQueue ReadQueue { get; set; }

		/// <summary>The key of the parent screen settings (i.e. ManageStaffSreen settings)</summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public string ParentSettingsKey { get; set; }

		/// <summary>
		/// Used for queries on the UI thread. Each queued background query runs on a clone created
		/// with DataService.Clone().
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public IDataService DataService { get; set; }

		/// <summary>
		/// A null delegate means no staff restriction. A delegate that returns null makes the
		/// schedule-item and urgent grids bind an empty list, and leaves the potential grid with no
		/// restriction and so an empty list.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false ), CanBeNull]
		internal Func<int?> SelectedStaff { get; set; }

		/// <summary>
		/// Hiding the selection control also makes GetScheduleItemsRestriction send Open,
		/// Unassigned and Unscheduled as false, whatever the check boxes show.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public bool ScheduleItemGridOptionsVisible
		{
			get { return this._scheduleItemSelectionControl.Visible; }
			set { this._scheduleItemSelectionControl.Visible = value; }
		}

		/// <summary>
		/// Matches the designer, which adds the potential tab hidden.
		/// </summary>
		[DefaultValue( false )]
		public bool PotentialTabVisible
		{
			get { return this._potentialTabPageControl.Tab.Visible; }
			set { this._potentialTabPageControl.Tab.Visible = value; }
		}

		/// <summary>
		/// When not null, this fixed key list replaces the date range, search filter and staff
		/// restriction of the schedule-item grid.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public IEnumerable<int> ScheduleItemKeys { get; set; }

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public IEnumerable<string> ColumnVisibleOrder { get; set; }

		public CommonAccessGrid ScheduleItemsGrid
		{
			get { return this._scheduleItemsGrid; }
		}

		public CommonAccessGrid UrgentGrid
		{
			get { return this._urgentGrid; }
		}

		public CommonAccessGrid PotentialGrid
		{
			get { return this._potentialGrid; }
		}

		/// <summary>
		/// Key to reselect after the next rebind of the visible grid.
		/// SetDataSourcePreservingActiveRow clears it after reselecting, and OnRowActivated clears
		/// it after raising RowActivated.
		/// </summary>
		[DefaultValue( null )]
		public int? SelectedScheduleItemKey { get; set; }

		/// <summary>
		/// Created on first use and then cached. A parent key of "Parent" gives
		/// "Parent.ScheduleItemUrgentTabControl", and grids and filters add suffixes such as
		/// ".UrgentGrid" or ".potentialGrid.Filter".
		/// </summary>
		private CommonStringKeyValueSettings Settings
		{
			get { return this._settings ?? (this._settings = new CommonStringKeyValueSettings( this.ParentSettingsKey + ".ScheduleItemUrgentTabControl" )); }
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// Hooked before the design-time return, so the tab handler is attached even under the
			// designer.
			this._tabControl.SelectedTabChanged += tabControl_SelectedTabChanged;

			if ( ZenlelixEnvironment.InVisualStudio ) return;

			this._scheduleItemSelectionControl.DataService = this.DataService;

			//Restore date range values from the settings
			this._scheduleItemSelectionControl.RestoreDateRangeSelectionControlValues( this.Settings );
			this._scheduleItemSelectionControl.DateChanged += _scheduleItemSelectionControl_DateChanged;

			//Restore filterByCheckBox settings
			bool? open = this.Settings.GetBoolean( "openCheckBox" );
			bool? unassigned = this.Settings.GetBoolean( "unassignedCheckBox" );
			bool? unscheduled = this.Settings.GetBoolean( "unscheduledCheckBox" );
			this._scheduleItemSelectionControl.OpenChecked = open.HasValue ? open.Value : true;
			this._scheduleItemSelectionControl.UnassignedChecked = unassigned.HasValue ? unassigned.Value : false;
			this._scheduleItemSelectionControl.UnscheduledHoursChecked = unscheduled.HasValue ? unscheduled.Value : false;

			this._scheduleItemSelectionControl.OpenCheckedChanged += _filterByCheckBox_CheckedChanged;
			this._scheduleItemSelectionControl.UnassignedCheckedChanged += _filterByCheckBox_CheckedChanged;
			this._scheduleItemSelectionControl.UnscheduledHoursCheckedChanged += _filterByCheckBox_CheckedChanged;

			// Applying this filter calls RefreshScheduleItems with the event's filter and no
			// forcing, so it only queries while the schedule-item tab is selected.
			this._scheduleItemSelectionControl.LoadFilter( new LoadFilterArgs
			{
				FilterListName = "Schedule_Item",
				ApplyFilterEventHandler = this._scheduleItemGridFilterSingleLine_ApplyFilter,
				FilterSettings = new CommonFilterSettings( this.Settings.Key + ".scheduleItemGrid.Filter" ),
				AdditionalSearchFields = this._gridSearchColumns
			} );

			this._potentialFilterSingleLine.LoadFilter( new LoadFilterArgs
			{
				FilterListName = "Schedule_Item",
				ApplyFilterEventHandler = this._potentialGridFilterSingleLine_ApplyFilter,
				FilterSettings = new CommonFilterSettings( this.Settings.Key + ".potentialGrid.Filter" ),
				AdditionalSearchFields = this._gridSearchColumns
			} );

			// Binds a one-row placeholder to each grid so that InitializeLayout runs and the
			// bands, including "UrgentDescription", exist before real data arrives and before
			// PerformTranslation reads them.
			this.InitializeGridBinding( this._scheduleItemsGrid );
			this.InitializeGridBinding( this._urgentGrid );
			this.InitializeGridBinding( this._potentialGrid );
		}

		/// <summary>
		/// The placeholder wraps an empty ScheduleItemModel bound to DataService. The assignment
		/// runs under _settingGridDataSource so any row activation it causes does not raise
		/// RowActivated.
		/// </summary>
		private void InitializeGridBinding( CommonAccessGrid grid )
		{
			var standardItems = new List<ScheduleItemModelWithHours>();
			standardItems.Add( new ScheduleItemModelWithHours { ScheduleItemModel = new ScheduleItemModel( this.DataService ) } );

			using ( this._settingGridDataSource.BoundTo( true ) )
				grid.DataSource = standardItems;
		}

		private void _scheduleItemSelectionControl_DateChanged( object sender, EventArgs e )
		{
			//Save the date range settings
			this._scheduleItemSelectionControl.SaveDateRangeSelectionControlValues( this.Settings );

			this.RefreshScheduleItems();
		}

		private void _filterByCheckBox_CheckedChanged( object sender, EventArgs e )
		{
			//Save the settings
			this.Settings.SetBoolean( "openCheckBox", this._scheduleItemSelectionControl.OpenChecked );
			this.Settings.SetBoolean( "unassignedCheckBox", this._scheduleItemSelectionControl.UnassignedChecked );
			this.Settings.SetBoolean( "unscheduledCheckBox", this._scheduleItemSelectionControl.UnscheduledHoursChecked );

			this.RefreshScheduleItems();
		}

		private void _scheduleItemsGrid_InitializeLayout( object sender, InitializeLayoutEventArgs e )
		{
			// GridSettings is detached while the columns are laid out and reattached afterwards
			// under a key of its own for this grid below Settings.Key.
			this._scheduleItemsGrid.GridSettings = null;

			InitializeGridLayout( this._scheduleItemsGrid );

			UltraGridBand reasonBand = e.Layout.Bands["UrgentDescription"];
			// The schedule-item and potential grids hide the urgent reasons band and keep its
			// column out of the column chooser. Only the urgent grid shows it.
			reasonBand.Hidden = true;
			reasonBand.Columns[0].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
			reasonBand.Override.SelectTypeRow = SelectType.Single;

			this._scheduleItemsGrid.GridSettings = new CommonGridSettings( this.Settings.Key + ".ScheduleItemGrid" );
		}

		private void _urgentGrid_InitializeLayout( object sender, InitializeLayoutEventArgs e )
		{
			this._urgentGrid.GridSettings = null;

			InitializeGridLayout( this._urgentGrid );

			UltraGridBand reasonBand = e.Layout.Bands["UrgentDescription"];
			// This band stays visible on the urgent grid because RefreshUrgent fills
			// UrgentDescription with the reasons each row matched.
			reasonBand.Override.SelectTypeRow = SelectType.Single;

			this._urgentGrid.GridSettings = new CommonGridSettings( this.Settings.Key + ".UrgentGrid" );
		}

		private void _potentialGrid_InitializeLayout( object sender, InitializeLayoutEventArgs e )
		{
			this._potentialGrid.GridSettings = null;

			InitializeGridLayout( this._potentialGrid );

			UltraGridBand reasonBand = e.Layout.Bands["UrgentDescription"];
			reasonBand.Hidden = true;
			reasonBand.Columns[0].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
			reasonBand.Override.SelectTypeRow = SelectType.Single;

			this._potentialGrid.GridSettings = new CommonGridSettings( this.Settings.Key + ".PotentialGrid" );
		}

		/// <summary>
		/// Expects at least four bands: schedule item, staff, schedule entry, and the band
		/// captioned as urgent reasons. Band headers and column captions come from glossary terms,
		/// with Description and StaffDescription handled separately.
		/// </summary>
		private static void TranslateGridColumns( CommonAccessGrid grid )
		{
			UltraGridLayout layout = grid.DisplayLayout;

			UltraGridBand scheduleItemBand = layout.Bands[0];

			scheduleItemBand.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ScheduleItem ).Plural;

			foreach ( UltraGridBand band in grid.DisplayLayout.Bands )
			{
				foreach ( UltraGridColumn column in band.Columns )
				{
					// Description takes the Schedule_Item entity caption and StaffDescription a
					// formatted staff term. Every other column in every band goes through
					// GridColumnCaptionSetter.
					if ( column.Key == "Description" )
						column.Header.Caption = DesktopEntityExtensions.GetCaption( Formatter.CurrentUICulture, "Schedule_Item", (string)ScheduleItemEntity.Description );
					else if ( column.Key == "StaffDescription" )
						column.Header.Caption = StringFormatter.Format( SetupStrings.ManageStaff_AssignmentsGrid_StaffDescription, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Staff ).Singular );
					else
						GridColumnCaptionSetter.SetCaption( column );
				}
			}

			UltraGridBand staffBand = layout.Bands[1];
			staffBand.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Staff ).Singular;

			UltraGridBand scheduleEntryBand = layout.Bands[2];
			scheduleEntryBand.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleBand_HeaderCaption;

			UltraGridBand urgentBand = layout.Bands[3];
			urgentBand.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_UrgentBandCaption;
		}

		private void InitializeGridLayout( CommonAccessGrid grid )
		{
			UltraGridLayout layout = grid.DisplayLayout;

			layout.ViewStyle = ViewStyle.MultiBand;

			//schedule item band (first level)
			UltraGridBand scheduleItemBand = layout.Bands[0];

			// A grid whose override is set to Never keeps that; the designer sets it on the
			// potential grid. Otherwise band-0 rows always show an indicator, because assignments
			// are loaded only when a row is first expanded.
			if ( grid.DisplayLayout.Override.ExpansionIndicator != ShowExpansionIndicator.Never )
				scheduleItemBand.Override.ExpansionIndicator = ShowExpansionIndicator.Always;

			//This is to gray out the text of the Schedule Item Type Column, since this is a hidden but needed column
			scheduleItemBand.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
			// The band's header clicks use ExternalSortMulti. The grid therefore only records the
			// sort, and the sort is applied by the query via GetGridSortElements after
			// AfterSortChange.
			scheduleItemBand.ApplyTransparentTextEffect( "ScheduleItemTypeKey" );
			scheduleItemBand.ApplyColumnChooserEffectToTopBandOnly();

			grid.ApplyHashTotalEffect();
			var scheduleItemBandSummaries = scheduleItemBand.Summaries;
			foreach ( UltraGridColumn scheduleItemBandColumn in scheduleItemBand.Columns )
			{
				// ConfigureScheduleItemColumn returns true for columns it handled. Otherwise the
				// two hour columns are right-aligned with hours formatting and a hash total, and
				// any other column is hidden and dropped from the column chooser.
				if ( !AssignmentsGridWithResultLimitPanelControl.ConfigureScheduleItemColumn( scheduleItemBandColumn ) )
				{
					if ( scheduleItemBandColumn.Key == "ScheduledHours" )
					{
						scheduleItemBandColumn.CellAppearance.TextHAlign = HAlign.Right;
						scheduleItemBandColumn.SetColumnCalculatorHours( ScheduleEntryEntity.ScheduleEntryScheduledHours );
						scheduleItemBandColumn.AddColumnHashHours( ScheduleEntryEntity.ScheduleEntryScheduledHours, scheduleItemBandSummaries );
					}
					else if ( scheduleItemBandColumn.Key == "UnscheduledHours" )
					{
						scheduleItemBandColumn.CellAppearance.TextHAlign = HAlign.Right;
						scheduleItemBandColumn.SetColumnCalculatorHours( ScheduleEntryEntity.ScheduleEntryScheduledHours );
						scheduleItemBandColumn.AddColumnHashHours( ScheduleEntryEntity.ScheduleEntryScheduledHours, scheduleItemBandSummaries );
					}
					else
					{
						scheduleItemBandColumn.Hidden = true;
						scheduleItemBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					}
				}
				// Whatever was configured above, ColumnVisibleOrder has the last word on
				// visibility. A column the shared configuration shows but that is missing from the
				// list ends up hidden, and a hidden one that is listed is shown again.
				scheduleItemBandColumn.Hidden = !this.ColumnVisibleOrder.Contains( scheduleItemBandColumn.Key );
			}

			scheduleItemBand.ApplyBooleanCheckImageColumnEffect();
			scheduleItemBand.Columns.SetColumnVisibleOrder( this.ColumnVisibleOrder );

			//staff band (second level)
			UltraGridBand staffBand = layout.Bands[1];

			// Staff rows show an expansion indicator only when they have schedule entries to
			// expand into.
			staffBand.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
			staffBand.Override.SelectTypeRow = SelectType.Single;

			// Every staff column is first hidden and excluded, then only StaffId,
			// StaffDescription, StaffLevelId and ScheduledHours are exposed again.
			foreach ( UltraGridColumn staffBandColumn in staffBand.Columns )
			{
				staffBandColumn.Hidden = true;
				staffBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

				if ( staffBandColumn.Key == "StaffId" )
				{
					staffBandColumn.Hidden = false;
					staffBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
				else if ( staffBandColumn.Key == "StaffDescription" )
				{
					staffBandColumn.Hidden = false;
					staffBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
				else if ( staffBandColumn.Key == "StaffLevelId" )
				{
					staffBandColumn.Hidden = false;
					staffBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
				else if ( staffBandColumn.Key == "ScheduledHours" )
				{
					staffBandColumn.SetColumnCalculatorHours( ScheduleEntryEntity.ScheduleEntryScheduledHours );
					staffBandColumn.CellAppearance.TextHAlign = HAlign.Right;
					staffBandColumn.Hidden = false;
					staffBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
			}

			//scheduleEntry band (third level)
			UltraGridBand scheduleEntryBand = layout.Bands[2];

			// Entry rows are the deepest level, so they never show an expansion indicator.
			scheduleEntryBand.Override.ExpansionIndicator = ShowExpansionIndicator.Never;
			scheduleEntryBand.Override.SelectTypeRow = SelectType.Single;

			scheduleEntryBand.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleBand_HeaderCaption;

			foreach ( UltraGridColumn scheduleEntryBandColumn in scheduleEntryBand.Columns )
			{
				scheduleEntryBandColumn.Hidden = true;
				scheduleEntryBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

				if ( scheduleEntryBandColumn.Key == "Start" )
				{
					// LoadAssignments fills Start and End from UTC fields, so this data filter
					// shows them in local time.
					scheduleEntryBandColumn.Editor.DataFilter = new DateUtcToLocalTimeDataFilter();
					scheduleEntryBandColumn.Hidden = false;
					scheduleEntryBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
				else if ( scheduleEntryBandColumn.Key == "End" )
				{
					scheduleEntryBandColumn.Editor.DataFilter = new DateUtcToLocalTimeDataFilter();
					scheduleEntryBandColumn.Hidden = false;
					scheduleEntryBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
				else if ( scheduleEntryBandColumn.Key == "Hours" )
				{
					scheduleEntryBandColumn.Hidden = false;
					scheduleEntryBandColumn.CellAppearance.TextHAlign = HAlign.Right;
					scheduleEntryBandColumn.SetColumnCalculatorHours( ScheduleItemEntity.BudgetedHours );
					scheduleEntryBandColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
				}
			}

			// Captions are set after the layout, so they reflect the glossary terms current when
			// InitializeLayout fires.
			TranslateGridColumns( grid );
		}

		private void _urgentGrid_InitializeRow( object sender, InitializeRowEventArgs e )
		{
			// Only schedule item rows get the type icon and tooltip; staff and entry rows are left
			// alone.
			if ( e.Row.Band.Index != 0 ) return;
			ScheduleItemsView.SetScheduleItemIconAndToolTip( e, "ScheduleItemTypeKey" );
		}

		private void _scheduleItemsGrid_InitializeRow( object sender, InitializeRowEventArgs e )
		{
			if ( e.Row.Band.Index != 0 ) return;
			ScheduleItemsView.SetScheduleItemIconAndToolTip( e, "ScheduleItemTypeKey" );
		}

		private void _potentialGrid_InitializeRow( object sender, InitializeRowEventArgs e )
		{
			if ( e.Row.Band.Index != 0 ) return;
			ScheduleItemsView.SetScheduleItemIconAndToolTip( e, "ScheduleItemTypeKey" );
		}

		private void _scheduleItemGridFilterSingleLine_ApplyFilter( object sender, ApplyFilterEventArgs e )
		{
			// Uses the filter from the event arguments rather than the control's CurrentFilter,
			// and does not force, so it only queries while the tab is visible.
			this.RefreshScheduleItems( e, false );
		}

		private void _potentialGridFilterSingleLine_ApplyFilter( object sender, ApplyFilterEventArgs e )
		{
			this.RefreshPotential( e );
		}

		private void _scheduleItemsGrid_DoubleClickRow( object sender, DoubleClickRowEventArgs e )
		{
			GridDoubleClickRow( e.Row );
		}

		private void _urgentGrid_DoubleClickRow( object sender, DoubleClickRowEventArgs e )
		{
			GridDoubleClickRow( e.Row );
		}

		private void _potentialGrid_DoubleClickRow( object sender, DoubleClickRowEventArgs e )
		{
			GridDoubleClickRow( e.Row );
		}

		/// <summary>
		/// Handles double-clicks in all three grids and the Edit menu item. Band 0 opens the item
		/// for editing, band 1 toggles expansion of a staff row, and band 2 opens the entry. A null
		/// row, for example when the cursor was never over a row, does nothing.
		/// </summary>
		private void GridDoubleClickRow( [CanBeNull] UltraGridRow row )
		{
			if ( row == null ) return;

			if ( row.Band.Index == 0 )
			{
				// Schedule Item

				ScheduleItemModelWithHours scheduleItemModel = (ScheduleItemModelWithHours)row.ListObject;

				EditScheduleItem( scheduleItemModel );
			}
			else if ( row.Band.Index == 1 )
			{
				// Staff

				if ( row.Expanded )
				{
					// A double-click on an expanded staff row collapses it with all its children;
					// a collapsed one expands only if it has child rows.
					row.CollapseAll();
				}
				else if ( row.HasChild() )
				{
					row.ExpandAll();
				}
			}
			else if ( row.Band.Index == 2 )
			{
				// Assigned entry, open for editing
				UltraGridRow parentRow = row.ParentRow.ParentRow;
				ScheduleEntryAssignmentModel amodel = (ScheduleEntryAssignmentModel)row.ListObject;
				var smodel = (ScheduleItemModelWithHours)parentRow.ListObject;

				ScheduleBaseView.OpenScheduleItemOrEntryForm( amodel.ScheduleItemKey, amodel.ScheduleEntryKey, (ScheduleItemType)smodel.ScheduleItemTypeKey, FindForm(), this.DataService );
				// Requeries just this item in whichever grid is visible, then also tells the host,
				// since the entry change may affect the item.
				RefreshSingleGridRow( amodel.ScheduleItemKey );

				// We simply assume a change to the schedule entry might cause us to need to refresh the selected
				// schedule item (because it may be affected by the changes in the schedule entry.
				this.OnRefreshRow( smodel );
			}
		}

		/// <summary>
		/// Returns true only when exactly one row is passed, that row holds a schedule item, and
		/// DeleteScheduleItem reports success. Deleting a staff or entry row returns false, so the
		/// grid cancels the deletion.
		/// </summary>
		private bool GridDeleteRows( UltraGridRow[] rows )
		{
			// Only allow deletion of a single selected row at a time, since this does not work right at all with multiple selected rows (delete doesn't delete, doesn't reselect anything, etc.)
			if ( rows.Length > 1 )
			{
				MessageBox.Show( this.FindForm(), SetupStrings.ScheduleItemUrgentTabControl_MultipleDeleteError, BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error );

				return false;
			}

			UltraGridRow row = rows[0];
			var model = row.ListObject as ScheduleItemModelWithHours;
			return model != null && DeleteScheduleItem( model );
		}

		private void _urgentGrid_BeforeRowsDeleted( object sender, BeforeRowsDeletedEventArgs e )
		{
			// The grid's own delete prompt is suppressed. GridDeleteRows decides, and a false
			// result cancels the deletion.
			e.DisplayPromptMsg = false;
			e.Cancel = !GridDeleteRows( e.Rows );
		}

		private void _scheduleItemsGrid_BeforeRowsDeleted( object sender, BeforeRowsDeletedEventArgs e )
		{
			e.DisplayPromptMsg = false;
			e.Cancel = !GridDeleteRows( e.Rows );
		}

		private void _potentialGrid_BeforeRowsDeleted( object sender, BeforeRowsDeletedEventArgs e )
		{
			e.DisplayPromptMsg = false;
			e.Cancel = !GridDeleteRows( e.Rows );
		}

		/// <summary>
		/// Copies the event to a local before the null check and passes the model, which may be
		/// null, unchanged.
		/// </summary>
		private void OnRefreshRow( [CanBeNull] ScheduleItemModelWithHours model )
		{
			EventHandler<ManageStaff.Models.ModelEventArgs<ScheduleItemModelWithHours>> handler = this.RefreshRow;
			if ( handler != null )
			{
				handler( this, new ManageStaff.Models.ModelEventArgs<ScheduleItemModelWithHours> { Model = model } );
			}
		}

		private void _urgentGrid_BeforeRowExpanded( object sender, CancelableRowEventArgs e )
		{
			// The urgent grid passes false, so its rows keep their expansion indicator even when
			// no staff is assigned.
			GridBeforeRowExpanded( e.Row, false );
		}

		private void _scheduleItemsGrid_BeforeRowExpanded( object sender, CancelableRowEventArgs e )
		{
			GridBeforeRowExpanded( e.Row, true );
		}

		private void _potentialGrid_BeforeRowExpanded( object sender, CancelableRowEventArgs e )
		{
			GridBeforeRowExpanded( e.Row, true );
		}

		/// <summary>
		/// Loads assignments lazily on first expansion of a schedule item row. A model that already
		/// has staff is not queried again. With hiding allowed, a row that still has no staff loses
		/// its indicator; on the urgent grid such a row queries again at every expansion.
		/// </summary>
		private void GridBeforeRowExpanded( UltraGridRow row, bool allowHideExpansionIndicator )
		{
			var scheduleItem = row.ListObject as ScheduleItemModelWithHours;
			if ( scheduleItem == null || scheduleItem.Staff.Count > 0 ) return;

			if ( row.Band.Index == 0 )
			{
				LoadAssignments( scheduleItem );
				if ( allowHideExpansionIndicator && scheduleItem.Staff.Count == 0 )
					row.ExpansionIndicator = ShowExpansionIndicator.Never;
			}
		}

		/// <summary>
		/// Runs one query for two tables: assignments joined to staff and left-joined to staff
		/// level, so StaffLevelId may be null, and, when requested, the item's schedule entries
		/// from now onward. One StaffWithHours is built per assignment row, each holding only the
		/// entries for its own staff key.
		/// </summary>
		internal void LoadAssignments( ScheduleItemModelWithHours parent, bool loadScheduleEntries = true )
		{
			int scheduleItemKey = parent.ScheduleItemKey;

			Expression queryAssignments = Entities.ScheduleItemAssignment
				.DropAllBut( Fields.ScheduleItemKey, Fields.StaffKey )
				.Join( Entities.Staff.DropAllBut( Fields.StaffKey, Fields.Description, Fields.StaffId, Fields.StaffLevelKey ), Fields.StaffKey )
				.LeftJoin( Entities.StaffLevel.DropAllBut( Fields.StaffLevelKey, Fields.StaffLevelId ), Fields.StaffLevelKey )
				.Restrict( Fields.ScheduleItemKey == scheduleItemKey );

			// The current time comes from TrainingDateOverride, converted to UTC, and is the start
			// of the open-ended entry range.
			DateTime now = TrainingDateOverride.Instance.Now.ToUniversalTime();

			Expression queryScheduleEntries;
			TableQuery[] query;

			if ( loadScheduleEntries )
			{
				var range = new DateTimeRange( now, DateTime.MaxValue.ToUniversalTime() );
				queryScheduleEntries = Entities.ScheduleEntryWithinRange( TrainingDateOverride.Instance.Now.ToUniversalTime(), range )
					.Restrict( Fields.ScheduleItemKey == scheduleItemKey )
					.DropAllBut( Fields.StaffKey, Fields.ScheduleEntryKey, Fields.ScheduleItemKey, Fields.ScheduleEntryStartUtc, Fields.ScheduleEntryEndUtc, Fields.ScheduleEntryScheduled, Fields.ScheduleEntryScheduledWithinRange );

				query = new[] { new TableQuery( "Schedule_Item_Assignment", queryAssignments ), new TableQuery( "Schedule_Entry", queryScheduleEntries ) };
			}
			else
				query = new[] { new TableQuery( "Schedule_Item_Assignment", queryAssignments ) };

			DataSet ds = this.DataService.QueryTables( query );
			DataTable dtAssignments = ds.Tables["Schedule_Item_Assignment"];

			// With no assignment rows the method returns before clearing, so an existing Staff
			// list is left as it was.
			if ( dtAssignments == null || dtAssignments.Rows.Count <= 0 ) return;

			// Cleared before refilling, so calling this again does not duplicate staff rows.
			parent.Staff.Clear();
			foreach ( DataRow da in dtAssignments.Rows )
			{
				int staffKey = da.Field<int>( Fields.StaffKey.Name );

				var staffWithHoursModel = new StaffWithHours
				{
					StaffKey = staffKey,
					StaffDescription = da.Field<string>( Fields.Description.Name ),
					StaffId = da.Field<string>( Fields.StaffId.Name ),
					StaffLevelId = da.Field<string>( Fields.StaffLevelId.Name )
				};

				if ( loadScheduleEntries )
				{
					// Scheduled time within the range is divided by 60 and rounded to two places,
					// halves away from zero. For example, 95 gives 1.58 hours and 45 gives 0.75.
					var scheduleEntryModels = ds.Tables["Schedule_Entry"]
						.AsEnumerable()
						.Where( x => (int)x[(string)ScheduleEntryEntity.ScheduleItemKey] == scheduleItemKey && (int)x[(string)ScheduleEntryEntity.StaffKey] == staffKey )
						.Select( x => new ScheduleEntryAssignmentModel
						{
							Start = x.Field<DateTime>( Fields.ScheduleEntryStartUtc.Name ),
							End = x.Field<DateTime>( Fields.ScheduleEntryEndUtc.Name ),
							Hours = Math.Round( (decimal)(x.Field<int>( Fields.ScheduleEntryScheduledWithinRange.Name )) / 60, 2, MidpointRounding.AwayFromZero ),
							Parent = staffWithHoursModel,
							// Temporarily store the primary keys in model for future operations
							ScheduleEntryKey = x.Field<int>( Fields.ScheduleEntryKey.Name ),
							ScheduleItemKey = x.Field<int>( Fields.ScheduleItemKey.Name )
						} );
					// The query is materialized into the BindingList, so the entries are fixed at
					// load time and not re-evaluated.
					staffWithHoursModel.ScheduleEntries = new BindingList<ScheduleEntryAssignmentModel>( scheduleEntryModels.ToList() );
				}
				parent.Staff.Add( staffWithHoursModel );
			}
		}

		/// <summary>
		/// Saves the selected tab name, or null when the selected tab is hidden or none of the
		/// three. It then refreshes the newly selected grid and raises RowActivated for the row
		/// active on it.
		/// </summary>
		private void tabControl_SelectedTabChanged( object sender, SelectedTabChangedEventArgs e )
		{
			if ( this._restoringSettings.Value )
				return;

			// Save the selected tab
			string tabSetting = null;
			if ( this._tabControl.SelectedTab == this._scheduleItemTabPageControl.Tab )
				tabSetting = "schedule";
			else if ( this._urgentTabPageControl.Tab.Visible && this._tabControl.SelectedTab == this._urgentTabPageControl.Tab )
				tabSetting = "urgent";
			else if ( this._potentialTabPageControl.Tab.Visible && this._tabControl.SelectedTab == this._potentialTabPageControl.Tab )
				tabSetting = "potential";
			this.Settings.SetString( "SelectedTab", tabSetting );

			// When urgent tab is loading from the setup load for testing visibility of the tab
			if ( this._urgentTabVisibilitySetting.Value )
				return;

			// The refreshes are queued, so this is the row that was active before the new data
			// arrives. Rebinding later may replace it.
			UltraGridRow activeRow = null; 
			if ( e.Tab == this._scheduleItemTabPageControl.Tab && e.Tab.Visible )
			{
				RefreshScheduleItems();
				activeRow = this._scheduleItemsGrid.ActiveRow;
			}
			if ( e.Tab == this._urgentTabPageControl.Tab && e.Tab.Visible )
			{
				RefreshUrgent();
				activeRow = this._urgentGrid.ActiveRow;
			}
			if ( e.Tab == this._potentialTabPageControl.Tab && e.Tab.Visible )
			{
				RefreshPotential();
				activeRow = this._potentialGrid.ActiveRow;
			}

			if(activeRow != null)
			{
				this.OnRowActivated( activeRow );
			}
		}

		/// <summary>
		/// Parameterless form used as the column-chooser callback and by BeginInvoke after a sort
		/// change.
		/// </summary>
		public void RefreshUrgent()
		{
			RefreshUrgent( false );
		}

		public void RefreshUrgent( bool forceRefresh )
		{
			// A disabled urgent tab never refreshes. Otherwise the refresh is skipped unless
			// forced or the urgent grid is the one visible.
			if ( !this._urgentTabVisible || (!forceRefresh && this.DetermineVisibleGrid() != this._urgentGrid) )
				return;

			int? staffKey = null;
			if ( this.SelectedStaff != null )
			{
				staffKey = this.SelectedStaff();
				if ( !staffKey.HasValue )
				{
					// Consider no staff selected to mean no work (an all empty-grid, in this case) to be performed.
					UpdateUrgentText( 0 );
					using ( this._settingGridDataSource.BoundTo( true ) )
						this._urgentGrid.DataSource = new List<ScheduleItemModelWithHours>();
					return;
				}
			}

			this._urgentGrid.LoadingIndicatorVisible = true;
			// Clears the grid's current tooltip so one built for an old row is not shown while
			// loading.
			this._toolTipManager.SetUltraToolTip( this._urgentGrid, null );

			// A null restriction means no urgency reasons are configured. The query is still
			// queued, but it returns an empty list, and the title shows no count.
			SchedulesViewRestriction urgentRestriction = this.GetUrgentRestriction( staffKey, null );

			// The limit and sort are read on the UI thread before enqueueing, so the background
			// function reads no controls.
			int rowLimitCount = this._urgentResultLimitIndicatorPanel.ResultLimit;
			IEnumerable<SortElement> gridSortElements = GetGridSortElements( this._urgentGrid );
			// The first delegate queries with a cloned data service. The second applies the models
			// and first checks IsDisposed, because the control may be gone by then.
			this.ReadQueue.EnqueueSkippableFunction( () =>
			{
				if ( urgentRestriction == null )
					return new List<ScheduleItemModelWithHours>();
				DataTable dt = SchedulesViewData.GetScheduleItemTable( this.DataService.Clone(), urgentRestriction, rowLimitCount, gridSortElements );
				return SchedulesViewData.GetScheduleItemModels( dt );
			}, models =>
			{
				if ( this.IsDisposed )
					return;

				UpdateUrgentText( models.Count );

				if ( urgentRestriction != null )
				{
					foreach ( ScheduleItemModelWithHours model in models )
					{
						ScheduleItemModel scheduleItemModel = model.ScheduleItemModel;
						// Condition i produced a boolean column urgent_restriction{i}, and the
						// indexed Where keeps the texts whose column is true. With conditions A, B
						// and C and flags false, true, true, the reasons are B's and C's texts.
						// Models without a ScheduleItemModel get no reasons.
						List<string> reasons = scheduleItemModel == null
							? new List<string>()
							: urgentRestriction.Conditions
								.Where( ( t, c ) => scheduleItemModel.DataSourceRow.Field<bool>( "urgent_restriction" + c ) )
								.Select( t => t.Item2 ).ToList();
						model.UrgentDescription = new ReadOnlyCollection<string>( reasons );
					}
				}

				// Preserve the expanded status of the active row.
				SetDataSourcePreservingActiveRow( this._urgentGrid, models );

				this._urgentGrid.LoadingIndicatorVisible = false;

				// Enable/Disable the button
				this._urgentResultLimitIndicatorContainerPanel.Visible = models.Count >= rowLimitCount;
			} );
		}

		/// <summary>Get an expression that determines updates are required for the urgent grid data source</summary>
		/// <param name="staffKey">The staff key, if provided it will only return data for that specific selected staff</param>
		/// <param name="scheduleItemKey">Optional schedule item key to limit the results to only include row for this schedule item</param>
		/// <returns>Null is returned when no urgency reasons are configured, which implies the urgent tab should always be empty.
		/// If any urgency reasons are configured, it will return the basic restriction for any urgent schedule item (and any other provided restriction).</returns>
		[CanBeNull]
		private SchedulesViewRestriction GetUrgentRestriction( int? staffKey, int? scheduleItemKey )
		{
			// ORs every configured urgency condition into one restriction and exposes each
			// condition as a named extra column, so the result can tell which condition matched.
			// Two conditions, for example, give c0 OR c1 with columns urgent_restriction0 and
			// urgent_restriction1.
			var conditions = AssignmentsData.UrgentTabScheduleItemRestriction( this.DataService ).ToArray();

			var extendedColumns = new Dictionary<string, Expression>();
			Expression restriction = null;
			for ( int i = 0; i < conditions.Length; i++ )
			{
				var condition = conditions[i];

				string columnName = "urgent_restriction" + i;
				extendedColumns.Add( columnName, condition.Item1 );
				restriction |= condition.Item1;
			}

			// If we have no reasons, there is no urgent restriction, we will return null
			if ( (object)restriction == null ) return null;

			// Limits the result to items that have an assignment row for the given staff key.
			if ( staffKey.HasValue )
				restriction &= Fields.ScheduleItemKey
					.In( Entities.ScheduleItemAssignment.Restrict( Fields.StaffKey == staffKey.Value )
						.DropAllBut( Fields.ScheduleItemKey ) );

			if ( scheduleItemKey.HasValue )
				restriction &= Fields.ScheduleItemKey == scheduleItemKey.Value;

			// The visible band-0 column keys are mapped to database fields,
			// TargetCompleteDateExclusiveUtc is added, and the urgency columns are unioned in. The
			// union also drops any duplicate names.
			IEnumerable<string> columnKeys = GroupByWeekGridController.GetVisibleColumnKeys( this._urgentGrid, 0 );
			List<string> requiredColumns = SchedulesViewData.PropertyNameToDatabaseField( columnKeys )
				// For SortOrder( 0 - incomplete, 1 - complete )
				.Concat( new[] { ScheduleItemEntity.TargetCompleteDateExclusiveUtc.ColumnName } )
				.Union( extendedColumns.Keys )
				.ToList();

			var now = TrainingDateOverride.Instance.Now.ToUniversalTime();
			var range = new DateTimeRange( now, DateTime.MaxValue.ToUniversalTime() );

			// Urgent results always use Open true and Unassigned and Unscheduled false, whatever
			// the check boxes on the schedule-item tab say.
			return new SchedulesViewRestriction
			{
				DateRange = range,
				RestrictionExpression = restriction,
				RequiredColumnNames = requiredColumns,
				Conditions = conditions,
				ExtendedColumns = extendedColumns,
				Open = true,
				Unassigned = false,
				Unscheduled = false,
			};
		}

		/// <summary>
		/// Stores the count first, because the parameterless overload reads only the field.
		/// </summary>
		private void UpdateUrgentText( int count )
		{
			this._urgentCount = count;
			this.UpdateUrgentText();
		}

		private void UpdateUrgentText()
		{
			// Zero or less shows the plain title with no image. Any positive count shows the
			// warning image and a culture-formatted count in the title, for example 3 for three
			// rows.
			if ( this._urgentCount <= 0 )
			{
				this._urgentTabPageControl.Tab.Appearance.Image = null;
				this._urgentTabPageControl.Tab.Text = Strings.ManageStaff_UrgentTabUrgentTabTitle;
			}
			else
			{
				this._urgentTabPageControl.Tab.Appearance.Image = this._warningImage;
				this._urgentTabPageControl.Tab.Text = StringFormatter.Format( Strings.ManageStaff_UrgentTabUrgentTabTitleWithCount, Formatter.FormatInteger( this._urgentCount, Formatter.CurrentCulture, true ) );
			}
		}


		public void RefreshPotential()
		{
			// Uses the potential filter control's current filter.
			RefreshPotential( this._potentialFilterSingleLine.CurrentFilter );
		}

		private void RefreshPotential( ApplyFilterEventArgs currentFilter )
		{
			// The potential grid has no forced mode; it only refreshes while its tab is selected.
			if ( this.DetermineVisibleGrid() != this._potentialGrid )
				return;
			SchedulesViewRestriction potentialRestriction = this.GetPotentialRestriction( null, currentFilter );
			// With no staff delegate or no selected staff, no query runs and the grid is bound to
			// an empty list.
			if ( potentialRestriction == null )
			{
				using ( this._settingGridDataSource.BoundTo( true ) )
					this._potentialGrid.DataSource = new List<ScheduleItemModelWithHours>();
				return;
			}

			this._potentialGrid.LoadingIndicatorVisible = true;
			this._toolTipManager.SetUltraToolTip( this._potentialGrid, null );

			int rowLimitCount = this._potentialResultLimitIndicatorPanel.ResultLimit;
			IEnumerable<SortElement> gridSortElements = GetGridSortElements( this._potentialGrid );
			this.ReadQueue.EnqueueSkippableFunction( () =>
			{
				DataTable dt = SchedulesViewData.GetScheduleItemTable( this.DataService.Clone(), potentialRestriction, rowLimitCount, gridSortElements );
				return SchedulesViewData.GetScheduleItemModels( dt );
			}, models =>
			{
				if ( this.IsDisposed )
					return;

				// Preserve the expanded status of the active row.
				SetDataSourcePreservingActiveRow( this._potentialGrid, models );

				this._potentialGrid.LoadingIndicatorVisible = false;

				// Enable/Disable the button
				this._potentialResultLimitIndicatorContainerPanel.Visible = models.Count >= rowLimitCount;
			} );
		}

		/// <summary>
		/// A key refreshes only that item's row in the visible grid. Null refreshes all three grids
		/// without forcing, which in practice means only the visible one.
		/// </summary>
		internal void RefreshGrids( int? scheduleItemKeyToRefresh )
		{
			if ( scheduleItemKeyToRefresh != null )
			{
				RefreshSingleGridRow( scheduleItemKeyToRefresh.Value );
			}
			else
			{
				RefreshGrids( false );
			}
		}

		/// <summary>
		/// Forcing makes the schedule-item grid and an enabled urgent tab query even when hidden.
		/// The potential grid still refreshes only when visible.
		/// </summary>
		internal void RefreshGrids( bool forceRefresh )
		{
			RefreshScheduleItems( forceRefresh );
			RefreshUrgent( forceRefresh );
			RefreshPotential();
		}

		internal void RefreshScheduleItems()
		{
			RefreshScheduleItems( false );
		}

		public void RefreshScheduleItems( bool forceRefresh )
		{
			RefreshScheduleItems( this._scheduleItemSelectionControl.CurrentFilter, forceRefresh );
		}

		private void RefreshScheduleItems( ApplyFilterEventArgs e, bool forceRefresh )
		{
			// Unless forced, only the visible schedule-item grid is queried.
			if ( !forceRefresh && this.DetermineVisibleGrid() != this._scheduleItemsGrid )
				return;

			int? staffKey = null;
			if ( this.SelectedStaff != null )
			{
				staffKey = this.SelectedStaff();
				// The selected staff delegate returned no key, so the grid is emptied and nothing
				// is queried.
				if ( staffKey == null )
				{
					// Consider no staff selected to mean no work (an all empty-grid, in this case) to be performed.
					using ( this._settingGridDataSource.BoundTo( true ) )
						this._scheduleItemsGrid.DataSource = new List<ScheduleItemModelWithHours>();
					return;
				}
			}

			this._scheduleItemsGrid.LoadingIndicatorVisible = true;
			this._toolTipManager.SetUltraToolTip( this._scheduleItemsGrid, null );

			// The filter in e, the date range, the selected staff and the check boxes all go into
			// this restriction.
			SchedulesViewRestriction scheduleItemRestriction = this.GetScheduleItemsRestriction( staffKey, null, e );
			int rowLimitCount = this._scheduleItemResultLimitIndicatorPanel.ResultLimit;
			IEnumerable<SortElement> gridSortElements = GetGridSortElements( this._scheduleItemsGrid );
			this.ReadQueue.EnqueueSkippableFunction( () =>
			{
				DataTable dt = SchedulesViewData.GetScheduleItemTable( this.DataService.Clone(), scheduleItemRestriction, rowLimitCount, gridSortElements );
				return SchedulesViewData.GetScheduleItemModels( dt );
			}, models =>
			{
				if ( this.IsDisposed )
					return;

				// Preserve the expanded status of the active row.
				SetDataSourcePreservingActiveRow( this._scheduleItemsGrid, models );

				this._scheduleItemsGrid.LoadingIndicatorVisible = false;

				// Enable/Disable the button
				this._scheduleItemResultLimitContainerPanel.Visible = models.Count >= rowLimitCount;
			} );
		}

		/// <summary>
		/// Rebinds the grid and reselects one item. SelectedScheduleItemKey wins if set. Otherwise
		/// the key comes from the active row if it is selected, walking up through parents. An
		/// active entry row, for example, gives its grandparent item's key.
		/// </summary>
		private void SetDataSourcePreservingActiveRow( CommonAccessGrid grid, IList<ScheduleItemModelWithHours> models )
		{
			int? scheduleItemKeyToSelect = this.SelectedScheduleItemKey;
			UltraGridRow activeRow = grid.ActiveRow;

			if ( !scheduleItemKeyToSelect.HasValue && activeRow != null && activeRow.Selected )
			{
				// Get the schedule item key from the active row
				for ( UltraGridRow row = activeRow; row != null; row = row.ParentRow )
				{
					var model = row.ListObject as ScheduleItemModelWithHours;
					if ( model != null )
					{
						scheduleItemKeyToSelect = model.ScheduleItemKey;
						break;
					}
				}
			}
			// Guarded, so the activation caused by rebinding raises no RowActivated.
			using ( this._settingGridDataSource.BoundTo( true ) )
				grid.DataSource = models;

			// Reselection happens only on the visible grid. Otherwise SelectedScheduleItemKey is
			// kept for a later rebind.
			if ( scheduleItemKeyToSelect != null && this.DetermineVisibleGrid() == grid )
			{
				SelectGridRow( grid.Rows, scheduleItemKeyToSelect );
				this.SelectedScheduleItemKey = null;
			}
		}

		/// <summary>
		/// Search the grid for a row with the matching schedule item key and set it as the active and selected item.
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="scheduleItemKey"></param>
		/// <returns>True if a row is found and selected, otherwise false.</returns>
		private bool SelectGridRow( IEnumerable<UltraGridRow> rows, int? scheduleItemKey )
		{
			// Loop through each grid row looking for the schedule item key.
			foreach ( UltraGridRow gridRow in rows )
			{
				// If the row is a group by row then recurse through the child rows, skipping the rest of this iteration if nothing was found.
				if ( gridRow.IsGroupByRow && this.SelectGridRow( gridRow.ChildBands[0].Rows, scheduleItemKey ) )
					return true;

				// Check the row for the matching schedule item key.
				var model = gridRow.ListObject as ScheduleItemModelWithHours;
				if ( model != null && model.ScheduleItemKey == scheduleItemKey )
				{
					// Activating an already active row is not relied on to notify the host, so
					// RowActivated is raised directly in that case.
					if ( gridRow.Activated )
					{
						this.OnRowActivated( gridRow );
					}
					else
					{
						gridRow.Activate();
					}
					gridRow.Selected = true;
					// Scrolls within the first row scroll region so the reselected row is in view.
					gridRow.Band.Layout.RowScrollRegions[0].ScrollRowIntoView( gridRow );
					return true;
				}
			}
			return false;
		}

		[NotNull]
		private SchedulesViewRestriction GetScheduleItemsRestriction( int? staffKey, int? scheduleItemKey, ApplyFilterEventArgs currentFilter )
		{
			Expression scheduleItemsRestriction;
			if ( this.ScheduleItemKeys == null )
			{
				scheduleItemsRestriction = SchedulesViewData.ScheduleItemsWithinRangeRestriction( TrainingDateOverride.Instance.Now, this.DateRangeSelectionControl.StartDateLocal, this.DateRangeSelectionControl.EndDateLocal )
				                           & FilterTools.BuildSearchFilterRestriction( DataService, Fields.ScheduleItemKey, currentFilter );
				if ( staffKey.HasValue )
					scheduleItemsRestriction &= Fields.ScheduleItemKey.In( Entities.ScheduleItemAssignment.Restrict( Fields.StaffKey == staffKey.Value ).DropAllBut( Fields.ScheduleItemKey ) );
			}
			else
				scheduleItemsRestriction = Fields.ScheduleItemKey.In( this.ScheduleItemKeys.Select( value => new Expression( value ) ) );

			if ( scheduleItemKey.HasValue )
				scheduleItemsRestriction &= Fields.ScheduleItemKey == scheduleItemKey.Value;

			IEnumerable<string> columnKeys = GroupByWeekGridController.GetVisibleColumnKeys( this._scheduleItemsGrid, 0 );
			// Only fields behind visible band-0 columns are requested, which is why closing the
			// column chooser triggers a refresh.
			List<string> requiredColumns = SchedulesViewData.PropertyNameToDatabaseField( columnKeys ).ToList();

			// The entry date range always runs from now to the maximum date, while the item's own
			// date range comes from the selection control.
			var range = new DateTimeRange( TrainingDateOverride.Instance.Now.ToUniversalTime(), DateTime.MaxValue.ToUniversalTime() );
			return new SchedulesViewRestriction
			{
				DateRange = range,
				RestrictionExpression = scheduleItemsRestriction,
				RequiredColumnNames = requiredColumns,

				Open = this._scheduleItemSelectionControl.Visible && this._scheduleItemSelectionControl.OpenChecked,
				Unassigned = this._scheduleItemSelectionControl.Visible && this._scheduleItemSelectionControl.UnassignedCheckVisible && this._scheduleItemSelectionControl.UnassignedChecked,
				Unscheduled = this._scheduleItemSelectionControl.Visible && this._scheduleItemSelectionControl.UnscheduledHoursChecked,
			};
		}

		[CanBeNull]
		private SchedulesViewRestriction GetPotentialRestriction( int? scheduleItemKey, ApplyFilterEventArgs currentFilter )
		{
			if ( this.SelectedStaff == null )
				return null;
			int? staffKey = this.SelectedStaff();
			if ( !staffKey.HasValue )
				return null;

			Expression scheduleItemsRestriction = SchedulesViewData.ScheduleItemsWithinRangeRestriction( TrainingDateOverride.Instance.Now, this.DateRangeSelectionControl.StartDateLocal, this.DateRangeSelectionControl.EndDateLocal )
			                                      & FilterTools.BuildSearchFilterRestriction( DataService, Fields.ScheduleItemKey, currentFilter )
			                                      & Fields.IsOpenNow == true
			                                      & Fields.ScheduleItemKey.NotIn( Entities.ScheduleItemAssignment.DropAllBut( Fields.ScheduleItemKey ) );
			if ( scheduleItemKey != null )
				scheduleItemsRestriction &= Fields.ScheduleItemKey == scheduleItemKey.Value;

			IEnumerable<string> columnKeys = GroupByWeekGridController.GetVisibleColumnKeys( this._potentialGrid, 0 );
			List<string> requiredColumns = SchedulesViewData.PropertyNameToDatabaseField( columnKeys ).ToList();

			var schedulesViewRestriction = new SchedulesViewRestriction
			{
				DateRange = new DateTimeRange( TrainingDateOverride.Instance.Now.ToUniversalTime(), DateTime.MaxValue.ToUniversalTime() ),
				RestrictionExpression = scheduleItemsRestriction,
				RequiredColumnNames = requiredColumns,
				RestrictScheduleItemsQualifiedForStaffKey = staffKey.Value
			};

			return schedulesViewRestriction;
		}

		/// <summary>
		/// Requeries one item for the given grid. Exactly one row back updates the existing model
		/// in place, or adds a new model if the item was not shown. Any other count removes the old
		/// model, since the item no longer matches this grid.
		/// </summary>
		private void RefreshSingleGridRow( [NotNull] CommonPreferenceGrid grid, int scheduleItemKey )
		{
			// The existing row and its expanded state are captured before the query, so the row
			// can be expanded again afterwards.
			UltraGridRow gridRow = FindGridRow( grid.Rows, scheduleItemKey );
			ScheduleItemModelWithHours model;
			bool expand;
			if ( gridRow == null )
			{
				model = null;
				expand = false;
			}
			else
			{
				model = gridRow.ListObject as ScheduleItemModelWithHours;
				expand = gridRow.Expanded;
			}

			grid.LoadingIndicatorVisible = true;
			this._toolTipManager.SetUltraToolTip( grid, null );

			SchedulesViewRestriction restriction;
			if ( grid == this._scheduleItemsGrid )
				restriction = this.GetScheduleItemsRestriction( null, scheduleItemKey, this._scheduleItemSelectionControl.CurrentFilter );
			else if ( grid == this._urgentGrid )
				restriction = this.GetUrgentRestriction( null, scheduleItemKey );
			else
				restriction = this.GetPotentialRestriction( scheduleItemKey, this._potentialFilterSingleLine.CurrentFilter );
			// A null restriction, for example no configured urgency reasons or no selected staff,
			// means no query is made.
			if ( restriction == null )
			{
				return;
			}

			// No row limit and no sort, since at most this one item is wanted.
			this.ReadQueue.EnqueueSkippableFunction( () => SchedulesViewData.GetScheduleItemTable( this.DataService.Clone(), restriction, null, null ), table =>
			{
				if ( this.IsDisposed )
					return;

				// Only list data sources are patched. The grid is bound to this same list, so Add
				// and Remove followed by Rows.Refresh change what it shows.
				if ( grid.DataSource is List<ScheduleItemModelWithHours> models )
				{
					if ( table != null && table.Rows.Count == 1 )
					{
						// Use a hash set to speed up Contains checks within fill.
						DataRow row = table.Rows[0];
						var columns = new HashSet<string>( row.Table.Columns.Cast<DataColumn>().Select( column => column.ColumnName ) );

						// We are either adding an entry to the the redrawn grid (if there was none earlier) or replacing the one that exists with the updated information.
						if ( model == null )
						{
							// We don't have the model, add a new one to the model list.
							var newModel = new ScheduleItemModelWithHours();
							newModel.Fill( row, columns );
							models.Add( newModel );

							grid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.FireInitializeRow );

							// select and activate the newly added row
							UltraGridRow activeRow = FindGridRow( grid.Rows, scheduleItemKey );
							if ( activeRow != null )
							{
								// Guarded, so activating the new row does not raise RowActivated
								// on the host.
								using ( this._settingGridDataSource.BoundTo( true ) )
								{
									activeRow.Activate();
									activeRow.Selected = true;
								}

								grid.DisplayLayout.RowScrollRegions[0].ScrollRowIntoView( activeRow );
							}
						}
						else
						{
							// We have a matching mode object, remove the previously known staff, update prorperties and re-add the new information.
							model.Staff.Clear();
							model.Fill( row, columns );
							grid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.FireInitializeRow );
						}

						// This is a bit of a hack, but the refresh does not regenerate the rows, which is sort of OK for grouped by week (SP:103413)
						// but then the rows (after refresh) don't have children and expanding them does nothing.  This here regenerates the group by rows' subrows.
						if ( gridRow != null )
						{
							// This here also collapses any changes made in regeneration as mentioned above (since it's a separate logical operation).
							gridRow.CollapseAll();
							if ( expand )
								gridRow.ExpandAll();
						}
					}
					else if ( model != null )
					{
						// The rows are refreshed only if the model was actually in the list.
						if ( models.Remove( model ) )
							grid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.FireInitializeRow );
					}

					// The urgent title follows the list size. Removing one of four rows, for
					// example, shows a count of 3.
					if ( grid == this._urgentGrid )
					{
						this.UpdateUrgentText( models.Count );
					}
				}
				grid.LoadingIndicatorVisible = false;
			} );
		}

		/// <summary>
		/// Maps each sorted band-0 column to a database column through PropertyToColumnMap, falling
		/// back to the column key itself, and passes ScheduleItemKey as the extra key column. The
		/// list is materialized so the queued query gets a fixed set.
		/// </summary>
		private static IEnumerable<SortElement> GetGridSortElements( UltraGrid grid )
		{
			SortedColumnsCollection sortedColumns = grid.DisplayLayout.Bands[0].SortedColumns;
			return sortedColumns.GetSortElements(
				x => AssignmentsGridWithResultLimitPanelControl.PropertyToColumnMap( x ) ?? x,
				null,
				new[] { (string)ScheduleItemEntity.ScheduleItemKey } ).ToList();
		}

		/// <summary>
		/// Does nothing when none of the three tabs is selected.
		/// </summary>
		public void RefreshSingleGridRow( int scheduleItemKey )
		{
			CommonAccessGrid grid = this.DetermineVisibleGrid();
			if ( grid == null ) return;
			this.RefreshSingleGridRow( grid, scheduleItemKey );
		}

		/// <summary>
		/// Searches top-level rows depth-first, descending only into group-by rows. Staff and entry
		/// bands are not searched, so only schedule item rows can match.
		/// </summary>
		private static UltraGridRow FindGridRow( IEnumerable<UltraGridRow> rows, int scheduleItemKey )
		{
			foreach ( UltraGridRow row in rows )
			{
				if ( row.IsGroupByRow )
				{
					UltraGridRow foundRow = FindGridRow( row.ChildBands[0].Rows, scheduleItemKey );
					if ( foundRow != null )
						return foundRow;
				}
				else
				{
					var model = row.ListObject as ScheduleItemModelWithHours;
					if ( model != null && model.ScheduleItemKey == scheduleItemKey )
						return row;
				}
			}
			return null;
		}

		/// <summary>
		/// The tab is shown only when the host allows it and the user preference is enabled. Any
		/// tab change this causes saves the tab setting but triggers no refresh.
		/// </summary>
		internal void SetUrgentTabVisibility( bool urgentTabAvailable )
		{
			this._urgentTabVisible = urgentTabAvailable && UserPreferences.Instance.UrgentTabEnabled;

			using ( this._urgentTabVisibilitySetting.BoundTo( true ) )
				this._urgentTabPageControl.Tab.Visible = this._urgentTabVisible;
		}

		public void PerformTranslation()
		{
			GlossaryTerms terms = GlossaryTerms.Instance;

			// The potential filter is translated here; the schedule-item filter lives inside the
			// selection control.
			this._potentialFilterSingleLine.PerformTranslation();

			// Captions the single column of the urgent reasons band on the urgent grid.
			UltraGridBand urgentBand = this._urgentGrid.DisplayLayout.Bands["UrgentDescription"];
			urgentBand.Columns[0].Header.Caption = Strings.ManageStaff_UrgentGrid_Reaason;

			TranslateGridColumns( this._scheduleItemsGrid );
			TranslateGridColumns( this._urgentGrid );
			TranslateGridColumns( this._potentialGrid );

			// We need to reset the tooltips for any glossary terms we've changed.  Unfortunately this also clears formatting information that we aren't hanging on to (to recreate it),
			// so we just have to be lazier and just clear it.
			ResetGridRowToolTip( this._scheduleItemsGrid );
			ResetGridRowToolTip( this._urgentGrid );
			ResetGridRowToolTip( this._potentialGrid );

			this._scheduleItemsGrid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.ReloadData );
			this._urgentGrid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.ReloadData );
			this._potentialGrid.Rows.Refresh( Infragistics.Win.UltraWinGrid.RefreshRow.ReloadData );

			this._scheduleItemTabPageControl.Tab.Text = terms.GetGlossaryTerm( CustomTerm.ScheduleItem ).Plural;
			this._assignToToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabAssignToMenuItem;

			this._addToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabAddMenuItem;
			this._addScheduledPhoneCallToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.ScheduledPhoneCalls ).Singular;
			this._addScheduledBenefitToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.ScheduledBenefits ).Singular;
			this._addMeetingToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.Meeting ).Singular;
			this._addToDoToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.ToDo ).Singular;
			this._addProjectToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.Project ).Singular;
			this._addTaskToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.Task ).Singular;
			this._addEducationCourseToolStripMenuItem.Text = terms.GetGlossaryTerm( CustomTerm.EducationCourse ).Singular;

			this._editToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabEditMenuItem;
			this._deleteToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabDeleteMenuItem;
			this._editTasksProjectToolStripMenuItem.Text = StringFormatter.Format( Strings.ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject, terms.GetGlossaryTerm( CustomTerm.Project ).Singular );
			this._generateNextToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabGenerateNextProjectMenuItem;
			this._scheduleToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabScheduleMenuItem;

			this._infotipToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabInfoTipMenuItem;
			this._instantToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabInstantMenuItem;
			this._shortDelayToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabShortDelayMenuItem;
			this._longDelayToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabLongDelayMenuItem;
			this._noneToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabNoneMenuITem;

			this._potentialResultLimitIndicatorPanel.IconToolTip = string.Empty;
			this._potentialFilterSingleLine.SearchNullText = Strings.FilterSingleLine_SearchNullText;

			this._urgentResultLimitIndicatorPanel.IconToolTip = string.Empty;

			this._urgentOptionsButton.Text = Strings.Ellipsis;
			this._urgentUserPreferenceLabel.Text = Strings.ScheduleItemUrgentTab_UrgentUserPreferences;

			this._tabControl.Tabs["scheduleItem"].Text = terms.GetGlossaryTerm( CustomTerm.ScheduleItem ).Plural;
			this._tabControl.Tabs["potential"].Text = Strings.ManageStaff_UrgentTabPotentialTabTitle;
			// This sets the plain urgent title; UpdateUrgentText at the end puts the count and
			// image back from _urgentCount.
			this._tabControl.Tabs["urgent"].Text = Strings.ManageStaff_UrgentTabUrgentTabTitle;

			this._potentialFilterSingleLine.SearchNullText = Strings.FilterSingleLine_SearchNullText;
			this._unscheduleToolStripMenuItem.Text = Strings.ManageStaff_UrgentTabUnsheduleCalendarEntryMenuItem;

			UpdateUrgentText();
		}

		/// <summary>
		/// Restores the saved tab under the restoring guard, so nothing is saved or refreshed here
		/// and the caller must refresh afterwards. "urgent" is honored only when the urgent-tab
		/// preference is enabled, and any other or missing value selects the schedule-item tab.
		/// </summary>
		public void RestoreSelectedTab()
		{
			using ( this._restoringSettings.BoundTo( true ) )
			{
				// Restore the selected tab
				string selectedTabSetting = this.Settings.GetString( "SelectedTab" );
				if ( selectedTabSetting == "urgent" && UserPreferences.Instance.UrgentTabEnabled )
					this._tabControl.SelectedTab = this._urgentTabPageControl.Tab;
				else if ( selectedTabSetting == "potential" )
					this._tabControl.SelectedTab = this._potentialTabPageControl.Tab;
				else
					this._tabControl.SelectedTab = this._scheduleItemTabPageControl.Tab;
			}
		}

		/// <summary>
		/// Not guarded, so the tab handler saves the choice and refreshes the schedule-item grid.
		/// </summary>
		public void SetScheduleItemTabSelected()
		{
			this._tabControl.SelectedTab = this._scheduleItemTabPageControl.Tab;
		}

		/// <summary>
		/// Raises RowActivated and then clears SelectedScheduleItemKey, so a row the user activated
		/// overrides any pending reselection. Both are skipped while a data source is being
		/// assigned.
		/// </summary>
		protected void OnRowActivated( UltraGridRow activeRow )
		{
			// Only fire event when not actively refreshing the grids
			if ( !this._settingGridDataSource.Value )
			{
				RowEventHandler handler = this.RowActivated;
				if ( handler != null )
				{
					handler( this, new RowEventArgs( activeRow ) );
				}
				this.SelectedScheduleItemKey = null;
			}
		}

		/// <summary>
		/// Activations on a grid whose tab is not selected are ignored.
		/// </summary>
		private void _scheduleItemsGrid_AfterRowActivate( object sender, EventArgs e )
		{
			// Located on grid event instead of map to row selected to ensure the activated event is fired not just active.
			if ( this.DetermineVisibleGrid() == this._scheduleItemsGrid )
			{
				OnRowActivated( this._scheduleItemsGrid.ActiveRow );
			}
		}

		private void _urgentGrid_AfterRowActivate( object sender, EventArgs e )
		{
			// Located on grid event instead of map to row selected to ensure the activated event is fired not just active.
			if ( this.DetermineVisibleGrid() == this._urgentGrid )
			{
				OnRowActivated( this._urgentGrid.ActiveRow );
			}
		}

		private void _potentialGrid_AfterRowActivate( object sender, EventArgs e )
		{
			// Located on grid event instead of map to row selected to ensure the activated event is fired not just active.
			if ( this.DetermineVisibleGrid() == this._potentialGrid )
			{
				OnRowActivated( this._potentialGrid.ActiveRow );
			}
		}

		/// <summary>
		/// Without the scheduling preference privilege, checked against
		/// ServiceManager.CurrentDataService, only an information message is shown. Otherwise the
		/// preferences dialog opens on its "Scheduling" page for the staff key of DataService's
		/// authorization.
		/// </summary>
		private void _urgentOptionsButton_Click( object sender, EventArgs e )
		{
			if ( !ServiceManager.CurrentDataService.Authorization.Privileges.HasRole( Privileges.CSP_Data_UserPref_Scheduling ) )
			{
				MessageBox.Show( this, Strings.ManageStaff_UrgentTabOpenOptionsErrorMessage,
					BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Information );
				return;
			}
			UserPreferencesSetupForm.ShowUserPreferencesDialog( this, this.DataService.Authorization.StaffKey, false, "Scheduling" );
		}

		private void _scheduleItemResultLimitIndicatorPanel_ResultLimitIncreased( object sender, EventArgs e )
		{
			// A higher limit needs a new query, since rows beyond the old limit were never
			// fetched.
			this.RefreshScheduleItems();
		}

		private void _urgentResultLimitIndicatorPanel_ResultLimitIncreased( object sender, EventArgs e )
		{
			this.RefreshUrgent();
		}

		/// <summary>
		/// Only band-0 sorts matter, because the sort is sent to the row-limited query. BeginInvoke
		/// defers the refresh until after the grid has finished handling the sort event.
		/// </summary>
		private void _scheduleItemsGrid_AfterSortChange( object sender, BandEventArgs e )
		{
			if ( e.Band.Index != 0 )
				return;

			this.BeginInvoke( (Action)this.RefreshScheduleItems );
		}

		private void _urgentGrid_AfterSortChange( object sender, BandEventArgs e )
		{
			if ( e.Band.Index != 0 )
				return;

			this.BeginInvoke( (Action)this.RefreshUrgent );
		}

		private void _potentialGrid_AfterSortChange( object sender, BandEventArgs e )
		{
			if ( e.Band.Index != 0 )
				return;

			this.BeginInvoke( (Action)this.RefreshPotential );
		}

		/// <summary>
		/// Returns the grid on the selected tab, or null when the selection is none of the three
		/// tabs. Refresh gating and reselection compare against this result.
		/// </summary>
		[CanBeNull]
		internal CommonAccessGrid DetermineVisibleGrid()
		{
			CommonAccessGrid ret = null;
			if ( this._tabControl.SelectedTab == this._scheduleItemTabPageControl.Tab )
				ret = this._scheduleItemsGrid;
			if ( this._tabControl.SelectedTab == this._urgentTabPageControl.Tab )
				ret = this._urgentGrid;
			if ( this._tabControl.SelectedTab == this._potentialTabPageControl.Tab )
				ret = this._potentialGrid;
			return ret;
		}

		/// <summary>
		/// Assigned in the constructor from the selection control.
		/// </summary>
		internal DateRangeSelectionControl DateRangeSelectionControl { get; set; }

		internal DateTime StartDateLocal
		{
			get { return this.DateRangeSelectionControl.StartDateLocal; }
		}

		internal DateTime EndDateLocalExclusive
		{
			get { return this.DateRangeSelectionControl.EndDateLocal; }
		}

		[DefaultValue( true )]
		public bool UnassignedCheckVisible
		{
			get { return this._scheduleItemSelectionControl.UnassignedCheckVisible; }
			set { this._scheduleItemSelectionControl.UnassignedCheckVisible = value; }
		}

		[DefaultValue( true )]
		public bool DateRangeSelectionControlVisible
		{
			get { return this._scheduleItemSelectionControl.DateRangeSelectionControlVisible; }
			set { this._scheduleItemSelectionControl.DateRangeSelectionControlVisible = value; }
		}


		/// <summary>
		/// Set only in MouseEnterElement when a row element is entered, and never cleared on leave.
		/// It is therefore the last row the mouse entered, and the context menu actions work on it.
		/// </summary>
		[CanBeNull]
		private UltraGridRow RowUnderCursor { get; set; }

		/// <summary>
		/// Null when the row under the cursor is a staff or entry row, since only band-0 rows hold
		/// this model.
		/// </summary>
		[CanBeNull]
		private ScheduleItemModelWithHours ScheduleItemModelUnderCursor
		{
			get
			{
				UltraGridRow row = this.RowUnderCursor;
				if ( row == null ) return null;

				return row.ListObject as ScheduleItemModelWithHours;
			}
		}

		/// <summary>
		/// Turns off the row's cached tooltip when the pointer leaves a row element. Other
		/// elements, and rows without a cached tooltip, are ignored.
		/// </summary>
		private static void MouseLeaveElement( object sender, UIElementEventArgs e )
		{
			var grid = sender as UltraGrid;

			if ( grid == null )
			{
				return;
			}

			if ( e.Element.GetType() != typeof( RowUIElement ) )
			{
				return;
			}

			var gridRow = (UltraGridRow)e.Element.GetContext( typeof( UltraGridRow ) );

			if ( gridRow == null )
			{
				return;
			}

			if ( gridRow.Tag is UltraToolTipInfo toolTipInfo )
				toolTipInfo.Enabled = DefaultableBoolean.False;
		}

		/// <summary>
		/// Any element with a row context, such as a cell, can show a tooltip. Staff rows use their
		/// parent's schedule item. Entry rows get none, because their parent holds a staff model
		/// rather than a schedule item model.
		/// </summary>
		private void MouseEnterElement( object sender, UIElementEventArgs e )
		{
			var grid = sender as UltraGrid;
			if ( grid == null )
				return;

			if ( e.Element.GetType() == typeof( RowUIElement ) )
				this.RowUnderCursor = (UltraGridRow)e.Element.GetContext( typeof( UltraGridRow ) );

			var gridRow = e.Element.GetContext( typeof( UltraGridRow ) ) as UltraGridRow;
			if ( gridRow == null )
				return;

			var staffOrScheduleItem = gridRow.ListObject as ScheduleItemModelWithHours
			                          ?? (gridRow.ParentRow == null ? null : gridRow.ParentRow.ListObject as ScheduleItemModelWithHours);
			if ( staffOrScheduleItem == null )
				return;

			// The tooltip image follows the type of the schedule item under the cursor.
			this._toolTipManager.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage( (ScheduleItemType)staffOrScheduleItem.ScheduleItemTypeKey );

			var info = GetOrCreateToolTip( DataService, gridRow, staffOrScheduleItem.ScheduleItemKey, staffOrScheduleItem.UrgentDescription );
			if ( info != null )
			{
				info.Enabled = DefaultableBoolean.True;
				this._toolTipManager.SetUltraToolTip( grid, info );
			}
		}

		/// <summary>
		/// Clears the cached tooltip in Tag for every data row the enumerator returns, optionally
		/// running rowAction on each.
		/// </summary>
		internal static void ResetGridRowToolTip( UltraGrid grid, Action<UltraGridRow> rowAction = null )
		{
			foreach ( UltraGridRow gridRow in grid.Rows.GetRowEnumerator( GridRowType.DataRow ) )
			{
				gridRow.Tag = null;
				if ( rowAction != null )
					rowAction( gridRow );
			}
		}

		/// <summary>
		/// Caches the tooltip in the row's Tag, so only the first hover over a row queries the
		/// database. When the query finds no row, null is returned and nothing is cached, so the
		/// next hover queries again.
		/// </summary>
		[CanBeNull]
		internal static UltraToolTipInfo GetOrCreateToolTip( ICommonDataService dataService, UltraGridRow gridRow, int scheduleItemKey, [CanBeNull] IEnumerable<string> urgentDescription )
		{
			var info = gridRow.Tag as UltraToolTipInfo;
			if ( info == null )
			{
				DataRow row = dataService.QueryRow( ScheduleItemData.ScheduleItemRelatedTables( Entities.ScheduleItem )
					.Restrict( Fields.ScheduleItemKey == scheduleItemKey )
					.DropAllBut( Fields.Description,
					Fields.ScheduleItemTypeKey,
					Fields.IsAllDayEvent,
					Fields.ScheduleItemNote,
					Fields.TargetStartDateUtc,
					Fields.TargetCompleteDateUtc,
					Fields.GalsaVelscription,
					Fields.ClientId,
					Fields.EngagementDescription,
					Fields.EngagementTemplateEngagementTemplateId,
					Fields.ActivityDescription,
					Fields.ActivityId,
					Fields.TrackingDescriptionDescription,
					Fields.PriorityDescription ) );

				if ( row != null )
				{
					// The all-day flag is passed with each target date when converting from UTC to
					// local.
					bool isAllDay = row.Field<bool>( Fields.IsAllDayEvent.Name );
					info = ToolTipFactory.CreateScheduleItemToolTip(
					row.Field<string>( Fields.GalsaVelscription.Name ),
					row.Field<string>( Fields.ClientId.Name ),
					row.Field<string>( Fields.EngagementDescription.Name ),
					row.Field<string>( Fields.EngagementTemplateEngagementTemplateId.Name ),
					row.Field<string>( Fields.ActivityDescription.Name ),
					row.Field<string>( Fields.ActivityId.Name ),
					EnumCache.GetTranslatedEnumDescription( row.Field<ScheduleItemType>( Fields.ScheduleItemTypeKey.Name ) ),
					row.Field<string>( Fields.Description.Name ),
					ScheduleItemDateInfo.ToLocal( row.Field<DateTime?>( Fields.TargetStartDateUtc.Name ).ChangeKind( DateTimeKind.Utc ), isAllDay ),
					ScheduleItemDateInfo.ToLocal( row.Field<DateTime?>( Fields.TargetCompleteDateUtc.Name ).ChangeKind( DateTimeKind.Utc ), isAllDay ),
					row.Field<string>( Fields.TrackingDescriptionDescription.Name ),
					row.Field<string>( Fields.PriorityDescription.Name ),
					row.Field<string>( Fields.ScheduleItemNote.Name ),
					urgentDescription );
					gridRow.Tag = info;
				}
			}
			return info;
		}

		private void _scheduleItemsGrid_MouseEnterElement( object sender, UIElementEventArgs e )
		{
			MouseEnterElement( sender, e );
		}

		private void _scheduleItemsGrid_MouseLeaveElement( object sender, UIElementEventArgs e )
		{
			MouseLeaveElement( sender, e );
		}

		private void _urgentGrid_MouseEnterElement( object sender, UIElementEventArgs e )
		{
			MouseEnterElement( sender, e );
		}

		private void _urgentGrid_MouseLeaveElement( object sender, UIElementEventArgs e )
		{
			MouseLeaveElement( sender, e );
		}

		private void _potentialGrid_MouseEnterElement( object sender, UIElementEventArgs e )
		{
			MouseEnterElement( sender, e );
		}

		private void _potentialGrid_MouseLeaveElement( object sender, UIElementEventArgs e )
		{
			MouseLeaveElement( sender, e );
		}

		/// <summary>
		/// Checks the menu item that matches the tooltip manager. Disabled checks None, 0 checks
		/// Instant, 750 checks Short and 2500 checks Long. Any other delay, for example 1000,
		/// leaves all four unchecked.
		/// </summary>
		private void SetToolTipDelayMenuItemsCheckState()
		{
			using ( this._restoringMenuItems.BoundTo( true ) )
			{
				int initialDelay = this._toolTipManager.InitialDelay;
				bool enabled = this._toolTipManager.Enabled;

				this._instantToolStripMenuItem.Checked = false;
				this._shortDelayToolStripMenuItem.Checked = false;
				this._longDelayToolStripMenuItem.Checked = false;
				this._noneToolStripMenuItem.Checked = false;

				if ( !enabled )
				{
					this._noneToolStripMenuItem.Checked = true;
				}
				else if ( initialDelay == 0 )
				{
					this._instantToolStripMenuItem.Checked = true;
				}
				else if ( initialDelay == 750 )
				{
					this._shortDelayToolStripMenuItem.Checked = true;
				}
				else if ( initialDelay == 2500 )
				{
					this._longDelayToolStripMenuItem.Checked = true;
				}
			}
		}

		/// <summary>
		/// Without saved values, the enabled state comes from the caller's default and the delay
		/// falls back to 750, the value Short writes.
		/// </summary>
		internal void RestoreToolTipDelay( bool defaultToopTipEnabled )
		{
			using ( this._restoringSettings.BoundTo( true ) )
			{
				bool? enabled = this._settings.GetBoolean( "ToolTipEnabled" );
				int? delay = this._settings.GetInt32( "ToolTipDelay" );
				this._toolTipManager.Enabled = enabled.HasValue ? enabled.Value : defaultToopTipEnabled;
				this._toolTipManager.InitialDelay = delay.HasValue ? delay.Value : 750;
			}
		}

		/// <summary>
		/// Applies the choice to the tooltip manager and persists both values, so
		/// RestoreToolTipDelay brings them back later.
		/// </summary>
		private void SetToolTipDelay( bool enabled, int delay )
		{
			this._toolTipManager.Enabled = enabled;
			this._toolTipManager.InitialDelay = delay;

			this._settings.SetBoolean( "ToolTipEnabled", enabled );
			this._settings.SetInt32( "ToolTipDelay", delay );
		}

		private void _instantToolStripMenuItem_Click( object sender, EventArgs e )
		{
			SetToolTipDelay( true, 0 );
		}

		private void _shortDelayToolStripMenuItem_Click( object sender, EventArgs e )
		{
			SetToolTipDelay( true, 750 );
		}

		private void _longDelayToolStripMenuItem_Click( object sender, EventArgs e )
		{
			SetToolTipDelay( true, 2500 );
		}

		private void _noneToolStripMenuItem_Click( object sender, EventArgs e )
		{
			// None disables tooltips but stores 750 as the delay.
			SetToolTipDelay( false, 750 );
		}

		/// <summary>
		/// Staff entry offered in the Assign To submenu.
		/// </summary>
		internal class StaffInfo
		{
			public string Description { get; set; }
			public int StaffKey { get; set; }
		}

		/// <summary>
		/// Supplied by the host. When null, the Assign To submenu gets no staff entries.
		/// </summary>
		internal Func<IEnumerable<StaffInfo>> GetAssignableStaff { get; set; }

		/// <summary>
		/// Fills the Add items with the add format and each type's glossary term. Edit, Delete,
		/// Generate Next and Schedule use the term for the given type. A null type, or one missing
		/// from the switch, uses the Schedule_Entry entity caption.
		/// </summary>
		private void TranslateMenu( ScheduleItemType? scheduleItemType )
		{
			GlossaryTerms terms = GlossaryTerms.Instance;
			string addText = Strings.ManageStaff_ContextMenuItem_ScheduleItemGrid_AddItem;
			string editText = Strings.ManageStaff_ContextMenuItem_ScheduleItemGrid_EditItem;
			string deleteText = Strings.ManageStaff_ContextMenuItem_ScheduleItemGrid_DeleteItem;
			string generateNextText = Strings.ManageStaff_ContextMenuItem_ScheduleItemGrid_GenerateNextItem;
			string scheduleText = Strings.ManageStaff_ContextMenuItem_ScheduleItemGrid_ScheduleItem;
			string editTasksText = StringFormatter.Format( Strings.ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject, terms.GetGlossaryTerm( CustomTerm.Project ).Singular );

			string scheduledCall = terms.GetGlossaryTerm( CustomTerm.ScheduledPhoneCalls ).Singular;
			string scheduledBenefit = terms.GetGlossaryTerm( CustomTerm.ScheduledBenefits ).Singular;
			string meeting = terms.GetGlossaryTerm( CustomTerm.Meeting ).Singular;
			string toDo = terms.GetGlossaryTerm( CustomTerm.ToDo ).Singular;
			string project = terms.GetGlossaryTerm( CustomTerm.Project ).Singular;
			string task = terms.GetGlossaryTerm( CustomTerm.Task ).Singular;
			string educationCourse = terms.GetGlossaryTerm( CustomTerm.EducationCourse ).Singular;

			this._addScheduledPhoneCallToolStripMenuItem.Text = StringFormatter.Format( addText, scheduledCall );
			this._addScheduledBenefitToolStripMenuItem.Text = StringFormatter.Format( addText, scheduledBenefit );
			this._addMeetingToolStripMenuItem.Text = StringFormatter.Format( addText, meeting );
			this._addToDoToolStripMenuItem.Text = StringFormatter.Format( addText, toDo );
			this._addProjectToolStripMenuItem.Text = StringFormatter.Format( addText, project );
			this._addTaskToolStripMenuItem.Text = StringFormatter.Format( addText, task );
			this._addEducationCourseToolStripMenuItem.Text = StringFormatter.Format( addText, educationCourse );

			string singular = DesktopEntityExtensions.GetCaption( Formatter.CurrentUICulture, "Schedule_Entry" );
			switch ( scheduleItemType )
			{
				case ScheduleItemType.ScheduledCall:
					singular = scheduledCall;
					break;
				case ScheduleItemType.ScheduledBenefit:
					singular = scheduledBenefit;
					break;
				case ScheduleItemType.Meeting:
					singular = meeting;
					break;
				case ScheduleItemType.ToDo:
					singular = toDo;
					break;
				case ScheduleItemType.Project:
					singular = project;
					break;
				case ScheduleItemType.Task:
					singular = task;
					break;
				case ScheduleItemType.EducationCourse:
					singular = educationCourse;
					break;
			}

			this._editToolStripMenuItem.Text = StringFormatter.Format( editText, singular );
			this._deleteToolStripMenuItem.Text = StringFormatter.Format( deleteText, singular );
			this._generateNextToolStripMenuItem.Text = StringFormatter.Format( generateNextText, singular );
			this._scheduleToolStripMenuItem.Text = StringFormatter.Format( scheduleText, singular );
			this._editTasksProjectToolStripMenuItem.Text = terms.Translate( editTasksText );
		}

		//Can be null when no items are shown.
		private void PrepareAssignToContextMenu( [CanBeNull]ScheduleItemModelWithHours model )
		{
			if ( model != null )
			{
				if ( model.AllowedInWorkQueue )
				{
					var toolStripMenuItem = new ToolStripMenuItem { Text = Strings.ManageStaff_UrgentTabWorkQueueMenuItem };
					toolStripMenuItem.Click += ( sender, args ) =>
					{
						string result = new AssignmentsData( this.DataService ).AssignToWorkQueue( new[] { model.ScheduleItemKey } );
						if ( !string.IsNullOrEmpty( result ) )
						{
							MessageBox.Show( this, StringFormatter.Format( Strings.ManageStaff_UrgentTabAssignToWorkQueueErrorMessage, Environment.NewLine, result ),
								BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
						}
						// A work-queue assignment forces a full refresh whether or not an error
						// was reported.
						this.RefreshGrids( true );
					};
					this._assignToToolStripMenuItem.DropDownItems.Add( toolStripMenuItem );
				}

				Func<IEnumerable<StaffInfo>> assignableStaff = this.GetAssignableStaff;
				if ( assignableStaff != null )
				{
					IEnumerable<StaffInfo> staffInfo = assignableStaff();

					// Reloads only the assignments, without entries, so staff already assigned are
					// left out of the list.
					this.LoadAssignments( model, false );
					List<int> staffAlreadyAssigned = model.Staff.Select( staff => staff.StaffKey ).ToList();
					IEnumerable<StaffInfo> availableStaff = staffInfo.Where( x => !staffAlreadyAssigned.Contains( x.StaffKey ) );

					// The separator is added only when both the work-queue entry and at least one
					// staff entry are present.
					if ( model.AllowedInWorkQueue && availableStaff.Any() )
						this._assignToToolStripMenuItem.DropDownItems.Add( new ToolStripSeparator() );

					foreach ( StaffInfo info in availableStaff )
					{
						var toolStripMenuItem = new ToolStripMenuItem { Text = info.Description, Tag = info };
						StaffInfo localStaffInfo = info;
						// Scheduled benefits are reassigned and every other type is assigned. An
						// error forces a full refresh; success only raises RefreshRow for this
						// item.
						toolStripMenuItem.Click += ( clickSender, clickArgs ) =>
						{
							string result;
							// Do an assign or reassign based on the schedule item type.
							if ( (ScheduleItemType)model.ScheduleItemTypeKey != ScheduleItemType.ScheduledBenefit )
								result = new AssignmentsData( this.DataService ).Assign( model.ScheduleItemKey, localStaffInfo.StaffKey );
							else
								result = new AssignmentsData( this.DataService ).Reassign( model.ScheduleItemKey, localStaffInfo.StaffKey );

							if ( !string.IsNullOrEmpty( result ) )
							{
								MessageBox.Show( this, StringFormatter.Format( Strings.ManageStaff_UrgentTabAssignScheduleItemErrorMessage, Environment.NewLine, result ),
								BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
								this.RefreshGrids( true );
							}
							else
							{
								this.OnRefreshRow( model );
							}
						};

						this._assignToToolStripMenuItem.DropDownItems.Add( toolStripMenuItem );
					}
				}
			}

			bool anyVisible = this._assignToToolStripMenuItem.DropDownItems.Count > 0;
			this._assignToToolStripMenuItem.Visible = anyVisible;
			this._assignToToolStripSeparator.Visible = anyVisible;
		}

		//Can be null when no items are shown.
		private void PrepareScheduleItemContextMenu( [CanBeNull]ScheduleItemModelWithHours model, bool projectTaskTodoVisibility )
		{
			ScheduleItemType? scheduleItemType = model == null ? null : (ScheduleItemType?)model.ScheduleItemTypeKey;

			this.TranslateMenu( scheduleItemType );

			// Do not retrieve this more than once
			bool projectManagementEnabled = this.DataService.License.IsProjectManagementEnabled;
			// Adding a task needs the license and an item under the cursor that is a project or a
			// task.
			bool supportsTasks = projectManagementEnabled && scheduleItemType.HasValue && (scheduleItemType == ScheduleItemType.Project || scheduleItemType == ScheduleItemType.Task);

			PrivilegesBase privileges = this.DataService.Authorization.Privileges;

			bool scheduleItemAddVisibility = privileges.HasRole( Privileges.CSP_Data_SchItem_StaffMan_Add );
			bool scheduleItemViewEnabled = false;
			bool scheduleItemDeleteEnabled = false;
			bool generateVisibility = false;
			bool taskTabVisibility = false;

			if ( scheduleItemType.HasValue )
			{
				switch ( scheduleItemType.Value )
				{
					// Projects and tasks get View, Delete and Generate only with project
					// management licensed; otherwise those items stay hidden.
					case ScheduleItemType.Project:
						if ( projectManagementEnabled )
						{
							scheduleItemViewEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_View );
							scheduleItemDeleteEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Delete );
							generateVisibility = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Add );
						}
						break;
					case ScheduleItemType.Task:
						if ( projectManagementEnabled )
						{
							scheduleItemViewEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_View );
							scheduleItemDeleteEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Tasks_Delete );
							taskTabVisibility = privileges.HasRole( Privileges.CSP_Data_SchItem_Project_View );
						}
						break;
					default:
						// Other types use the staff-management privileges. Generate Next also
						// needs the add privilege and a type that supports recurrence; a meeting
						// user with View but not Delete, for example, sees Edit but not Delete.
						generateVisibility = scheduleItemAddVisibility && scheduleItemType.Value.SupportsRecurrence();
						scheduleItemViewEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_StaffMan_View );
						scheduleItemDeleteEnabled = privileges.HasRole( Privileges.CSP_Data_SchItem_StaffMan_Delete );
						break;
				}
			}

			bool projectAddVisible = projectManagementEnabled && privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Add );
			bool taskAddVisible = supportsTasks && privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Tasks_Add );

			this._addScheduledPhoneCallToolStripMenuItem.Enabled = scheduleItemAddVisibility;
			this._addScheduledPhoneCallToolStripMenuItem.Visible = this._addScheduledPhoneCallToolStripMenuItem.Enabled;

			this._addScheduledBenefitToolStripMenuItem.Enabled = scheduleItemAddVisibility;
			this._addScheduledBenefitToolStripMenuItem.Visible = this._addScheduledBenefitToolStripMenuItem.Enabled;

			this._addMeetingToolStripMenuItem.Enabled = scheduleItemAddVisibility;
			this._addMeetingToolStripMenuItem.Visible = this._addMeetingToolStripMenuItem.Enabled;

			this._addToDoToolStripMenuItem.Enabled = projectTaskTodoVisibility && scheduleItemAddVisibility;
			this._addToDoToolStripMenuItem.Visible = this._addToDoToolStripMenuItem.Enabled;

			this._addProjectToolStripMenuItem.Enabled = projectTaskTodoVisibility && projectAddVisible;
			this._addProjectToolStripMenuItem.Visible = this._addProjectToolStripMenuItem.Enabled;

			this._addTaskToolStripMenuItem.Enabled = projectTaskTodoVisibility && taskAddVisible;
			this._addTaskToolStripMenuItem.Visible = this._addTaskToolStripMenuItem.Enabled;

			this._addEducationCourseToolStripMenuItem.Enabled = scheduleItemAddVisibility;
			this._addEducationCourseToolStripMenuItem.Visible = this._addEducationCourseToolStripMenuItem.Enabled;

			this._editToolStripMenuItem.Enabled = scheduleItemViewEnabled;
			this._editToolStripMenuItem.Visible = this._editToolStripMenuItem.Enabled;

			this._deleteToolStripMenuItem.Enabled = scheduleItemDeleteEnabled;
			this._deleteToolStripMenuItem.Visible = this._deleteToolStripMenuItem.Enabled;

			this._editTasksProjectToolStripMenuItem.Visible = taskTabVisibility;
			this._editTasksProjectToolStripSeparator.Visible = taskTabVisibility;

			// Visible if any of these are enabled/visible
			this._addToolStripMenuItem.Enabled = scheduleItemAddVisibility || projectAddVisible || taskAddVisible;
			this._addToolStripMenuItem.Visible = this._addToolStripMenuItem.Enabled;

			// Visible if any of these are visible.
			this._scheduleItemToolStripSeparator.Visible = this._addToolStripMenuItem.Enabled || scheduleItemViewEnabled || scheduleItemDeleteEnabled;

			this._generateNextToolStripMenuItem.Enabled = generateVisibility;
			this._generateNextToolStripMenuItem.Visible = this._generateNextToolStripMenuItem.Enabled;
			this._generateToolStripSeparator.Visible = generateVisibility;

			// Schedule needs only an item under the cursor, with no privilege check.
			this._scheduleToolStripMenuItem.Enabled = scheduleItemType.HasValue;
			this._scheduleToolStripMenuItem.Visible = this._scheduleToolStripMenuItem.Enabled;

			this._scheduleToolStripSeparator.Visible = scheduleItemType.HasValue;
		}

		/// <summary>
		/// Prepares the menus from the row under the cursor. Unschedule is shown only when that row
		/// is a schedule entry, and the row is stored in the item's Tag for the click handler.
		/// </summary>
		private void _scheduleItemContextMenu_Opening( object sender, CancelEventArgs e )
		{
			// Select the row when the context menu opens (SP:83227)
			HandleScheduleItemContextMenuOpening( true );
			UltraGridRow row = this.RowUnderCursor;
			if ( row != null )
			{
				if ( row.ListObject is ScheduleEntryAssignmentModel )
				{
					this._unscheduleToolStripMenuItem.Visible = true;
					this._unscheduleToolStripSeperator.Visible = true;
					this._unscheduleToolStripMenuItem.Tag = row;
				}
				else
				{
					this._unscheduleToolStripMenuItem.Visible = false;
					this._unscheduleToolStripSeperator.Visible = false;
					this._unscheduleToolStripMenuItem.Tag = row;
				}
			}
		}

		/// <summary>
		/// Unschedules one entry: the entry row's grandparent supplies the item type, and the staff
		/// key is passed as an invariant-culture string. An error is shown in a message box;
		/// success raises RefreshRow with the item's model.
		/// </summary>
		private void unscheduleMenuItem_Click( object sender, EventArgs e )
		{
			if ( sender == this._unscheduleToolStripMenuItem )
			{
				var row = this._unscheduleToolStripMenuItem.Tag as UltraGridRow;
				if ( row == null ) 
					return;

				var sModel = row.ListObject as ScheduleEntryAssignmentModel;
				if ( sModel == null ) 
					return;

				UltraGridRow parentRow = row.ParentRow.ParentRow;
				var smodel = (ScheduleItemModelWithHours)parentRow.ListObject;

				var scheduleItemType = (ScheduleItemType)smodel.ScheduleItemTypeKey;
				string multipleErrorMessage = CalendarUtils.ScheduleAppointmentDeleteMultipleClickHandler( this.DataService, new[]
				{
					new ScheduleItemAppointmentContainer( sModel.ScheduleItemKey, sModel.ScheduleEntryKey, scheduleItemType, ScheduleItemDateType.Schedule, sModel.Parent.StaffKey.ToString( CultureInfo.InvariantCulture ) ),
				} );
				if ( !String.IsNullOrEmpty( multipleErrorMessage ) )
				{
					MessageBox.Show( this, StringFormatter.Format( Strings.ManageStaff_UrgentTabDeleteCalendarEntryErrorMessage, Environment.NewLine, multipleErrorMessage ),
					BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
				else
				{
					this.RefreshRow( this, new ManageStaff.Models.ModelEventArgs<ScheduleItemModelWithHours>
					{
						Model = smodel
					} );
				}
			}
		}

		// Called here, separated for Unit Testing
		internal void HandleScheduleItemContextMenuOpening( bool projectTaskTodoVisibility )
		{
			// Clear out the menu items for assign so they are generated again.
			this._assignToToolStripMenuItem.DropDownItems.Clear();

			// Clearing the Assign To submenu first stops entries from piling up across openings.
			// The row under the cursor is then activated and selected so the menu acts on the
			// highlighted row.
			UltraGridRow row = this.RowUnderCursor;
			if ( row != null )
			{
				// Select the row when the context menu opens (SP:83227)
				row.Activate();
				row.Selected = true;
			}

			// Staff and entry rows give a null model, so the menus are built as if no item were
			// under the cursor.
			var model = row == null ? null : row.ListObject as ScheduleItemModelWithHours;

			this.PrepareAssignToContextMenu( model );
			this.PrepareScheduleItemContextMenu( model, projectTaskTodoVisibility );

			this.SetToolTipDelayMenuItemsCheckState();
		}

		/// <summary>
		/// Returns at most one key, taken from the active row. An entry row uses its own item key,
		/// a schedule item row uses itself, and any other band uses its parent row. With no active
		/// row or no matching model, the result is empty.
		/// </summary>
		internal static IEnumerable<int> GetSelectedScheduleItemKeys( [NotNull] UltraGrid scheduleItemsGrid )
		{
			UltraGridRow activeRow = scheduleItemsGrid.ActiveRow;
			if ( activeRow != null )
			{
				if ( activeRow.Band.Index == 2 )
				{
					var model = activeRow.ListObject as ScheduleEntryAssignmentModel;
					if ( model != null )
						return new List<int> { model.ScheduleItemKey };
				}
				else
				{
					UltraGridRow row = (activeRow.Band.Index == 0 ? activeRow : activeRow.ParentRow);
					var model = row.ListObject as ScheduleItemModelWithHours;
					if ( model != null )
						return new List<int> { model.ScheduleItemKey };
				}
			}
			return Enumerable.Empty<int>();
		}

		/// <summary>
		/// Opens the task form for the project of the item under the cursor. A project restricts by
		/// its own key; a task restricts to projects that have a task with this item's key. Other
		/// types, or a null model, open nothing and return null.
		/// </summary>
		private int? AddTask( [CanBeNull] ScheduleItemModelWithHours model )
		{
			if ( model == null ) return null;

			var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;

			Expression parentTasksOrScheduleItem = null;
			if ( scheduleItemType == ScheduleItemType.Project )
			{
				parentTasksOrScheduleItem = Fields.ScheduleItemKey == model.ScheduleItemKey;
			}
			else if ( scheduleItemType == ScheduleItemType.Task )
			{
				parentTasksOrScheduleItem = Fields.ProjectKey.In( Entities.Task
				.Restrict( Fields.ScheduleItemKey == model.ScheduleItemKey )
				.DropAllBut( Fields.ProjectKey ) );
			}

			if ( (object)parentTasksOrScheduleItem != null )
			{
				var args = new OpenScheduleItemArgs
				{
					ScheduleItemType = scheduleItemType,
					OpenMode = SchedulingItemForm.OpenMode.Add
				};

				return TaskSetupForm.OpenTask( this.FindForm(), args, parentTasksOrScheduleItem, (string)TaskEntity.ScheduleItemKey );
			}

			return null;
		}

		/// <summary>
		/// Raises ScheduleItemAdding, opens the add form for the type, and reacts only if a key
		/// comes back. Recurring types store the key for reselection and send a null refresh;
		/// others send a lightweight model built from the key and type.
		/// </summary>
		private void AddScheduleItem( ScheduleItemType scheduleItemType )
		{
			{
				int? scheduleItemKey;

				var eventArgs = new ScheduleItemAddingEventArgs();
				if ( this.ScheduleItemAdding != null )
					this.ScheduleItemAdding( this, eventArgs );

				if ( scheduleItemType == ScheduleItemType.Task )
				{
					// Tasks need a project or task under the cursor, and the Adding event's data
					// is not passed to them.
					scheduleItemKey = AddTask( this.ScheduleItemModelUnderCursor );
				}
				else
				{
					var args = new OpenScheduleItemArgs
					{
						ScheduleItemType = scheduleItemType,
						OpenMode = SchedulingItemForm.OpenMode.Add,
						AddOnTheFlyData = eventArgs.Data
					};

					scheduleItemKey = SchedulingItemForm.OpenScheduleItem( this.FindForm(), args );
				}

				if ( scheduleItemKey != null )
				{
					if ( scheduleItemType.SupportsRecurrence() )
					{
						// Projects require a refresh because there is both a root form and a series form.
						this.SelectedScheduleItemKey = scheduleItemKey.Value;
						this.OnRefreshRow( null );
					}
					else
					{
						// Non-recurring items only have a single form which completes the sequence of updates, so we can rely on the refresh-by-model method instead.
						var model = CreateModel( scheduleItemKey.Value, scheduleItemType );

						this.OnRefreshRow( model );
					}

					if ( this.ScheduleItemAdded != null )
						this.ScheduleItemAdded( this, EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Sets only the key and type, using ServiceManager.CurrentDataService; the host's refresh
		/// fills in the rest.
		/// </summary>
		private static ScheduleItemModelWithHours CreateModel( int scheduleItemKey, ScheduleItemType scheduleItemType )
		{
			var itemModel = new ScheduleItemModel( ServiceManager.CurrentDataService )
			{
				ScheduleItemKey = scheduleItemKey,
				ScheduleItemType = scheduleItemType,
			};
			var model = new ScheduleItemModelWithHours
			{
				ScheduleItemTypeKey = (int)scheduleItemType,
				ScheduleItemModel = itemModel,
			};
			return model;
		}

		/// <summary>
		/// Recomputes the menu state for this model first, so the View privilege applies even when
		/// the edit starts from a double-click. Nothing opens if Edit is disabled.
		/// </summary>
		private void EditScheduleItem( ScheduleItemModelWithHours model )
		{
			// Ensure menu items are enabled before opening item
			PrepareScheduleItemContextMenu( model, true );

			if ( this._editToolStripMenuItem.Enabled )
			{
				var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;

				var args = new OpenScheduleItemArgs
				{
					ScheduleItemType = scheduleItemType,
					ScheduleItemKey = model.ScheduleItemKey,
					OpenMode = SchedulingItemForm.OpenMode.Edit
				};

				if ( SchedulingItemForm.OpenScheduleItem( this.FindForm(), args ) != null )
				{
					if ( scheduleItemType.SupportsRecurrence() )
					{
						// Projects require a refresh because there is both a root form and a series form.
						this.SelectedScheduleItemKey = model.ScheduleItemKey;
						this.OnRefreshRow( null );
					}
					else
					{
						this.OnRefreshRow( model );
					}
				}
			}
		}

		/// <summary>
		/// Opens the item in delete mode when the Delete privilege allows. A project returns false,
		/// so the grid keeps its row and a full refresh with a null model follows. Other types
		/// return true and pass their model. A form that returns null gives false.
		/// </summary>
		private bool DeleteScheduleItem( ScheduleItemModelWithHours model )
		{
			// Ensure menu items are enabled before opening item
			PrepareScheduleItemContextMenu( model, true );

			if ( this._deleteToolStripMenuItem.Enabled )
			{
				var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;

				var args = new OpenScheduleItemArgs
				{
					ScheduleItemType = scheduleItemType,
					ScheduleItemKey = model.ScheduleItemKey,
					OpenMode = SchedulingItemForm.OpenMode.Delete,
					HideScheduleButton = true
				};

				if ( SchedulingItemForm.OpenScheduleItem( this.FindForm(), args ) != null )
				{
					bool canceled = scheduleItemType == ScheduleItemType.Project;

					this.OnRefreshRow( canceled ? null : model );
					return !canceled; // False is canceled
				}
			}

			return false;
		}

		private void _addScheduledPhoneCallToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.ScheduledCall );
		}

		private void _addScheduledBenefitToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.ScheduledBenefit );
		}

		private void _addMeetingToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.Meeting );
		}

		private void _addToDoToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.ToDo );
		}

		private void _addProjectToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.Project );
		}

		private void _addTaskToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.Task );
		}

		private void _addEducationCourseToolStripMenuItem_Click( object sender, EventArgs e )
		{
			AddScheduleItem( ScheduleItemType.EducationCourse );
		}

		private void _editToolStripMenuItem_Click( object sender, EventArgs e )
		{
			// Behaves exactly like a double-click on the row under the cursor, so a staff row is
			// expanded or collapsed instead of edited.
			GridDoubleClickRow( this.RowUnderCursor );
		}

		private void _deleteToolStripMenuItem_Click( object sender, EventArgs e )
		{
			UltraGridRow row = this.RowUnderCursor;
			// Deleting the row goes through BeforeRowsDeleted, where GridDeleteRows opens the
			// delete form and decides whether the row goes.
			if ( row != null )
				row.Delete( true );
		}

		/// <summary>
		/// Generates the next occurrence of the schedule item with the provided key and merges in the changes to mergeDataSet.
		/// </summary>
		private static Tuple<GenerationErrorType, string> Generate( IDataService dataService, ScheduleItemType scheduleItemType, int scheduleItemKey, DataSet mergeDataSet )
		{
			Tuple<GenerationErrorType, string> ret = null;

			// A project is loaded with its tasks through ProjectSetupFacade, its schema is filled
			// into mergeDataSet, and it is generated from its template, client key, current due
			// date and series row.
			if ( scheduleItemType == ScheduleItemType.Project )
			{
				// Project; Have to pull project templates, merge it with the original project, and then generate that project (that's the way everything else works, so this has to also)
				var projectFacade = new ProjectSetupFacade();
				projectFacade.Initialize();
				projectFacade.LoadProjects( Fields.ScheduleItemKey == scheduleItemKey, true );

				DataTable projectTable = projectFacade.ProjectTable;
				if ( projectTable.Rows.Count > 0 )
				{
					DataRow projectRow = projectTable.Rows[0];
					int? projectKey = projectRow[(string)ProjectEntity.ProjectKey] as int?;
					if ( projectKey.HasValue )
						projectFacade.LoadTasksForProject( projectKey.Value );

					ProjectModel.FillSchema( mergeDataSet, dataService );
					var project = new PracticeSchema.TableModules.Project( projectFacade, dataService );

					ret = project.Generate( projectRow[(string)ProjectEntity.ProjectTemplateKey], projectRow[(string)ProjectEntity.EngagementClientKey], projectRow.Field<DateTime>( (string)ProjectEntity.CurrentDueDate ), null, true, projectRow, projectFacade.Tables["Schedule_Item_Series"].Rows[0], true, mergeDataSet, true );
				}
			}
			else if ( scheduleItemType.SupportsRecurrence() )
			{
				// Regular schedule item or task
				ret = PracticeSchema.TableModules.ScheduleItem.Generate( dataService, scheduleItemKey, null, null, true, null, true, mergeDataSet );
			}

			// Any path that leaves ret null, such as a non-recurring type or a project with no
			// row, returns an Other error with the not-recurring message for the type.
			return ret ?? Tuple.Create( GenerationErrorType.Other, StringFormatter.Format( SetupStrings.ScheduleItemUrgentTabControl_ItemNotRecurringGenerationError, EnumCache.GetTranslatedEnumDescription( scheduleItemType ) ) );
		}

		private void _generateNextToolStripMenuItem_Click( object sender, EventArgs e )
		{
			ScheduleItemModelWithHours model = this.ScheduleItemModelUnderCursor;
			if ( model != null )
			{
				var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;

				var mergeDataSet = ScheduleItemEntity.Instance.GetEmpty();

				Tuple<GenerationErrorType, string> result = Generate( this.DataService, scheduleItemType, model.ScheduleItemKey, mergeDataSet );
				// An empty message means success; otherwise the message is translated through the
				// glossary and shown.
				if ( String.IsNullOrEmpty( result.Item2 ) )
				{
					DataTable scheduleItemTable = mergeDataSet.Tables["Schedule_Item"];
					if ( scheduleItemTable != null && scheduleItemTable.Rows.Count > 0 )
					{
						// The last row of the merged Schedule_Item table is taken as the newly
						// generated item.
						DataRow row = scheduleItemTable.Rows[scheduleItemTable.Rows.Count - 1];
						int scheduleItemKey = row.Field<int>( (string)ProjectEntity.ScheduleItemKey );
						if ( scheduleItemType == ScheduleItemType.Project )
						{
							// Projects require a refresh because there is both a root form and a series form.
							this.SelectedScheduleItemKey = scheduleItemKey;
							this.OnRefreshRow( null );
						}
						else
						{
							// Other items only have a single form which completes the sequence of updates, so we can rely on the refresh-by-model method instead.
							ScheduleItemModelWithHours newModel = CreateModel( scheduleItemKey, scheduleItemType );

							this.OnRefreshRow( newModel );
						}
					}
				}
				else
				{
					MessageBox.Show( this.FindForm(), GlossaryTerms.Instance.Translate( result.Item2 ), BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
		}

		/// <summary>
		/// Opens the scheduling form for the single item under the cursor, passing whether it is a
		/// project. The item is then stored for reselection and a null refresh is sent, whatever
		/// the form did.
		/// </summary>
		private void _scheduleToolStripMenuItem_Click( object sender, EventArgs e )
		{
			var model = this.ScheduleItemModelUnderCursor;
			if ( model != null )
			{
				var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;
				ScheduleItemsManageStaffOnTheFlyForm.ShowForm( this.FindForm(), ServiceManager.CurrentDataService, new[] { model.ScheduleItemKey }, scheduleItemType == ScheduleItemType.Project );

				this.SelectedScheduleItemKey = model.ScheduleItemKey;
				this.OnRefreshRow( null );
			}
		}

		/// <summary>
		/// Opens the project's tasks for the item under the cursor, then stores the key for
		/// reselection and sends a null refresh.
		/// </summary>
		private void _editTasksProjectToolStripMenuItem_Click( object sender, EventArgs e )
		{
			ScheduleItemModelWithHours model = this.ScheduleItemModelUnderCursor;
			if ( model != null )
			{
				ProjectSetupForm.OpenTasksProject( this.FindForm(), model.ScheduleItemKey );

				// Open tasks project does not refresh the project
				this.SelectedScheduleItemKey = model.ScheduleItemKey;
				this.OnRefreshRow( null );
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && (this.components != null) )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinTabControl.UltraTab _scheduleItemTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab _potentialTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab _urgentTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			this._scheduleItemTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this._scheduleItemsGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._scheduleItemContextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
			this._assignToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._assignToToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addScheduledPhoneCallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addScheduledBenefitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addMeetingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addToDoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addTaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addEducationCourseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._editTasksProjectToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._editTasksProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._scheduleItemToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._generateNextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._generateToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._scheduleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._scheduleToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._infotipToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._instantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._shortDelayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._longDelayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._scheduleItemResultLimitContainerPanel = new System.Windows.Forms.Panel();
			this._scheduleItemResultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._scheduleItemSelectionControl = new TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ScheduleItemSelectionControl();
			this._potentialTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this._potentialGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._potentialResultLimitIndicatorContainerPanel = new System.Windows.Forms.Panel();
			this._potentialResultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._potentialFilterSingleLineContainerPanel = new System.Windows.Forms.Panel();
			this._potentialFilterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._urgentTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this._urgentGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._urgentResultLimitIndicatorContainerPanel = new System.Windows.Forms.Panel();
			this._urgentResultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._userPreferenceButtonPanel = new System.Windows.Forms.Panel();
			this._urgentOptionsButton = new System.Windows.Forms.Button();
			this._urgentUserPreferenceLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this._ultraTabSharedControlsPage = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this._toolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager( this.components );
			this._scheduleItemTabPageControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._scheduleItemsGrid)).BeginInit();
			this._scheduleItemContextMenu.SuspendLayout();
			this._scheduleItemResultLimitContainerPanel.SuspendLayout();
			this._potentialTabPageControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._potentialGrid)).BeginInit();
			this._potentialResultLimitIndicatorContainerPanel.SuspendLayout();
			this._potentialFilterSingleLineContainerPanel.SuspendLayout();
			this._urgentTabPageControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._urgentGrid)).BeginInit();
			this._urgentResultLimitIndicatorContainerPanel.SuspendLayout();
			this._userPreferenceButtonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._tabControl)).BeginInit();
			this._tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// _scheduleItemTabPageControl
			// 
			this._scheduleItemTabPageControl.Controls.Add( this._scheduleItemsGrid );
			this._scheduleItemTabPageControl.Controls.Add( this._scheduleItemResultLimitContainerPanel );
			this._scheduleItemTabPageControl.Controls.Add( this._scheduleItemSelectionControl );
			this._scheduleItemTabPageControl.Location = new System.Drawing.Point( -10000, -10000 );
			this._scheduleItemTabPageControl.Name = "_scheduleItemTabPageControl";
			this._scheduleItemTabPageControl.Padding = new System.Windows.Forms.Padding( 3 );
			this._scheduleItemTabPageControl.Size = new System.Drawing.Size( 615, 335 );
			// 
			// _scheduleItemsGrid
			// 
			this._scheduleItemsGrid.ContextMenuStrip = this._scheduleItemContextMenu;
			this._scheduleItemsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._scheduleItemsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this._scheduleItemsGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnDisplay;
			this._scheduleItemsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._scheduleItemsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._scheduleItemsGrid.Location = new System.Drawing.Point( 3, 135 );
			this._scheduleItemsGrid.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
			this._scheduleItemsGrid.Name = "_scheduleItemsGrid";
			this._scheduleItemsGrid.ReadOnlyTemplateOnBottom = true;
			this._scheduleItemsGrid.Size = new System.Drawing.Size( 609, 197 );
			this._scheduleItemsGrid.TabIndex = 2;
			this._scheduleItemsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler( this._scheduleItemsGrid_InitializeLayout );
			this._scheduleItemsGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler( this._scheduleItemsGrid_InitializeRow );
			this._scheduleItemsGrid.AfterRowActivate += new System.EventHandler( this._scheduleItemsGrid_AfterRowActivate );
			this._scheduleItemsGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler( this._scheduleItemsGrid_BeforeRowExpanded );
			this._scheduleItemsGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler( this._scheduleItemsGrid_BeforeRowsDeleted );
			this._scheduleItemsGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler( this._scheduleItemsGrid_DoubleClickRow );
			this._scheduleItemsGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler( this._scheduleItemsGrid_AfterSortChange );
			this._scheduleItemsGrid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler( this._scheduleItemsGrid_MouseEnterElement );
			this._scheduleItemsGrid.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler( this._scheduleItemsGrid_MouseLeaveElement );
			// 
			// _scheduleItemContextMenu
			// 
			this._scheduleItemContextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this._assignToToolStripMenuItem,
            this._assignToToolStripSeparator,
            this._addToolStripMenuItem,
            this._editToolStripMenuItem,
            this._deleteToolStripMenuItem,
            this._editTasksProjectToolStripSeparator,
            this._editTasksProjectToolStripMenuItem,
            this._scheduleItemToolStripSeparator,
            this._generateNextToolStripMenuItem,
            this._generateToolStripSeparator,
            this._scheduleToolStripMenuItem,
            this._scheduleToolStripSeparator,
            this._infotipToolStripMenuItem} );
			this._scheduleItemContextMenu.Name = "_scheduleItemContextMenu";
			this._scheduleItemContextMenu.Size = new System.Drawing.Size( 68, 210 );
			this._scheduleItemContextMenu.Opening += new System.ComponentModel.CancelEventHandler( this._scheduleItemContextMenu_Opening );
			// 
			// _assignToToolStripMenuItem
			// 
			this._assignToToolStripMenuItem.Name = "_assignToToolStripMenuItem";
			this._assignToToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			// 
			// _assignToToolStripSeparator
			// 
			this._assignToToolStripSeparator.Name = "_assignToToolStripSeparator";
			this._assignToToolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
			// 
			// _addToolStripMenuItem
			// 
			this._addToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this._addScheduledPhoneCallToolStripMenuItem,
            this._addScheduledBenefitToolStripMenuItem,
            this._addMeetingToolStripMenuItem,
            this._addToDoToolStripMenuItem,
            this._addProjectToolStripMenuItem,
            this._addTaskToolStripMenuItem,
            this._addEducationCourseToolStripMenuItem} );
			this._addToolStripMenuItem.Name = "_addToolStripMenuItem";
			this._addToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			// 
			// _addScheduledPhoneCallToolStripMenuItem
			// 
			this._addScheduledPhoneCallToolStripMenuItem.Name = "_addScheduledPhoneCallToolStripMenuItem";
			this._addScheduledPhoneCallToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addScheduledPhoneCallToolStripMenuItem.Click += new System.EventHandler( this._addScheduledPhoneCallToolStripMenuItem_Click );
			// 
			// _addScheduledBenefitToolStripMenuItem
			// 
			this._addScheduledBenefitToolStripMenuItem.Name = "_addScheduledBenefitToolStripMenuItem";
			this._addScheduledBenefitToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addScheduledBenefitToolStripMenuItem.Click += new System.EventHandler( this._addScheduledBenefitToolStripMenuItem_Click );
			// 
			// _addMeetingToolStripMenuItem
			// 
			this._addMeetingToolStripMenuItem.Name = "_addMeetingToolStripMenuItem";
			this._addMeetingToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addMeetingToolStripMenuItem.Click += new System.EventHandler( this._addMeetingToolStripMenuItem_Click );
			// 
			// _addToDoToolStripMenuItem
			// 
			this._addToDoToolStripMenuItem.Name = "_addToDoToolStripMenuItem";
			this._addToDoToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addToDoToolStripMenuItem.Click += new System.EventHandler( this._addToDoToolStripMenuItem_Click );
			// 
			// _addProjectToolStripMenuItem
			// 
			this._addProjectToolStripMenuItem.Name = "_addProjectToolStripMenuItem";
			this._addProjectToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addProjectToolStripMenuItem.Click += new System.EventHandler( this._addProjectToolStripMenuItem_Click );
			// 
			// _addTaskToolStripMenuItem
			// 
			this._addTaskToolStripMenuItem.Name = "_addTaskToolStripMenuItem";
			this._addTaskToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addTaskToolStripMenuItem.Click += new System.EventHandler( this._addTaskToolStripMenuItem_Click );
			// 
			// _addEducationCourseToolStripMenuItem
			// 
			this._addEducationCourseToolStripMenuItem.Name = "_addEducationCourseToolStripMenuItem";
			this._addEducationCourseToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._addEducationCourseToolStripMenuItem.Click += new System.EventHandler( this._addEducationCourseToolStripMenuItem_Click );
			// 
			// _editToolStripMenuItem
			// 
			this._editToolStripMenuItem.Name = "_editToolStripMenuItem";
			this._editToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._editToolStripMenuItem.Click += new System.EventHandler( this._editToolStripMenuItem_Click );
			// 
			// _deleteToolStripMenuItem
			// 
			this._deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
			this._deleteToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._deleteToolStripMenuItem.Click += new System.EventHandler( this._deleteToolStripMenuItem_Click );
			// 
			// _editTasksProjectToolStripSeparator
			// 
			this._editTasksProjectToolStripSeparator.Name = "_editTasksProjectToolStripSeparator";
			this._editTasksProjectToolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
			// 
			// _editTasksProjectToolStripMenuItem
			// 
			this._editTasksProjectToolStripMenuItem.Name = "_editTasksProjectToolStripMenuItem";
			this._editTasksProjectToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._editTasksProjectToolStripMenuItem.Click += new System.EventHandler( this._editTasksProjectToolStripMenuItem_Click );
			// 
			// _scheduleItemToolStripSeparator
			// 
			this._scheduleItemToolStripSeparator.Name = "_scheduleItemToolStripSeparator";
			this._scheduleItemToolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
			// 
			// _generateNextToolStripMenuItem
			// 
			this._generateNextToolStripMenuItem.Name = "_generateNextToolStripMenuItem";
			this._generateNextToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._generateNextToolStripMenuItem.Click += new System.EventHandler( this._generateNextToolStripMenuItem_Click );
			// 
			// _generateToolStripSeparator
			// 
			this._generateToolStripSeparator.Name = "_generateToolStripSeparator";
			this._generateToolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
			// 
			// _scheduleToolStripMenuItem
			// 
			this._scheduleToolStripMenuItem.Name = "_scheduleToolStripMenuItem";
			this._scheduleToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._scheduleToolStripMenuItem.Click += new System.EventHandler( this._scheduleToolStripMenuItem_Click );
			// 
			// _scheduleToolStripSeparator
			// 
			this._scheduleToolStripSeparator.Name = "_scheduleToolStripSeparator";
			this._scheduleToolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
			// 
			// _infotipToolStripMenuItem
			// 
			this._infotipToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this._instantToolStripMenuItem,
            this._shortDelayToolStripMenuItem,
            this._longDelayToolStripMenuItem,
            this._noneToolStripMenuItem} );
			this._infotipToolStripMenuItem.Name = "_infotipToolStripMenuItem";
			this._infotipToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			// 
			// _instantToolStripMenuItem
			// 
			this._instantToolStripMenuItem.Name = "_instantToolStripMenuItem";
			this._instantToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._instantToolStripMenuItem.Click += new System.EventHandler( this._instantToolStripMenuItem_Click );
			// 
			// _shortDelayToolStripMenuItem
			// 
			this._shortDelayToolStripMenuItem.Name = "_shortDelayToolStripMenuItem";
			this._shortDelayToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._shortDelayToolStripMenuItem.Click += new System.EventHandler( this._shortDelayToolStripMenuItem_Click );
			// 
			// _longDelayToolStripMenuItem
			// 
			this._longDelayToolStripMenuItem.Name = "_longDelayToolStripMenuItem";
			this._longDelayToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._longDelayToolStripMenuItem.Click += new System.EventHandler( this._longDelayToolStripMenuItem_Click );
			// 
			// _noneToolStripMenuItem
			// 
			this._noneToolStripMenuItem.Name = "_noneToolStripMenuItem";
			this._noneToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
			this._noneToolStripMenuItem.Click += new System.EventHandler( this._noneToolStripMenuItem_Click );
			// 
			// _scheduleItemResultLimitContainerPanel
			// 
			this._scheduleItemResultLimitContainerPanel.Controls.Add( this._scheduleItemResultLimitIndicatorPanel );
			this._scheduleItemResultLimitContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._scheduleItemResultLimitContainerPanel.Location = new System.Drawing.Point( 3, 108 );
			this._scheduleItemResultLimitContainerPanel.Margin = new System.Windows.Forms.Padding( 0 );
			this._scheduleItemResultLimitContainerPanel.Name = "_scheduleItemResultLimitContainerPanel";
			this._scheduleItemResultLimitContainerPanel.Padding = new System.Windows.Forms.Padding( 0, 0, 0, 4 );
			this._scheduleItemResultLimitContainerPanel.Size = new System.Drawing.Size( 609, 27 );
			this._scheduleItemResultLimitContainerPanel.TabIndex = 1;
			this._scheduleItemResultLimitContainerPanel.Visible = false;
			// 
			// _scheduleItemResultLimitIndicatorPanel
			// 
			this._scheduleItemResultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))) );
			this._scheduleItemResultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._scheduleItemResultLimitIndicatorPanel.Location = new System.Drawing.Point( 0, 0 );
			this._scheduleItemResultLimitIndicatorPanel.Name = "_scheduleItemResultLimitIndicatorPanel";
			this._scheduleItemResultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding( 1 );
			this._scheduleItemResultLimitIndicatorPanel.Size = new System.Drawing.Size( 609, 23 );
			this._scheduleItemResultLimitIndicatorPanel.TabIndex = 0;
			this._scheduleItemResultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler( this._scheduleItemResultLimitIndicatorPanel_ResultLimitIncreased );
			// 
			// _scheduleItemSelectionControl
			// 
			this._scheduleItemSelectionControl.AutoSize = true;
			this._scheduleItemSelectionControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._scheduleItemSelectionControl.Location = new System.Drawing.Point( 3, 3 );
			this._scheduleItemSelectionControl.Name = "_scheduleItemSelectionControl";
			this._scheduleItemSelectionControl.Size = new System.Drawing.Size( 609, 105 );
			this._scheduleItemSelectionControl.TabIndex = 0;
			// 
			// _potentialTabPageControl
			// 
			this._potentialTabPageControl.Controls.Add( this._potentialGrid );
			this._potentialTabPageControl.Controls.Add( this._potentialResultLimitIndicatorContainerPanel );
			this._potentialTabPageControl.Controls.Add( this._potentialFilterSingleLineContainerPanel );
			this._potentialTabPageControl.Location = new System.Drawing.Point( -10000, -10000 );
			this._potentialTabPageControl.Name = "_potentialTabPageControl";
			this._potentialTabPageControl.Padding = new System.Windows.Forms.Padding( 3 );
			this._potentialTabPageControl.Size = new System.Drawing.Size( 615, 335 );
			// 
			// _potentialGrid
			// 
			this._potentialGrid.ContextMenuStrip = this._scheduleItemContextMenu;
			this._potentialGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._potentialGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this._potentialGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
			this._potentialGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._potentialGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._potentialGrid.Location = new System.Drawing.Point( 3, 81 );
			this._potentialGrid.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
			this._potentialGrid.Name = "_potentialGrid";
			this._potentialGrid.ReadOnlyTemplateOnBottom = true;
			this._potentialGrid.Size = new System.Drawing.Size( 609, 251 );
			this._potentialGrid.TabIndex = 2;
			this._potentialGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler( this._potentialGrid_InitializeLayout );
			this._potentialGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler( this._potentialGrid_InitializeRow );
			this._potentialGrid.AfterRowActivate += new System.EventHandler( this._potentialGrid_AfterRowActivate );
			this._potentialGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler( this._potentialGrid_BeforeRowExpanded );
			this._potentialGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler( this._potentialGrid_BeforeRowsDeleted );
			this._potentialGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler( this._potentialGrid_DoubleClickRow );
			this._potentialGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler( this._potentialGrid_AfterSortChange );
			this._potentialGrid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler( this._potentialGrid_MouseEnterElement );
			this._potentialGrid.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler( this._potentialGrid_MouseLeaveElement );
			// 
			// _potentialResultLimitIndicatorContainerPanel
			// 
			this._potentialResultLimitIndicatorContainerPanel.Controls.Add( this._potentialResultLimitIndicatorPanel );
			this._potentialResultLimitIndicatorContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._potentialResultLimitIndicatorContainerPanel.Location = new System.Drawing.Point( 3, 54 );
			this._potentialResultLimitIndicatorContainerPanel.Name = "_potentialResultLimitIndicatorContainerPanel";
			this._potentialResultLimitIndicatorContainerPanel.Padding = new System.Windows.Forms.Padding( 0, 0, 0, 4 );
			this._potentialResultLimitIndicatorContainerPanel.Size = new System.Drawing.Size( 609, 27 );
			this._potentialResultLimitIndicatorContainerPanel.TabIndex = 1;
			this._potentialResultLimitIndicatorContainerPanel.Visible = false;
			// 
			// _potentialResultLimitIndicatorPanel
			// 
			this._potentialResultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))) );
			this._potentialResultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._potentialResultLimitIndicatorPanel.Location = new System.Drawing.Point( 0, 0 );
			this._potentialResultLimitIndicatorPanel.Name = "_potentialResultLimitIndicatorPanel";
			this._potentialResultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding( 1 );
			this._potentialResultLimitIndicatorPanel.Size = new System.Drawing.Size( 609, 23 );
			this._potentialResultLimitIndicatorPanel.TabIndex = 0;
			// 
			// _potentialFilterSingleLineContainerPanel
			// 
			this._potentialFilterSingleLineContainerPanel.AutoSize = true;
			this._potentialFilterSingleLineContainerPanel.Controls.Add( this._potentialFilterSingleLine );
			this._potentialFilterSingleLineContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._potentialFilterSingleLineContainerPanel.Location = new System.Drawing.Point( 3, 3 );
			this._potentialFilterSingleLineContainerPanel.Name = "_potentialFilterSingleLineContainerPanel";
			this._potentialFilterSingleLineContainerPanel.Size = new System.Drawing.Size( 609, 51 );
			this._potentialFilterSingleLineContainerPanel.TabIndex = 0;
			// 
			// _potentialFilterSingleLine
			// 
			this._potentialFilterSingleLine.Dock = System.Windows.Forms.DockStyle.Top;
			this._potentialFilterSingleLine.Location = new System.Drawing.Point( 0, 0 );
			this._potentialFilterSingleLine.Name = "_potentialFilterSingleLine";
			this._potentialFilterSingleLine.Size = new System.Drawing.Size( 609, 51 );
			this._potentialFilterSingleLine.TabIndex = 0;
			// 
			// _urgentTabPageControl
			// 
			this._urgentTabPageControl.Controls.Add( this._urgentGrid );
			this._urgentTabPageControl.Controls.Add( this._urgentResultLimitIndicatorContainerPanel );
			this._urgentTabPageControl.Controls.Add( this._userPreferenceButtonPanel );
			this._urgentTabPageControl.Controls.Add( this._flowLayoutPanel );
			this._urgentTabPageControl.Location = new System.Drawing.Point( 1, 23 );
			this._urgentTabPageControl.Name = "_urgentTabPageControl";
			this._urgentTabPageControl.Padding = new System.Windows.Forms.Padding( 3 );
			this._urgentTabPageControl.Size = new System.Drawing.Size( 615, 335 );
			// 
			// _urgentGrid
			// 
			this._urgentGrid.ContextMenuStrip = this._scheduleItemContextMenu;
			this._urgentGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._urgentGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._urgentGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._urgentGrid.Location = new System.Drawing.Point( 3, 58 );
			this._urgentGrid.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
			this._urgentGrid.Name = "_urgentGrid";
			this._urgentGrid.Size = new System.Drawing.Size( 609, 274 );
			this._urgentGrid.TabIndex = 2;
			this._urgentGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler( this._urgentGrid_InitializeLayout );
			this._urgentGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler( this._urgentGrid_InitializeRow );
			this._urgentGrid.AfterRowActivate += new System.EventHandler( this._urgentGrid_AfterRowActivate );
			this._urgentGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler( this._urgentGrid_BeforeRowExpanded );
			this._urgentGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler( this._urgentGrid_BeforeRowsDeleted );
			this._urgentGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler( this._urgentGrid_DoubleClickRow );
			this._urgentGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler( this._urgentGrid_AfterSortChange );
			this._urgentGrid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler( this._urgentGrid_MouseEnterElement );
			this._urgentGrid.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler( this._urgentGrid_MouseLeaveElement );
			// 
			// _urgentResultLimitIndicatorContainerPanel
			// 
			this._urgentResultLimitIndicatorContainerPanel.Controls.Add( this._urgentResultLimitIndicatorPanel );
			this._urgentResultLimitIndicatorContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._urgentResultLimitIndicatorContainerPanel.Location = new System.Drawing.Point( 3, 31 );
			this._urgentResultLimitIndicatorContainerPanel.Name = "_urgentResultLimitIndicatorContainerPanel";
			this._urgentResultLimitIndicatorContainerPanel.Padding = new System.Windows.Forms.Padding( 0, 0, 0, 4 );
			this._urgentResultLimitIndicatorContainerPanel.Size = new System.Drawing.Size( 609, 27 );
			this._urgentResultLimitIndicatorContainerPanel.TabIndex = 1;
			this._urgentResultLimitIndicatorContainerPanel.Visible = false;
			// 
			// _urgentResultLimitIndicatorPanel
			// 
			this._urgentResultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))) );
			this._urgentResultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._urgentResultLimitIndicatorPanel.Location = new System.Drawing.Point( 0, 0 );
			this._urgentResultLimitIndicatorPanel.Name = "_urgentResultLimitIndicatorPanel";
			this._urgentResultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding( 1 );
			this._urgentResultLimitIndicatorPanel.Size = new System.Drawing.Size( 609, 23 );
			this._urgentResultLimitIndicatorPanel.TabIndex = 0;
			this._urgentResultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler( this._urgentResultLimitIndicatorPanel_ResultLimitIncreased );
			// 
			// _userPreferenceButtonPanel
			// 
			this._userPreferenceButtonPanel.Controls.Add( this._urgentOptionsButton );
			this._userPreferenceButtonPanel.Controls.Add( this._urgentUserPreferenceLabel );
			this._userPreferenceButtonPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._userPreferenceButtonPanel.Location = new System.Drawing.Point( 3, 3 );
			this._userPreferenceButtonPanel.Margin = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this._userPreferenceButtonPanel.Name = "_userPreferenceButtonPanel";
			this._userPreferenceButtonPanel.Padding = new System.Windows.Forms.Padding( 0, 3, 3, 3 );
			this._userPreferenceButtonPanel.Size = new System.Drawing.Size( 609, 28 );
			this._userPreferenceButtonPanel.TabIndex = 0;
			// 
			// _urgentOptionsButton
			// 
			this._urgentOptionsButton.Dock = System.Windows.Forms.DockStyle.Left;
			this._urgentOptionsButton.Location = new System.Drawing.Point( 38, 3 );
			this._urgentOptionsButton.Name = "_urgentOptionsButton";
			this._urgentOptionsButton.Size = new System.Drawing.Size( 22, 22 );
			this._urgentOptionsButton.TabIndex = 1;
			this._urgentOptionsButton.UseVisualStyleBackColor = true;
			this._urgentOptionsButton.Click += new System.EventHandler( this._urgentOptionsButton_Click );
			// 
			// _urgentUserPreferenceLabel
			// 
			this._urgentUserPreferenceLabel.AddColon = false;
			this._urgentUserPreferenceLabel.AutoSize = true;
			this._urgentUserPreferenceLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this._urgentUserPreferenceLabel.Location = new System.Drawing.Point( 0, 3 );
			this._urgentUserPreferenceLabel.Margin = new System.Windows.Forms.Padding( 0, 0, 3, 0 );
			this._urgentUserPreferenceLabel.Name = "_urgentUserPreferenceLabel";
			this._urgentUserPreferenceLabel.Padding = new System.Windows.Forms.Padding( 0, 2, 0, 0 );
			this._urgentUserPreferenceLabel.Size = new System.Drawing.Size( 38, 15 );
			this._urgentUserPreferenceLabel.TabIndex = 0;
			// 
			// _flowLayoutPanel
			// 
			this._flowLayoutPanel.AutoSize = true;
			this._flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._flowLayoutPanel.Location = new System.Drawing.Point( 59, 7 );
			this._flowLayoutPanel.MinimumSize = new System.Drawing.Size( 50, 0 );
			this._flowLayoutPanel.Name = "_flowLayoutPanel";
			this._flowLayoutPanel.Size = new System.Drawing.Size( 50, 0 );
			this._flowLayoutPanel.TabIndex = 2;
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add( this._ultraTabSharedControlsPage );
			this._tabControl.Controls.Add( this._scheduleItemTabPageControl );
			this._tabControl.Controls.Add( this._urgentTabPageControl );
			this._tabControl.Controls.Add( this._potentialTabPageControl );
			this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControl.Location = new System.Drawing.Point( 0, 0 );
			this._tabControl.Name = "_tabControl";
			this._tabControl.SharedControlsPage = this._ultraTabSharedControlsPage;
			this._tabControl.Size = new System.Drawing.Size( 619, 361 );
			this._tabControl.TabIndex = 0;
			_scheduleItemTab.Key = "scheduleItem";
			_scheduleItemTab.TabPage = this._scheduleItemTabPageControl;
			_potentialTab.Key = "potential";
			_potentialTab.TabPage = this._potentialTabPageControl;
			_potentialTab.Visible = false;
			_urgentTab.Key = "urgent";
			_urgentTab.TabPage = this._urgentTabPageControl;
			this._tabControl.Tabs.AddRange( new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            _scheduleItemTab,
            _potentialTab,
            _urgentTab} );
			// 
			// _ultraTabSharedControlsPage
			// 
			this._ultraTabSharedControlsPage.Location = new System.Drawing.Point( -10000, -10000 );
			this._ultraTabSharedControlsPage.Name = "_ultraTabSharedControlsPage";
			this._ultraTabSharedControlsPage.Size = new System.Drawing.Size( 615, 335 );
			// 
			// _toolTipManager
			// 
			this._toolTipManager.AutoPopDelay = 0;
			this._toolTipManager.ContainingControl = this;
			// 
			// ScheduleItemUrgentTabControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this._tabControl );
			this.Name = "ScheduleItemUrgentTabControl";
			this.Size = new System.Drawing.Size( 619, 361 );
			this._scheduleItemTabPageControl.ResumeLayout( false );
			this._scheduleItemTabPageControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._scheduleItemsGrid)).EndInit();
			this._scheduleItemContextMenu.ResumeLayout( false );
			this._scheduleItemResultLimitContainerPanel.ResumeLayout( false );
			this._potentialTabPageControl.ResumeLayout( false );
			this._potentialTabPageControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._potentialGrid)).EndInit();
			this._potentialResultLimitIndicatorContainerPanel.ResumeLayout( false );
			this._potentialFilterSingleLineContainerPanel.ResumeLayout( false );
			this._urgentTabPageControl.ResumeLayout( false );
			this._urgentTabPageControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._urgentGrid)).EndInit();
			this._urgentResultLimitIndicatorContainerPanel.ResumeLayout( false );
			this._userPreferenceButtonPanel.ResumeLayout( false );
			this._userPreferenceButtonPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
			this._tabControl.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage _ultraTabSharedControlsPage;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _scheduleItemTabPageControl;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _urgentTabPageControl;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _scheduleItemResultLimitIndicatorPanel;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _urgentResultLimitIndicatorPanel;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _scheduleItemsGrid;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _urgentGrid;
		private ScheduleItemSelectionControl _scheduleItemSelectionControl;
		private System.Windows.Forms.Button _urgentOptionsButton;
		private Infragistics.Win.UltraWinToolTip.UltraToolTipManager _toolTipManager;
		/// <summary>
		/// A single context menu shared by all three grids; the designer assigns it to each.
		/// RowUnderCursor decides which grid's row it works on.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip _scheduleItemContextMenu;
		private System.Windows.Forms.ToolStripMenuItem _assignToToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _assignToToolStripSeparator;
		private System.Windows.Forms.ToolStripMenuItem _infotipToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _instantToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _shortDelayToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _longDelayToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _noneToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _scheduleItemToolStripSeparator;
		private System.Windows.Forms.ToolStripMenuItem _addToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addScheduledBenefitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addScheduledPhoneCallToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addMeetingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addToDoToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addProjectToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addTaskToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addEducationCourseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _generateNextToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _generateToolStripSeparator;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _potentialTabPageControl;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _potentialResultLimitIndicatorPanel;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _potentialGrid;
		private TelveTro.Common.Controls.Filters.FilterSingleLine _potentialFilterSingleLine;
		private System.Windows.Forms.ToolStripMenuItem _scheduleToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _scheduleToolStripSeparator;
		private System.Windows.Forms.ToolStripSeparator _editTasksProjectToolStripSeparator;
		private System.Windows.Forms.ToolStripMenuItem _editTasksProjectToolStripMenuItem;
		/// <summary>
		/// Tabs are keyed "scheduleItem", "potential" and "urgent"; PerformTranslation uses these
		/// keys, and the potential tab starts hidden.
		/// </summary>
		private Infragistics.Win.UltraWinTabControl.UltraTabControl _tabControl;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
		private TelveTro.Common.Controls.CaptionLabel _urgentUserPreferenceLabel;
		private System.Windows.Forms.Panel _userPreferenceButtonPanel;
		private System.Windows.Forms.Panel _potentialFilterSingleLineContainerPanel;
		private System.Windows.Forms.Panel _scheduleItemResultLimitContainerPanel;
		private System.Windows.Forms.Panel _urgentResultLimitIndicatorContainerPanel;
		private System.Windows.Forms.Panel _potentialResultLimitIndicatorContainerPanel;

		/// <summary>
		/// Carries the data a ScheduleItemAdding handler supplies. It stays null if no handler sets
		/// it, and it is passed as AddOnTheFlyData to every add form except the task form.
		/// </summary>
		internal class ScheduleItemAddingEventArgs : EventArgs
		{
			public IAddOnTheFlyData Data { get; set; }
		}
	}
}
