/*
 * Shows portal users in a read-only grid and turns the user's actions into events for a presenter.
 * The presenter binds a list through SetDataBinding, calls Initialize to build the context menu
 * from whichever action events already have subscribers, and reads SelectedPortal, SortedColumns,
 * ApplyFilterEventArgs and ShortcutFilterExpression when handling LoadData. Sorting, applying a
 * filter, changing the shortcut filter and raising the result limit each raise LoadData, so every
 * reload goes through the presenter. Grid layout and filter settings are stored under
 * ParentSettingsKey joined with SettingsKey, so ParentSettingsKey must be set before the control
 * is created.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class PortalUserView : UserControl, IPortalMenuView, ITranslator
	{
		/// <summary>
		/// Suffix for the keys of stored filter and grid settings; with an empty ParentSettingsKey
		/// the key is just "PortalUser".
		/// </summary>
		private const string SettingsKey = "PortalUser";

		public event EventHandler LoadData;
		public event EventHandler SelectedPortalChanged;
		public event EventHandler CreatePortalClick;
		public event EventHandler EnablePrintInvoicesClick;
		public event EventHandler PromoteToFullNetClientCSClick;
		public event EventHandler EnableMobileCSClick;
		public event EventHandler ResendRegistrationEmailClick;
		public event EventHandler RowDoubleClick;

		/// <summary>
		/// Extra fields offered to the filter control for searching, passed to it as
		/// AdditionalSearchFields in InitializeFilter.
		/// </summary>
		readonly System.Collections.Generic.List<GridColumnDescriptor> _additionalSearchColumns = new System.Collections.Generic.List<GridColumnDescriptor>
		{
			GridColumnDescriptor.ForString(PortalUserEntity.Login, SetupStrings.PortalUserView_LoginColumnHeader),
			GridColumnDescriptor.ForString(PortalUserEntity.FirstName, SetupStrings.PortalUserView_FirstNameColumnHeader),
			GridColumnDescriptor.ForString(PortalUserEntity.LastName, SetupStrings.PortalUserView_LastNameColumnHeader),
			GridColumnDescriptor.ForString(PortalUserEntity.EmailAddress, SetupStrings.PortalUserView_EmailAddressColumnHeader),
			GridColumnDescriptor.Create( OnlineBillPayColumn, StringFormatter.Format( SetupStrings.PortalUserView_OnlineBillPayColumnHeader, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) ), PortalUserEntity.OnlineBillPayEnabled ),
			GridColumnDescriptor.Create( MobileCSColumn, BrandManager.GetString( "Mobile_CS", Formatter.CurrentUICulture ), PortalUserEntity.MobilecsEnabled ),
			new GridColumnDescriptor( PortalUserEntity.ExpirationDate ) { Label = SetupStrings.PortalUserView_ExpiresColumnHeader }
		};

		private readonly PortalUserImages _portalUserImages = new PortalUserImages();

		private bool _showNetStaff;
		private bool _showNetClient;
		private bool _showGetMoreButton;
		/// <summary>
		/// Bound to true while Initialize builds the menu; OnMenuItemClick checks it and drops any
		/// click raised in that time.
		/// </summary>
		private readonly DynamicallyBindable<bool> _initializing = new DynamicallyBindable<bool>( false );
		/// <summary>
		/// Pairs each context menu item with the event delegate read in Initialize; GetEventHandler
		/// looks clicks up here, so it is null until Initialize runs.
		/// </summary>
		private PortalUserView.MenuHandlerMap[] _menuHandlerMap;

		public const string GroupOrderColumn = "GroupOrder";
		public const string PortalUserTypeColumn = "PortalUserTypeWithExpired";
		public const string LoginColumn = "Login";
		public const string FirstNameColumn = "FirstName";
		public const string LastNameColumn = "LastName";
		public const string EmailAddressColumn = "EmailAddress";
		public const string OnlineBillPayColumn = "OnlineBillPay";
		public const string MobileCSColumn = "MobileCS";
		public const string ExpiresColumn = "Expires";

		/// <summary>
		/// Form and button set by SetAcceptButton; the filter's Enter and Leave handlers swap the
		/// form's AcceptButton between the filter button and this one.
		/// </summary>
		private Form _parentForm;
		private UltraButton _acceptButton;
		private readonly UltraTextEditor _groupByColumnTextEditor;
		private string _portalName;

		public PortalUserView()
		{
			InitializeComponent();

			// The editor's data filter formats the values shown in the group-by rows that
			// ApplyGroupBySectionSeparatorsEffect builds from GroupOrderColumn.
			UltraTextEditor groupByColumnTextEditor = new UltraTextEditor();
			groupByColumnTextEditor.DataFilter = new PortalUserPresenter.PortalDataFilter();
			_groupByColumnTextEditor = groupByColumnTextEditor;

			ParentSettingsKey = string.Empty;
			// Setting true here subscribes the result-limit handler once, because the field starts
			// false and the setter acts only on a change.
			ShowGetMoreButton = true;
			_resultLimitIndicatorPanel.GetToolTipMessage = null;
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Expression ShortcutFilterExpression
		{
			get { return _filterSingleLine.ShortcutFilterExpression; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public PortalUserViewModel SelectedPortal
		{
			get
			{
				// Only the first selected row is returned; the result is null when nothing is
				// selected or its list object is not a PortalUserViewModel.
				SelectedRowsCollection rows = _grid.Selected.Rows;
				return rows.Count > 0 ? rows[ 0 ].ListObject as PortalUserViewModel : null;
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public SortedColumnsCollection SortedColumns
		{
			get { return _grid.DisplayLayout.Bands[ 0 ].SortedColumns; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool Loading
		{
			get { return _grid.LoadingIndicatorVisible; }
			set { _grid.LoadingIndicatorVisible = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public int ResultLimit
		{
			get { return _resultLimitIndicatorPanel.ResultLimit; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string ResultLimitText
		{
			get { return _resultLimitIndicatorPanel.LeftText; }
			set { _resultLimitIndicatorPanel.LeftText = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string ResultLimitIconToolTip
		{
			get { return _resultLimitIndicatorPanel.IconToolTip; }
			set { _resultLimitIndicatorPanel.IconToolTip = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool ShowGetMoreButton
		{
			get { return _showGetMoreButton; }
			set
			{
				// Subscribing or unsubscribing only on an actual change keeps the handler attached
				// at most once, so setting true twice cannot raise LoadData twice per click.
				if ( _showGetMoreButton != value )
				{
					_showGetMoreButton = value;
					if ( _showGetMoreButton )
					{
						_resultLimitIndicatorPanel.ResultLimitIncreased += _resultLimitIndicatorPanel_ResultLimitIncreased;
					}
					else
					{
						_resultLimitIndicatorPanel.ResultLimitIncreased -= _resultLimitIndicatorPanel_ResultLimitIncreased;
					}
				}
			}
		}

		public ApplyFilterEventArgs ApplyFilterEventArgs { get; private set; }

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string ParentSettingsKey { get; set; }

		/// <summary>
		/// The flags must be stored before DataSource is assigned, since assigning it runs
		/// _grid_InitializeLayout, which reads them to hide the OnlineBillPay and MobileCS columns.
		/// </summary>
		public void SetDataBinding( BindingList<PortalUserViewModel> portalUserViewModels, bool showNetStaff, bool showNetClient )
		{
			_showNetStaff = showNetStaff;
			_showNetClient = showNetClient;
			_bindingSource.DataSource = portalUserViewModels;
			_grid.DataSource = _bindingSource;
			Focus();
		}

		public void SetAcceptButton( Form parentForm, UltraButton acceptButton )
		{
			_parentForm = parentForm;
			_acceptButton = acceptButton;
			_parentForm.AcceptButton = _acceptButton;
		}

		/// <summary>
		/// With a key, selects the row whose PortalUserKey cell equals it; with null, the first
		/// data row matches at once. A row already selected is left alone and ends the search.
		/// </summary>
		public void SelectPortal( int? portalUserKey )
		{
			// Group-by rows are left out, so only data rows can be matched or picked as the first
			// row.
			UltraGridRow[] rows = _grid.DisplayLayout.Rows.GetAllNonGroupByRows();
			foreach ( UltraGridRow row in rows )
			{
				// The boxed cell value is compared with Equals against an int, so it matches only
				// when the cell holds an int of the same value.
				if ( !portalUserKey.HasValue || row.Cells[ "PortalUserKey" ].Value.Equals( portalUserKey.Value ) )
				{
					if ( row.Selected )
					{
						break;
					}
					row.Selected = true;
					_grid.DisplayLayout.RowScrollRegions[ 0 ].ScrollRowIntoView( row );
					break;
				}
			}

			// No match and no prior selection: for a key and a non-empty grid the first row is
			// selected instead, which raises AfterSelectChange; otherwise, as with an empty grid,
			// SelectedPortalChanged is raised directly so listeners still see the empty selection.
			if ( SelectedPortal == null )
			{
				if ( portalUserKey.HasValue && rows.Length > 0 )
				{
					UltraGridRow firstRow = rows[ 0 ];
					firstRow.Selected = true;
					_grid.DisplayLayout.RowScrollRegions[ 0 ].ScrollRowIntoView( firstRow );
				}
				else
				{
					OnSelectedPortalChanged();
				}
			}
		}

		public void SetResultLimitVisible( bool value )
		{
			_resultLimitIndicatorPanel.Visible = value;
		}

		/// <summary>
		/// Must run after the presenter subscribes to the action events: an item is shown only if
		/// its event has a handler at this moment, and that delegate is the one later clicks
		/// invoke, so subscriptions made afterwards do not reach the menu.
		/// </summary>
		public void Initialize( bool printInvoicesEnabled, bool mobileCSEnabled, string forWhom )
		{
			_portalName = forWhom;

			using( _initializing.BoundTo( true ) )
			{
				_menuHandlerMap = new[]
				{
					new PortalUserView.MenuHandlerMap { EventHandler = CreatePortalClick, MenuItem = _addPortalToolStripMenuItem, InFirstGroup = true },
					new PortalUserView.MenuHandlerMap { EventHandler = EnablePrintInvoicesClick, MenuItem = _enablePrintingInvoicesToolStripMenuItem, InFirstGroup = false },
					new PortalUserView.MenuHandlerMap { EventHandler = PromoteToFullNetClientCSClick, MenuItem = _promoteToolStripMenuItem, InFirstGroup = false },
					new PortalUserView.MenuHandlerMap { EventHandler = EnableMobileCSClick, MenuItem = _enableMobileCSToolStripMenuItem, InFirstGroup = false },
					new PortalUserView.MenuHandlerMap { EventHandler = ResendRegistrationEmailClick, MenuItem = _resendRegistrationEmailToolStripMenuItem, InFirstGroup = false }
				};

				// The first visible item of each group is tracked only to decide whether both
				// groups have something to show.
				PortalUserView.MenuHandlerMap firstGroupMenuItem = null;
				PortalUserView.MenuHandlerMap secondGroupMenuItem = null;

				foreach ( var item in _menuHandlerMap )
				{
					EventHandler handler = item.EventHandler;
					bool visible = handler != null;
					item.MenuItem.Visible = visible;
					if ( visible )
					{
						// Branches compare delegates by equality, so if two events hold the same
						// delegate the first matching branch sets the text.
						if ( handler == EnablePrintInvoicesClick )
						{
							item.MenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_PrintingInvoicesEnabledCaption, forWhom, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) );
							item.MenuItem.Checked = printInvoicesEnabled;
						}
						else if ( handler == PromoteToFullNetClientCSClick )
						{
							item.MenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_PromoteToFullNetClientCSPortalToolbarMenuCaption, forWhom, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) );
						}
						else if ( handler == EnableMobileCSClick )
						{
							item.MenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_MobileCSEnabledToolbarMenuCaption, forWhom, BrandManager.GetString( "Mobile_CS", Formatter.CurrentUICulture ) );
							item.MenuItem.Checked = mobileCSEnabled;
						}

						if ( firstGroupMenuItem == null && item.InFirstGroup )
						{
							firstGroupMenuItem = item;
						}
						if( secondGroupMenuItem == null && !item.InFirstGroup )
						{
							secondGroupMenuItem = item;
						}
					}
				}

				// Example: with only CreatePortalClick subscribed, the second group is empty and
				// the separator stays hidden; adding EnableMobileCSClick makes it visible.
				_toolStripSeparator.Visible = firstGroupMenuItem != null && secondGroupMenuItem != null;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// The filter is loaded only at run time, not while the control is shown in the Visual
			// Studio designer.
			if ( !ZenlelixEnvironment.InVisualStudio )
			{
				InitializeFilter();
			}
		}

		private void InitializeFilter()
		{
			// The shortcut filter saves under the same key as the filter settings, so
			// ParentSettingsKey must be set before the control is created.
			_filterSingleLine.AddShortcutFilterControl( new ShowExpiredPortalsShortcutFilterControl( ParentSettingsKey + SettingsKey ), true );

			LoadFilterArgs args = new LoadFilterArgs
			{
				AdditionalSearchFields = _additionalSearchColumns,
				FilterListName = "Portal_User",
				ApplyFilterEventHandler = HandleApplyFilter,
				FilterSettings = new CommonFilterSettings( ParentSettingsKey + SettingsKey )
			};

			// Removing before adding keeps a single subscription if InitializeFilter runs more
			// than once.
			_filterSingleLine.ShortcutFilterChanged -= _filterSingleLine_ShortcutFilterChanged;
			_filterSingleLine.ShortcutFilterChanged += _filterSingleLine_ShortcutFilterChanged;

			_filterSingleLine.LoadFilter( args );
		}

		private void OnLoadData()
		{
			EventHandler handler = LoadData;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		private void OnSelectedPortalChanged()
		{
			EventHandler handler = SelectedPortalChanged;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Runs when a data source is bound; it returns early when there is no band, leaving grid
		/// settings untouched.
		/// </summary>
		private void _grid_InitializeLayout( object sender, InitializeLayoutEventArgs e )
		{
			if ( e.Layout.Bands == null || e.Layout.Bands.Count < 1 )
			{
				return;
			}

			// Won't have saved settings on the first time through.
			_grid.GridSettings = null;

			e.Layout.Override.BorderStyleCell = UIElementBorderStyle.None;
			e.Layout.Override.BorderStyleRow = UIElementBorderStyle.None;

			UltraGridBand band = e.Layout.Bands[ 0 ];
			band.Override.DefaultColWidth = 75;
			e.Layout.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
			GridEffects.ApplyGroupBySectionSeparatorsEffect( e.Layout, GroupOrderColumn, _groupByColumnTextEditor, false );

			// First hide all, starting with column 0.
			foreach ( UltraGridColumn column in band.Columns )
			{
				column.Hidden = true;
			}

			// Then show the necessary columns. 
			const int startingOrder = 1;
			// Visible positions run 1 to 8: type, login, first name, last name, email, online bill
			// pay, mobile, expires.
			int dataColumnOrder = startingOrder;

			GridEffects.ApplyTransparentTextEffect( band, PortalUserTypeColumn );
			UltraGridColumn portalTypeColumn = band.Columns[ PortalUserTypeColumn ];
			portalTypeColumn.Header.Caption = string.Empty;
			portalTypeColumn.Header.VisiblePosition = dataColumnOrder++;
			portalTypeColumn.Width = 20;
			portalTypeColumn.Hidden = false;

			UltraGridColumn column2 = band.Columns[ LoginColumn ];
			column2.SortIndicator = SortIndicator.Ascending;
			column2.Header.Caption = SetupStrings.PortalUserView_LoginColumnHeader;
			column2.Header.VisiblePosition = dataColumnOrder++;
			column2.Hidden = false;

			UltraGridColumn column3 = band.Columns[ FirstNameColumn ];
			column3.Header.Caption = SetupStrings.PortalUserView_FirstNameColumnHeader;
			column3.Header.VisiblePosition = dataColumnOrder++;
			column3.Hidden = false;

			UltraGridColumn column4 = band.Columns[ LastNameColumn ];
			column4.Header.Caption = SetupStrings.PortalUserView_LastNameColumnHeader;
			column4.Header.VisiblePosition = dataColumnOrder++;
			column4.Hidden = false;

			UltraGridColumn column5 = band.Columns[ EmailAddressColumn ];
			column5.Header.Caption = SetupStrings.PortalUserView_EmailAddressColumnHeader;
			column5.Header.VisiblePosition = dataColumnOrder++;
			column5.Width = 130;
			column5.Hidden = false;

			UltraGridColumn column6 = band.Columns[ OnlineBillPayColumn ];
			column6.Header.Caption = StringFormatter.Format( SetupStrings.PortalUserView_OnlineBillPayColumnHeader, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) );
			column6.Header.VisiblePosition = dataColumnOrder++;
			column6.Width = 130;
			column6.CellAppearance.TextHAlign = HAlign.Center;
			// Shown only when SetDataBinding was given showNetClient true; the MobileCS column
			// likewise follows showNetStaff.
			column6.Hidden = !_showNetClient;

			UltraGridColumn column7 = band.Columns[ MobileCSColumn ];
			column7.Header.Caption = BrandManager.GetString( "Mobile_CS", Formatter.CurrentUICulture );
			column7.Header.VisiblePosition = dataColumnOrder++;
			column7.CellAppearance.TextHAlign = HAlign.Center;
			column7.Hidden = !_showNetStaff;

			UltraGridColumn column8 = band.Columns[ ExpiresColumn ];
			column8.Header.Caption = SetupStrings.PortalUserView_ExpiresColumnHeader;
			// No increment here because Expires is the last visible column.
			column8.Header.VisiblePosition = dataColumnOrder;
			column8.Width = 130;
			column8.CellAppearance.TextHAlign = HAlign.Center;
			column8.SortIndicator = SortIndicator.Disabled;
			column8.Hidden = false;

			GridEffects.ApplyBooleanCheckImageColumnEffect( band );

			// Assigned after the columns are set up, under the same combined key the filter uses.
			_grid.GridSettings = new CommonGridSettings( ParentSettingsKey + SettingsKey );
		}

		private void _grid_InitializeRow( object sender, InitializeRowEventArgs e )
		{
			InitializePortalUserTypeCell( e.Row.Cells[ PortalUserTypeColumn ], _portalUserImages );
		}

		private void _grid_DoubleClickRow( object sender, DoubleClickRowEventArgs e )
		{
			if ( !e.Row.IsGroupByRow )
			{
				e.Row.Selected = true;
				EventHandler handler = RowDoubleClick;
				if ( handler != null )
				{
					handler( this, EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// The cell value must be a PortalUserType, or the cast throws; the tooltip is set only
		/// when an image exists for the type, and cleared otherwise.
		/// </summary>
		internal static void InitializePortalUserTypeCell( UltraGridCell cell, PortalUserImages images )
		{
			PortalUserType portalUserType = (PortalUserType)cell.Value;
			cell.Appearance.Image = images.GetPortalImage( portalUserType );
			if ( cell.Appearance.Image == null )
			{
				cell.ToolTipText = string.Empty;
			}
			else
			{
				cell.ToolTipText = PortalUserImages.GetPortalDescription( portalUserType );
			}
		}

		/// <summary>
		/// First throws if the item is not in the map, so every item with a Click handler must be
		/// listed in Initialize.
		/// </summary>
		EventHandler GetEventHandler( ToolStripMenuItem menuItem )
		{
			EventHandler handler = _menuHandlerMap.Where( item => item.MenuItem == menuItem ).Select( item => item.EventHandler ).First();
			return handler;
		}

		void OnMenuItemClick( EventHandler handler )
		{
			if ( !_initializing.Value && handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Header clicks use ExternalSortMulti, so the grid only records the sort and does not
		/// reorder rows; LoadData asks the presenter to reload using SortedColumns. Changes to
		/// child bands are ignored.
		/// </summary>
		private void _grid_AfterSortChange( object sender, BandEventArgs e )
		{
			if ( e.Band.Index == 0 )
			{
				OnLoadData();
			}
		}

		private void _grid_AfterSelectChange( object sender, AfterSelectChangeEventArgs e )
		{
			OnSelectedPortalChanged();
		}

		/// <summary>
		/// On right click, makes the row under the pointer the target for the context menu before
		/// it opens.
		/// </summary>
		private void _grid_MouseDown( object sender, MouseEventArgs e )
		{
			if ( e.Button != MouseButtons.Right )
			{
				return;
			}

			UltraGridRow row = null;
			if ( _grid.DataSource != null )
			{
				UIElement element = _grid.DisplayLayout.UIElement.ElementFromPoint( new System.Drawing.Point( e.X, e.Y ) );
				if ( element != null )
				{
					row = (UltraGridRow)element.GetContext( typeof( UltraGridRow ) );
					if ( row != null && !row.IsGroupByRow )
					{
						// A row already in the selection keeps the whole multi-row selection, so a
						// menu action can apply to all of them; otherwise the selection is
						// replaced by this row.
						if ( !row.Selected )
						{
							_grid.Selected.Rows.Clear();
							row.Selected = true;
						}
					}
					else
					{
						// A group-by row or a point with no row context clears the selection, so
						// the menu opens with nothing selected.
						_grid.Selected.Rows.Clear();
					}
				}
				else
				{
					_grid.Selected.Rows.Clear();
				}
			}

			// The active row follows the pointer, and is null when no data source is bound or no
			// data row was hit.
			_grid.ActiveRow = row;
		}

		/// <summary>
		/// The arguments are stored before LoadData is raised, so handlers can read them from
		/// ApplyFilterEventArgs.
		/// </summary>
		private void HandleApplyFilter( object sender, ApplyFilterEventArgs e )
		{
			ApplyFilterEventArgs = e;
			OnLoadData();
		}

		private void _filterSingleLine_ShortcutFilterChanged( object sender, EventArgs e )
		{
			OnLoadData();
		}

		private void _resultLimitIndicatorPanel_ResultLimitIncreased( object sender, EventArgs e )
		{
			OnLoadData();
		}

		private void _addPortalToolStripMenuItem_Click( object sender, EventArgs e )
		{
			OnMenuItemClick( GetEventHandler( _addPortalToolStripMenuItem ) );
		}

		private void _enablePrintingInvoicesToolStripMenuItem_Click( object sender, EventArgs e )
		{
			OnMenuItemClick( GetEventHandler( _enablePrintingInvoicesToolStripMenuItem ) );
		}

		private void _promoteToolStripMenuItem_Click( object sender, EventArgs e )
		{
			OnMenuItemClick( GetEventHandler( _promoteToolStripMenuItem ) );
		}

		private void _enableMobileCSToolStripMenuItem_Click( object sender, EventArgs e )
		{
			OnMenuItemClick( GetEventHandler( _enableMobileCSToolStripMenuItem ) );
		}

		private void _resendRegistrationEmailToolStripMenuItem_Click( object sender, EventArgs e )
		{
			OnMenuItemClick( GetEventHandler( _resendRegistrationEmailToolStripMenuItem ) );
		}

		/// <summary>
		/// While the filter has focus, Enter on the form applies the filter instead of pressing the
		/// dialog's button; Leave puts the button set by SetAcceptButton back.
		/// </summary>
		private void _filterSingleLine_Enter( object sender, EventArgs e )
		{
			if ( _parentForm != null )
			{
				_filterSingleLine.SetFilterButtonAsFormDefaultButton( _parentForm );
			}
		}

		private void _filterSingleLine_Leave( object sender, EventArgs e )
		{
			if ( _parentForm != null )
			{
				_parentForm.AcceptButton = _acceptButton;
			}
		}

		/// <summary>
		/// The other three item texts depend on the portal name stored by Initialize, so they are
		/// rebuilt with it here.
		/// </summary>
		public void PerformTranslation()
		{
			_addPortalToolStripMenuItem.Text = SetupStrings.PortalUserView_AddPortalToolStripMenuItemText;
			_resendRegistrationEmailToolStripMenuItem.Text = SetupStrings.PortalUserView_ResendRegistrationEmailToolStripMenuItemText;

			ConstructToolBarActionsMenu();
		}

		private void ConstructToolBarActionsMenu()
		{
			_enablePrintingInvoicesToolStripMenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_PrintingInvoicesEnabledCaption, _portalName, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) );
			_enableMobileCSToolStripMenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_MobileCSEnabledToolbarMenuCaption, _portalName, BrandManager.GetString( "Mobile_CS", Formatter.CurrentUICulture ) );
			_promoteToolStripMenuItem.Text = StringFormatter.Format( SetupStrings.PortalActionsButton_PromoteToFullNetClientCSPortalToolbarMenuCaption, _portalName, BrandManager.GetString( "NetClient_CS", Formatter.CurrentUICulture ) );
		}

		/// <summary>
		/// Explicit interface member that forwards to Control.FindForm.
		/// </summary>
		System.Windows.Forms.Form IPortalMenuView.FindForm()
		{
			return FindForm();
		}

		/// <summary>
		/// InFirstGroup marks items above the separator; only the add portal item is in that group.
		/// </summary>
		private class MenuHandlerMap
		{
			public EventHandler EventHandler { get; set; }
			public bool InFirstGroup { get; set; }
			public ToolStripMenuItem MenuItem { get; set; }
		}
	}
}
