/*
 * A tabbed panel that shows details for one sheet entry: a host page for an entry-information
 * control, a time recap grid, links, custom fields and history. Setting SheetEntryKey or DataSet,
 * or calling SetTimeRecapData, only raises a pending flag and restarts a 500 ms timer, and the
 * tick handler then refreshes whatever those flags ask for. While a selected-tab refresh is
 * pending, the links control is held read-only and the caller's ReadOnly wish is applied on the
 * tick. The selected tab is saved per ParentKey in string settings and restored in OnLoad, which
 * also sets each tab's visibility from flags, privileges and whether the database is disconnected.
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
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinTabControl;
using JetBrains.Annotations;

using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public partial class TimeAndExpenseBottomInfoTabs : UserControl, ITranslator
	{
		/// <summary>
		/// A day-kind calendar range, offered as the first choice in the time recap range combo.
		/// </summary>
		private class SheetDateCalculator : CalendarRangeCalculator
		{
			public SheetDateCalculator
				() : base( CalendarRangeKind.Day, 0, "SheetDate", "SheetDate", false )
			{
			}
		}

		public event EventHandler SelectedTabChanged;

		public TimeAndExpenseBottomInfoTabs()
		{
			_isLoading = new DynamicallyBindable<bool>( false );
			// Starts true to match the ReadOnly value given to the links control further down.
			_linksControlReadOnly = true;

			InitializeComponent();

			_historyGrid.ScreenSettingsKey = ScreenSettingsKey;

			LinksTabCanBeVisible = true;
			CustomFieldsTabCanBeVisible = true;
			TimeRecapTabCanBeVisible = true;
			HistoryTabCanBeVisible = true;

			// Debounce: every caller restarts the timer, so a burst of key, data set or date
			// changes within 500 ms leads to one refresh.
			_delayedRefreshTimer = new Timer { Interval = 500 };
			_delayedRefreshTimer.Tick += _delayedRefreshTimer_Tick;

			_customFieldsTabPageControl.BackColor = SystemColors.ControlLight;

			_linksControl.LinkedTableName = "Sheet_Entry";
			_linksControl.ReadOnly = true;
			// Builds a query that maps a linked sheet entry key to its client id by joining the
			// entry to its client.
			_linksControl.GetClientIdExpression = linkedItemKey =>
				Entities.SheetEntry
					.DropAllBut( Fields.SheetEntryKey, Fields.ClientKey )
					.Join( Entities.Client, Fields.ClientKey )
					.Restrict( Fields.SheetEntryKey == linkedItemKey )
					.DropAllBut( Fields.ClientId );

			// Kept in a field so the StaffKey setter can push the staff into this range as well.
			_dateRangeEnteredOnSheetDateCalculator = new DateRangeEnteredOnSheetDateCalculator();
			// The range list is only built outside Visual Studio, so the designer never creates
			// these calculators.
			if ( !ZenlelixEnvironment.InVisualStudio )
			{
				_timeRecapGrid.CustomComboContent = new List<DateRangeCalculator>
				{
					new SheetDateCalculator(),
					_dateRangeEnteredOnSheetDateCalculator,
					new WeekEndingOnDateCalculator( 0, "WeekEndingOnSheetDate" ),
					new TwoWeeksEndingOnDateCalculator( 0, "TwoWeeksEndingOnSheetDate" ),
					new CurrentCalendarWeekCalculator( 0, "CurrentCalendarWeek" ),
					new PreviousTwoCalendarWeeksCalculator(0, "PreviousTwoWeeks" ),
					FirmDateRangeCalculator.CurrentPeriod,
					new CurrentCalendarMonthCalculator( 0, "CurrentCalendarMonth" ),
					CalendarRanges.CustomDateRange,
				};
			}
		}

		public void SetTimeRecapData( int? staffKey, DateTime? sheetDate )
		{
			// Equals treats two null dates as equal, so passing null twice in a row does not count
			// as a change. Example: the same staff with the date moving from one day to the next
			// sets the flag and restarts the timer; repeating the same pair does nothing.
			bool changes = StaffKey != staffKey || !Equals( SheetDate, sheetDate );

			StaffKey = staffKey;
			SheetDate = sheetDate;

			if ( changes )
			{
				_refreshTimeRecap = true;
				_delayedRefreshTimer.Stop();
				_delayedRefreshTimer.Start();
			}
		}

		[Browsable( false )]
		[DefaultValue( null )]
		public int? StaffKey
		{
			// The staff key lives on the recap grid; the setter also hands it to the
			// entered-on-sheet-date range so both work on the same staff.
			get { return _timeRecapGrid.StaffKey; }
			set
			{
				_dateRangeEnteredOnSheetDateCalculator.StaffKey = value;
				_timeRecapGrid.StaffKey = value;
			}
		}

		[Browsable( false )]
		[DefaultValue( null )]
		public DateTime? SheetDate
		{
			get { return _timeRecapGrid.SheetDate; }
			set { _timeRecapGrid.SheetDate = value; }
		}

		[Browsable( false )]
		[DefaultValue( null )]
		public int? SheetEntryKey
		{
			get { return _sheetEntryKey; }
			set
			{
				// Only a real change schedules a refresh, so setting the same key again costs
				// nothing.
				if ( _sheetEntryKey != value )
				{
					_sheetEntryKey = value;
					DelayedRefreshSelectedTab();
				}
			}
		}

		[Browsable( false )]
		[DefaultValue( null )]
		public DataSet DataSet
		{
			get { return _dataSet; }
			set
			{
				if ( !ReferenceEquals( _dataSet, value ) )
				{
					// The link tables' schema is built into the incoming data set before it is
					// stored, so later link loads find their tables.
					EntityBase.BuildSchema( value, LinksControlData.RequiredEntities );
					_dataSet = value;
					// A new data set causes a refresh only when an entry is selected.
					if ( _sheetEntryKey.HasValue )
					{
						DelayedRefreshSelectedTab();
					}
				}
			}
		}

		public Control InfoTab
		{
			get { return _infoTab; }
			set
			{
				// The previous hosted control is removed from the entry information page before
				// the new one is added; assigning null just clears the page.
				if ( _infoTab != null )
				{
					_entryInfoTabPageControl.Controls.Remove( _infoTab );
				}

				_infoTab = value;

				if ( _infoTab != null )
				{
					_entryInfoTabPageControl.Controls.Add( _infoTab );
				}
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string InfoTabText
		{
			get { return _entryInfoTabPageControl.Tab.Text; }
			set { _entryInfoTabPageControl.Tab.Text = value; }
		}

		[Browsable( false )]
		[DefaultValue( true )]
		public bool LinksControlReadOnly
		{
			get { return _linksControlReadOnly; }
			set
			{
				// While a delayed refresh of the selected tab is pending, the links control is held
				// read-only by DelayedRefreshSelectedTab. The new value is only stored here and applied when
				// the timer ticks.
				if ( !_delayedRefreshTimer.Enabled || !_refreshSelectedTab )
				{
					_linksControl.ReadOnly = value;
				}
				_linksControlReadOnly = value;
			}
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			if ( !DesignMode && ParentKey != null )
			{
				// While _isLoading is bound to true, the tab-changed handler ignores the restored
				// selection, so no event is raised and nothing is written back to settings.
				using ( _isLoading.BoundTo( true ) )
				{
					// user settings
					_stringSettings = new CommonStringKeyValueSettings( ScreenSettingsKey );
					// The key is ParentKey plus a suffix, so each parent screen remembers its own
					// tab; if no tab key matches, the current selection stays.
					string tabKey = _stringSettings.GetString( ParentKey + TabSuffixKey );
					foreach ( UltraTab tab in ultraTabControl1.Tabs )
					{
						if ( tab.Key == tabKey )
						{
							ultraTabControl1.SelectedTab = tab;
							break;
						}
					}
				}
			}

			if ( !ControlsZenlelixEnvironment.IsAnyParentInDesignMode( this ) )
			{
				AuthorizationToken auth = ServiceManager.CurrentDataService.Authorization;
				bool isDatabaseDisconnected = auth.IsDisconnectedDatabase();

				// The links and history tabs need a connected database and a privilege, custom
				// fields needs only a privilege, and time recap needs only a connected database;
				// each is also gated by its CanBeVisible flag.
				_linksTabPageControl.Tab.Visible =
					LinksTabCanBeVisible &&
					!isDatabaseDisconnected &&
					auth.Privileges.HasRole( Privileges.CSP_Data_TEEntry_Links_View );
				_customFieldsTabPageControl.Tab.Visible =
					CustomFieldsTabCanBeVisible &&
					auth.Privileges.HasRole( Privileges.CSP_Data_TEEntry_CustFields_View );
				_timeRecapPageControl.Tab.Visible =
					TimeRecapTabCanBeVisible &&
					!isDatabaseDisconnected;
				_historyTabPageControl.Tab.Visible =
					HistoryTabCanBeVisible &&
					!isDatabaseDisconnected &&
					auth.Privileges.HasRole( Privileges.CSP_Data_TEEntry_History );
			}
		}

		private void ultraTabControl1_SelectedTabChanged( object sender, SelectedTabChangedEventArgs e )
		{
			if ( !_isLoading.Value )
			{
				// Order matters: listeners hear of the change first, then the tab key is saved,
				// the recap filter is reloaded and finally the newly selected tab is loaded.
				SelectedTabChanged?.Invoke( this, EventArgs.Empty );

				if ( _stringSettings != null && ParentKey != null )
				{
					_stringSettings.SetString( ParentKey + TabSuffixKey, ultraTabControl1.SelectedTab.Key );
				}

				LoadTimeRecapGridFilterSelection();
				RefreshSelectedTab();
			}
		}

		public void RefreshTimeRecapIfShowing()
		{
			if ( ultraTabControl1.SelectedTab == _timeRecapPageControl.Tab )
			{
				_timeRecapGrid.RefreshData();
			}
		}

		public void TimeRecapSelectRow( DateTime date )
		{
			if ( ultraTabControl1.SelectedTab == _timeRecapPageControl.Tab )
			{
				// With a refresh pending, only the latest date is stored; the tick handler selects
				// it after the grid has reloaded.
				if ( _delayedRefreshTimer.Enabled )
				{
					_dateToSelect = date;
				}
				else
				{
					_timeRecapGrid.SelectRow( date );
				}
			}
		}

		/// <summary>
		/// Reloads the recap grid's saved filter and then its data, only when the recap tab is
		/// showing.
		/// </summary>
		public void LoadTimeRecapGridFilterSelection()
		{
			if ( ultraTabControl1.SelectedTab == _timeRecapPageControl.Tab )
			{
				_timeRecapGrid.LoadFilterSelection();
				RefreshTimeRecapIfShowing();
			}
		}

		private static void PopulateLinkData( ICommonDataService dataService, DataSet dataSet, int sheetEntryKey )
		{
			// Link data is fetched from the service only when the data set has no link group rows
			// for this entry yet, so rows already loaded are reused.
			if ( LinksControlData.GetExistingLinkGroupRows( dataSet, "Sheet_Entry", sheetEntryKey ).Length == 0 )
			{
				LinksControlData.Get( dataService, dataSet, "Sheet_Entry", sheetEntryKey );
			}
		}

		/// <summary>
		/// Subscribers are attached straight to the links control, so only its dirty state is
		/// reported.
		/// </summary>
		public event EventHandler IsDirtyChanged
		{
			add { _linksControl.IsDirtyChanged += value; }
			remove { _linksControl.IsDirtyChanged -= value; }
		}

		public bool IsDirty()
		{
			return _linksControl.IsDirty;
		}

		public void UpdateCustomFieldsTab( bool fullBindingRefresh )
		{
			if ( ultraTabControl1.SelectedTab == _customFieldsTabPageControl.Tab )
			{
				// A full refresh rebinds the grid; without a selected entry it binds a null data
				// set with key -1, which leaves the grid empty.
				if ( fullBindingRefresh )
				{
					DataSet dataSet = null;
					int sheetEntryKey = -1;
					if ( SheetEntryKey.HasValue )
					{
						sheetEntryKey = SheetEntryKey.Value;
						dataSet = DataSet;
					}

					_customValueGrid.SetDataBinding( dataSet, "Sheet_Entry", sheetEntryKey );
				}
				else
				{
					_customValueGrid.RefreshData();
				}
			}
		}

		public void UpdateLinksTab()
		{
			if ( ultraTabControl1.SelectedTab == _linksTabPageControl.Tab )
			{
				_linksControl.RefreshData();
			}
		}

		private void _delayedRefreshTimer_Tick( object sender, EventArgs e )
		{
			// Stopped first so each burst of changes ends in one tick. The selected tab is
			// refreshed before the links control gets its read-only value back, and the pending
			// recap date is selected last, after the recap data is reloaded.
			_delayedRefreshTimer.Stop();

			if ( _refreshSelectedTab )
			{
				RefreshSelectedTab();
				_linksControl.ReadOnly = _linksControlReadOnly;
				_linksControl.DimWhenReadOnly = true;
				_refreshSelectedTab = false;
			}
			if ( _refreshTimeRecap )
			{
				RefreshTimeRecapIfShowing();
				_refreshTimeRecap = false;
			}

			if ( _dateToSelect.HasValue )
			{
				_timeRecapGrid.SelectRow( _dateToSelect.Value );
				_dateToSelect = null;
			}
		}

		private void DelayedRefreshSelectedTab()
		{
			// Held read-only without dimming while the refresh is pending; the caller's value
			// stays in _linksControlReadOnly and is restored on the tick.
			if ( !_linksControl.ReadOnly )
			{
				_linksControl.DimWhenReadOnly = false;
				_linksControl.ReadOnly = true;
			}

			_refreshSelectedTab = true;
			_delayedRefreshTimer.Stop();
			_delayedRefreshTimer.Start();
		}

		/// <summary>
		/// Only the selected tab is loaded; the entry information and time recap tabs are not
		/// handled here.
		/// </summary>
		private void RefreshSelectedTab()
		{
			if ( ultraTabControl1.SelectedTab == _customFieldsTabPageControl.Tab )
			{
				if ( SheetEntryKey.HasValue && DataSet != null )
				{
					// A caller-supplied delegate, when set, replaces the default custom field
					// load.
					if ( RefreshCustomFieldsDelegate == null )
					{
						CustomFieldSetupFacade.PopulateCustomFieldData
						(
							ServiceManager.CurrentDataService, 
							DataSet, 
							"Sheet_Entry", 
							string.Empty,
							SheetEntryKey.Value, 
							true, 
							null
						);
					}
					else
					{
						RefreshCustomFieldsDelegate.Invoke(DataSet, SheetEntryKey.Value);
					}
				}
				// Rebinds even when no entry or data set is present, which empties the grid.
				UpdateCustomFieldsTab( true );
			}
			else if ( ultraTabControl1.SelectedTab == _linksTabPageControl.Tab )
			{
				if ( SheetEntryKey.HasValue && DataSet != null )
				{
					PopulateLinkData( ServiceManager.CurrentDataService, DataSet, SheetEntryKey.Value );
				}

				// The links control gets the current data set and key even when nothing was
				// loaded, including null.
				_linksControl.SetDataSource( _dataSet, _sheetEntryKey );
			}
			else if ( ultraTabControl1.SelectedTab == _historyTabPageControl.Tab )
			{
				HistoryContext historyContext = null;
				if ( SheetEntryKey.HasValue )
				{
					historyContext = new HistoryContext( ServiceManager.CurrentDataService );
					// Builds a staff restriction from the own-history and others'-history
					// privileges, with others narrowed by office.
					Expression restrict =
						Staff.OfficeSecurityForSelfAndOthersRestriction
						(
							historyContext.DataService,
							Privileges.CSP_Data_TEEntry_History_ForSelf,
							Fields.StaffKey,
							Privileges.CSP_Data_TEEntry_History_ForOthers_MOSS,
							Privileges.CSP_Data_TEEntry_History_ForOthers_MOSO,
							Fields.OfficeKey,
							officeRestriction => Fields.StaffKey.In(Entities.Staff.Restrict(officeRestriction).DropAllBut(Fields.StaffKey))
						);

					// The cast to object makes this a reference null test, since == on expressions
					// builds a query. A null restriction means no limit; otherwise history is
					// loaded only if the entry passes the restriction, else the grid gets an empty
					// context.
					if ( (object)restrict == null || historyContext.DataService.Exists( Entities.SheetEntry.Restrict( Fields.SheetEntryKey == SheetEntryKey.Value & restrict ) ) )
					{
						SheetEntryEntity.Instance.GetHistory( historyContext, Fields.SheetEntryKey == SheetEntryKey.Value, null );
					}
				}
				
				// Null when no entry is selected, which clears the history grid.
				_historyGrid.HistoryContext = historyContext;
			}
		}

		public void ClearAndReloadLinks()
		{
			// Drops the locally held links of the current entry and reloads them from the service.
			if ( DataSet != null && SheetEntryKey != null )
			{
				// clear the data bindings first to avoid extraneous dirty flags
				_linksControl.SetDataSource( null, null );

				// Rows are deleted child-first (interaction links, then links, then link groups);
				// AcceptChanges after each one removes it from the data set instead of leaving a
				// pending deletion.
				var row = LinksControlData.GetExistingLinkGroupRows( DataSet, "Sheet_Entry", SheetEntryKey.Value );
				if ( row.Length != 0 )
				{
					foreach ( DataRow linkGroupRow in row )
					{
						foreach ( DataRow linkRow in linkGroupRow.GetChildRows( "FK_Link__Link_Group" ) )
						{
							foreach ( DataRow interactionLinkRow in linkRow.GetChildRows( "FK_Interaction_Link__Link" ) )
							{
								if ( interactionLinkRow.RowState != DataRowState.Deleted )
								{
									interactionLinkRow.Delete();
								}
								interactionLinkRow.AcceptChanges();
							}
							if ( linkRow.RowState != DataRowState.Deleted )
							{
								linkRow.Delete();
							}
							linkRow.AcceptChanges();
						}
						if ( linkGroupRow.RowState != DataRowState.Deleted )
						{
							linkGroupRow.Delete();
						}
						linkGroupRow.AcceptChanges();
					}

					// Reloaded only if link groups had been present; otherwise the control is just
					// rebound.
					LinksControlData.Get( ServiceManager.CurrentDataService, DataSet, "Sheet_Entry", SheetEntryKey.Value );
				}

				_linksControl.SetDataSource( DataSet, SheetEntryKey );
			}
		}

		#region ITranslator Members

		public void PerformTranslation()
		{
			// Tab captions come from the localized strings and replace the designer text.
			_entryInfoTabPageControl.Tab.Text = TimeAndExpenseEntryStrings.TimeAndExpenseBottomInfoTabs_EntryInformationTab;
			_timeRecapPageControl.Tab.Text = TimeAndExpenseEntryStrings.TimeAndExpenseBottomInfoTabs_TimeRecapTab;
			_linksTabPageControl.Tab.Text = TimeAndExpenseEntryStrings.TimeAndExpenseBottomInfoTabs_LinksTab;
			_customFieldsTabPageControl.Tab.Text = TimeAndExpenseEntryStrings.TimeAndExpenseBottomInfoTabs_CustomFieldsTab;
			_historyTabPageControl.Tab.Text = TimeAndExpenseEntryStrings.TimeAndExpenseBottomInfoTabs_HistoryTab;
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
				// The timer is not in the designer's components container, so it is disposed here
				// on its own.
				if ( _delayedRefreshTimer != null )
				{
					_delayedRefreshTimer.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// The tab keys set here are the values saved to and matched against the user setting in
		/// OnLoad.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			_entryInfoTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			_timeRecapPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			_timeRecapGrid = new TimeRecapGrid();
			_linksTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			_linksControl = new LinksControl();
			_customFieldsTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			_customValueGrid = new CustomValueGrid();
			_historyTabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			_historyGrid = new HistoryGridControl();
			ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			_timeRecapPageControl.SuspendLayout();
			_linksTabPageControl.SuspendLayout();
			_customFieldsTabPageControl.SuspendLayout();
			_historyTabPageControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(ultraTabControl1)).BeginInit();
			ultraTabControl1.SuspendLayout();
			SuspendLayout();
			// 
			// _entryInfoTabPageControl
			// 
			_entryInfoTabPageControl.Location = new System.Drawing.Point(1, 23);
			_entryInfoTabPageControl.Name = "_entryInfoTabPageControl";
			_entryInfoTabPageControl.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			_entryInfoTabPageControl.Size = new System.Drawing.Size(612, 136);
			// 
			// _timeRecapPageControl
			// 
			_timeRecapPageControl.Controls.Add(_timeRecapGrid);
			_timeRecapPageControl.Location = new System.Drawing.Point(-10000, -10000);
			_timeRecapPageControl.Name = "_timeRecapPageControl";
			_timeRecapPageControl.Size = new System.Drawing.Size(612, 136);
			// 
			// _timeRecapGrid
			// 
			_timeRecapGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			_timeRecapGrid.Location = new System.Drawing.Point(0, 0);
			_timeRecapGrid.Name = "_timeRecapGrid";
			_timeRecapGrid.Size = new System.Drawing.Size(612, 136);
			_timeRecapGrid.StringSettingsKey = "TimeEntry.TimeRecap";
			_timeRecapGrid.TabIndex = 0;
			// 
			// _linksTabPageControl
			// 
			_linksTabPageControl.Controls.Add(_linksControl);
			_linksTabPageControl.Location = new System.Drawing.Point(-10000, -10000);
			_linksTabPageControl.Name = "_linksTabPageControl";
			_linksTabPageControl.Size = new System.Drawing.Size(612, 136);
			// 
			// _linksControl
			// 
			_linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_linksControl.Location = new System.Drawing.Point(0, 0);
			_linksControl.Name = "_linksControl";
			_linksControl.Size = new System.Drawing.Size(612, 136);
			_linksControl.TabIndex = 0;
			// 
			// _customFieldsTabPageControl
			// 
			_customFieldsTabPageControl.Controls.Add(_customValueGrid);
			_customFieldsTabPageControl.Location = new System.Drawing.Point(-10000, -10000);
			_customFieldsTabPageControl.Name = "_customFieldsTabPageControl";
			_customFieldsTabPageControl.Size = new System.Drawing.Size(612, 136);
			// 
			// _customValueGrid
			// 
			_customValueGrid.AutoScroll = true;
			_customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			_customValueGrid.Location = new System.Drawing.Point(0, 0);
			_customValueGrid.Name = "_customValueGrid";
			_customValueGrid.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			_customValueGrid.ReadOnly = true;
			_customValueGrid.Size = new System.Drawing.Size(612, 136);
			_customValueGrid.TabIndex = 0;
			_customValueGrid.TabStop = false;
			// 
			// _historyTabPageControl
			// 
			_historyTabPageControl.Controls.Add(_historyGrid);
			_historyTabPageControl.Location = new System.Drawing.Point(-10000, -10000);
			_historyTabPageControl.Name = "_historyTabPageControl";
			_historyTabPageControl.Size = new System.Drawing.Size(612, 136);
			// 
			// _historyGrid
			// 
			_historyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			_historyGrid.Location = new System.Drawing.Point(0, 0);
			_historyGrid.Name = "_historyGrid";
			_historyGrid.Size = new System.Drawing.Size(612, 136);
			_historyGrid.TabIndex = 0;
			// 
			// ultraTabControl1
			// 
			ultraTabControl1.Controls.Add(ultraTabSharedControlsPage1);
			ultraTabControl1.Controls.Add(_entryInfoTabPageControl);
			ultraTabControl1.Controls.Add(_timeRecapPageControl);
			ultraTabControl1.Controls.Add(_linksTabPageControl);
			ultraTabControl1.Controls.Add(_customFieldsTabPageControl);
			ultraTabControl1.Controls.Add(_historyTabPageControl);
			ultraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			ultraTabControl1.Location = new System.Drawing.Point(0, 0);
			ultraTabControl1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			ultraTabControl1.Name = "ultraTabControl1";
			ultraTabControl1.SharedControlsPage = ultraTabSharedControlsPage1;
			ultraTabControl1.Size = new System.Drawing.Size(616, 162);
			ultraTabControl1.TabIndex = 0;
			ultraTab1.Key = "EntryInformation";
			ultraTab1.TabPage = _entryInfoTabPageControl;
			ultraTab2.Key = "TimeRecap";
			ultraTab2.TabPage = _timeRecapPageControl;
			ultraTab3.Key = "Links";
			ultraTab3.TabPage = _linksTabPageControl;
			ultraTab4.Key = "CustomFields";
			ultraTab4.TabPage = _customFieldsTabPageControl;
			ultraTab5.Key = "History";
			ultraTab5.TabPage = _historyTabPageControl;
			ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] { ultraTab1, ultraTab2, ultraTab3, ultraTab4, ultraTab5 });
			ultraTabControl1.SelectedTabChanged += ultraTabControl1_SelectedTabChanged;
			// 
			// ultraTabSharedControlsPage1
			// 
			ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			ultraTabSharedControlsPage1.Size = new System.Drawing.Size(612, 136);
			// 
			// TimeAndExpenseBottomInfoTabs
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(ultraTabControl1);
			Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			Name = "TimeAndExpenseBottomInfoTabs";
			Size = new System.Drawing.Size(616, 162);
			_timeRecapPageControl.ResumeLayout(false);
			_linksTabPageControl.ResumeLayout(false);
			_customFieldsTabPageControl.ResumeLayout(false);
			_historyTabPageControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(ultraTabControl1)).EndInit();
			ultraTabControl1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
