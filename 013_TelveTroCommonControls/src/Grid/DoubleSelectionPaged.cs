/*
 * A Windows Forms user control for picking records from one table with two paged search-result
 * grids: the left grid lists candidates and the right grid lists the current selection. Both grids
 * query the same entity through separate models and DataPager objects, each over its own clone of
 * the data service, and rows never really move between grids. The selection lives in _selectedKeys
 * as integer primary keys, and a row is hidden or shown in each grid by whether its key is in that
 * set. Initialize must run before OnLoad, which arms an index-built callback, hooks grid events
 * and starts the first population. Each repopulation saves highlighted keys, freezes painting
 * under a wait cursor, and once both pagers report built indexes it re-applies visibility and
 * highlight, drops keys the right pager no longer has, and restores the cursor.
 */
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using static TelveTro.Common.Controls.Filters.FilterSingleLine;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using DataColumnDescriptor = TelveTro.Common.DataService.DataColumnDescriptor;

namespace TelveTro.Common.Controls.Grid
{
	public class DoubleSelectionPaged : UserControl
	{
		#region WinProc

		/// <summary>
		/// Win32 SendMessage, used only with WM_SETREDRAW to stop and resume painting of this
		/// control while the grids repopulate.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

		/// <summary>
		/// WM_SETREDRAW message id; a wParam of 0 suspends redraw and 1 resumes it.
		/// </summary>
		private const int WM_SETREDRAW = 11;

		#endregion // WinProc

		#region Data members

		/// <summary>
		/// Presenters created in Initialize and CreateSearchResultsModel; Dispose disposes each one
		/// and empties the list.
		/// </summary>
		private readonly List<IDisposable> _disposableItems = new List<IDisposable>();

		/// <summary>
		/// Key values for all selected items.
		/// This is a superset of all items in the left and right grids.
		/// </summary>
		private readonly HashSet<int> _selectedKeys = new HashSet<int>();

		/// <summary>
		/// Key values for all highlighted items in the left grid.
		/// </summary>
		private readonly HashSet<int> _leftHighlightedKeys = new HashSet<int>();

		/// <summary>
		/// Key values for all highlighted items in the right grid.
		/// </summary>
		private readonly HashSet<int> _rightHighlightedKeys = new HashSet<int>();

		/// <summary>
		/// Key values for all required selections.
		/// </summary>
		private readonly HashSet<int> _requiredSelectionKeys = new HashSet<int>();

		/// <summary>
		/// Cursor in effect before SaveCursorAndWait. A non-null value also marks a refresh in
		/// progress, which SearchFilterModel_CabSearchFilterChanged checks; RestoreCursor sets it
		/// back to null.
		/// </summary>
		private Cursor _startingCursor;
		private bool _readOnly;
		/// <summary>
		/// When true, RestoreCursor raises SelectionChanged after a refresh finishes.
		/// SaveCursorAndWait clears it, so RefreshData assigns it only after that call.
		/// </summary>
		private bool _selectionChanged;
		private SearchResultsModel _leftSearchResultsModel;
		private SearchResultsModel _rightSearchResultsModel;
		private DataPager _leftDataPager;
		private DataPager _rightDataPager;
		private SearchFilterModel _searchFilterModel;
		private IOnTheFlyContextMenuStrip _leftContextMenu;
		private IOnTheFlyContextMenuStrip _rightContextMenu;
		private ICommonDataService _dataService;
		/// <summary>
		/// Field reference to the key column, built in Initialize; used to query required rows and
		/// to name the column in GetSelectionExpression.
		/// </summary>
		private FieldReference _primaryKeyFieldReference;
		/// <summary>
		/// Single-slot array holding the key column's descriptor, filled in Initialize.
		/// </summary>
		private DataColumnDescriptor[] _tableKeyColumnDescriptors;
		/// <summary>
		/// Callback run once both pagers finish building their indexes; DataPager_IndexBuilt
		/// disarms it after one run.
		/// </summary>
		private DataPagerIndexBuiltDelegate _dataPagerIndexBuiltHandler;
		/// <summary>
		/// Number of IndexBuilt events ignored since the callback was armed; the first event only
		/// bumps this count.
		/// </summary>
		private int _dataPagerIndexBuiltCount;
		private Expression _systemFilter;

		private IContainer components;
		private SearchFilterView _searchFilterView;
		private TableLayoutPanel _tableLayout;
		private SearchResultsView _rightSearchResultsView;
		private SearchResultsView _leftSearchResultsView;
		private Button _selectButton;
		private Button _unselectButton;
		private Button _selectAllButton;
		private Button _unselectAllButton;

		private delegate void DataPagerIndexBuiltDelegate();

		#endregion // Data members

		#region Constructors

		/// <summary>
		/// Both grids must be CommonPreferenceGrid instances; the casts throw InvalidCastException
		/// otherwise. Each grid's settings-restored event is routed to its own view.
		/// </summary>
		public DoubleSelectionPaged()
		{
			InitializeComponent();
			// Overrides the 0 that InitializeComponent assigns, so it must come after that call.
			_searchFilterView.ExpansionOffset = 3;
			CommonPreferenceGrid leftCommonPreferenceGrid = (CommonPreferenceGrid)_leftSearchResultsView.UltraGrid;
			CommonPreferenceGrid rightCommonPreferenceGrid = (CommonPreferenceGrid)_rightSearchResultsView.UltraGrid;
			leftCommonPreferenceGrid.GridSettingsRestored += leftCommonPreferenceGrid_GridSettingsRestored;
			rightCommonPreferenceGrid.GridSettingsRestored += rightCommonPreferenceGrid_GridSettingsRestored;
		}

		private void rightCommonPreferenceGrid_GridSettingsRestored(object sender, GridSettingsRestoringEventArgs e)
		{
			// Runs the view's post-restore step for the right grid; the left handler does the same
			// for the left view.
			_rightSearchResultsView.DisableForceCodeToRunAndUpdateSortOrder();
		}

		private void leftCommonPreferenceGrid_GridSettingsRestored(object sender, GridSettingsRestoringEventArgs e)
		{
			_leftSearchResultsView.DisableForceCodeToRunAndUpdateSortOrder();
		}

		#endregion // Constructors

		#region Events

		public event InitializeLayoutEventHandler LeftInitializeLayout;

		public event InitializeLayoutEventHandler RightInitializeLayout;

		/// <summary>
		/// Subscribers are attached to both views, so one handler receives row initialization from
		/// both grids; removal detaches from both.
		/// </summary>
		public event InitializeRowPagedEventHandler InitializeRowPaged
		{
			add
			{
				_leftSearchResultsView.InitializeRowPaged += value;
				_rightSearchResultsView.InitializeRowPaged += value;
			}
			remove
			{
				_leftSearchResultsView.InitializeRowPaged -= value;
				_rightSearchResultsView.InitializeRowPaged -= value;
			}
		}

		public event EventHandler SelectionChanged;

		#endregion // Events

		#region Public properties

		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			// Acts only on a real change; OnReadOnlyChanged then updates the context menus, the
			// row selection mode of both grids and the buttons.
			set
			{
				if (value != _readOnly)
				{
					_readOnly = value;
					OnReadOnlyChanged();
				}
			}
		}

		/// <summary>
		/// Needs Initialize to have run, because the models are created there; true only when both
		/// pagers are initialized.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return _leftSearchResultsModel.DataPager.IsInitialized && _rightSearchResultsModel.DataPager.IsInitialized;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Expression SystemFilter
		{
			get
			{
				return _systemFilter;
			}
			// Writes the raw filter into both models, so it needs Initialize to have run first.
			set
			{
				_systemFilter = value;
				OnSystemFilterChanged();
			}
		}

		#endregion // Public properties

		#region Public properties

		/// <summary>
		/// The number of selected items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionCount
		{
			get
			{
				// Counts required keys as well as user selections, including keys whose rows are
				// not shown in the right grid.
				return _selectedKeys.Count;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IOnTheFlyContextMenuStrip LeftContextMenu
		{
			get
			{
				return _leftContextMenu;
			}
			// Binds the menu to the left grid, copies the current ReadOnly value, and subscribes
			// to its add, edit and delete events so each one triggers a refresh that keeps the
			// highlight.
			set
			{
				_leftContextMenu = value;
				if (_leftContextMenu != null)
				{
					_leftContextMenu.ReadOnly = ReadOnly;
					_leftContextMenu.UltraGrid = _leftSearchResultsView.UltraGrid;
					_leftContextMenu.AddItemCalled += LeftContextMenu_AddItemCalled;
					_leftContextMenu.EditItemCalled += LeftContextMenu_EditItemCalled;
					_leftContextMenu.DeleteItemCalled += LeftContextMenu_DeleteItemCalled;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IOnTheFlyContextMenuStrip RightContextMenu
		{
			get
			{
				return _rightContextMenu;
			}
			// Same binding as LeftContextMenu, but against the right grid and its handlers.
			set
			{
				_rightContextMenu = value;
				if (_rightContextMenu != null)
				{
					_rightContextMenu.ReadOnly = ReadOnly;
					_rightContextMenu.UltraGrid = _rightSearchResultsView.UltraGrid;
					_rightContextMenu.AddItemCalled += RightContextMenu_AddItemCalled;
					_rightContextMenu.EditItemCalled += RightContextMenu_EditItemCalled;
					_rightContextMenu.DeleteItemCalled += RightContextMenu_DeleteItemCalled;
				}
			}
		}

		#endregion // Public properties

		#region Public methods


		/// <summary>
		/// Called from OnLoad after population starts; sets the button captions from ControlStrings
		/// and lets the filter view translate itself.
		/// </summary>
		public void PerformTranslation()
		{
			_searchFilterView.PerformTranslation();
			_selectButton.Text = ControlStrings.DoubleSelection_Select_Button;
			_selectAllButton.Text = ControlStrings.DoubleSelection_Select_All_Button;
			_unselectButton.Text = ControlStrings.DoubleSelection_Remove_Button;
			_unselectAllButton.Text = ControlStrings.DoubleSelection_Remove_All_Button;
		}

		/// <summary>
		/// Initialize the control.
		/// </summary>
		/// <param name="dataService">
		/// The ICommonDataService object to be used. A clone of this object will be used by the control.
		/// </param>
		/// <param name="entity">
		/// Specifies the table from which the data will be retrieved.
		/// </param>
		/// <param name="filterListName">
		/// A string variable used to identify the filter which can be applied with the control.
		/// </param>
		/// <param name="systemFilter">
		/// A base Expression object which has been created by the host to control operations on the client.
		/// The expression must reference the same table as the value of the entity parameter.
		/// Pass null for no system filtering.
		/// </param>
		/// <param name="requiredRowsPredicate">
		/// A predicate indicating which items will be included in the selection and cannot be removed from the selection by the user.
		/// Pass null if no items will be included in the required selection.
		/// </param>
		/// <param name="initialSelectionEnumerator">
		/// The key values of the initial items in the selection list.
		/// Pass null if items should not be added to the initial selection.
		/// </param>
		/// <param name="columnDescriptors">
		/// An array of 5GridUtilities.GridColumnDescriptor structures which contains information about the columns which may be displayed.
		/// Each entry must refer to the same table as the value of the entity parameter.
		/// </param>
		/// <param name="leftGridSettingsName">
		/// A string variable used to identify the left grid's settings.
		/// </param>
		/// <param name="rightGridSettingsName">
		/// A string variable used to identify the right grid's settings.
		/// </param>
		public void Initialize(ICommonDataService dataService,
			                   CommonEntityBase entity,
			                   string filterListName,
			                   Expression systemFilter,
			                   Expression requiredRowsPredicate,
			                   IEnumerable<int> initialSelectionEnumerator,
			                   GridColumnDescriptor[] columnDescriptors,
			                   string leftGridSettingsName,
			                   string rightGridSettingsName)
		{
			// Delegates to the full overload with no custom expression.
			Initialize(dataService, entity, filterListName, systemFilter, requiredRowsPredicate, initialSelectionEnumerator, columnDescriptors,
			           leftGridSettingsName, rightGridSettingsName, null);
		}

		/// <summary>
		/// Initialize the control.
		/// </summary>
		/// <param name="dataService">
		/// The ICommonDataService object to be used. A clone of this object will be used by the control.
		/// </param>
		/// <param name="entity">
		/// Specifies the table from which the data will be retrieved.
		/// </param>
		/// <param name="filterListName">
		/// A string variable used to identify the filter which can be applied with the control.
		/// </param>
		/// <param name="systemFilter">
		/// A base Expression object which has been created by the host to control operations on the client.
		/// The expression must reference the same table as the value of the entity parameter.
		/// Pass null for no system filtering.
		/// </param>
		/// <param name="requiredRowsPredicate">
		/// A predicate indicating which items will be included in the selection and cannot be removed from the selection by the user.
		/// Pass null if no items will be included in the required selection.
		/// </param>
		/// <param name="initialSelectionEnumerator">
		/// The key values of the initial items in the selection list.
		/// Pass null if items should not be added to the initial selection.
		/// </param>
		/// <param name="columnDescriptors">
		/// An array of 5GridUtilities.GridColumnDescriptor structures which contains information about the columns which may be displayed.
		/// Each entry must refer to the same table as the value of the entity parameter.
		/// </param>
		/// <param name="leftGridSettingsName">
		/// A string variable used to identify the left grid's settings.
		/// </param>
		/// <param name="rightGridSettingsName">
		/// A string variable used to identify the right grid's settings.
		/// </param>
		/// <param name="customExpression">
		/// A custom expression on which the query uses to get the desired records (If applicable).
		/// </param>
		public void Initialize(ICommonDataService dataService,
			                   CommonEntityBase entity,
			                   string filterListName,
			                   Expression systemFilter,
			                   Expression requiredRowsPredicate,
			                   IEnumerable<int> initialSelectionEnumerator,
			                   GridColumnDescriptor[] columnDescriptors,
			                   string leftGridSettingsName,
			                   string rightGridSettingsName,
			                   [CanBeNull] Expression customExpression)
		{
			_dataService = dataService;

			// Scans descriptors: the IsKeyValue entry becomes the key, and if several are flagged
			// the last one wins. Non-key entries with a positive width become search fields; zero
			// or negative width leaves a column out of the filter.
			_tableKeyColumnDescriptors = new DataColumnDescriptor[1];
			List<GridColumnDescriptor> searchFields = new List<GridColumnDescriptor>();
			foreach (var columnDescriptor in columnDescriptors)
			{
				if (columnDescriptor.IsKeyValue)
				{
					_tableKeyColumnDescriptors[0] = columnDescriptor.DataColumnDescriptor;
					_primaryKeyFieldReference = new FieldReference(_tableKeyColumnDescriptors[0].ColumnName);
				}
				else if (columnDescriptor.Width > 0)
				{
					searchFields.Add(columnDescriptor);
				}
			}

			// The cast to object makes this a reference comparison, bypassing any == overload on
			// FieldReference.
			if ((object)_primaryKeyFieldReference == null)
			{
				throw new ArgumentException("No key found.", "columnDescriptors");
			}

			if ((object)requiredRowsPredicate != null)
			{
				// Queries the table restricted by the predicate and projected to the key column
				// alone, collecting each key as a required selection.
				foreach (DataRow row in _dataService.QueryTable(new TableReference(entity.TableName).Restrict(requiredRowsPredicate).DropAllBut(_primaryKeyFieldReference)).Rows)
				{
					_requiredSelectionKeys.Add(row.Field<int>(_primaryKeyFieldReference.Name));
				}
			}

			// Required keys go in first so they are always part of the selection; initial keys are
			// merged, and duplicates collapse in the set.
			AddSelections(_requiredSelectionKeys);
			if (initialSelectionEnumerator != null)
			{
				AddSelections(initialSelectionEnumerator);
			}

			_selectionChanged = _selectedKeys.Count > 0;
			_systemFilter = systemFilter;

			// Both models use the same descriptors, entity and custom expression; they differ only
			// in the grid settings name and the view they drive.
			_leftSearchResultsModel = CreateSearchResultsModel(columnDescriptors,
													  entity,
													  leftGridSettingsName,
													  _leftSearchResultsView,
													  null,
													  customExpression);
			_rightSearchResultsModel = CreateSearchResultsModel(columnDescriptors,
														   entity,
														   rightGridSettingsName,
														   _rightSearchResultsView,
														   null,
														   customExpression);
			// The control calls GetKey and GetRowIndex on the concrete DataPager, so any other
			// pager type is rejected here.
			_leftDataPager = _leftSearchResultsModel.DataPager as DataPager;
			if (_leftDataPager == null)
			{
				throw new InvalidOperationException("unexpected data pager type");
			}

			_rightDataPager = _rightSearchResultsModel.DataPager as DataPager;
			if (_rightDataPager == null)
			{
				throw new InvalidOperationException("unexpected data pager type");
			}

			// On a repeated Initialize, the old filter model's handler is detached before a new
			// model replaces it.
			if (_searchFilterModel != null)
			{
				_searchFilterModel.CabSearchFilterChanged -= SearchFilterModel_CabSearchFilterChanged;
			}

			// For example a filterListName of "Order_Items" yields "OrderItems.DoubleSelection" as
			// the filter settings description.
			string gridDescription = filterListName.Replace(@"_", @"") + ".DoubleSelection";
			_searchFilterModel = new SearchFilterModel(filterListName,
													   (int?)-1,
													   new CommonFilterSettings(gridDescription),
													   string.Empty);
			_searchFilterModel.SearchFields = searchFields.ToArray();
			// The presenter links the filter view to the new model and is kept in _disposableItems
			// for disposal.
			_disposableItems.Add(new SearchFilterPresenter(_searchFilterView, _searchFilterModel));
			_searchFilterModel.CabSearchFilterChanged += SearchFilterModel_CabSearchFilterChanged;



			_leftSearchResultsView.InitializeLayout += UltraGrid_LeftInitializeLayout;
			_rightSearchResultsView.InitializeLayout += UltraGrid_RightInitializeLayout;
		}



		/// <summary>
		/// Builds one grid model. Its system filter is the control's filter And-ed with
		/// selectedPredicate, which both callers pass as null. Item selection options are None in
		/// both cases, and each model gets its own clone of the data service.
		/// </summary>
		private SearchResultsModel CreateSearchResultsModel(
			GridColumnDescriptor[] columnDescriptors,
			CommonEntityBase entity,
			string gridSettingsName,
			SearchResultsView searchResultsView,
			Expression selectedPredicate,
			[CanBeNull] Expression customExpression)
		{
			var searchResultsModel = new SearchResultsModel(false, false)
									{
										SystemFilter = Expression.And(_systemFilter, selectedPredicate),
										ItemSelectionOptions = ItemSelectionOptions.None,
										FilterChangedItemSelectionOptions = ItemSelectionOptions.None,
										GridSettingName = gridSettingsName,
										AllowPopulateToHappen = true,
									};

			searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters
			{
				CustomExpression = customExpression,
				DataService = _dataService.Clone(),
				Entity = entity,
				ColumnDescriptors = columnDescriptors,
			});

			// The presenter binds the view to the model and is disposed with the control.
			_disposableItems.Add(new SearchResultsPresenter(searchResultsView, searchResultsModel));

			return searchResultsModel;
		}

		/// <summary>
		/// Order matters: rows are hidden per selection before highlights are re-applied, stale
		/// keys are dropped afterwards, and the cursor goes last so painting resumes and
		/// SelectionChanged fires on consistent state.
		/// </summary>
		private void LoadDataPager_IndexBuilt()
		{
			InitializeSelection();
			InitializeHightedRows();
			UnselectDeletedRows();
			RestoreCursor();
		}

		/// <summary>
		/// Refresh the grid of searched items and the selected items.
		/// </summary>
		public void RefreshData()
		{
			RefreshData(false);
		}

		/// <summary>
		/// Clear the selection.
		/// </summary>
		public void ClearSelection()
		{
			// Moves every right-grid row back. Required keys stay selected, and nothing happens in
			// read-only mode.
			UnselectItems(_rightSearchResultsView.UltraGrid.Rows);
		}

		/// <summary>
		/// Return an enumerator for the key values of the selected items.
		/// </summary>
		public IEnumerable<int> GetSelectionKeyEnumerator()
		{
			// Returns the live key set itself, so later selection changes show through it.
			return _selectedKeys;
		}

		/// <summary>
		/// Return an enumerator for the UltraGridRow objects corresponding to the selected items.
		/// </summary>
		public IEnumerable<UltraGridRow> GetSelectionListObjectEnumerator()
		{
			// Only rows the right grid currently shows are returned, so selected keys without a
			// visible row are left out.
			return _rightSearchResultsView.UltraGrid.Rows.GetAllNonGroupByRows().Cast<UltraGridRow>().Where(row => row.IsStillValid && !row.Hidden);
		}

		/// <summary>
		/// Return an Expression which will select the currently selected items.
		/// The Expression can be passed to the ICommonDataService.QueryTable method.
		/// </summary>
		public Expression GetSelectionExpression()
		{
			// Builds a one-column value table of the keys named "k", then renames that column to
			// the key field so the result lines up with the table's key.
			var selectionList = DataSetTools.CreateValueTableFromList<int>(_selectedKeys, "k");
			return new Expression(selectionList).Rename(new FieldReference("k"), _primaryKeyFieldReference);
		}

		#endregion // Public methods

		#region Overridden methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Detaches grid events, disposes presenters, then detaches and disposes both grid
			// models and the filter model; with disposing false only the base class runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				_leftSearchResultsView.UltraGrid.AfterSelectChange -= LeftUltraGrid_AfterSelectChange;
				_rightSearchResultsView.UltraGrid.AfterSelectChange -= RightUltraGrid_AfterSelectChange;
				_leftSearchResultsView.UltraGrid.DoubleClickRow -= LeftUltraGrid_DoubleClickRow;
				_rightSearchResultsView.UltraGrid.DoubleClickRow -= RightUltraGrid_DoubleClickRow;
				_leftSearchResultsView.UltraGrid.BeforeSortChange -= LeftUltraGrid_BeforeSortChange;
				_rightSearchResultsView.UltraGrid.BeforeSortChange -= RightUltraGrid_BeforeSortChange;
				foreach (var disposableItem in _disposableItems)
				{
					disposableItem.Dispose();
				}
				_disposableItems.Clear();
				if (_leftSearchResultsModel != null)
				{
					_leftSearchResultsModel.DataPager.IndexBuilt -= DataPager_IndexBuilt;
					_leftSearchResultsModel.Dispose();
					_leftSearchResultsModel = null;
				}

				if (_rightSearchResultsModel != null)
				{
					_rightSearchResultsModel.DataPager.IndexBuilt -= DataPager_IndexBuilt;
					_rightSearchResultsModel.Dispose();
					_rightSearchResultsModel = null;
				}

				if (_searchFilterModel != null)
				{
					_searchFilterModel.Dispose();
					_searchFilterModel = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Perform one time initialization for the control.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// At design time nothing is wired or populated.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				// Armed before population so the IndexBuilt events from this first load run
				// LoadDataPager_IndexBuilt.
				SetDataPagerIndexBuiltHandler(LoadDataPager_IndexBuilt);
				// Removing before adding keeps exactly one subscription per pager even if OnLoad
				// runs again.
				_leftSearchResultsModel.DataPager.IndexBuilt -= DataPager_IndexBuilt;
				_leftSearchResultsModel.DataPager.IndexBuilt += DataPager_IndexBuilt;
				_rightSearchResultsModel.DataPager.IndexBuilt -= DataPager_IndexBuilt;
				_rightSearchResultsModel.DataPager.IndexBuilt += DataPager_IndexBuilt;
				try
				{
					// The wait cursor is set first; if applying the filter raises
					// CabSearchFilterChanged, that handler sees _startingCursor set and only
					// forwards to the left model, while the right model is populated here.
					SaveCursorAndWait();
					_searchFilterView.ApplyCurrentFilter();
					_rightSearchResultsModel.Populate();
				}
				catch
				{
					// Undoes the wait cursor and redraw suspension before rethrowing; otherwise
					// the control would stay frozen.
					RestoreCursor();
					throw;
				}
				// Grid interaction handlers are attached only once the first population has been
				// started.
				_leftSearchResultsView.UltraGrid.AfterSelectChange += LeftUltraGrid_AfterSelectChange;
				_rightSearchResultsView.UltraGrid.AfterSelectChange += RightUltraGrid_AfterSelectChange;
				_leftSearchResultsView.UltraGrid.DoubleClickRow += LeftUltraGrid_DoubleClickRow;
				_rightSearchResultsView.UltraGrid.DoubleClickRow += RightUltraGrid_DoubleClickRow;
				_leftSearchResultsView.UltraGrid.BeforeSortChange += LeftUltraGrid_BeforeSortChange;
				_rightSearchResultsView.UltraGrid.BeforeSortChange += RightUltraGrid_BeforeSortChange;
				PerformTranslation();
			}


		}

		#endregion // Overridden methods

		#region Private methods

		/// <summary>
		/// Remembers the highlighted keys in both grids, then forces both models to repopulate.
		/// </summary>
		private void RefreshData(bool selectionChanged)
		{
			SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
			SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
			RefreshData(selectionChanged, true, true);
		}

		/// <summary>
		/// Completion is asynchronous: the cursor is normally restored by the IndexBuilt callback,
		/// not here. Only an exception restores it directly.
		/// </summary>
		private void RefreshData(bool selectionChanged, bool leftForceRefresh, bool rightForceRefresh)
		{
			SaveCursorAndWait();
			try
			{
				SetDataPagerIndexBuiltHandler(LoadDataPager_IndexBuilt);
				// Must follow SaveCursorAndWait, which resets this flag.
				_selectionChanged = selectionChanged;
				if (leftForceRefresh)
				{
					_leftSearchResultsModel.Populate();
				}

				if (rightForceRefresh)
				{
					_rightSearchResultsModel.Populate();
				}
			}
			catch
			{
				RestoreCursor();
				throw;
			}
		}

		/// <summary>
		/// Accepts only 8-bit, 16-bit and Int32 values, signed or unsigned up to UInt16. A short 42
		/// becomes 42, but a long 42 or a string "42" throws InvalidCastException.
		/// </summary>
		private static int ToInt32(object value)
		{
			IConvertible convertible = value as IConvertible;
			if (convertible != null)
			{
				switch (convertible.GetTypeCode())
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
						return convertible.ToInt32(null);
				}
			}
			throw new InvalidCastException(StringFormatter.Format("Could not cast {0} to Int32.", value.GetType().Name));
		}

		/// <summary>
		/// Both grids hold the same data with complementary visibility. For example, with selection
		/// {5} and rows keyed 3, 5 and 7, the left grid shows 3 and 7 and the right grid shows only
		/// 5; rows without a key are hidden in both.
		/// </summary>
		private void InitializeSelection()
		{
			UltraGrid leftUltraGrid = _leftSearchResultsView.UltraGrid;
			leftUltraGrid.Selected.Rows.Clear();
			UltraGrid rightUltraGrid = _rightSearchResultsView.UltraGrid;
			rightUltraGrid.Selected.Rows.Clear();

			foreach (UltraGridRow row in leftUltraGrid.Rows)
			{
				object[] key = _leftDataPager.GetKey(row.ListIndex);
				row.Hidden = key == null || _selectedKeys.Contains(ToInt32(key[0]));
			}
			foreach (UltraGridRow row in rightUltraGrid.Rows)
			{
				object[] key = _rightDataPager.GetKey(row.ListIndex);
				row.Hidden = key == null || !_selectedKeys.Contains(ToInt32(key[0]));
			}
		}

		/// <summary>
		/// Maps saved keys back to row indexes through each pager, dropping keys no longer present.
		/// The saved sets are cleared so a highlight is restored only once.
		/// </summary>
		private void InitializeHightedRows()
		{
			_leftSearchResultsView.UltraGrid.ActiveRow = null;
			_rightSearchResultsView.UltraGrid.ActiveRow = null;
			SelectGridItems(_leftSearchResultsView, GetRowIndexes(_leftDataPager, _leftHighlightedKeys).ToArray());
			SelectGridItems(_rightSearchResultsView, GetRowIndexes(_rightDataPager, _rightHighlightedKeys).ToArray());
			_leftHighlightedKeys.Clear();
			_rightHighlightedKeys.Clear();
		}

		private void OnReadOnlyChanged()
		{
			if (_leftContextMenu != null)
			{
				_leftContextMenu.ReadOnly = ReadOnly;
			}
			if (_rightContextMenu != null)
			{
				_rightContextMenu.ReadOnly = ReadOnly;
			}
			SetSelectTypeRow(_leftSearchResultsView.UltraGrid);
			SetSelectTypeRow(_rightSearchResultsView.UltraGrid);
			UpdateButtons();
		}

		private void OnSystemFilterChanged()
		{
			_leftSearchResultsModel.SystemFilter = _systemFilter;
			_rightSearchResultsModel.SystemFilter = _systemFilter;
		}

		/// <summary>
		/// Read-only grids allow no row selection and lose their current selection; otherwise
		/// extended multi-row selection is enabled.
		/// </summary>
		private void SetSelectTypeRow(UltraGrid grid)
		{
			if (_readOnly)
			{
				grid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
				grid.Selected.Rows.Clear();
			}
			else
			{
				grid.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
			}
		}

		/// <summary>
		/// Select needs highlighted left rows, Select All needs any visible left row, and the two
		/// remove buttons need the same in the right grid; all four are off when read-only.
		/// </summary>
		private void UpdateButtons()
		{
			bool notReadOnly = !_readOnly;
			_selectButton.Enabled = notReadOnly && _leftSearchResultsView.UltraGrid.Selected.Rows.Count > 0;
			_selectAllButton.Enabled = notReadOnly && _leftSearchResultsView.UltraGrid.Rows.VisibleRowCount > 0;
			_unselectButton.Enabled = notReadOnly && _rightSearchResultsView.UltraGrid.Selected.Rows.Count > 0;
			_unselectAllButton.Enabled = notReadOnly && _rightSearchResultsView.UltraGrid.Rows.VisibleRowCount > 0;
		}

		/// <summary>
		/// When visible, the update is posted with BeginInvoke so it runs after the current grid
		/// event finishes; otherwise it runs at once.
		/// </summary>
		private void InvokeUpdateButtons()
		{
			if (Visible)
			{
				BeginInvoke(new MethodInvoker(UpdateButtons));
			}
			else
			{
				UpdateButtons();
			}
		}

		/// <summary>
		/// Arming always resets the counter so the next first IndexBuilt event is ignored.
		/// </summary>
		private void SetDataPagerIndexBuiltHandler(DataPagerIndexBuiltDelegate dataPagerIndexBuiltDelegate)
		{
			_dataPagerIndexBuiltHandler = dataPagerIndexBuiltDelegate;
			_dataPagerIndexBuiltCount = 0;
		}

		/// <summary>
		/// Drops selected keys with no row in the right pager. The ToArray copy lets the set be
		/// modified while iterating.
		/// </summary>
		private void UnselectDeletedRows()
		{
			foreach (int key in _selectedKeys.ToArray())
			{
				if (_rightDataPager.GetRowIndex(new object[] { key }) < 0)
				{
					_selectedKeys.Remove(key);
				}
			}
		}

		/// <summary>
		/// Resumes painting and restores the cursor only if SaveCursorAndWait saved one. Buttons
		/// are always refreshed, and SelectionChanged fires only when flagged.
		/// </summary>
		private void RestoreCursor()
		{
			if (_startingCursor != null)
			{
				SendMessage(Handle, WM_SETREDRAW, 1, IntPtr.Zero);
				Invalidate(true);
				Cursor = _startingCursor;
				_startingCursor = null;
			}
			UpdateButtons();
			if (_selectionChanged)
			{
				OnSelectionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Nested calls are harmless: only the first saves the cursor, so a later call cannot
		/// record the wait cursor as the original.
		/// </summary>
		private void SaveCursorAndWait()
		{
			if (_startingCursor == null)
			{
				_startingCursor = Cursor;
				Cursor = Cursors.WaitCursor;
				SendMessage(Handle, WM_SETREDRAW, 0, IntPtr.Zero);
				_selectionChanged = false;
			}
		}

		/// <summary>
		/// The first event after arming is only counted. From the second on, the callback runs once
		/// both pagers are initialized and neither is still building. For example, a full load
		/// fires left then right: left raises the count to 1, and right runs the callback and
		/// disarms it.
		/// </summary>
		private void DataPager_IndexBuilt(object sender, EventArgs e)
		{
			DataPagerIndexBuiltDelegate dataPagerIndexBuiltDelegate = _dataPagerIndexBuiltHandler;
			if (dataPagerIndexBuiltDelegate != null)
			{
				if (_dataPagerIndexBuiltCount > 0)
				{
					if (IsInitialized && !_leftSearchResultsModel.DataPager.BuildingIndex && !_rightSearchResultsModel.DataPager.BuildingIndex)
					{
						dataPagerIndexBuiltDelegate();
						SetDataPagerIndexBuiltHandler(null);
						_dataPagerIndexBuiltCount = 0;
					}
				}
				else
				{
					++_dataPagerIndexBuiltCount;	// Can't rely on order in which models populate.
				}
			}
		}

		private static IEnumerable<int> GetRowIndexes(SelectedRowsCollection gridRows)
		{
			return gridRows.Cast<UltraGridRow>().Select(row => row.ListIndex);
		}

		/// <summary>
		/// Row indexes for the given keys; keys the pager cannot find (index below 0) are skipped.
		/// </summary>
		private static IEnumerable<int> GetRowIndexes(IDataPager dataPager, IEnumerable<int> keys)
		{
			return keys.Cast<int>().Select(key => new { key, rowIndex = dataPager.GetRowIndex(new object[] { key }) })
					.Where(b => b.rowIndex >= 0).Select(b => b.rowIndex);
		}

		/// <summary>
		/// Keys for the given row indexes; rows with no key or a multi-part key are skipped.
		/// </summary>
		private static IEnumerable<int> GetKeys(DataPager dataPager, IEnumerable<int> rowIndexes)
		{
			return rowIndexes.Cast<int>().Select(rowIndex => new { rowIndex, key = dataPager.GetKey(rowIndex) })
					.Where(b => b.key != null && b.key.Length == 1).Select(b => ToInt32(b.key[0]));
		}

		/// <summary>
		/// Highlight items in the specified grid.
		/// </summary>
		private static void SelectGridItems(SearchResultsView destinationView, ICollection<int> rowIndexes)
		{
			// With nothing to highlight the grid's current selection is left as it is; otherwise
			// it is replaced and the first selected row is scrolled into view.
			if (!rowIndexes.Any())
			{
				return;
			}

			destinationView.UltraGrid.Selected.Rows.Clear();
			UltraGridRow[] rows = new UltraGridRow[rowIndexes.Count];
			int index2 = 0;
			foreach (int rowIndex in rowIndexes)
			{
				rows[index2] = destinationView.UltraGrid.Rows.GetRowWithListIndex(rowIndex);
				index2++;
			}
			destinationView.UltraGrid.Selected.Rows.AddRange(rows);

			if (destinationView.UltraGrid.Selected.Rows.Count > 0)
			{
				destinationView.UltraGrid.DisplayLayout.RowScrollRegions[0].ScrollRowIntoView(destinationView.UltraGrid.Selected.Rows[0]);
			}
		}

		/// <summary>
		/// Move selected rows from the searched items list to the selected item list.
		/// </summary>
		private void SelectItems(ICollection sourceRows)
		{
			// No-op when read-only. The moved keys join the selection, and SelectionChanged fires
			// even if nothing moved.
			if (_readOnly)
			{
				return;
			}
			UltraGrid sourceGrid = _leftSearchResultsView.UltraGrid;
			UltraGrid destinationGrid = _rightSearchResultsView.UltraGrid;
			IEnumerable<int> movedKeys = MoveRows(sourceGrid, _leftDataPager, sourceRows, destinationGrid, _rightDataPager);
			AddSelections(movedKeys);
			OnSelectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Remove selected rows from the selected item list and add them in the searched items list.
		/// </summary>
		private void UnselectItems(ICollection sourceRows)
		{
			// Required keys are never returned by MoveRows, so they stay selected.
			if (_readOnly)
			{
				return;
			}
			UltraGrid sourceGrid = _rightSearchResultsView.UltraGrid;
			UltraGrid destinationGrid = _leftSearchResultsView.UltraGrid;
			IEnumerable<int> movedKeys = MoveRows(sourceGrid, _rightDataPager, sourceRows, destinationGrid, _leftDataPager);
			RemoveSelections(movedKeys);
			OnSelectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Replaces the saved highlight with a single key, used after a context-menu add or edit.
		/// </summary>
		private static void SaveHighlightedKeys(ISet<int> highlightedKeys, int key)
		{
			highlightedKeys.Clear();
			highlightedKeys.Add(key);
		}

		private static void SaveHighlightedKeys(ISet<int> highlightedKeys, UltraGrid ultraGrid, DataPager dataPager)
		{
			highlightedKeys.Clear();
			foreach(int key in GetKeys(dataPager, GetRowIndexes(ultraGrid.Selected.Rows)))
			{
				highlightedKeys.Add(key);
			}
		}

		private void AddSelections(IEnumerable<int> keys)
		{
			foreach (int key in keys)
			{
				_selectedKeys.Add(key);
			}
		}

		private void RemoveSelections(IEnumerable<int> keys)
		{
			foreach (int key in keys)
			{
				_selectedKeys.Remove(key);
			}
		}

		/// <summary>
		/// Moves by visibility. Each eligible source row is hidden, and the row with the same key
		/// in the destination grid is shown and highlighted. Filtered-out rows and rows without a
		/// key are skipped, and required keys are skipped when moving out of the right grid.
		/// </summary>
		private IEnumerable<int> MoveRows(
			UltraGrid sourceGrid,
			DataPager sourceDataPager,
			ICollection sourceRows,
			UltraGrid destinationGrid,
			DataPager destinationDataPager)
		{
			// Use a list to store the key values because they will be returned as an enumerator.
			bool requiredItemRemained = false;
			var movedKeys = new List<int>(sourceRows.Count);
			if (sourceRows.Count > 0)
			{
				// Int32.MaxValue means no destination row was found, so no scrolling happens.
				int scrollIndex = Int32.MaxValue;
				destinationGrid.Selected.Rows.Clear();
				List<UltraGridRow> destinationRows = new List<UltraGridRow>(sourceRows.Count);
				foreach (UltraGridRow sourceRow in sourceRows)
				{
					if (sourceRow.IsFilteredOut)
					{
						continue;
					}
					object[] key = sourceDataPager.GetKey(sourceRow.ListIndex);
					if (key == null)
					{
						continue;
					}
					int keyInt = ToInt32(key[0]);
					if (sourceDataPager == _rightDataPager && _requiredSelectionKeys.Contains(keyInt))
					{
						requiredItemRemained = true;
						continue; // Skip required selection since they cannot be removed from selection list.
					}
					// Only rows that were visible are recorded, so Select All passing
					// already-hidden left rows does not re-add keys.
					if (!sourceRow.Hidden)
					{
						sourceRow.Hidden = true; // Hiding it may be quicker than deleting.
						movedKeys.Add(keyInt);
					}
					int index = destinationDataPager.GetRowIndex(key);
					var row = destinationGrid.Rows.GetRowWithListIndex(index);
					if (row != null)
					{
						// A destination row is revealed only if it is currently hidden and not
						// filtered out; the scroll target still tracks the lowest index found.
						if (!row.IsFilteredOut && row.Hidden)
						{
							destinationRows.Add(row);
						}
						if (scrollIndex > row.Index)
						{
							scrollIndex = row.Index;
						}
					}
				}
				if (destinationRows.Count > 0)
				{
					destinationGrid.Selected.Rows.AddRange(destinationRows.ToArray(), false, true);
				}
				foreach (UltraGridRow row in destinationRows)
				{
					row.Hidden = false;
				}

				if (scrollIndex < Int32.MaxValue)
				{
					destinationGrid.ActiveRowScrollRegion.ScrollRowIntoView(destinationGrid.Rows[scrollIndex]);
				}

				sourceGrid.Selected.Rows.Clear();
				// Both grids repaint because rows changed visibility in each.
				_leftSearchResultsView.UltraGrid.Rows.Refresh(RefreshRow.RefreshDisplay);
				_rightSearchResultsView.UltraGrid.Rows.Refresh(RefreshRow.RefreshDisplay);
				UpdateButtons();

				// One message is shown after the loop, however many required rows were skipped.
				if (requiredItemRemained)
				{
					MessageBox.Show(this, ControlStrings.DoubleSelectionPaged_ItemsMayNotBeRemovedPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
				}
			}

			return movedKeys;
		}

		private void SelectButton_Click(object sender, EventArgs e)
		{
			SelectItems(_leftSearchResultsView.UltraGrid.Selected.Rows);
		}

		private void SelectAllButton_Click(object sender, EventArgs e)
		{
			SelectItems(_leftSearchResultsView.UltraGrid.Rows);
		}

		private void UnselectButton_Click(object sender, EventArgs e)
		{
			UnselectItems(_rightSearchResultsView.UltraGrid.Selected.Rows);
		}

		private void UnselectAllButton_Click(object sender, EventArgs e)
		{
			UnselectItems(_rightSearchResultsView.UltraGrid.Rows);
		}

		private void SearchFilterModel_CabSearchFilterChanged(object sender, ApplyFilterEventArgs e)
		{
			// Skipped while a refresh is already in progress; otherwise highlights are saved and
			// only the right model is repopulated. The event is always passed on to the left
			// model.
			if (_startingCursor == null)
			{
				SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
				SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
				RefreshData(false, false, true);
			}
			_leftSearchResultsModel.OnSearchFilterChanged(sender, e);
		}

		private void UltraGrid_LeftInitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			InternalInitializeLayout(sender, e, LeftInitializeLayout);
		}

		private void UltraGrid_RightInitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			InternalInitializeLayout(sender, e, RightInitializeLayout);
		}

		/// <summary>
		/// Applies the read-only selection mode, hides expansion indicators and sets header clicks
		/// to external single-column sort, then passes the event to the host's handler.
		/// </summary>
		private void InternalInitializeLayout(object sender, InitializeLayoutEventArgs e, InitializeLayoutEventHandler handler)
		{
			UltraGrid grid = sender as UltraGrid;
			if (grid != null)
			{
				SetSelectTypeRow(grid);
				grid.DisplayLayout.Override.ExpansionIndicator = ShowExpansionIndicator.Never;
				grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;
			}

			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void LeftUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			InvokeUpdateButtons();
		}

		private void RightUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			InvokeUpdateButtons();
		}

		private void LeftUltraGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			// Postpone this operation so it doesn't interfere with the behavior of the view.
			BeginInvoke(new Action<ICollection>(SelectItems), new object[] { new UltraGridRow[] { e.Row } });
		}

		private void RightUltraGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			// Postpone this operation so it doesn't interfere with the behavior of the view.
			BeginInvoke(new Action<ICollection>(UnselectItems), new object[] { new UltraGridRow[] { e.Row } });
		}

		private void LeftUltraGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
		{
			// Ignored until both pagers are initialized. A sort change on the left grid forces
			// only the right model to repopulate.
			if (_leftDataPager.IsInitialized && _rightDataPager.IsInitialized)
			{
				SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
				SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
				RefreshData(false, false, true);
			}
		}

		private void RightUltraGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
		{
			// Mirror of the left handler: a sort change on the right grid forces only the left
			// model.
			if (_leftDataPager.IsInitialized && _rightDataPager.IsInitialized)
			{
				SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
				SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
				RefreshData(false, true, false);
			}
		}

		private void OnSelectionChanged(EventArgs e)
		{
			EventHandler handler = SelectionChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void LeftContextMenu_AddItemCalled(object sender, EventArgs e)
		{
			// The new item is highlighted only when the menu's result is an int. Both models
			// repopulate so the new row appears.
			int? newItemKey = _leftContextMenu.ResultValue as int?;
			if (newItemKey != null)
			{
				SaveHighlightedKeys(_leftHighlightedKeys, newItemKey.Value);
			}
			SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
			RefreshData(false, true, true);
		}

		private void LeftContextMenu_EditItemCalled(object sender, EventArgs e)
		{
			// The edited item's key comes through ToInt32, which throws for unsupported value
			// types.
			SaveHighlightedKeys(_leftHighlightedKeys, ToInt32(_leftContextMenu.PopupValue));
			SaveHighlightedKeys(_rightHighlightedKeys, _rightSearchResultsView.UltraGrid, _rightDataPager);
			RefreshData(false, true, true);
		}

		private void LeftContextMenu_DeleteItemCalled(object sender, EventArgs e)
		{
			// Repopulates both grids with current highlights; a deleted key that was selected is
			// removed by UnselectDeletedRows.
			RefreshData(false);
		}

		private void RightContextMenu_AddItemCalled(object sender, EventArgs e)
		{
			int? newItemKey = _rightContextMenu.ResultValue as int?;
			if (newItemKey != null)
			{
				// A new item added from the right menu joins the selection at once, and the
				// refresh is flagged so SelectionChanged fires afterwards.
				_selectedKeys.Add(newItemKey.Value);
				SaveHighlightedKeys(_rightHighlightedKeys, newItemKey.Value);
			}
			SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
			RefreshData(true, true, true);
		}

		private void RightContextMenu_EditItemCalled(object sender, EventArgs e)
		{
			SaveHighlightedKeys(_leftHighlightedKeys, _leftSearchResultsView.UltraGrid, _leftDataPager);
			SaveHighlightedKeys(_rightHighlightedKeys, ToInt32(_rightContextMenu.PopupValue));
			RefreshData(false, true, true);
		}

		private void RightContextMenu_DeleteItemCalled(object sender, EventArgs e)
		{
			// Flags a selection change because the deletion can shrink the selection.
			RefreshData(true);
		}

		#endregion // Private methods

		#region Component Designer generated code

		/// <summary>
		/// Lays out the filter view docked at the top above a three-column table. The grids sit in
		/// the two 50% outer columns, and the four buttons occupy the middle column separated by a
		/// 10-pixel spacer row; button clicks are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			_searchFilterView = new SearchFilterView();
			_tableLayout = new TableLayoutPanel();
			_rightSearchResultsView = new SearchResultsView();
			_leftSearchResultsView = new SearchResultsView();
			_selectButton = new Button();
			_unselectAllButton = new Button();
			_unselectButton = new Button();
			_selectAllButton = new Button();
			_tableLayout.SuspendLayout();
			SuspendLayout();
			// 
			// _searchFilterView
			// 
			_searchFilterView.AutoSize = true;
			_searchFilterView.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_searchFilterView.BackColor = SystemColors.Control;
			_searchFilterView.Dock = DockStyle.Top;
			_searchFilterView.ExpansionOffset = 0;
			_searchFilterView.Location = new Point(0, 0);
			_searchFilterView.Margin = new Padding(0);
			_searchFilterView.Name = "_searchFilterView";
			_searchFilterView.RestoreFilter = null;
			_searchFilterView.Size = new Size(736, 55);
			_searchFilterView.TabIndex = 0;
			_searchFilterView.TakeFocusOnEnter = true;
			_searchFilterView.UserPrivileges = null;
			// 
			// _tableLayout
			// 
			_tableLayout.ColumnCount = 3;
			_tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayout.ColumnStyles.Add(new ColumnStyle());
			_tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayout.Controls.Add(_rightSearchResultsView, 2, 0);
			_tableLayout.Controls.Add(_leftSearchResultsView, 0, 0);
			_tableLayout.Controls.Add(_selectButton, 1, 1);
			_tableLayout.Controls.Add(_unselectAllButton, 1, 5);
			_tableLayout.Controls.Add(_unselectButton, 1, 4);
			_tableLayout.Controls.Add(_selectAllButton, 1, 2);
			_tableLayout.Dock = DockStyle.Fill;
			_tableLayout.Location = new Point(0, 55);
			_tableLayout.Name = "_tableLayout";
			_tableLayout.RowCount = 4;
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			_tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			_tableLayout.Size = new Size(736, 305);
			_tableLayout.TabIndex = 3;
			// 
			// _rightSearchResultsView
			// 
			_rightSearchResultsView.BackColor = SystemColors.Control;
			_rightSearchResultsView.ConfigureGridRow = null;
			_rightSearchResultsView.Dock = DockStyle.Fill;
			_rightSearchResultsView.ForceCodeToRunImmediately = true;
			_rightSearchResultsView.Location = new Point(417, 0);
			_rightSearchResultsView.Margin = new Padding(0);
			_rightSearchResultsView.Name = "_rightSearchResultsView";
			_tableLayout.SetRowSpan(_rightSearchResultsView, 7);
			_rightSearchResultsView.Size = new Size(319, 305);
			_rightSearchResultsView.TabIndex = 5;
			_rightSearchResultsView.UserPrivileges = null;
			_rightSearchResultsView.WorkItem = null;
			// 
			// _leftSearchResultsView
			// 
			_leftSearchResultsView.BackColor = SystemColors.Control;
			_leftSearchResultsView.ConfigureGridRow = null;
			_leftSearchResultsView.Dock = DockStyle.Fill;
			_leftSearchResultsView.ForceCodeToRunImmediately = true;
			_leftSearchResultsView.Location = new Point(0, 0);
			_leftSearchResultsView.Margin = new Padding(0);
			_leftSearchResultsView.Name = "_leftSearchResultsView";
			_tableLayout.SetRowSpan(_leftSearchResultsView, 7);
			_leftSearchResultsView.Size = new Size(319, 305);
			_leftSearchResultsView.TabIndex = 0;
			_leftSearchResultsView.UserPrivileges = null;
			_leftSearchResultsView.WorkItem = null;
			// 
			// _selectButton
			// 
			_selectButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_selectButton.AutoSize = true;
			_selectButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_selectButton.FlatStyle = FlatStyle.System;
			_selectButton.Location = new Point(322, 92);
			_selectButton.MinimumSize = new Size(92, 23);
			_selectButton.Name = "_selectButton";
			_selectButton.Size = new Size(92, 23);
			_selectButton.TabIndex = 1;
			_selectButton.Click += SelectButton_Click;
			// 
			// _unselectAllButton
			// 
			_unselectAllButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_unselectAllButton.AutoSize = true;
			_unselectAllButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_unselectAllButton.FlatStyle = FlatStyle.System;
			_unselectAllButton.Location = new Point(322, 189);
			_unselectAllButton.MinimumSize = new Size(92, 23);
			_unselectAllButton.Name = "_unselectAllButton";
			_unselectAllButton.Size = new Size(92, 23);
			_unselectAllButton.TabIndex = 4;
			_unselectAllButton.Click += UnselectAllButton_Click;
			// 
			// _unselectButton
			// 
			_unselectButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_unselectButton.AutoSize = true;
			_unselectButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_unselectButton.FlatStyle = FlatStyle.System;
			_unselectButton.Location = new Point(322, 160);
			_unselectButton.MinimumSize = new Size(92, 23);
			_unselectButton.Name = "_unselectButton";
			_unselectButton.Size = new Size(92, 23);
			_unselectButton.TabIndex = 2;
			_unselectButton.Click += UnselectButton_Click;
			// 
			// _selectAllButton
			// 
			_selectAllButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_selectAllButton.AutoSize = true;
			_selectAllButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_selectAllButton.FlatStyle = FlatStyle.System;
			_selectAllButton.Location = new Point(322, 121);
			_selectAllButton.MinimumSize = new Size(92, 23);
			_selectAllButton.Name = "_selectAllButton";
			_selectAllButton.Size = new Size(92, 23);
			_selectAllButton.TabIndex = 3;
			_selectAllButton.Click += SelectAllButton_Click;
			// 
			// DoubleSelectionPaged
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_tableLayout);
			Controls.Add(_searchFilterView);
			Name = "DoubleSelectionPaged";
			Size = new Size(736, 360);
			_tableLayout.ResumeLayout(false);
			_tableLayout.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion // Component Designer generated code
	}
}
